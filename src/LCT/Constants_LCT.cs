/*
 * Status and ticket message texts for the LCT game, kept as static fields so other classes can
 * show them by name; ButtonLCT.OnError uses the two bet-rejection messages.
 */
namespace LCT
{
    public class Constants_LCT
    {
        public static string NOT_ENOUGH_POINTS = "NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT";
        public static string MAX_LIMIT_REACHED = "Maximum bet limit reached";
        public static string PLACE_YOUR_CHIPS = "Place your chips";

        public static string NO_MORE_PLAY = "No More Play";

        public static string YOU_WIN = "YOU WIN";

        public static string LAST_CHANCE = "Last Chance";
        /// <summary>
        /// These two are internal, so only code in the same assembly can read them.
        /// </summary>
        internal static string BET_ACCEPTED = "Your bet have been accepted";
        internal static string BET_NOT_ACCEPTED = "Your bet have not been accepted";
        /// <summary>
        /// Ends in a colon and a space, so a ticket id can be appended after it.
        /// </summary>
        public static string TICKET_SAVED = "YOUR BET PLACED WITH ID: ";
        public static string TICKET_SAVED_FAILED = "BET SAVE FAILED";
        public static string TICKET_CANCEL_FAILED = "CANCEL FAILED";
        public static string INVALID_CLAIM = "CLAIM FAILED";
        public static string TICKET_REPRINT_FAIL = "REPRINT FAILED";
        public static string TICKET_PRINT_FAIL = "PRINT FAILED";
        public static string TICKET_CANCELED = "CANCELLED TICKET";
        public static string TICKET_CLAIMED = "CLAIM SUCCESSFULL";
        public static string AUTO_CLAIM_SUCCESS = "AUTO CLAIM SUCCESSFULL";
        public static string ALL_TICKETS_CLAIMED = "ALL TICKETS CLAIMED";

    }
}
