/*
 * Plain data holder. The full constructor copies each argument into the field of the same name.
 * The empty constructor leaves every field at its default (null, false, 0, DateTime.MinValue) for
 * the reader to fill.
 */
using System;

namespace Aptitude
{
    /// <summary>
    /// The user settings UIManager keeps in PlayerPrefs as JSON; the keys are the field names.
    /// </summary>
    public class UserLoginDetails
    {
        public string userName;
        public string passWord;
        public bool rememberMe;
        public bool printTicket;
        public bool muteB;
        public bool printGame;
        public int timerType;
        public bool claimTicket;
        public bool cancelTicket;
        public int tutorialPlayed;
        public DateTime date;

        // for the JSON reader
        public UserLoginDetails()
        {
        }

        /// <summary>
        /// Takes eleven arguments in field order; several share the type bool, so swapping two of
        /// them still compiles with no error.
        /// </summary>
        public UserLoginDetails(string userName, string passWord, bool rememberMe, bool printTicket, bool muteB, bool printGame, int timerType, bool claimTicket, bool cancelTicket, int tutorialPlayed, DateTime date)
        {
            this.userName = userName;
            this.passWord = passWord;
            this.rememberMe = rememberMe;
            this.printTicket = printTicket;
            this.muteB = muteB;
            this.printGame = printGame;
            this.timerType = timerType;
            this.claimTicket = claimTicket;
            this.cancelTicket = cancelTicket;
            this.tutorialPlayed = tutorialPlayed;
            this.date = date;
        }
    }
}
