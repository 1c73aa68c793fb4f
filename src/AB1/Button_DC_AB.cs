using System;
using System.Collections.Generic;
using System.Linq;
using Aptitude;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace AB1
{
    /// <summary>
    /// One andar, bahar or double seat. Child 0 is the bet marker (its child 0 is the win
    /// overlay), child 1 the seat number and child 2 the stake label, as GameDC_AB builds them.
    /// betHistory keeps the size of each stake added, so a right click takes back the newest one.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class Button_DC_AB : MonoBehaviour, IPointerClickHandler
    {
        public enum ButtonSection { ANDAR, BAHAR, DOUBLE }

        private GameDC_AB gameS { get { return GetComponentInParent<GameDC_AB>(); } }

        public ButtonSection buttonSection;
        internal bool redBtn;
        [HideInInspector]
        public string seat;
        public InputField inputField;
        private LinkedList<int> betHistory = new LinkedList<int>();
        private int lastBet = 0;

        /// <summary>
        /// Registers the button in GameDC_AB.betButtons. The seat is read on each click, so it may
        /// be set after this.
        /// </summary>
        public void InitButton()
        {
            GameDC_AB.betButtons.Add(this);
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
            switch (buttonSection)
            {
                case ButtonSection.ANDAR:
                    GetComponent<Image>().sprite = gameS.andarSelectedImg;
                    break;
                case ButtonSection.BAHAR:
                    GetComponent<Image>().sprite = gameS.baharSelectedImg;
                    break;
                default:
                    GetComponent<Image>().sprite = redBtn ? gameS.redSelectedImg : gameS.greenSelectedImg;
                    break;
            }
            transform.GetChild(0).gameObject.SetActive(true);
            transform.GetChild(2).GetComponent<Text>().text = chip.ToString();
            gameS.EnableGameButtons(GameUtil.ButtonType.CLEAR, true);
            gameS.EnableGameButtons(GameUtil.ButtonType.DOUBLE, true);
            gameS.EnableGameButtons(GameUtil.ButtonType.TRIPLE, true);
            gameS.EnableGameButtons(GameUtil.ButtonType.BET, true);
        }

        /// <summary>
        /// Puts the seat back as GameDC_AB built it, ending a win animation. When no seat holds a
        /// bet any more, Clear, Double, Triple and Bet are turned off.
        /// </summary>
        public void Clear()
        {
            switch (buttonSection)
            {
                case ButtonSection.ANDAR:
                    GetComponent<Image>().sprite = gameS.andarImg;
                    break;
                case ButtonSection.BAHAR:
                    GetComponent<Image>().sprite = gameS.baharImg;
                    break;
                default:
                    GetComponent<Image>().sprite = redBtn ? gameS.redImg : gameS.greenImg;
                    transform.GetChild(1).GetComponent<Text>().color = redBtn ? new Color32(255, 0, 255, 255) : new Color32(50, 200, 50, 255);
                    break;
            }
            GetComponent<Animator>().enabled = false;
            transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
            transform.GetChild(0).gameObject.SetActive(false);
            transform.GetChild(2).GetComponent<Text>().text = string.Empty;
            betHistory.Clear();
            lastBet = 0;
            if (gameS.seatBetDict.Count <= 0)
            {
                gameS.EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                gameS.EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
                gameS.EnableGameButtons(GameUtil.ButtonType.TRIPLE, false);
                gameS.EnableGameButtons(GameUtil.ButtonType.BET, false);
            }
        }
    }
}
