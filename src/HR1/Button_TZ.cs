using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace HR1
{
    /// <summary>
    /// A seat of the board, as STW2's Button_STW. betHistory keeps the size of each stake added, so
    /// a right click takes back the newest one.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class Button_TZ : MonoBehaviour, IPointerClickHandler
    {
        private GameTez gameS { get { return GetComponentInParent<GameTez>(); } }

        public LinkedList<int> betHistory { get; set; }
        [HideInInspector]
        public string seat;
        private int lastBet = 0;

        /// <summary>
        /// Child order as on Button_STW: child 0 holds the value label at child 1, child 1 the seat
        /// label at child 0, and child 2 is the input field.
        /// </summary>
        private Text valueTxt { get { return transform.GetChild(0).GetChild(1).GetComponent<Text>(); } }
        private InputField inputField { get { return transform.GetChild(2).GetComponent<InputField>(); } }

        /// <summary>
        /// The seat is the object's name, by which GameTez finds the button.
        /// </summary>
        public void InitButton()
        {
            seat = name;
            GameTez.betButtons.Add(this);
            transform.GetChild(1).GetChild(0).GetComponent<Text>().text = seat;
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

        internal void Reset()
        {
            valueTxt.text = string.Empty;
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
            if (chip > 0)
            {
                gameS.EnablePlayButton(GameUtil.ButtonType.CLEAR, true);
                gameS.EnablePlayButton(GameUtil.ButtonType.DOUBLE, true);
                gameS.EnablePlayButton(GameUtil.ButtonType.BET, true);

                // An undo must not record its own change as a new stake.
                if (!undo)
                {
                    betHistory.AddLast(chip - lastBet);
                    lastBet = chip;
                }
            }
            valueTxt.text = chip > 0 ? chip.ToString() : string.Empty;
        }

        /// <summary>
        /// When this was the last seat with a bet, Clear, Double and Bet are turned off.
        /// </summary>
        internal void Clear()
        {
            gameS.seatBetDict.Remove(seat);
            betHistory.Clear();
            lastBet = 0;
            valueTxt.text = string.Empty;

            if (gameS.seatBetDict.Count <= 0)
            {
                gameS.EnablePlayButton(GameUtil.ButtonType.CLEAR, false);
                gameS.EnablePlayButton(GameUtil.ButtonType.DOUBLE, false);
                gameS.EnablePlayButton(GameUtil.ButtonType.BET, false);
            }
        }
    }
}
