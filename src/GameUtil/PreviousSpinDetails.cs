using System.Collections.Generic;

namespace GameUtil
{
    /// <summary>
    /// The player's state in the round running when the game was joined; the games read only the
    /// round ids.
    /// </summary>
    public class PreviousSpinDetails
    {
        public long currentGameID;
        public long lastGameID;

        public PreviousSpinDetails(bool claimed, int unClaimedChips, List<BetDetails> bets, long currentGameID, long lastGameID)
        {
            this.currentGameID = currentGameID;
            this.lastGameID = lastGameID;
        }
    }
}
