/*
 * Drives one group bet area of a roulette table, a hot spot that covers several numbers at once.
 * On Start it registers itself in the shared GameR.grpBetButtons list and builds a chip visual
 * from the GameR prefab. Hovering lights the parents of the named ConnectButtons and sets a split
 * indicator chosen by how many names there are. A left click asks GameR to place a bet, and a
 * right click undoes the whole stack. valueUpdates records each raise in betHistory as the
 * difference from lastBet. Undo, OnUndo and Clear unwind that history.
 */
namespace AmericanRoulette {
	using System.Linq;
	using UnityEngine.EventSystems;
	using UnityEngine;

	public class GroupButton_RT : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
		public enum GroupBetType
        {
			Connecter = 0,
			R1 = 1,
			R2 = 2,
			R3 = 3,
			C1 = 4,
			C2 = 5,
			C3 = 6,
			FH = 7,
			SH = 8,
			EVEN = 9,
			ODD = 10,
			RED = 11,
			BLACK = 12,
			BetButton = 13,
		}

		public bool isButtonGroup;
		[Header ("Buttons")]
		public string[] ConnectButtons;
		[Space ()]
		Aptitude.GameController gameController;
		public BetHightlight_RT chipV;

		public GroupBetType _groupBetTypes;
		/// <summary>
		/// Running total placed on this spot. valueUpdates stores each new total minus this value
		/// as one betHistory entry.
		/// </summary>
		int lastBet;
		public string seat;
		public bool copyValues;

		/// <summary>
		/// Resolved through GetComponentInParent on every access, so the button must sit under a
		/// GameR object.
		/// </summary>
		GameR gameS {
			get {
				return GetComponentInParent <GameR>();
			}
		}
        public int ChipValue
        {
            get;
            set;
        }
        public System.Collections.Generic.LinkedList<int> betHistory
        {
            get;
            set;
        }
        void Start () {
            // Added to the static list here and removed in OnDestroy, so destroyed buttons do not
            // stay listed.
            GameR.grpBetButtons.Add(this);
            seat = this.name;
            gameController = Aptitude.GameController.Instance;
            betHistory = new System.Collections.Generic.LinkedList<int>();
            // The visual is first parented to this button so that its local scale and position put
            // it on the button. It is then moved to buttonContainer, and SetParent keeps its world
            // position by default.
            chipV = GameObject.Instantiate(gameS.betChipPrefab).GetComponent<BetHightlight_RT>();
            chipV.name = this.name + "CV";
            chipV.transform.SetParent(this.transform);
            chipV.transform.SetAsLastSibling();
            chipV.transform.localScale = new Vector3(1, 1, 1);
            chipV.transform.localPosition = new Vector3(0, 0, 0);
            chipV.gameObject.SetActive(false);
            chipV.seat = false;
            chipV.seatNo = seat;

            chipV.transform.SetParent(gameS.buttonContainer.transform);
            if (isButtonGroup)
            {
                GetComponent<UnityEngine.UI.Image>().enabled = false;
            }
            else
            {
                // An alpha of 0 hides the image without disabling the component.
                GetComponent<UnityEngine.UI.Image>().color = new Color(255, 255, 255, 0);
            }
        }
        public void OnPointerEnter( PointerEventData eventData ) {
            // Unity's null check also catches a destroyed visual, which is rebuilt. The rebuilt
            // visual starts inactive.
            if( chipV ) {
                if( chipV.gameObject.activeSelf ){
                    chipV.ShowUndo();
                }
            } else {
                updateChipV();
            }

            for( int i = 0; i < ConnectButtons.Length; i++ ) {
                GameObject.Find( ConnectButtons[ i ] ).transform.parent.GetComponent<UnityEngine.UI.Image>().enabled = true;
            }
            chipV.chipHighLightTxt.transform.parent.gameObject.SetActive(true);
            
            // The count of connected numbers picks the label. For example, four names give
            // Corner4. Counts not listed leave the indicator text unchanged.
            switch (ConnectButtons.Length)
            {
                case 2:
                    gameS.SplitIndicatorTxtUpdate(GameUtil.ButtonSplits.Split2);
                    break;
                case 3:
                    gameS.SplitIndicatorTxtUpdate(GameUtil.ButtonSplits.Street3);
                    break;
                case 4:
                    gameS.SplitIndicatorTxtUpdate(GameUtil.ButtonSplits.Corner4);
                    break;
                case 5:
                    gameS.SplitIndicatorTxtUpdate(GameUtil.ButtonSplits.TopLine5);
                    break;
                case 6:
                    gameS.SplitIndicatorTxtUpdate(GameUtil.ButtonSplits.Line6);
                    break;
                case 12:
                    gameS.SplitIndicatorTxtUpdate(GameUtil.ButtonSplits.Split12);
                    break;
                case 18:
                    gameS.SplitIndicatorTxtUpdate(GameUtil.ButtonSplits.Split18);
                    break;
                default:

                    break;
            }
            if (isButtonGroup)
            {
                GetComponent<UnityEngine.UI.Image>().enabled = true;
            }
        }
        public void OnPointerExit( PointerEventData eventData ) {
            // An empty string clears the indicator set on enter.
            gameS.SplitIndicatorTxtUpdate(string.Empty);
            for ( int i = 0; i < ConnectButtons.Length; i++ ) {
                GameObject.Find( ConnectButtons[ i ] ).transform.parent.GetComponent<UnityEngine.UI.Image>().enabled = false;
            }
            chipV.chipHighLightTxt.transform.parent.gameObject.SetActive(false);
            if (isButtonGroup)
            {
                GetComponent<UnityEngine.UI.Image>().enabled = false;
            }
        }

        public void OnPointerClick( PointerEventData eventData ) {
            if (eventData.button == PointerEventData.InputButton.Right)
            {
                Undo();
                gameS.PlayMusic(GameUtil.Music.UNDO);
            }
            else if(eventData.button == PointerEventData.InputButton.Left)
            {
                gameS.PlayMusic(GameUtil.Music.BUTTON);
                ClickBtn();
            }
        }
        void updateChipV()
        {
            chipV = GameObject.Instantiate(gameS.betChipPrefab).GetComponent<BetHightlight_RT>();
            chipV.name = this.name + "CV";
            chipV.transform.parent = this.transform;
            chipV.transform.SetAsLastSibling();
            chipV.transform.localScale = new Vector3(1, 1, 1);
            chipV.transform.localPosition = new Vector3(0, 0, 0);
            chipV.gameObject.SetActive(false);
            chipV.seat = false;
            chipV.seatNo = seat;

            chipV.transform.parent = gameS.buttonContainer.transform;
        }

		/// <summary>
		/// The request is sent only if the selected chip is at least 10 or at least 10 is already
		/// on this spot. For example, a 5 chip on an empty spot shows the minimum-bet message
		/// instead.
		/// </summary>
		void ClickBtn()
		{
            int chip = gameS.betChipsController.curSelectedChip;

            if (chip >= 10 || lastBet >= 10)
            {
                gameS.SendGroupBetRequest(this.gameObject.name, this.gameObject.name, OnError);
            }
            else
            {
                gameS.UpdateStatusMsg(Constants_RT.MIN_ALLOW_BET_10);
            }
        }

        /// <summary>
        /// Errors other than the two known types leave errorMsg empty, which clears the status
        /// line.
        /// </summary>
        void OnError(System.Exception e)
        {
            string errorMsg = string.Empty;
            if (e is GameUtil.NotEnoughCoinsException)
            {
                errorMsg = Constants_RT.NOT_ENOUGH_POINTS;
            }
            else if (e is GameUtil.MaxLimitReachedException)
            {
                errorMsg = Constants_RT.MAX_LIMIT_REACHED;
            }
            gameS.UpdateStatusMsg(errorMsg);
        }
        /// <summary>
        /// Resets the spot's display and history without refunding anything. The DOUBLE, CLEAR and
        /// BET buttons are switched off only when neither dictionary holds a bet.
        /// </summary>
        public void Clear()
        {
            gameS.groupBetDict.Remove(this.name);
            ChipValue = 0;

            if (chipV)
            {
                chipV.gameObject.SetActive(false);
                chipV.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = string.Empty;
                if (chipV.chipHighLightTxt)
                {
                    chipV.chipHighLightTxt.text = string.Empty;
                }
                
            }
            else
            {
                updateChipV();
            }
            if (gameS.seatBetDict.Count <= 0 && gameS.groupBetDict.Count <= 0)
            {
                gameS.EnablePlayButton(GameUtil.ButtonType.DOUBLE, false);
                gameS.EnablePlayButton(GameUtil.ButtonType.CLEAR, false);
                gameS.EnablePlayButton(GameUtil.ButtonType.BET, false);
            }
            betHistory.Clear();
            lastBet = 0;
        }
        /// <summary>
        /// Sums every increment and returns the sum. For example, a history of 10 then 15 gives 25,
        /// lastBet drops from 25 to 0, and 25 moves from inPlay back to the player balance. The
        /// valueUpdates call shows the sum before Clear hides the visual, and a zero sum makes
        /// valueUpdates call Clear itself.
        /// </summary>
        public void Undo()
        {
            int currentBet = 0;

            foreach (int item in betHistory)
            {
                currentBet += item;
            }
            lastBet -= currentBet;
            valueUpdates(currentBet, true);
            Clear();
            gameS.inPlay -= currentBet;
            gameController.playerBalance += currentBet;

            gameS.UpdateBalance(gameController.playerBalance);
            gameS.UpdateInPlayChips(gameS.inPlay);
        }
        /// <summary>
        /// Removes only the latest increment and expects betHistory to hold at least one entry.
        /// chip is the total to show afterwards. For example, with history 10, 15 and lastBet 25,
        /// OnUndo(10) drops 15 and leaves lastBet at 10. Balance and inPlay are not changed here.
        /// </summary>
        public void OnUndo(int chip)
        {
            int historyBet = betHistory.LastOrDefault();
            betHistory.RemoveLast();
            lastBet -= historyBet;
            valueUpdates(chip, true);
            if (betHistory.Count <= 0)
            {
                Clear();
                gameS.groupBetDict.Remove(this.gameObject.name);
            }
        }
        /// <summary>
        /// chip is the new cumulative amount on the spot, not the added chip. For example, with
        /// lastBet 10, a call with 25 records 15 and sets lastBet to 25. When undo is true, history
        /// is left alone, and a chip of zero or less clears the spot.
        /// </summary>
        public void valueUpdates( int chip, bool undo = false, bool initBet = false ) {
            if ( chip > 0 ) {
                if( !undo ) {
                    int currentBet = chip - lastBet;
                    betHistory.AddLast( currentBet );
                    lastBet = chip;
                }


                // The sprite follows the currently selected chip denomination rather than the
                // amount on the spot. If no denomination matches, the sprite stays as it was.
                for( int i = 0; i < gameS.betChipsController.betChips.Length; i++ ) {
                    if( gameS.betChipsController.curSelectedChip == gameS.betChipsController.betChips[i].GetComponent<BetChip_RT>().chips )
                    {
                        chipV.GetComponent<UnityEngine.UI.Image>().sprite = gameS.selectChipsSprites[i];
                    }
                }
				// Activates the highlight text's parent when lastBet is positive and at least one
				// connect button is listed.
				for ( int i = 0; i < ConnectButtons.Length; i++ ) {
                    if (lastBet > 0)
                    {
                        chipV.chipHighLightTxt.transform.parent.gameObject.SetActive(true);
                    }
				}

                if (chipV)
                {
                    chipV.gameObject.SetActive(true);
                    chipV.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = chip.ToString();
                }
                else
                {
                    updateChipV();
                }
                if (lastBet > 0)
                {
                    chipV.EnableChipHighlightValue();
                }

                chipV.chipHighLightTxt.text = chip.ToString();
                // When initBet is true, the play buttons are left as they are. Otherwise a new bet
                // turns on DOUBLE, CLEAR and BET and turns off REPEAT.
                if ( !initBet ) {
					gameS.EnablePlayButton(GameUtil.ButtonType.DOUBLE, true);
					gameS.EnablePlayButton(GameUtil.ButtonType.CLEAR, true);
					gameS.EnablePlayButton(GameUtil.ButtonType.BET, true);
					gameS.EnablePlayButton(GameUtil.ButtonType.REPEAT, false);
                }
            } else {
                Clear();
            }
        }

        void OnDestroy() {
            // betHistory is created in Start, so it can still be null if the object is destroyed
            // before Start runs.
            if (this.betHistory != null)
            {
                betHistory.Clear();
            }
            GameR.grpBetButtons.Remove( this );
        }

        /// <summary>
        /// Runs while the scene view draws gizmos. Ticking copyValues adds a
        /// EuropeanRoulette2.GroupButton_RT to this object and copies three fields into it. The
        /// flag is then reset so the copy happens once.
        /// </summary>
        void OnDrawGizmos () {
            if ( copyValues ) {
                EuropeanRoulette2.GroupButton_RT gb = this.gameObject.AddComponent <EuropeanRoulette2.GroupButton_RT>();
                gb.isButtonGroup = this.isButtonGroup;
                gb.ConnectButtons = this.ConnectButtons;
                gb.seat = this.seat;

                copyValues = false;
            }
        }
	}
}
