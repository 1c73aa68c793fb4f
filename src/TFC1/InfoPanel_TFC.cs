namespace TFC1
{
    /// <summary>
    /// InfoPanel_STW with the history loaded through GameTFC.
    /// </summary>
    public class InfoPanel_TFC : STW2.InfoPanel_STW
    {
        protected override void LoadHistory()
        {
            GetComponentInParent<GameTFC>().LoadHistory(PrinterComponents.PrintType.NORMAL);
        }
    }
}
