namespace Aptitude
{
    /// <summary>
    /// Messages of the lobby, the login and the password dialog, and two the card games share.
    /// </summary>
    public class Constants
    {
        public static string SLOW_CONNECTION = "Slow internet connection";
        public static string UNABLE_TO_CONNECT_SERVER = "Unable to connect server...";
        public static string LOGIN_EMPTY = "Enter user name and password";
        public static string PASSWORD_CHANGED_EMPTY = "Password fields can not be empty";
        public static string PASSWORD_CHANGED_CONF_INVALID = "New password and confirm password do not match";
        public static string INVALID_CLAIM = "CLAIM FAILED";
        public static string NOT_ENOUGH_POINTS = "NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT";
        public static string MAX_LIMIT_REACHED = "Maximum bet limit reached";
    }
}
