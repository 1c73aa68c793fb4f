namespace GameUtil
{
    /// <summary>
    /// A bet the player still has in the running round, as init reports it. No game reads its
    /// values back.
    /// </summary>
    public class BetDetails
    {
        public BetDetails(string groupID, string seatNo, int chips)
        {
        }
    }
}
