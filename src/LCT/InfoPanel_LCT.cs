namespace LCT
{
    /// <summary>
    /// InfoPanel_STW with the history loaded through GameLCT.
    /// </summary>
    public class InfoPanel_LCT : STW2.InfoPanel_STW
    {
        protected override void LoadHistory()
        {
            GetComponentInParent<GameLCT>().LoadHistory(PrinterComponents.PrintType.NORMAL);
        }
    }
}
