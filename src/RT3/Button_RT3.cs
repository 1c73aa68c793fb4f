/*
 * Each numbered bet button, whose seat key is its GameObject name, adds itself to the shared
 * static GameR3.betButtons list on Start and builds a chip display (chipV) from the game's prefab.
 * That chip is placed under a matching cell in one of three containers. A click sends a bet
 * request to the GameR3 found above the button. The seat's new total comes back through
 * valueUpdates, which records each increase in betHistory and shows the chip. OnUndo removes the
 * last increase, Undo refunds the whole history to the game's balance and in-play totals, and
 * Clear resets the chip, the history and lastBet.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using System.Linq;
using Aptitude;
namespace RT3
{
	public class Button_RT3 : MonoBehaviour , IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
	{
		/// <summary>
		/// This is looked up again on every access, so a GameR3 must always exist somewhere above
		/// this button.
		/// </summary>
		private GameR3  gameS {get {return GetComponentInParent<GameR3 > ();}} 
		public bool red;
		[HideInInspector]
		public string seat;
		/// <summary>
		/// Holds the seat total last passed to valueUpdates; each new total minus this value
		/// becomes a betHistory entry.
		/// </summary>
		private int lastBet;
		public int ChipValue {get;set;}
		public BetHightlight_RT3 chipV;
		/// <summary>
		/// Holds one increase per valueUpdates call, so reported totals of 10 and then 30 store 10
		/// and 20; Undo sums the entries and OnUndo removes the last one.
		/// </summary>
		public LinkedList<int> betHistory = new LinkedList<int>();


		private void Start()
		{
			GameR3.betButtons.Add(this);
			transform.GetChild(0).SetParent(transform);						   // Chip value text
			// Zero offsets put the rect's edges exactly on its anchors.
			transform.GetChild(0).GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);  // Chip value text min offset
			transform.GetChild(0).GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);  // Chip value text max offset
			// The seat key is used for the chip's seatNo, for the container cell lookup and for
			// gameS.seatBetDict.
			seat = name;

			chipV = Instantiate(gameS.betChipPrefab).GetComponent<BetHightlight_RT3>();
			chipV.seatNo = seat;
			chipV.seat = true;
			chipV.transform.SetParent(transform);
			chipV.transform.SetAsLastSibling();
			chipV.transform.localScale = new Vector3(1, 1, 1);
			chipV.transform.localPosition = new Vector3(0, 0, 0);
			chipV.gameObject.SetActive(false);
			// Seats 0, 37 and 1–12 go to the left container, 13–24 to the middle one and 25–36 to
			// the right one, each under the child named " (n)"; for example, seat "14" uses "
			// (14)". Any other name keeps the chip under the button.
			switch (seat)
			{
				case "37":
				case "0":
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
					Transform chipParent = gameS.leftButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(chipParent);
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
					chipParent = gameS.midButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(chipParent);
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
					chipParent = gameS.rightButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(chipParent);
					break;
			}

			// SetParent keeps the world position by default, so the local position is set again
			// after reparenting; seat 0 gets a (5, 10) offset and every other seat is centred.
			if (seat == "0")
				chipV.transform.localPosition = new Vector3(5f, 10f, 0f);
			else
				chipV.transform.localPosition = new Vector3(0f, 0f, 0f);

			GetComponent<Button>().onClick.AddListener(numberSelection);
			// The hover highlight is the parent's second child for seat 0 and the parent's own
			// Image for every other seat; hover and valueUpdates use the same pairing.
			if (seat == "0")
				transform.parent.GetChild(1).GetComponent<Image>().enabled = false;
			else
				transform.parent.GetComponent<Image>().enabled = false;
		}

		/// <summary>
		/// Rebuilds chipV when it has been destroyed; the steps are the same as in Start, without
		/// the click listener or the highlight setup.
		/// </summary>
		private void UpdateChip()
		{
			chipV = Instantiate(gameS.betChipPrefab).GetComponent<BetHightlight_RT3>();
			chipV.seatNo = seat;
			chipV.seat = true;
			chipV.transform.SetParent(transform);
			chipV.transform.SetAsLastSibling();
			chipV.transform.localScale = new Vector3(1, 1, 1);
			chipV.transform.localPosition = new Vector3(0, 0, 0);
			chipV.gameObject.SetActive(false);
			switch (seat)
			{
				case "0":
				case "37":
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
					Transform chipParent = gameS.leftButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(chipParent);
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
					chipParent = gameS.midButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(chipParent);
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
					chipParent = gameS.rightButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(chipParent);
					break;
			}

			if (seat == "0")
				chipV.transform.localPosition = new Vector3(5f, 10f, 0f);
			else
				chipV.transform.localPosition = new Vector3(0f, 0f, 0f);
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			// The highlight panel two levels above chipHighLightTxt is shown only while the seat
			// holds a bet.
			if (lastBet > 0)
			{
				chipV.chipHighLightTxt.transform.parent.parent.gameObject.SetActive(true);
			}
			if (seat == "0")
				transform.parent.GetChild(1).GetComponent<Image>().enabled = true;
			else
				transform.parent.GetComponent<Image>().enabled = true;

			// A visible chip shows its undo control, and a destroyed chip is rebuilt.
			if (chipV)
			{
				if (chipV.gameObject.activeSelf)
					chipV.ShowUndo();
			}
			else
				UpdateChip();


			gameS.SplitIndicatorTxtUpdate(GameUtil.ButtonSplits.Single1);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			chipV.chipHighLightTxt.transform.parent.parent.gameObject.SetActive(false);
			if (seat == "0")
				transform.parent.GetChild(1).GetComponent<Image>().enabled = false;
			else
				transform.parent.GetComponent<Image>().enabled = false;
			
			// An empty string clears the split indicator that OnPointerEnter set.
			gameS.SplitIndicatorTxtUpdate(string.Empty);
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			// A right click takes back the seat's whole bet, not just the last increase.
			if (eventData.button == PointerEventData.InputButton.Right)
			{
				Undo();
				gameS.PlayMusic (GameUtil.Music.UNDO);
			}
		}

		public void numberSelection()
		{

			// Only failures are handled here, through OnError.
			gameS.SendBetRequest(gameObject.name, OnError);
			gameS.PlayMusic (GameUtil.Music.BUTTON);
		}

		public void OnError(Exception e)
		{
			string error = string.Empty;
			// Only these two exception types map to messages; any other exception passes an empty
			// string to UpdateStatusMsg.
			if (e is GameUtil.NotEnoughCoinsException)
				error = Constants_RT3.NOT_ENOUGH_POINTS;
			else if (e is GameUtil.MaxLimitReachedException)
				error = Constants_RT3.MAX_LIMIT_REACHED;

			gameS.UpdateStatusMsg(error);
		}

		public void Clear(bool dontClear = false)
		{
			// Passing true keeps the seat's entry in seatBetDict but still resets the chip, the
			// history and lastBet.
			if (!dontClear)
				gameS.seatBetDict.Remove(seat);
			ChipValue = 0;
			if (chipV)
			{
				chipV.gameObject.SetActive(false);
				chipV.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
				if (chipV.chipHighLightTxt)
					chipV.chipHighLightTxt.text = string.Empty;
			}
			else
				UpdateChip();
			// The Bet, Double and Clear buttons are turned off only once the game's total in play
			// is zero or less.
			if (gameS.inPlay <= 0)
			{
				gameS.EnablePlayButton(GameUtil.ButtonType.BET, false);
				gameS.EnablePlayButton(GameUtil.ButtonType.DOUBLE, false);
				gameS.EnablePlayButton(GameUtil.ButtonType.CLEAR, false);
			}
			betHistory.Clear();
			lastBet = 0;
		}

		public void Undo()
		{
			// Sums every recorded increase, for example 10 + 20 = 30, then takes it off lastBet
			// and inPlay and adds it back to the balance before Clear resets the seat.
			int val = 0;
			foreach (var item in betHistory)
			{
				val += item;
			}

			lastBet -= val;
			gameS.inPlay -= val;
			gameS.balance += val;
			gameS.UpdateBalance(gameS.balance);
			gameS.UpdateInPlayChips(gameS.inPlay);
			valueUpdates(val, true);
			Clear();

		}

		public void OnUndo(int chip)
		{
			// The chip argument is the total to display; undo is passed as true so that
			// valueUpdates records nothing. Once the history is empty, the seat is cleared.
			int val = betHistory.LastOrDefault();
			betHistory.RemoveLast();
			lastBet -= val;

			valueUpdates(chip, true);
		
			if (betHistory.Count <= 0)
			{
				Clear();
				gameS.seatBetDict.Remove(seat);
			}
		}

		public void valueUpdates(int chip,bool undo=false, bool initBet = false)
		{
			// The chip argument is the seat's new total, and zero or a negative value clears the
			// seat.
			if (chip > 0)
			{
				if (!undo)
				{
					// With lastBet at 10 and chip at 25, this stores 15 and sets lastBet to 25.
					int val = chip - lastBet;
					betHistory.AddLast(val);
					 lastBet = chip;
				}

				// Copies the sprite of the currently selected chip; if several chips match, the
				// last one wins, and if none match the sprite is left as it was.
				for (int i = 0; i < gameS.betChipsController.betChips.Length; i++)
				{
					if (gameS.betChipsController.curSelectedChip == gameS.betChipsController.betChips[i].chips)
						chipV.GetComponent<Image>().sprite = gameS.betChipsController.betChips[i].GetComponent<Image>().sprite;
				}

				if (lastBet > 0)
					chipV.chipHighLightTxt.transform.parent.parent.gameObject.SetActive(true);


				if (seat == "0")
					transform.parent.GetChild(1).GetComponent<Image>().enabled = true;
				else
					transform.parent.GetComponent<Image>().enabled = true;

				// When initBet is true, the play buttons are left as they are.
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

		private void OnDestroy ()
		{
			if (betHistory != null)
				betHistory.Clear ();

			// Removing the button keeps the shared static list free of destroyed buttons.
			GameR3.betButtons.Remove (this);
		}
	}
}
