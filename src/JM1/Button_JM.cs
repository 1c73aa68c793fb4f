using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace JM1
{
    /// <summary>
    /// A one-digit seat of the board, as STW2's Button_STW without the typed amount. betHistory
    /// keeps the size of each stake added, so a right click takes back the newest one.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class Button_JM : MonoBehaviour, IPointerClickHandler
    {
        private GameJM gameS { get { return GetComponentInParent<GameJM>(); } }

        public LinkedList<int> betHistory { get; set; }
        [HideInInspector]
        public string seat;
        private int lastBet = 0;

        /// <summary>
        /// Child order as on Button_STW: child 0 holds the value label at child 1, child 1 the seat
        /// label at child 0.
        /// </summary>
        private Text valueTxt { get { return transform.GetChild(0).GetChild(1).GetComponent<Text>(); } }

        /// <summary>
        /// The seat is the object's name, by which GameJM finds the button.
        /// </summary>
        public void InitButton()
        {
            seat = name;
            GameJM.betButtons.Add(this);
            transform.GetChild(1).GetChild(0).GetComponent<Text>().text = seat;
            betHistory = new LinkedList<int>();
            GetComponent<Button>().onClick.AddListener(() =>
            {
                gameS.PlayMusic(GameUtil.Music.BUTTON);
                gameS.SendBetRequest(seat, OnError);
            });
        }

        public void OnError(Exception e)
        {
            if (e is GameUtil.NotEnoughCoinsException)
                gameS.UpdateStatusMsg(STW2.Constants_STW.NOT_ENOUGH_POINTS);
            else if (e is GameUtil.MaxLimitReachedException)
                gameS.UpdateStatusMsg(STW2.Constants_STW.MAX_LIMIT_REACHED);
        }

        internal void ResetData()
        {
            valueTxt.text = string.Empty;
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
