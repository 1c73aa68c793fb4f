using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace JJ1
{
    /// <summary>
    /// A two-digit seat of the board, as SC1's Button_SC. Its stake shows on valueChipG, the chip
    /// GameJJ puts on it, whose child 0 shows the value and child 1 reads "Play" while the seat is
    /// empty. betHistory keeps the size of each stake added, so a right click takes back the newest
    /// one.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class Button_JJ : MonoBehaviour, IPointerClickHandler
    {
        private GameJJ gameS { get { return GetComponentInParent<GameJJ>(); } }

        public LinkedList<int> betHistory { get; set; }
        [HideInInspector]
        public string seat;
        [HideInInspector]
        public GameObject valueChipG;
        public int betButtonValue = 0;
        private int lastBet = 0;

        /// <summary>
        /// Group bets that reached this seat, the groups' names in order, and whether the latest
        /// came from a row. GameJJ fills them; a group undo takes its entry back.
        /// </summary>
        public int groupBetCount = 0;
        public List<string> parentName = new List<string>();
        public bool lastbetGroup;

        /// <summary>
        /// Child 2 is the input field, as on Button_STW.
        /// </summary>
        private InputField inputField { get { return transform.GetChild(2).GetComponent<InputField>(); } }

        /// <summary>
        /// The seat is its object name, which GameJJ uses for every bet.
        /// </summary>
        public void InitButton()
        {
            seat = name;
            GameJJ.betButtons.Add(this);
            betHistory = new LinkedList<int>();
            GetComponent<Button>().onClick.AddListener(ButtonClick);
            inputField.onValueChanged.RemoveAllListeners();

            if (Aptitude.UIManager.Instance.inputType == Aptitude.InputType.KEYBOARD)
                inputField.onValueChanged.AddListener(SendBetRequest);
        }

        /// <summary>
        /// A typed amount replaces the seat's stake; an empty field takes the whole stake back.
        /// int.Parse throws on text that is not a number.
        /// </summary>
        private void SendBetRequest(string chipData)
        {
            if (chipData.Length > 0)
                gameS.SendBetRequest(seat, int.Parse(chipData), OnError);
            else if (gameS.seatBetDict.ContainsKey(seat))
                gameS.SendClearSingleBetRequest(gameS.seatBetDict[seat], seat);
            else
                Clear();
        }

        public void DisableInputField()
        {
            inputField.gameObject.SetActive(false);
        }

        /// <summary>
        /// Drops the last typed character so the field goes back to the last accepted amount.
        /// </summary>
        public void OnError(Exception e)
        {
            if (inputField.text.Length > 1)
                inputField.text = inputField.text.Substring(0, inputField.text.Length - 1);
            if (e is GameUtil.NotEnoughCoinsException)
                gameS.UpdateStatusMsg(STW2.Constants_STW.NOT_ENOUGH_POINTS);
            else if (e is GameUtil.MaxLimitReachedException)
                gameS.UpdateStatusMsg(STW2.Constants_STW.MAX_LIMIT_REACHED);
        }

        /// <summary>
        /// GameJJ calls this before it gives the seat its valueChipG.
        /// </summary>
        internal void Reset()
        {
            DisableInputField();
        }

        public void ButtonClick()
        {
            gameS.PlayMusic(GameUtil.Music.BUTTON);

            switch (Aptitude.UIManager.Instance.inputType)
            {
                case Aptitude.InputType.MOUSE:
                    gameS.SendBetRequest(seat, OnError);
                    break;

                default:
                    gameS.DisableInputFields();
                    inputField.gameObject.SetActive(true);
                    inputField.Select();
                    break;
            }
        }

        /// <summary>
        /// A right click only plays the undo sound when there is nothing to take back.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Right)
            {
                gameS.PlayMusic(GameUtil.Music.UNDO);
                if (betHistory.Count > 0)
                    gameS.SendClearSingleBetRequest(betHistory.LastOrDefault(), seat);
            }
        }

        /// <summary>
        /// Removes the newest stake from the history and shows the seat total passed in. When the
        /// history runs out, the seat is cleared.
        /// </summary>
        public void OnUndo(int chip)
        {
            lastBet -= betHistory.LastOrDefault();
            betHistory.RemoveLast();
            ValueUpdates(chip, true);

            if (betHistory.Count <= 0)
                Clear();
        }

        /// <summary>
        /// The value passed in is the seat's new total; the stake added is that total minus
        /// lastBet, e.g. going from 20 to 50 records 30.
        /// </summary>
        public void ValueUpdates(int chip, bool undo = false)
        {
            betButtonValue = chip;
            if (chip > 0)
            {
                gameS.EnableGameButtons(GameUtil.ButtonType.CLEAR, true);
                gameS.EnableGameButtons(GameUtil.ButtonType.DOUBLE, true);
                gameS.EnableGameButtons(GameUtil.ButtonType.BET, true);

                // An undo must not record its own change as a new stake.
                if (!undo)
                {
                    betHistory.AddLast(chip - lastBet);
                    lastBet = chip;
                }
            }
            ShowValue(chip);
        }

        /// <summary>
        /// The chip image shows only under a stake.
        /// </summary>
        void ShowValue(int chip)
        {
            valueChipG.GetComponent<Image>().enabled = chip > 0;
            valueChipG.transform.GetChild(0).GetComponent<Text>().text = chip > 0 ? chip.ToString() : string.Empty;
            valueChipG.transform.GetChild(1).GetComponent<Text>().text = chip > 0 ? string.Empty : "Play";
        }

        /// <summary>
        /// true blanks the "Play" of an empty seat once betting has closed; false brings it back.
        /// </summary>
        public void ClearPlay(bool enable)
        {
            if (betButtonValue <= 0)
                valueChipG.transform.GetChild(1).GetComponent<Text>().text = enable ? string.Empty : "Play";
        }

        /// <summary>
        /// When this was the last seat with a bet, Clear, Double and Bet are turned off.
        /// </summary>
        internal void Clear()
        {
            betButtonValue = 0;
            gameS.seatBetDict.Remove(seat);
            betHistory.Clear();
            lastBet = 0;
            groupBetCount = 0;
            parentName.Clear();
            lastbetGroup = false;
            ShowValue(0);

            if (gameS.seatBetDict.Count <= 0)
            {
                gameS.EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                gameS.EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
                gameS.EnableGameButtons(GameUtil.ButtonType.BET, false);
            }
        }
    }
}
