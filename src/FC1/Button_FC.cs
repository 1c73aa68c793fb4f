using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace FC1
{
    /// <summary>
    /// One card seat on the board. betHistory keeps the size of each stake added, so a right click
    /// can take back the newest one.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class Button_FC : MonoBehaviour, IPointerClickHandler
    {
        private GameFC gameS { get { return GetComponentInParent<GameFC>(); } }

        [HideInInspector]
        public string seat;
        public Image suiteImg;
        public Text valueTxt;
        /// <summary>
        /// The chip marker; its child 0 holds the stake label.
        /// </summary>
        public GameObject valueChipG;
        public InputField inputField;
        private LinkedList<int> betHistory = new LinkedList<int>();
        private int lastBet = 0;

        /// <summary>
        /// Registers the button in GameFC.betButtons, so calling this twice registers it twice.
        /// </summary>
        public void InitButton()
        {
            GameFC.betButtons.Add(this);
            GetComponent<Button>().onClick.AddListener(ButtonClick);
            inputField.onValueChanged.RemoveAllListeners();
            if (Aptitude.UIManager.Instance.inputType == Aptitude.InputType.KEYBOARD)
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
            GetComponent<Image>().sprite = gameS.betButtonBg;
            valueChipG.SetActive(true);
            valueChipG.transform.GetChild(0).GetComponent<Text>().text = chip.ToString();
            gameS.EnableGameButtons(GameUtil.ButtonType.CLEAR, true);
            gameS.EnableGameButtons(GameUtil.ButtonType.DOUBLE, true);
            gameS.EnableGameButtons(GameUtil.ButtonType.BET, true);
        }

        /// <summary>
        /// Hides the stake shown on the seat when betting closes; the bet itself is kept.
        /// </summary>
        public void ClearPlay(bool clear)
        {
            if (clear)
                valueChipG.SetActive(false);
        }

        /// <summary>
        /// When no seat holds a bet any more, Clear, Double and Bet are turned off.
        /// </summary>
        public void Clear()
        {
            GetComponent<Image>().sprite = gameS.normalButtonBg;
            valueChipG.SetActive(false);
            betHistory.Clear();
            lastBet = 0;
            if (gameS.seatBetDict.Count <= 0)
            {
                gameS.EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                gameS.EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
                gameS.EnableGameButtons(GameUtil.ButtonType.BET, false);
            }
        }
    }
}
