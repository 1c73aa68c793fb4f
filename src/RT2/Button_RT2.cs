using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RT2
{
	/// <summary>
	/// One number cell on the table; its GameObject name is the seat key ("37" for double zero) used
	/// for bet requests and seatBetDict. Its parent's Image is the hover and win glow.
	/// </summary>
	public class Button_RT2 : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
	{
		private GameR2 gameS { get { return GetComponentInParent<GameR2>(); } }
		private int lastBet;
		// the stack on this seat: a copy of betChipPrefab whose first child's Text shows the total
		private GameObject chipV;
		private LinkedList<int> betHistory = new LinkedList<int>();

		private void Start()
		{
			GameR2.betButtons.Add(this);
			// The chip goes under the container entry named " (seat)": seats 0, 37 and 1 to 12 on the
			// left, 13 to 24 in the middle, 25 to 36 on the right.
			int n = int.Parse(name);
			Transform container = n <= 12 || n == 37 ? gameS.leftButtonContainer : n <= 24 ? gameS.midButtonContainer : gameS.rightButtonContainer;
			chipV = Instantiate(gameS.betChipPrefab);
			chipV.transform.SetParent(container.Find(" (" + name + ")"));
			chipV.transform.localScale = new Vector3(1, 1, 1);
			chipV.transform.localPosition = new Vector3(0, 0, 0);
			chipV.SetActive(false);

			GetComponent<Button>().onClick.AddListener(() =>
			{
				gameS.SendBetRequest(name, OnError);
				gameS.PlayMusic(GameUtil.Music.BUTTON);
			});
			transform.parent.GetComponent<Image>().enabled = false;
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			transform.parent.GetComponent<Image>().enabled = true;
			gameS.SplitIndicatorTxtUpdate(GameUtil.ButtonSplits.Single1);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			transform.parent.GetComponent<Image>().enabled = false;
			gameS.SplitIndicatorTxtUpdate(string.Empty);
		}

		/// <summary>
		/// A right click takes back the seat's latest step.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Right && betHistory.Count > 0)
			{
				gameS.PlayMusic(GameUtil.Music.UNDO);
				gameS.SendClearSingleBetRequest(betHistory.Last(), name);
			}
		}

		/// <summary>
		/// Any other exception type sends an empty status message.
		/// </summary>
		public void OnError(Exception e)
		{
			string error = string.Empty;
			if (e is GameUtil.NotEnoughCoinsException)
				error = Constants_RT2.NOT_ENOUGH_POINTS;
			else if (e is GameUtil.MaxLimitReachedException)
				error = Constants_RT2.MAX_LIMIT_REACHED;

			gameS.UpdateStatusMsg(error);
		}

		/// <summary>
		/// dontClear keeps the seat's entry in seatBetDict while the chip and history are reset.
		/// </summary>
		public void Clear(bool dontClear = false)
		{
			if (!dontClear)
				gameS.seatBetDict.Remove(name);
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
		/// Takes back only the latest step; chip is the new total to show.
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
				gameS.seatBetDict.Remove(name);
			}
		}

		/// <summary>
		/// chip is the seat's new total; a total of zero or less clears the seat.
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

				// initBet leaves the bet, double, clear and repeat buttons as they are.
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
			GameR2.betButtons.Remove(this);
		}
	}
}
