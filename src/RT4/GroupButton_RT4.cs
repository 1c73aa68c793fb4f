using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RT4
{
    /// <summary>
    /// One group bet spot (split, street, corner, line, dozen, column, half, colour, parity); its
    /// GameObject name is the groupBetDict key and ConnectButtons names the seats it covers.
    /// </summary>
    public class GroupButton_RT4 : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        public enum GroupBetType
        {
            Connecter, R1, R2, R3, C1, C2, C3, FH, SH, EVEN, ODD, RED, BLACK, BetButton
        }

        private GameR4 gameS { get { return GetComponentInParent<GameR4>(); } }
        public string[] ConnectButtons;
        public GroupBetType _groupBetTypes;
        public string seat;
        private int lastBet;
        // the stack on this spot: a copy of betChipPrefab whose first child's Text shows the total
        private GameObject chipV;
        private LinkedList<int> betHistory = new LinkedList<int>();

        private void Start()
        {
            GameR4.grpButtons.Add(this);
            seat = name;
            // The chip is placed on this spot, then moved under buttonContainer (keeping its place) so
            // it draws above the other spots.
            chipV = Instantiate(gameS.betChipPrefab);
            chipV.name = name + "CV";
            chipV.transform.SetParent(transform);
            chipV.transform.localScale = new Vector3(1, 1, 1);
            chipV.transform.localPosition = new Vector3(0, 0, 0);
            chipV.SetActive(false);
            chipV.transform.SetParent(gameS.buttonContainer);
        }

        /// <summary>
        /// Lights the glow (the Image of the parent's first child) of every covered seat.
        /// </summary>
        private void HighlightSeats(bool on)
        {
            foreach (string s in ConnectButtons)
                GameObject.Find(s).transform.parent.GetChild(0).GetComponent<Image>().enabled = on;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            HighlightSeats(true);
            switch (ConnectButtons.Length)
            {
                case 2: gameS.SplitIndicatorTxtUpdate(GameUtil.ButtonSplits.Split2); break;
                case 3: gameS.SplitIndicatorTxtUpdate(GameUtil.ButtonSplits.Street3); break;
                case 4: gameS.SplitIndicatorTxtUpdate(GameUtil.ButtonSplits.Corner4); break;
                case 5: gameS.SplitIndicatorTxtUpdate(GameUtil.ButtonSplits.TopLine5); break;
                case 6: gameS.SplitIndicatorTxtUpdate(GameUtil.ButtonSplits.Line6); break;
                case 12: gameS.SplitIndicatorTxtUpdate(GameUtil.ButtonSplits.Split12); break;
                case 18: gameS.SplitIndicatorTxtUpdate(GameUtil.ButtonSplits.Split18); break;
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            HighlightSeats(false);
            gameS.SplitIndicatorTxtUpdate(string.Empty);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                gameS.PlayMusic(GameUtil.Music.BUTTON);
                gameS.SendGroupBetRequest(name, name, OnError);
            }
            else if (eventData.button == PointerEventData.InputButton.Right && betHistory.Count > 0)
            {
                gameS.PlayMusic(GameUtil.Music.UNDO);
                gameS.SendClearSingleBetRequest(betHistory.Last(), name, true);
            }
        }

        public void OnError(Exception e)
        {
            string error = string.Empty;
            if (e is GameUtil.NotEnoughCoinsException)
                error = Constants_RT4.NOT_ENOUGH_POINTS;
            else if (e is GameUtil.MaxLimitReachedException)
                error = Constants_RT4.MAX_LIMIT_REACHED;

            gameS.UpdateStatusMsg(error);
        }

        /// <summary>
        /// dontClear keeps the spot's entry in groupBetDict while the chip and history are reset.
        /// </summary>
        public void Clear(bool dontClear = false)
        {
            if (!dontClear)
                gameS.groupBetDict.Remove(name);
            chipV.SetActive(false);
            chipV.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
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
        /// Takes back the latest step; chip is the new total to show.
        /// </summary>
        public void OnUndo(int chip)
        {
            int val = betHistory.LastOrDefault();
            betHistory.RemoveLast();
            lastBet -= val;
            valueUpdates(chip, true);
            if (betHistory.Count <= 0)
            {
                Clear();
                gameS.groupBetDict.Remove(name);
            }
        }

        /// <summary>
        /// chip is the spot's new total; a total of zero or less clears the spot.
        /// </summary>
        public void valueUpdates(int chip, bool undo = false, bool initBet = false)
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

                if (!initBet)
                {
                    gameS.EnablePlayButton(GameUtil.ButtonType.BET, true);
                    gameS.EnablePlayButton(GameUtil.ButtonType.DOUBLE, true);
                    gameS.EnablePlayButton(GameUtil.ButtonType.CLEAR, true);
                    gameS.EnablePlayButton(GameUtil.ButtonType.REPEAT, false);
                }
                chipV.SetActive(true);
                chipV.transform.GetChild(0).GetComponent<Text>().text = chip.ToString();
            }
            else
                Clear();
        }

        private void OnDestroy()
        {
            GameR4.grpButtons.Remove(this);
        }
    }
}
