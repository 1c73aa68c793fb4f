using System;
using System.Collections.Generic;
using System.Linq;
using Aptitude;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TC1
{
    /// <summary>
    /// One single, double or triple seat, spawned by GameTC from its prefabs. Even and odd seats
    /// are told apart by redBtn, which picks the red or green sprites. betHistory keeps the size
    /// of each stake added, so a right click takes back the newest one.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class Button_TC : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// Found through the parents by hand: triple seats sit on hidden tabs, and
        /// GetComponentInParent skips inactive objects.
        /// </summary>
        private GameTC gameS
        {
            get
            {
                Transform t = transform;
                while (t.GetComponent<GameTC>() == null)
                    t = t.parent;
                return t.GetComponent<GameTC>();
            }
        }

        internal bool redBtn;
        [HideInInspector]
        public string seat;
        public Text seatTxt;
        public Text valueTxt;
        public InputField inputField;
        private LinkedList<int> betHistory = new LinkedList<int>();
        private int lastBet = 0;

        /// <summary>
        /// Registers the button in GameTC.betButtons, so calling this twice registers it twice.
        /// </summary>
        public void InitButton()
        {
            GameTC.betButtons.Add(this);
            GetComponent<Button>().onClick.AddListener(ButtonClick);
            inputField.onValueChanged.RemoveAllListeners();
            if (UIManager.Instance.inputType == InputType.KEYBOARD)
                inputField.onValueChanged.AddListener(SendBetRequest);
        }

        /// <summary>
        /// A typed amount sets the seat to that amount; an empty field takes the seat's bet back.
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

        /// <summary>
        /// Writes the seat number, which GameTC sets just before, and empties the stake.
        /// </summary>
        internal void Reset()
        {
            seatTxt.text = seat;
            valueTxt.text = string.Empty;
            DisableInputField();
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
        /// chip is the seat's new total; the added stake recorded is that total minus lastBet.
        /// A total of zero or less clears the seat.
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
            GameTC game = gameS;
            GetComponent<Image>().sprite = redBtn ? game.redSelectedImg : game.greenSelectedImg;
            valueTxt.text = chip.ToString();
            game.EnableGameButtons(GameUtil.ButtonType.CLEAR, true);
            game.EnableGameButtons(GameUtil.ButtonType.DOUBLE, true);
            game.EnableGameButtons(GameUtil.ButtonType.BET, true);
        }

        /// <summary>
        /// Puts the seat back as GameTC built it, ending a win mark. When no seat holds a bet any
        /// more, Clear, Double and Bet are turned off.
        /// </summary>
        internal void Clear()
        {
            GameTC game = gameS;
            GetComponent<Image>().sprite = redBtn ? game.redImg : game.greenImg;
            valueTxt.text = string.Empty;
            betHistory.Clear();
            lastBet = 0;
            if (game.seatBetDict.Count <= 0)
            {
                game.EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                game.EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
                game.EnableGameButtons(GameUtil.ButtonType.BET, false);
            }
        }
    }
}
