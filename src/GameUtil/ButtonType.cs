/*
 * Game control buttons, which games enable or disable by this type.
 */
namespace GameUtil
{
    public enum ButtonType
    {
        BET,
        REPEAT,
        CLEAR,
        DOUBLE,
        TRIPLE,
        ODD,
        EVEN,
        TAKE,
        CANCELSPECIFIC,
        INFO,
        EXIT
    }
}
