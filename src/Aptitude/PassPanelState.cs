namespace Aptitude
{
    // NORMAL: change from the header, EXPIRED_PASS: change asked for at login
    public enum PassPanelState
    {
        NORMAL,
        EXPIRED_PASS
    }
}
