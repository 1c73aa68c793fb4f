/*
 * Degrees of random betting: none, partial or full.
 */
namespace GameUtil
{
    public enum RandomBet
    {
        NONE,
        PARTIAL,
        FULL
    }
}
