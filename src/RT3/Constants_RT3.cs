/*
 * Status and alert texts, held as static fields that can be reassigned at runtime.
 * Button_RT3.OnError passes NOT_ENOUGH_POINTS or MAX_LIMIT_REACHED to the game's status message.
 */
namespace RT3
{
	public class Constants_RT3
	{
		public static string DEMO_GAME_BETOK = "This is Demo Game Because you dont Press Betok button";
		public static string PLEASE_YOUR_MIN_BET = "Please make a Minimum Bet is 1";
		public static string NOW_GAME_START = "Now Game Start";
		public static string TAKE_WIN_AMOUNT = "Please Take The Winning Points And Your Minimum Bet is 1";
		public static string MIN_ALLOW_BET_10 = "Minimum allowed bet is : 10";
		public static string NOT_ENOUGH_POINTS = "NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT";
		public static string MAX_LIMIT_REACHED = "Maximum bet limit reached";
		public static string LAST_CHANCE = "Last Chance";
		public static string NO_MORE_PLAY = "No More Play";
		public static string PLACE_YOUR_CHIPS = "Place your chips";
		/// <summary>
		/// These two fields are internal, so only code in the same assembly can reach them.
		/// </summary>
		internal static string BET_ACCEPTED = "Your bet have been accepted";
		internal static string BET_NOT_ACCEPTED = "Your bet have not been accepted";
		public static string ALL_TICKETS_CLAIMED = "ALL TICKETS CLAIMED";
		/// <summary>
		/// The text ends with a colon and a space, so a bet ID can be appended directly.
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

	}
}
