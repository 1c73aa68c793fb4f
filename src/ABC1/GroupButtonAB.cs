using UnityEngine;
using UnityEngine.UI;

namespace ABC1
{
    /// <summary>
    /// A group bet spot (a card number, a suit, a colour, small or big, Andar or Bahar), shaped
    /// like AmericanRoulette's GroupButton_RT. The object name is its key in groupBetDict, and
    /// connectButtons lists the seats the server is told it covers.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class GroupButtonAB : MonoBehaviour
    {
        public enum GroupBetType { SINGLE, PERFECT, SMALL, BIG, SPADE, HEART, CLUB, DIAMOND, RED, BLACK, ANDAR, BAHAR }

        private GameAB gameS { get { return GetComponentInParent<GameAB>(); } }

        public GroupBetType _groupBetTypes;
        public string[] connectButtons;
        public string seat;
        public Text chipTxt;

        void Start()
        {
            GameAB.grpBetButtons.Add(this);
            seat = name;
            GetComponent<Button>().onClick.AddListener(() => gameS.SendGroupBetRequest(name, name, gameS.OnError));
        }

        /// <summary>
        /// Plays the spot's glow once, to invite bets and to mark the drawn card.
        /// </summary>
        public void StartGlow()
        {
            GetComponent<Animator>().enabled = true;
            GetComponent<Animator>().Play("Glow");
        }

        /// <summary>
        /// chip is the spot's new total; zero or less clears it. An initial bet leaves the play
        /// buttons as they are.
        /// </summary>
        public void valueUpdates(int chip, bool undo = false, bool initBet = false)
        {
            if (chip <= 0)
            {
                Clear();
                return;
            }
            chipTxt.text = chip.ToString();
            if (!initBet)
            {
                gameS.EnablePlayButton(GameUtil.ButtonType.DOUBLE, true);
                gameS.EnablePlayButton(GameUtil.ButtonType.CLEAR, true);
                gameS.EnablePlayButton(GameUtil.ButtonType.BET, true);
                gameS.EnablePlayButton(GameUtil.ButtonType.REPEAT, false);
            }
        }

        /// <summary>
        /// Once no seat or group bet remains, Double, Clear and Bet are turned off.
        /// </summary>
        public void Clear()
        {
            chipTxt.text = string.Empty;
            if (gameS.seatBetDict.Count <= 0 && gameS.groupBetDict.Count <= 0)
            {
                gameS.EnablePlayButton(GameUtil.ButtonType.DOUBLE, false);
                gameS.EnablePlayButton(GameUtil.ButtonType.CLEAR, false);
                gameS.EnablePlayButton(GameUtil.ButtonType.BET, false);
            }
        }

        void OnDestroy()
        {
            // Drops this spot from the static list, so no destroyed spot stays in it.
            GameAB.grpBetButtons.Remove(this);
        }
    }
}
