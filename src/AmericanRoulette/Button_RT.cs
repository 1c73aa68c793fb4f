/*
 * Each number spot on the betting table is a Button_RT, kept in the static GameR.betButtons list
 * for its lifetime. A left click goes through the Button's onClick to numberSelection, which
 * either sends a chip bet to GameR or opens the spot's InputField for typing. GameR answers
 * through valueUpdates with the spot's new total, or through OnError. betHistory and lastBet
 * record each raise as a delta, so OnUndo can step back one raise and Undo can refund them all.
 * The chip marker chipV shows the stake, and updateChip rebuilds it whenever it has been
 * destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Aptitude;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace AmericanRoulette
{
	public class Button_RT : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler {
        /// <summary>
        /// Holds the amount added by each accepted raise, in order; the entries sum to the stake on
        /// this spot.
        /// </summary>
        public LinkedList<int> betHistory = new LinkedList<int>();
        public bool red;

        [HideInInspector]
        public string seat;

        GameController gameController;



        /// <summary>
        /// Total stake after the last recorded raise, used by valueUpdates to turn a new total into
        /// a delta.
        /// </summary>
        private int lastBet;

        public BetHightlight_RT chipV;

		#region

		private GameR gameS
		{
			get
			{
				return GetComponentInParent<GameR>();
			}
		}

		public int ChipValue
		{
			get;
			set;
		}

		#endregion

		private InputField inputField;

		void Start () {
			GameR.betButtons.Add (this);
			gameController = GameController.Instance;
			transform.GetChild (0).SetParent (transform);
			// Zeroing both offsets stretches child 0 to fill this button's rect.
			transform.GetChild (0).GetComponent<RectTransform> ().offsetMin = new Vector2 (0f, 0f);
			transform.GetChild (0).GetComponent<RectTransform> ().offsetMax = new Vector2 (0f, 0f);

			// The GameObject name is the seat key used in seatBetDict and in bet requests, and
			// through seatNo in the marker's Undo lookup.
			seat = name;
			chipV = Instantiate (gameS.betChipPrefab).GetComponent<BetHightlight_RT>();
            chipV.seatNo = seat;
            chipV.seat = true;
            chipV.transform.SetParent(transform);
            chipV.transform.SetAsLastSibling();
            chipV.transform.localScale = new Vector3(1f, 1f, 1f);
            chipV.transform.localPosition = new Vector3(0f, 0f, 0f);
            chipV.gameObject.SetActive (false);

            // The marker is moved under a column container by seat name. 0 and 37 go to
            // buttonContainer, while 1–12, 13–24 and 25–36 go to the left, mid and right
            // containers. Those are looked up as children named like " (7)", with a leading space.
            // Any other name leaves the marker under this button.
            switch (seat)
            {
                case "37":
                case "0":
                    chipV.transform.parent = gameS.buttonContainer;
                    break;
                case "1":
                case "2":
                case "3":
                case "4":
                case "5":
                case "6":
                case "7":
                case "8":
                case "9":
                case "10":
                case "11":
                case "12":
                    Transform ts1 = gameS.leftButtonContainer.Find(" (" + seat + ")");
                    chipV.transform.SetParent(ts1);
                    break;
                case "13":
                case "14":
                case "15":
                case "16":
                case "17":
                case "18":
                case "19":
                case "20":
                case "21":
                case "22":
                case "23":
                case "24":
                    Transform ts2 = gameS.midButtonContainer.Find(" (" + seat + ")");
                    chipV.transform.SetParent(ts2);
                    break;
                case "25":
                case "26":
                case "27":
                case "28":
                case "29":
                case "30":
                case "31":
                case "32":
                case "33":
                case "34":
                case "35":
                case "36":
                    Transform ts3 = gameS.rightButtonContainer.Find(" (" + seat + ")");
                    chipV.transform.SetParent(ts3);
                    break;
            }
			GetComponent<Button>().onClick.AddListener(numberSelection);

			transform.parent.GetComponent<Image>().enabled = false;
            // OnEnable runs before Start, so inputField is already set here.
            DisableInputField();
		}

        void updateChip()
        {
			// Rebuilds the marker exactly as Start does; callers use this when chipV no longer
			// exists.
			chipV = Instantiate(gameS.betChipPrefab).GetComponent<BetHightlight_RT>();
			chipV.seatNo = seat;
			chipV.seat = true;
			chipV.transform.SetParent(transform);
			chipV.transform.SetAsLastSibling();
			chipV.transform.localScale = new Vector3(1f, 1f, 1f);
			chipV.transform.localPosition = new Vector3(0f, 0f, 0f);
			chipV.gameObject.SetActive(false);
            switch (seat)
            {
                case "0":
                case "37":
                    chipV.transform.parent = gameS.buttonContainer;
                    break;
                case "1":
                case "2":
                case "3":
                case "4":
                case "5":
                case "6":
                case "7":
                case "8":
                case "9":
                case "10":
                case "11":
                case "12":
                    Transform ts1 = gameS.leftButtonContainer.Find(" (" + seat + ")");
                    chipV.transform.SetParent(ts1);
                    break;
                case "13":
                case "14":
                case "15":
                case "16":
                case "17":
                case "18":
                case "19":
                case "20":
                case "21":
                case "22":
                case "23":
                case "24":
                    Transform ts2 = gameS.midButtonContainer.Find(" (" + seat + ")");
                    chipV.transform.SetParent(ts2);
                    break;
                case "25":
                case "26":
                case "27":
                case "28":
                case "29":
                case "30":
                case "31":
                case "32":
                case "33":
                case "34":
                case "35":
                case "36":
                    Transform ts3 = gameS.rightButtonContainer.Find(" (" + seat + ")");
                    chipV.transform.SetParent(ts3);
                    break;
            }
        }

		void OnEnable()
		{
			// The input field is expected as the parent's second child. Removing all listeners
			// first keeps repeated enables from stacking handlers. Only KEYBOARD input gets a
			// listener, so typing sends a bet on each change.
			inputField = transform.parent.GetChild(1).GetComponent<InputField> ();
			inputField.onValueChanged.RemoveAllListeners ();
			InputType type = UIManager.Instance.inputType;

			switch (type) {
			case InputType.KEYBOARD:
				inputField.onValueChanged.AddListener ((string data) => {
					SendBetRequest(data);
				});
				break;
			}
		}

		public void OnPointerEnter (PointerEventData eventData)
		{
			transform.parent.GetComponent<Image> ().enabled = true;
            // A destroyed marker tests false here and is rebuilt; a live but hidden one is left
            // hidden.
            if (chipV)
            {
                if (chipV.gameObject.activeSelf)
                {
                    chipV.ShowUndo();
                }
            }
            else
            {
                updateChip();
            }

            gameS.SplitIndicatorTxtUpdate (GameUtil.ButtonSplits.Single1);
			chipV.chipHighLightTxt.transform.parent.gameObject.SetActive(true);
		}

		public void OnPointerExit (PointerEventData eventData)
		{
			transform.parent.GetComponent<Image> ().enabled = false;
			gameS.SplitIndicatorTxtUpdate (string.Empty);
			chipV.chipHighLightTxt.transform.parent.gameObject.SetActive(false);
		}

		public void OnPointerClick (PointerEventData eventData)
		{
			// Only the right button is handled here; left clicks reach numberSelection through the
			// Button's onClick.
			if(eventData.button==PointerEventData.InputButton.Right)
			{
				Undo ();
				gameS.PlayMusic (GameUtil.Music.UNDO);
			}
		}

		void SendBetRequest(string chipData)
		{
			// An emptied field means removing the bet. If GameR holds a stake for this seat, a
			// clear request is sent with it; otherwise the spot is just reset locally.
			if(chipData.Length<=0)
			{
				if(gameS.seatBetDict.ContainsKey(seat))
				{
					gameS.SendClearSingleBetRequest(gameS.seatBetDict[seat],seat,false);
				}
				else
				{
					Clear ();
				}
			}
			else
			{
				Debug.Log(chipData);
				// int.Parse throws on text that is not a whole number, so the field must supply
				// digits only.
				int data = int.Parse (chipData);
				gameS.SendBetRequest (gameObject.name,data,OnError);
			}
		}

		public void numberSelection()
		{
			gameS.PlayMusic (GameUtil.Music.BUTTON);
			InputType type = UIManager.Instance.inputType;
			switch (type) {
			case InputType.CHIPS:
				gameS.SendBetRequest (gameObject.name, OnError);
				break;
			default:
				// Other spots' fields are closed first so only this one is open, and the marker is
				// hidden while typing.
				gameS.DisableInputFields ();
				inputField.gameObject.SetActive (true);
				inputField.Select ();
				chipV.gameObject.SetActive (false);
				break;
			}
		}

        public void DisableInputField()
        {
            if (ChipValue > 0)
            {
                chipV.gameObject.SetActive(true);
            }
            inputField.gameObject.SetActive(false);
        }

		public void OnError(Exception e)
		{
			// Drops the last typed character so a rejected keystroke is undone, e.g. "1005"
			// becomes "100"; a one-character entry is left as it is.
			if(inputField!=null && inputField.text.Length>1)
				inputField.text = inputField.text.Substring(0,(inputField.text.Length-1));
			string msg = string.Empty;
			if(e is GameUtil.NotEnoughCoinsException)
			{
				msg = Constants_RT.NOT_ENOUGH_POINTS;
			}
			else if(e is GameUtil.MaxLimitReachedException)
			{
				msg = Constants_RT.MAX_LIMIT_REACHED;
			}
			// Exceptions of other types pass an empty message.
			gameS.UpdateStatusMsg (msg);
		}

		public void Clear()
		{
			inputField.text = string.Empty;
			gameS.seatBetDict.Remove (seat);
			ChipValue = 0;
            if (chipV)
            {
                chipV.gameObject.SetActive(false);
                chipV.transform.GetChild(0).GetComponent<Text>().text = string.Empty;

                if (chipV.chipHighLightTxt)
                {
                    chipV.chipHighLightTxt.text = string.Empty;
                }
                chipV.chipHighLightTxt.transform.parent.gameObject.SetActive(false);
            }
            else{
                updateChip();
            }
            // Once no seat or group bet remains, DOUBLE, CLEAR and BET are turned off.
            if (gameS.seatBetDict.Count<=0 && gameS.groupBetDict.Count<=0)
			{
				gameS.EnablePlayButton (GameUtil.ButtonType.DOUBLE,false);
				gameS.EnablePlayButton (GameUtil.ButtonType.CLEAR,false);
				gameS.EnablePlayButton (GameUtil.ButtonType.BET,false);
			}
			betHistory.Clear ();
			lastBet = 0;
		}

		public void Undo()
		{
			// Refunds the whole stake: with a history of 10 and 20, 30 goes back to the balance
			// and comes off inPlay. Clear runs after valueUpdates, so the spot ends up empty.
			int chipHistory = 0;
			foreach(int data in betHistory)
			{
				chipHistory += data;
			}
			lastBet -= chipHistory;
			valueUpdates (chipHistory,true);
			Clear ();
			gameS.inPlay -= chipHistory;
			gameController.playerBalance += chipHistory;
			gameS.UpdateBalance (gameController.playerBalance);
			gameS.UpdateInPlayChips (gameS.inPlay);
		}

		public void OnUndo(int chip)
		{
			// betHistory must not be empty, because RemoveLast throws InvalidOperationException on
			// an empty list. chip is the new total to display, and undo true keeps it out of the
			// history.
			int val = betHistory.LastOrDefault();
			betHistory.RemoveLast ();
			lastBet -= val;
			valueUpdates (chip,true);
			if(betHistory.Count<=0)
			{
				Clear ();
				gameS.seatBetDict.Remove (seat);
			}
		}

		public void valueUpdates(int chip,bool undo = false,bool initBet=false)
		{
			if (chip > 0) {
				inputField.text = chip.ToString ();
				ChipValue = chip;
				if (!undo) {
					// chip is the new total, so the history stores only the raise: with lastBet 10
					// and chip 30, this pushes 20 and sets lastBet to 30.
					int chipValue = chip - lastBet;
					betHistory.AddLast (chipValue);
					lastBet = chip;
				}
				// Picks the marker sprite at the index of the chip whose value equals
				// curSelectedChip, so selectChipsSprites must line up with betChips.
				for (int i = 0; i < gameS.betChipsController.betChips.Length; i++)
				{

						if (gameS.betChipsController.curSelectedChip == gameS.betChipsController.betChips[i].GetComponent<BetChip_RT>().chips)
						{
							chipV.GetComponent<Image>().sprite = gameS.selectChipsSprites[i];
					}
				}
				// With initBet set, the play buttons are left as they are.
				if(!initBet)
				{
					gameS.EnablePlayButton (GameUtil.ButtonType.DOUBLE,true);
					gameS.EnablePlayButton (GameUtil.ButtonType.CLEAR,true);
					gameS.EnablePlayButton (GameUtil.ButtonType.REPEAT,false);
					gameS.EnablePlayButton (GameUtil.ButtonType.BET,true);
				}
				chipV.gameObject.SetActive (true);
				// In keyboard mode the marker stays hidden while the input field is visible.
				if((UIManager.Instance.inputType==InputType.KEYBOARD) && inputField.gameObject.activeInHierarchy)
				{
					chipV.gameObject.SetActive(false);
				}
				chipV.transform.GetChild (0).GetComponent<Text> ().text = chip.ToString ();
				chipV.chipHighLightTxt.text = chip.ToString ();
				// The value popup flashes for three seconds only when a recorded stake exists.
				if (lastBet > 0)
				{
					chipV.EnableChipHighlightValue();
				}
			}
			else
			{
				// A zero or negative total clears the spot.
				Clear ();
			}
		}

		void OnDestroy()
		{
			if (betHistory != null) {
				betHistory.Clear();
			}
			// The list is static, so a destroyed button must remove itself or it would stay
			// listed.
			GameR.betButtons.Remove (this);
		}
	}
}
