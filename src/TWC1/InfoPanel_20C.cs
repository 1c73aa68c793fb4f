namespace TWC1
{
    /// <summary>
    /// InfoPanel_STW with the history loaded through Game20C.
    /// </summary>
    public class InfoPanel_20C : STW2.InfoPanel_STW
    {
        protected override void LoadHistory()
        {
            GetComponentInParent<Game20C>().LoadHistory(PrinterComponents.PrintType.NORMAL);
        }
    }
}
