namespace PrinterComponents
{
    // why a ticket is printed
    public enum PrintType
    {
        NORMAL,
        BETSAVED,
        CLAIM,
        CANCEL,
        AUTO_CLAIM,
        ALL_CLAIM
    }
}
