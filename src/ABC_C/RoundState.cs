namespace ABC_C
{
    /// <summary>
    /// The betting round of the table: round 2 opens when round 1's cards bring no match.
    /// </summary>
    public enum RoundState { ROUND1, ROUND2 }
}
