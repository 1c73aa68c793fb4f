namespace TC1
{
    /// <summary>
    /// InfoPanel_STW with the history loaded through GameTC.
    /// </summary>
    public class InfoPanel_TC : STW2.InfoPanel_STW
    {
        protected override void LoadHistory()
        {
            GetComponentInParent<GameTC>().LoadHistory(PrinterComponents.PrintType.NORMAL);
        }
    }
}
