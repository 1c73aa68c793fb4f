namespace GameUtil
{
    // NORMAL terminals bet straight away, PRINT terminals save printed tickets, EDITOR sends nothing
    public enum GameDeviceType
    {
        NORMAL,
        PRINT,
        EDITOR
    }
}
