/*
 * Each text is a static field rather than a constant, so code can reassign it at runtime and every
 * later reader sees the new value.
 */
namespace AB1
{
    /// <summary>
    /// Status texts shown to the player; TICKET_SAVED is a prefix followed by the ticket id.
    /// ABC1 uses the same texts.
    /// </summary>
    public class Constants_DC_AB
    {
        public static string PLACE_YOUR_CHIPS = "Place your chips";
        public static string NO_MORE_PLAY = "No More Play";
        public static string NOT_ENOUGH_POINTS = "NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT";
        public static string MAX_LIMIT_REACHED = "Maximum bet limit reached";
        public static string BET_ACCEPTED = "Your bet have been accepted";
        public static string BET_NOT_ACCEPTED = "Your bet have not been accepted";
        public static string YOU_WIN = "YOU WIN";
        public static string GOOD_LUCK_NEXT = "GOOD LUCK NEXT TIME";
        public static string LAST_CHANCE = "LAST CHANCE";
        /// <summary>
        /// The trailing space separates the prefix from the id appended after it.
        /// </summary>
        public static string TICKET_SAVED = "YOUR BET PLACED WITH ID: ";
        public static string TICKET_SAVED_FAILED = "BET SAVE FAILED";
        public static string TICKET_CANCEL_FAILED = "CANCEL FAILED";
        public static string INVALID_CLAIM = "CLAIM FAILED";
        public static string TICKET_CANCELED = "CANCELLED TICKET";
        public static string TICKET_CLAIMED = "CLAIM SUCCESSFULL";
        public static string ALL_TICKETS_CLAIMED = "ALL TICKETS CLAIMED";
    }
}
