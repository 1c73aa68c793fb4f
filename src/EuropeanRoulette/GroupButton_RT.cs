/*
 * Drives one clickable area of a roulette betting table that covers a group bet, such as a split,
 * street, dozen or colour, linked to the number cells named in ConnectButtons. Start registers the
 * button in GameR.grpBetButtons and builds a hidden chip marker, chipV, that shows the bet total.
 * Pointer enter and exit light and unlight the linked cells and set the split label. A left click
 * asks GameR to place the bet, and a right click takes back the whole stake. GameR then calls
 * valueUpdates with the new running total, and OnUndo or Clear to roll it back, so lastBet and
 * betHistory must stay in step across those calls.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.Linq;
using Aptitude;
using System.Collections.Generic;

namespace EuropeanRoulette2
{
    public class GroupButton_RT : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        /// <summary>
        /// When true, this object's own Image stays hidden and is shown only while the pointer is
        /// over it. Otherwise it is kept fully transparent.
        /// </summary>
        public bool isButtonGroup;
        [Header("Buttons")]
        public string[] ConnectButtons;
        [Space]
		private GameController gameController;
        public BetHightlight_RT chipV;
        public GroupBetType _groupBetTypes;
        public enum GroupBetType
        {
            Connecter,
            R1,
            R2,
            R3,
            C1,
            C2,
            C3,
            FH,
            SH,
            EVEN,
            ODD,
            RED,
            BLACK,
            BetButton
        }
        /// <summary>
        /// Running total staked on this button. valueUpdates stores each total here and records the
        /// step from the previous one in betHistory.
        /// </summary>
        private int lastBet;
        private GameR gameS
        {
            // Resolved through the parent hierarchy on every access rather than cached, so this
            // button only works while it sits under a GameR.
            get { return this.GetComponentInParent<GameR>(); }
        }
        public string seat;
        private void Start()
        {
            GameR.grpBetButtons.Add(this);
            seat = gameObject.name;
			gameController = GameController.Instance;
            betHistory = new LinkedList<int>();
            // The marker is parented here first so its local scale and position reset to this
            // button. It is then moved to buttonContainer, keeping its world position, so it draws
            // above the table.
            chipV = Instantiate(gameS.betChipPrefab).GetComponent<BetHightlight_RT>();
            chipV.name = gameObject.name + "CV";
            chipV.transform.SetParent(transform);
            chipV.transform.SetAsLastSibling();
            chipV.transform.localScale = new Vector3(1f, 1f, 1f);
            chipV.transform.localPosition = new Vector3(0f, 0f, 0f);
            chipV.gameObject.SetActive(false);
            chipV.seat = false;
            chipV.seatNo = seat;
            chipV.transform.SetParent(gameS.buttonContainer.transform);
            if (isButtonGroup)
            {
                GetComponent<Image>().enabled = false;
            }
            else
            {
                // Alpha 0 hides the Image while it stays enabled, so the area is still hit by
                // pointer raycasts.
                GetComponent<Image>().color = new Color(255f, 255f, 255f, 0f);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Unity's overloaded bool test is false for a destroyed marker too, in which case it
            // is rebuilt before use.
            if (chipV)
            {
                if (chipV.gameObject.activeSelf)
                {
                    chipV.ShowUndo();
                }
            }
            else {
                updateChipV();
            }
            for (int i = 0; i < ConnectButtons.Length; i++)
            {
                GameObject.Find(ConnectButtons[i]).transform.parent.GetComponent<Image>().enabled = true;
            }
            chipV.chipHighLightTxt.transform.parent.gameObject.SetActive(true);

            #region Switch Statement For Chip Lable

            // Only these counts change the label. Any other length leaves the previous text in
            // place.
            switch (ConnectButtons.Length)
            {
                case 2:
                    {
                        gameS.SplitIndicatorTxtUpdate(GameUtil.ButtonSplits.Split2);
                        break;
                    }
                case 3:
                    {
                        gameS.SplitIndicatorTxtUpdate(GameUtil.ButtonSplits.Street3);
                        break;
                    }
                case 4:
                    {
                        gameS.SplitIndicatorTxtUpdate(GameUtil.ButtonSplits.Corner4);
                        break;
                    }
                case 5:
                    {
                        gameS.SplitIndicatorTxtUpdate(GameUtil.ButtonSplits.TopLine5);
                        break;
                    }
                case 6:
                    {
                        gameS.SplitIndicatorTxtUpdate(GameUtil.ButtonSplits.Line6);
                        break;
                    }
                case 12:
                    {
                        gameS.SplitIndicatorTxtUpdate(GameUtil.ButtonSplits.Split12);
                        break;
                    }
                case 18:
                    {
                        gameS.SplitIndicatorTxtUpdate(GameUtil.ButtonSplits.Split18);
                        break;
                    }
            }

            #endregion

            if (isButtonGroup)
            {
                GetComponent<Image>().enabled = true;
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // Clearing the label first undoes whatever text the matching enter call set.
            gameS.SplitIndicatorTxtUpdate(String.Empty);

            for (int i = 0; i < ConnectButtons.Length; i++)
            {
                GameObject.Find(ConnectButtons[i]).transform.parent.GetComponent<Image>().enabled = false;
            }
            chipV.chipHighLightTxt.transform.parent.gameObject.SetActive(false);
            if (isButtonGroup)
            {
                GetComponent<Image>().enabled = false;
            }
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            // A right click returns the entire stake through Undo. A left click places a bet.
            // Other buttons do nothing.
            if (eventData.button == PointerEventData.InputButton.Right)
            {
                Undo();
                gameS.PlayMusic(GameUtil.Music.UNDO);
            }
            else if (eventData.button == PointerEventData.InputButton.Left)
            {
                ClickBtn();
                gameS.PlayMusic(GameUtil.Music.BUTTON);
            }
        }
        /// <summary>
        /// Repeats the marker setup from Start. It is used wherever the marker has been destroyed.
        /// </summary>
        private void updateChipV()
        {
            chipV = Instantiate(gameS.betChipPrefab).GetComponent<BetHightlight_RT>();
            chipV.name = gameObject.name + "CV";
            chipV.transform.parent = transform;
            chipV.transform.SetAsLastSibling();
            chipV.transform.localScale = new Vector3(1f, 1f, 1f);
            chipV.transform.localPosition = new Vector3(0f, 0f, 0f);
            chipV.gameObject.SetActive(false);
            chipV.seat = false;
            chipV.seatNo = seat;
            chipV.transform.parent = gameS.buttonContainer.transform;
        }
        private void ClickBtn()
        {
            int chip = gameS.betChipsController.curSelectedChip;
            // A bet is refused only when both the selected chip and the current total are below
            // 10. For example, a chip of 5 is accepted once 10 is already on the button.
            if (chip >= 10 || lastBet >= 10)
            {
                gameS.SendGroupBetRequest(gameObject.name, gameObject.name, OnError);
            }
            else
            {
                gameS.UpdateStatusMsg(Constants_RT.MIN_ALLOW_BET_10);
            }
        }

        /// <summary>
        /// Exceptions of any other type still post a status update, with an empty message.
        /// </summary>
        private void OnError(Exception e)
        {
            string msg = "";
            if (e is GameUtil.NotEnoughCoinsException)
                msg = Constants_RT.NOT_ENOUGH_POINTS;
            else if (e is GameUtil.MaxLimitReachedException)
                msg = Constants_RT.MAX_LIMIT_REACHED;
            gameS.UpdateStatusMsg(msg);
        }

        /// <summary>
        /// Resets this button to no bet. It removes its entry from groupBetDict, hides the marker
        /// and empties its texts, and drops the history. The DOUBLE, CLEAR and BET buttons are
        /// disabled only when neither seat nor group bets remain.
        /// </summary>
        public void Clear()
        {
            gameS.groupBetDict.Remove(name);
            ChipValue=0;
            if (chipV)
            {
                chipV.gameObject.SetActive(false);
                chipV.transform.GetChild(0).GetComponent<Text>().text = String.Empty;
                if (chipV.chipHighLightTxt)
                {
                    chipV.chipHighLightTxt.text = String.Empty;
                }
            }
            else
            {
                updateChipV();
            }
            if (gameS.seatBetDict.Count <= 0 &&
                gameS.groupBetDict.Count <= 0)
            {
                gameS.EnablePlayButton(GameUtil.ButtonType.DOUBLE, false);
                gameS.EnablePlayButton(GameUtil.ButtonType.CLEAR, false);
                gameS.EnablePlayButton(GameUtil.ButtonType.BET, false);
            }
            betHistory.Clear();
            lastBet=0;
        }
        /// <summary>
        /// Refunds the sum of all recorded steps. For a history of 10 then 20, it returns 30 to the
        /// balance and takes 30 from inPlay. The valueUpdates call with undo set records nothing,
        /// and Clear then hides the marker and zeroes lastBet.
        /// </summary>
        public void Undo()
        {
            int value = 0;
            foreach(int val in betHistory)
            {
                value += val;
            }
            lastBet-=value;
            valueUpdates(value, true);
			Clear();

            gameS.inPlay -= value;
            gameController.playerBalance += value;
            gameS.UpdateBalance(gameController.playerBalance);
            gameS.UpdateInPlayChips(gameS.inPlay);
        }

        /// <summary>
        /// Steps back one recorded increment. RemoveLast throws on an empty list, so this needs at
        /// least one entry in betHistory. The chip argument is shown as the new total without being
        /// added to the history.
        /// </summary>
        public void OnUndo(int chip)
        {
            int lastBetVal = betHistory.LastOrDefault();
            betHistory.RemoveLast();
            lastBet-=lastBetVal;
            valueUpdates(chip, true);
            if (betHistory.Count <= 0)
            {
                Clear();
                gameS.groupBetDict.Remove(gameObject.name);
            }
        }
        public LinkedList<int> betHistory
        {
            get;
            set;
        }
        public int ChipValue
        {
            get;
            set;
        }

        /// <summary>
        /// chip is the button's new cumulative total, not the chip just added. With lastBet 10 and
        /// chip 30, it stores a step of 20 and sets lastBet to 30. A total of 0 or less clears the
        /// button.
        /// </summary>
        public void valueUpdates(int chip, bool undo =false, bool initBet = false)
        {
            if (chip > 0)
            {
                if (!undo)
                {
                    int chipVal = chip - lastBet;
                    betHistory.AddLast(chipVal);
                    lastBet = chip;
                }
                for (int i = 0; i < gameS.betChipsController.betChips.Length; i++)
                {
                    // Uses the sprite whose index matches the bet chip equal to the currently
                    // selected value. If none matches, the sprite is left unchanged.
                    if (gameS.betChipsController.curSelectedChip == gameS.betChipsController.betChips[i].GetComponent<BetChip_RT>().chips)
                    {
                        chipV.GetComponent<Image>().sprite = gameS.selectChipsSprites[i];
                    }
                }
                for (int i = 0; i < ConnectButtons.Length; i++)
                {
                    if (lastBet > 0)
                    {
                        chipV.chipHighLightTxt.transform.parent.gameObject.SetActive(true);
                    }
                }
                if (chipV)
                {
                    chipV.gameObject.SetActive(true);
                    chipV.transform.GetChild(0).GetComponent<Text>().text = chip.ToString();
                }
                else
                {
                    // A marker rebuilt here stays hidden and without its count text until the next
                    // update.
                    updateChipV();
                }
                if (lastBet > 0)
                {
                    chipV.EnableChipHighlightValue();
                }
                chipV.chipHighLightTxt.text = chip.ToString();
                // When initBet is set, the action buttons are left as they are. Otherwise DOUBLE,
                // CLEAR and BET are enabled and REPEAT is disabled.
                if (!initBet)
                {
                    gameS.EnablePlayButton(GameUtil.ButtonType.DOUBLE, true);
                    gameS.EnablePlayButton(GameUtil.ButtonType.CLEAR, true);
                    gameS.EnablePlayButton(GameUtil.ButtonType.BET, true);
                    gameS.EnablePlayButton(GameUtil.ButtonType.REPEAT, false);
                }
            }
            else
            {
                Clear();
            }
        }
        void OnDestroy()
        {
            // Checked because betHistory is only created in Start, which may not have run before
            // destruction.
            if(betHistory!=null)
            {
                betHistory.Clear();
            }
            GameR.grpBetButtons.Remove(this);
        }
    }
}
