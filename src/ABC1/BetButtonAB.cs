using System;
using System.Collections.Generic;
using System.Linq;
using Aptitude;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ABC1
{
    /// <summary>
    /// One seat on the table, shaped like AmericanRoulette's Button_RT; the object name is the
    /// seat. betHistory keeps the size of each stake added, so a right click takes back the newest
    /// one.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class BetButtonAB : MonoBehaviour, IPointerClickHandler
    {
        private GameAB gameS { get { return GetComponentInParent<GameAB>(); } }

        [HideInInspector]
        public string seat;
        public Text chipTxt;
        public InputField inputField;
        private LinkedList<int> betHistory = new LinkedList<int>();
        private int lastBet;

        void Start()
        {
            GameAB.betButtons.Add(this);
            seat = name;
            GetComponent<Button>().onClick.AddListener(numberSelection);
            inputField.onValueChanged.RemoveAllListeners();
            if (UIManager.Instance.inputType == InputType.KEYBOARD)
                inputField.onValueChanged.AddListener(SendBetRequest);
            DisableInputField();
        }

        /// <summary>
        /// A typed amount sets the seat to that amount; an empty field takes the seat's bet back.
        /// </summary>
        void SendBetRequest(string chipData)
        {
            if (chipData.Length > 0)
                gameS.SendBetRequest(seat, int.Parse(chipData), OnError);
            else if (gameS.seatBetDict.ContainsKey(seat))
                gameS.SendClearSingleBetRequest(gameS.seatBetDict[seat], seat);
            else
                Clear();
        }

        /// <summary>
        /// With the keyboard the seat's field opens for a typed amount; otherwise the selected
        /// chip is bet.
        /// </summary>
        public void numberSelection()
        {
            gameS.PlayMusic(GameUtil.Music.BUTTON);
            if (UIManager.Instance.inputType == InputType.KEYBOARD)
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

        public void DisableInputField()
        {
            inputField.gameObject.SetActive(false);
        }

        /// <summary>
        /// Drops the last typed character so the field goes back to the last accepted amount.
        /// </summary>
        void OnError(Exception e)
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

        /// <summary>
        /// Removes the newest stake and shows the seat total passed in. When the history runs out,
        /// the seat is cleared and leaves seatBetDict.
        /// </summary>
        public void OnUndo(int chip)
        {
            lastBet -= betHistory.Last();
            betHistory.RemoveLast();
            valueUpdates(chip, true);
            if (betHistory.Count <= 0)
            {
                Clear();
                gameS.seatBetDict.Remove(seat);
            }
        }

        /// <summary>
        /// chip is the seat's new total; the added stake recorded is that total minus lastBet.
        /// A total of zero or less clears the seat.
        /// </summary>
        public void valueUpdates(int chip, bool undo = false)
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
            chipTxt.text = chip.ToString();
            gameS.EnablePlayButton(GameUtil.ButtonType.DOUBLE, true);
            gameS.EnablePlayButton(GameUtil.ButtonType.CLEAR, true);
            gameS.EnablePlayButton(GameUtil.ButtonType.REPEAT, false);
            gameS.EnablePlayButton(GameUtil.ButtonType.BET, true);
        }

        /// <summary>
        /// Once no seat or group bet remains, Double, Clear and Bet are turned off.
        /// </summary>
        public void Clear()
        {
            chipTxt.text = string.Empty;
            betHistory.Clear();
            lastBet = 0;
            if (gameS.seatBetDict.Count <= 0 && gameS.groupBetDict.Count <= 0)
            {
                gameS.EnablePlayButton(GameUtil.ButtonType.DOUBLE, false);
                gameS.EnablePlayButton(GameUtil.ButtonType.CLEAR, false);
                gameS.EnablePlayButton(GameUtil.ButtonType.BET, false);
            }
        }

        void OnDestroy()
        {
            // Drops this button from the static list, so no destroyed button stays in it.
            GameAB.betButtons.Remove(this);
        }
    }
}
