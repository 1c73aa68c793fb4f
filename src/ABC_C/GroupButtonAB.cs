using UnityEngine;
using UnityEngine.UI;

namespace ABC_C
{
    /// <summary>
    /// A group bet spot, shaped like AmericanRoulette's GroupButton_RT. The object name is its
    /// key in groupBetDict.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class GroupButtonAB : MonoBehaviour
    {
        private GameAB gameS { get { return GetComponentInParent<GameAB>(); } }

        public string seat;
        public Text chipTxt;

        void Start()
        {
            GameAB.grpBetButtons.Add(this);
            seat = name;
            GetComponent<Button>().onClick.AddListener(() => gameS.SendGroupBetRequest(name, name, gameS.OnError));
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
