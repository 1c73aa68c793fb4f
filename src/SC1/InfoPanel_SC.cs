namespace SC1
{
    /// <summary>
    /// InfoPanel_STW with the history loaded through GameSC.
    /// </summary>
    public class InfoPanel_SC : STW2.InfoPanel_STW
    {
        protected override void LoadHistory()
        {
            GetComponentInParent<GameSC>().LoadHistory(PrinterComponents.PrintType.NORMAL);
        }
    }
}
