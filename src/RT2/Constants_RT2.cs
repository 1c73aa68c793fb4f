namespace RT2
{
	/// <summary>
	/// Player-facing status texts: RT3's, plus the four this game alone shows.
	/// </summary>
	public class Constants_RT2 : RT3.Constants_RT3
	{
		public static string REAL_GAME = "Real Game";
		public static string FOR_AMUSE_ONLY = "For Amusement Only";
		public static string CONG_YOU_WIN = "Congratulations You Win";
		public static string GAME_OVER_PREV_BET = "Game Over Place Your Bet";
	}
}
