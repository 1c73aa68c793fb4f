/*
 * Drives one seat's bet button. InitButton registers the button in GameSTW.betButtons and wires
 * clicks: with mouse input a click asks GameSTW to place a bet, otherwise it opens this button's
 * input field, whose edits send typed amounts. ValueUpdates takes the seat's new total, records
 * the increment in betHistory, redraws the stacked chip images and enables the game buttons.
 * OnUndo, Undo and Clear unwind that history, and the seat key shared with GameSTW.seatBetDict is
 * removed whenever the seat ends up with no bet.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using UnityEngine.EventSystems;

namespace STW2
{
    [RequireComponent(typeof(Button))]
    public class Button_STW : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {

        private GameSTW gameS { get { return GetComponentInParent<GameSTW>(); } }

        private enum ButtonState { NORMAL, BET, WIN };
        /// <summary>
        /// Per-bet increments for this seat, oldest first; after bets added through ValueUpdates
        /// their sum equals lastBet.
        /// </summary>
        public LinkedList<int> betHistory { get; set; }
        internal bool redBtn;
        [HideInInspector]
        public string seat;
        public int betButtonValue = 0;
        /// <summary>
        /// Running total already logged in betHistory; it turns a new total into an increment and
        /// decides whether hovering may swap the background.
        /// </summary>
        private int lastBet = 0;
        public GameObject ChipContainer;
        public GameObject chipImage;
        private int temp;
        /// <summary>
        /// The input field must be the third child; child 0's second child shows the bet amount,
        /// and child 1 holds the background image and the seat label.
        /// </summary>
        private InputField inputField { get { return this.transform.GetChild(2).GetComponent<InputField>(); } }

        public void InitButton()
        {
            // Static registry: calling InitButton twice adds this button again and attaches a
            // second click listener.
            GameSTW.betButtons.Add(this);
            this.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = seat;
            betHistory = new LinkedList<int>();
            GetComponent<Button>().onClick.AddListener(ButtonClick);
            inputField.onValueChanged.RemoveAllListeners();

            switch (Aptitude.UIManager.Instance.inputType)
            {
                case Aptitude.InputType.KEYBOARD:
                    // Only keyboard input sends bets on each edit of the field; other input types
                    // leave the field with no listener.
                    inputField.onValueChanged.AddListener((string data) => { SendBetRequest(data); });
                    break;
            }

            if (transform.GetChild(1).GetComponent<Animator>())
                transform.GetChild(1).GetComponent<Animator>().enabled = false;
            UpdateState(ButtonState.NORMAL);
        }

        /// <summary>
        /// Non-empty text must parse as an int. Empty text cancels the seat's bet: if seatBetDict
        /// has an entry for this seat, GameSTW is asked to clear that amount, otherwise the button
        /// is cleared locally.
        /// </summary>
        private void SendBetRequest(string chipData)
        {
            if (chipData.Length > 0)
            {
                int value = int.Parse(chipData);
                // The request is keyed by the GameObject name, not by seat.
                gameS.SendBetRequest(name, value, OnError);
            }
            else
            {
                if (gameS.seatBetDict.ContainsKey(seat))
                    gameS.SendClearSingleBetRequest(gameS.seatBetDict[seat], seat);
                else
                    Clear();
            }
        }

        public void DisableInputField()
        {
            inputField.gameObject.SetActive(false);
        }

        /// <summary>
        /// Removes the last character when the field holds two or more, e.g. "125" becomes "12"; a
        /// single character stays. Only the two known exception types show a status message.
        /// </summary>
        public void OnError(Exception e)
        {
            if (inputField != null)
                if (inputField.text.Length > 1)
                    inputField.text = inputField.text.Substring(0, inputField.text.Length - 1);
            if (e is GameUtil.NotEnoughCoinsException)
                gameS.UpdateStatusMsg(Constants_STW.NOT_ENOUGH_POINTS);
            else if (e is GameUtil.MaxLimitReachedException)
                gameS.UpdateStatusMsg(Constants_STW.MAX_LIMIT_REACHED);
        }

        /// <summary>
        /// WIN has no case, so it leaves the label unchanged.
        /// </summary>
        private void UpdateState(ButtonState buttonState)
        {
            switch (buttonState)
            {
                case ButtonState.NORMAL:
                    transform.GetChild(0).GetChild(1).GetComponent<Text>().text = string.Empty;
                    break;
                case ButtonState.BET:
                    transform.GetChild(0).GetChild(1).GetComponent<Text>().text = betButtonValue.ToString();
                    break;
            }
        }

        internal void Reset()
        {
            transform.GetChild(0).GetChild(1).GetComponent<Text>().text = string.Empty;
            DisableInputField();
        }

        public void ButtonClick()
        {
            gameS.PlayMusic(GameUtil.Music.BUTTON);
            // seat must be numeric text, since it is parsed as an int here.
            gameS.recentBetSeat = int.Parse(seat);
            
        
            switch (Aptitude.UIManager.Instance.inputType)
            {
                case Aptitude.InputType.MOUSE:
                    gameS.SendBetRequest(name, OnError);
                    break;

                // Every input field is closed first, so only this seat's field is open and
                // focused.
                default:
                    gameS.DisableInputFields();
                    inputField.gameObject.SetActive(true);
                    inputField.Select();
                    break;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // A right click plays the undo sound even when there is no bet, then asks GameSTW to
            // clear this seat's most recent increment.
            if (eventData.button == PointerEventData.InputButton.Right)
            {
                gameS.PlayMusic(GameUtil.Music.UNDO);
                if (betHistory.Count > 0)
                    gameS.SendClearSingleBetRequest(betHistory.LastOrDefault(), seat);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (lastBet <= 0)
                this.transform.GetChild(1).GetComponent<Image>().sprite = gameS.selectedBG;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (lastBet <= 0)
                this.transform.GetChild(1).GetComponent<Image>().sprite = gameS.normalBG;
        }

        /// <summary>
        /// Removes the newest increment and redraws with chip as the new total without logging it
        /// again. Example: history 10, 20 with lastBet 30 and OnUndo(10) pops 20, sets lastBet to
        /// 10 and shows 10. History must be non-empty, since RemoveLast throws on an empty list.
        /// </summary>
        public void OnUndo(int chip)
        {
            int value = betHistory.LastOrDefault();
            betHistory.RemoveLast();
            lastBet -= value;

            ValueUpdates(chip, true);

            if (betHistory.Count <= 0)
            {
                Clear();
                gameS.seatBetDict.Remove(seat);
            }
        }

        /// <summary>
        /// Refunds the whole seat: the history is summed, e.g. 10 + 20 = 30, and that 30 is taken
        /// off inPlay and added back to the player balance before both displays refresh.
        /// </summary>
        public void Undo()
        {
            int betTotal = 0;
            foreach (int chip in betHistory)
            {
                betTotal += chip;
            }
            lastBet -= betTotal;
            ValueUpdates(betTotal, true);
            Clear();
            gameS.inPlay -= betTotal;
            Aptitude.GameController.Instance.playerBalance += betTotal;
            gameS.UpdateBalance(Aptitude.GameController.Instance.playerBalance);
            gameS.UpdateInPlayChips(gameS.inPlay);
        }

        /// <summary>
        /// chip is the seat's new total. When undo is false, the difference from lastBet is logged:
        /// lastBet 10 and chip 30 append 20 and set lastBet to 30. A total of zero or less only
        /// blanks the label and leaves the history and buttons untouched.
        /// </summary>
        public void ValueUpdates(int chip, bool undo = false)
        {
            this.betButtonValue = chip;
            BetButtonChipUpdate();
            if (chip > 0)
            {
                this.transform.GetChild(1).GetComponent<Image>().sprite = gameS.selectedBG;
                gameS.EnableGameButtons(GameUtil.ButtonType.CLEAR, true);
                gameS.EnableGameButtons(GameUtil.ButtonType.CANCELSPECIFIC, true);
                gameS.EnableGameButtons(GameUtil.ButtonType.DOUBLE, true);
                gameS.EnableGameButtons(GameUtil.ButtonType.EVEN, true);
                gameS.EnableGameButtons(GameUtil.ButtonType.ODD, true);
                gameS.EnableGameButtons(GameUtil.ButtonType.BET, true);
                gameS.SwitchBet(true);

                if (!undo)
                {
                    int betValue = chip - lastBet;
                    betHistory.AddLast(betValue);
                    lastBet = chip;
                }

                UpdateState(ButtonState.BET);
            }
            else
            {
                UpdateState(ButtonState.NORMAL);
            }
        }

        /// <summary>
        /// Resets this seat's display and history and removes it from seatBetDict. Once no seat
        /// holds a bet, Clear, Cancel Specific, Double and Bet are disabled, while Even and Odd
        /// stay enabled.
        /// </summary>
        internal void Clear()
        {
            this.transform.GetChild(1).GetComponent<Image>().sprite = gameS.normalBG;
            transform.GetChild(1).GetComponent<Animator>().enabled = false;
            betButtonValue = 0;
            gameS.seatBetDict.Remove(seat);
            betHistory.Clear();
            lastBet = 0;
            BetButtonChipUpdate();
            UpdateState(ButtonState.NORMAL);

            if (gameS.seatBetDict.Count <= 0)
            {
                gameS.EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                gameS.EnableGameButtons(GameUtil.ButtonType.CANCELSPECIFIC, false);
                gameS.EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
                gameS.EnableGameButtons(GameUtil.ButtonType.EVEN, true);
                gameS.EnableGameButtons(GameUtil.ButtonType.ODD, true);
                gameS.EnableGameButtons(GameUtil.ButtonType.BET, false);
            }
        }

        /// <summary>
        /// Splits betButtonValue into chip images, walking betChips from the last index down and
        /// taking at most one chip per denomination wherever the remainder covers it. Example with
        /// values 1, 5, 10, 50 and a total of 66: 50, 10, 5 and 1 are each taken once, leaving 0.
        /// </summary>
        private void BetButtonChipUpdate()
        {
            temp = betButtonValue;
            int[] tempChipArry = new int[gameS.betChipsController.betChips.Length];
            

            for (int i = gameS.betChipsController.betChips.Length - 1; i > -1; i--)
            {
                if (temp >= gameS.betChipsController.betChips[i].GetComponent<BetChip_STW>().chipValue)
                {
                    tempChipArry[i]++;
                    temp -= gameS.betChipsController.betChips[i].GetComponent<BetChip_STW>().chipValue;
                }
            }

            // Destroy is deferred to the end of the frame, so the child count stays stable while
            // this loop runs.
            for (int i = 0; i < ChipContainer.transform.childCount; i++)
            {
                Destroy(ChipContainer.transform.GetChild(i).gameObject);
            }

            for (int i = 0; i < tempChipArry.Length; i++)
            {
                for (int j = 0; j < tempChipArry[i]; j++)
                {
                    GameObject obj = Instantiate(chipImage, new Vector3(-50, -40, 0), Quaternion.identity, ChipContainer.transform);
                    obj.GetComponent<Image>().sprite = gameS.betChipsController.betChips[i].GetComponent<Image>().sprite;
                    // The local position overrides the world position passed to Instantiate,
                    // placing every image at the same offset inside the container.
                    obj.transform.localPosition = new Vector3(-40, -40, 0);
                }
            }
        }
    }
}
