namespace Aptitude
{
    // one per game scene; GameController maps room names to these
    public enum GameType
    {
        TC1,
        STW1,
        STW2,
        JJ1,
        DC1,
        DC_AB1,
        RT1,
        RT2,
        RT3,
        RT4,
        RT5,
        RT6,
        RT7,
        LC10_1,
        LC12_1,
        LC12_2,
        FC1,
        SC1,
        HR1,
        ABC1,
        ABC_C1,
        TFC1,
        TWC1,
        JM1
    }
}
