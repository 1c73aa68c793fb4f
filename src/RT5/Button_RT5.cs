using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RT5
{
    /// <summary>
    /// One number cell on the table; its GameObject name is the seat key ("37" for double zero) used
    /// for bet requests, the chip lookup and seatBetDict.
    /// </summary>
    public class Button_RT5 : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        private GameR5 gameS { get { return GetComponentInParent<GameR5>(); } }
        [HideInInspector]
        public string seat;
        private int lastBet;
        public BetHightlight_RT5 chipV;
        private LinkedList<int> betHistory = new LinkedList<int>();

        private void Start()
        {
            GameR5.betButtons.Add(this);
            // Moving the first child to the end lets the later GetChild(0) calls reach the next
            // child, the chip value text.
            transform.GetChild(0).SetParent(transform);
            transform.GetChild(0).GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
            transform.GetChild(0).GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
            seat = name;
            UpdateChip();
            GetComponent<Button>().onClick.AddListener(() =>
            {
                gameS.SendBetRequest(name, OnError);
                gameS.PlayMusic(GameUtil.Music.BUTTON);
            });
            HoverImage().enabled = false;
        }

        /// <summary>
        /// Seat "0" keeps its hover image in its parent's second child, every other seat in its
        /// parent.
        /// </summary>
        private Image HoverImage()
        {
            return (seat == "0" ? transform.parent.GetChild(1) : transform.parent).GetComponent<Image>();
        }

        /// <summary>
        /// The chip goes under the container entry named " (seat)": seats 0, 37 and 1 to 12 on the
        /// left, 13 to 24 in the middle, 25 to 36 on the right. Seat "0" has it nudged to (5, 10).
        /// </summary>
        private void UpdateChip()
        {
            chipV = Instantiate(gameS.betChipPrefab).GetComponent<BetHightlight_RT5>();
            chipV.seatNo = seat;
            chipV.seat = true;
            int n = int.Parse(seat);
            Transform container = n <= 12 || n == 37 ? gameS.leftButtonContainer : n <= 24 ? gameS.midButtonContainer : gameS.rightButtonContainer;
            chipV.transform.SetParent(container.Find(" (" + seat + ")"));
            chipV.transform.localScale = new Vector3(1, 1, 1);
            chipV.transform.localPosition = seat == "0" ? new Vector3(5f, 10f, 0f) : new Vector3(0f, 0f, 0f);
            chipV.gameObject.SetActive(false);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Unity's bool test on chipV is false for a destroyed object, which is when the chip
            // gets rebuilt.
            if (!chipV)
                UpdateChip();
            else if (chipV.gameObject.activeSelf)
                chipV.ShowUndo();
            if (lastBet > 0 && chipV.chipHighLightTxt)
                chipV.chipHighLightTxt.transform.parent.parent.gameObject.SetActive(true);
            HoverImage().enabled = true;
            gameS.SplitIndicatorTxtUpdate(GameUtil.ButtonSplits.Single1);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (chipV.chipHighLightTxt)
                chipV.chipHighLightTxt.transform.parent.parent.gameObject.SetActive(false);
            HoverImage().enabled = false;
            gameS.SplitIndicatorTxtUpdate(string.Empty);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Right)
            {
                Undo();
                gameS.PlayMusic(GameUtil.Music.UNDO);
            }
        }

        /// <summary>
        /// Any other exception type sends an empty status message.
        /// </summary>
        public void OnError(Exception e)
        {
            string error = string.Empty;
            if (e is GameUtil.NotEnoughCoinsException)
                error = RT3.Constants_RT3.NOT_ENOUGH_POINTS;
            else if (e is GameUtil.MaxLimitReachedException)
                error = RT3.Constants_RT3.MAX_LIMIT_REACHED;

            gameS.UpdateStatusMsg(error);
        }

        /// <summary>
        /// dontClear keeps the seat's entry in seatBetDict while the chip and history are reset.
        /// </summary>
        public void Clear(bool dontClear = false)
        {
            if (!dontClear)
                gameS.seatBetDict.Remove(seat);
            if (chipV)
            {
                chipV.gameObject.SetActive(false);
                chipV.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
                if (chipV.chipHighLightTxt)
                    chipV.chipHighLightTxt.text = string.Empty;
            }
            else
                UpdateChip();
            if (gameS.inPlay <= 0)
            {
                gameS.EnablePlayButton(GameUtil.ButtonType.BET, false);
                gameS.EnablePlayButton(GameUtil.ButtonType.DOUBLE, false);
                gameS.EnablePlayButton(GameUtil.ButtonType.CLEAR, false);
            }
            betHistory.Clear();
            lastBet = 0;
        }

        /// <summary>
        /// Returns the whole stake on this seat to the balance.
        /// </summary>
        public void Undo()
        {
            int val = betHistory.Sum();
            lastBet -= val;
            // Adjusted before Clear, which checks inPlay to decide whether to disable the buttons.
            gameS.inPlay -= val;
            gameS.balance += val;
            gameS.UpdateBalance(gameS.balance);
            gameS.UpdateInPlayChips(gameS.inPlay);
            ValueUpdates(val, true);
            Clear();
        }

        /// <summary>
        /// Takes back only the latest step; chip is the new total to show.
        /// </summary>
        public void OnUndo(int chip)
        {
            int val = betHistory.LastOrDefault();
            betHistory.RemoveLast();
            lastBet -= val;
            ValueUpdates(chip, true);
            if (betHistory.Count <= 0)
            {
                Clear();
                gameS.seatBetDict.Remove(seat);
            }
        }

        /// <summary>
        /// chip is the seat's new total; a total of zero or less clears the seat.
        /// </summary>
        public void ValueUpdates(int chip, bool undo = false, bool initBet = false)
        {
            if (chip > 0)
            {
                if (!undo)
                {
                    // Stores the increment: totals 10 then 25 give history 10, 15.
                    betHistory.AddLast(chip - lastBet);
                    lastBet = chip;
                }

                // The stack shows the sprite of the chip currently selected.
                for (int i = 0; i < gameS.betChipsController.betChips.Length; i++)
                {
                    if (gameS.betChipsController.curSelectedChip == gameS.betChipsController.betChips[i].chips)
                        chipV.GetComponent<Image>().sprite = gameS.betChipsController.betChips[i].GetComponent<Image>().sprite;
                }

                if (lastBet > 0 && chipV.chipHighLightTxt)
                    chipV.chipHighLightTxt.transform.parent.parent.gameObject.SetActive(true);
                HoverImage().enabled = true;

                // initBet leaves the bet, double, clear and repeat buttons as they are.
                if (!initBet)
                {
                    gameS.EnablePlayButton(GameUtil.ButtonType.BET, true);
                    gameS.EnablePlayButton(GameUtil.ButtonType.DOUBLE, true);
                    gameS.EnablePlayButton(GameUtil.ButtonType.CLEAR, true);
                    gameS.EnablePlayButton(GameUtil.ButtonType.REPEAT, false);
                }
                chipV.gameObject.SetActive(true);
                chipV.transform.GetChild(0).GetComponent<Text>().text = chip.ToString();
                if (chipV.chipHighLightTxt)
                    chipV.chipHighLightTxt.text = chip.ToString();
            }
            else
                Clear();
        }

        private void OnDestroy()
        {
            GameR5.betButtons.Remove(this);
        }
    }
}
