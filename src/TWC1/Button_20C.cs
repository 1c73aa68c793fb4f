using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TWC1
{
    /// <summary>
    /// A two-digit seat of the board, as Button_TFC. Its stake shows on valueChipG, the chip
    /// Game20C puts on it, which reads "Play" while empty. betHistory keeps the size of each stake
    /// added, so a right click takes back the newest one.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class Button_20C : MonoBehaviour, IPointerClickHandler
    {
        private Game20C gameS { get { return GetComponentInParent<Game20C>(); } }

        [HideInInspector]
        public string seat;
        [HideInInspector]
        public GameObject valueChipG;
        public InputField inputField;
        /// <summary>
        /// The win mark, shown on the drawn seat until the board is cleared.
        /// </summary>
        public GameObject highlightG;
        private LinkedList<int> betHistory = new LinkedList<int>();
        private int betButtonValue = 0;
        private int lastBet = 0;

        /// <summary>
        /// Group bets that reached this seat, the groups' names in order, and whether the latest
        /// came from a row. Game20C fills them; a group undo takes its entry back.
        /// </summary>
        public int groupBetCount = 0;
        public List<string> parentName = new List<string>();
        public bool lastbetGroup;

        /// <summary>
        /// The seat is its object name, which Game20C uses for every bet.
        /// </summary>
        public void InitButton()
        {
            seat = name;
            Game20C.betButtons.Add(this);
            GetComponent<Button>().onClick.AddListener(ButtonClick);
            inputField.onValueChanged.RemoveAllListeners();
            if (Aptitude.UIManager.Instance.inputType == Aptitude.InputType.KEYBOARD)
                inputField.onValueChanged.AddListener(SendBetRequest);
        }

        /// <summary>
        /// A typed amount replaces the seat's stake; an empty field takes the whole stake back.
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

        public void ButtonClick()
        {
            gameS.PlayMusic(GameUtil.Music.BUTTON);
            if (Aptitude.UIManager.Instance.inputType == Aptitude.InputType.KEYBOARD)
            {
                gameS.DisableInputFields();
                inputField.gameObject.SetActive(true);
                inputField.Select();
            }
            else
            {
                gameS.SendBetRequest(seat, OnError);
            }
        }

        /// <summary>
        /// Drops the last typed character so the field goes back to the last accepted amount.
        /// </summary>
        private void OnError(Exception e)
        {
            if (inputField.text.Length > 1)
                inputField.text = inputField.text.Substring(0, inputField.text.Length - 1);
            gameS.OnError(e);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Right)
            {
                gameS.PlayMusic(GameUtil.Music.UNDO);
                if (betHistory.Count > 0)
                    gameS.SendClearSingleBetRequest(betHistory.Last(), seat);
            }
        }

        public void DisableInputField()
        {
            inputField.gameObject.SetActive(false);
        }

        internal void Reset()
        {
            highlightG.SetActive(false);
            ShowValue(0);
            DisableInputField();
        }

        public void ShowHighlight()
        {
            highlightG.SetActive(true);
        }

        /// <summary>
        /// Removes the newest stake and shows the seat total passed in. When the history runs out,
        /// the seat is cleared and leaves seatBetDict.
        /// </summary>
        public void OnUndo(int chip)
        {
            lastBet -= betHistory.Last();
            betHistory.RemoveLast();
            ValueUpdates(chip, true);
            if (betHistory.Count <= 0)
            {
                Clear();
                gameS.seatBetDict.Remove(seat);
            }
        }

        /// <summary>
        /// chip is the seat's new total; the added stake recorded is that total minus lastBet,
        /// e.g. going from 20 to 50 records 30. A total of zero or less clears the seat.
        /// </summary>
        public void ValueUpdates(int chip, bool undo = false)
        {
            if (chip <= 0)
            {
                Clear();
                return;
            }
            if (!undo)
            {
                betHistory.AddLast(chip - lastBet);
                lastBet = chip;
            }
            ShowValue(chip);
            gameS.EnableGameButtons(GameUtil.ButtonType.CLEAR, true);
            gameS.EnableGameButtons(GameUtil.ButtonType.DOUBLE, true);
            gameS.EnableGameButtons(GameUtil.ButtonType.BET, true);
        }

        /// <summary>
        /// The chip image shows only under a stake.
        /// </summary>
        private void ShowValue(int chip)
        {
            betButtonValue = chip;
            valueChipG.GetComponent<Image>().enabled = chip > 0;
            valueChipG.transform.GetChild(0).GetComponent<Text>().text = chip > 0 ? chip.ToString() : "Play";
        }

        /// <summary>
        /// true blanks the "Play" of an empty seat once betting has closed; false brings it back.
        /// </summary>
        public void ClearPlay(bool enable)
        {
            if (betButtonValue <= 0)
                valueChipG.transform.GetChild(0).GetComponent<Text>().text = enable ? string.Empty : "Play";
        }

        /// <summary>
        /// Empties the seat and takes off the win mark. When no seat holds a bet any more, Clear,
        /// Double and Bet are turned off.
        /// </summary>
        internal void Clear()
        {
            highlightG.SetActive(false);
            ShowValue(0);
            betHistory.Clear();
            lastBet = 0;
            groupBetCount = 0;
            parentName.Clear();
            lastbetGroup = false;
            if (gameS.seatBetDict.Count <= 0)
            {
                gameS.EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                gameS.EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
                gameS.EnableGameButtons(GameUtil.ButtonType.BET, false);
            }
        }
    }
}
