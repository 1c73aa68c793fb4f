using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using System.Linq;
namespace RT3
{
	/// <summary>
	/// One group bet spot (split, street, corner, line, dozen, column, half, colour, parity); its
	/// GameObject name is the groupBetDict key and ConnectButtons names the seats it covers.
	/// </summary>
	public class GroupButton_RT3 : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
	{
		public enum GroupBetType
		{
			Connecter, R1, R2, R3, C1, C2, C3, FH, SH, EVEN, ODD, RED, BLACK, BetButton
		}

		private GameR3 gameS { get { return GetComponentInParent<GameR3>(); } }
		public bool isButtonGroup;
		public string[] ConnectButtons;
		public GroupBetType _groupBetTypes;
		public BetHightlight_RT3 chipV;
		private int lastBet;
		public LinkedList<int> betHistory = new LinkedList<int>();

		private void Start()
		{
			GameR3.grpButtons.Add(this);
			UpdateChip();
			if (isButtonGroup)
				GetComponent<Image>().enabled = false;
			else
				GetComponent<Image>().color = new Color(255, 255, 255, 0);   // invisible, still clickable
		}

		/// <summary>
		/// The chip is placed on this spot, then moved under buttonContainer so it draws above the
		/// other spots.
		/// </summary>
		private void UpdateChip()
		{
			chipV = Instantiate(gameS.betChipPrefab).GetComponent<BetHightlight_RT3>();
			chipV.name = name + "CV";
			chipV.seatNo = name;
			chipV.seat = false;
			chipV.transform.SetParent(transform);
			chipV.transform.SetAsLastSibling();
			chipV.transform.localScale = new Vector3(1, 1, 1);
			chipV.transform.localPosition = new Vector3(0, 0, 0);
			chipV.gameObject.SetActive(false);
			chipV.transform.SetParent(gameS.buttonContainer);
		}

		/// <summary>
		/// Lights the hover images of the covered seats (seat "0" keeps it in its parent's second
		/// child, as in Button_RT3).
		/// </summary>
		private void HighlightSeats(bool on)
		{
			foreach (string s in ConnectButtons)
			{
				Transform p = GameObject.Find(s).transform.parent;
				(s == "0" ? p.GetChild(1) : p).GetComponent<Image>().enabled = on;
			}
			if (isButtonGroup)
				GetComponent<Image>().enabled = on;
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			if (chipV)
			{
				if (chipV.gameObject.activeSelf)
					chipV.ShowUndo();
			}
			else
				UpdateChip();
			if (lastBet > 0)
				chipV.chipHighLightTxt.transform.parent.parent.gameObject.SetActive(true);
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
			chipV.chipHighLightTxt.transform.parent.parent.gameObject.SetActive(false);
			HighlightSeats(false);
			gameS.SplitIndicatorTxtUpdate(string.Empty);
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Right)
			{
				Undo();
				gameS.PlayMusic(GameUtil.Music.UNDO);
			}
			else if (eventData.button == PointerEventData.InputButton.Left)
			{
				gameS.PlayMusic(GameUtil.Music.BUTTON);
				// A chip below 10 is taken only once the spot already holds 10 or more.
				if (gameS.betChipsController.curSelectedChip >= 10 || lastBet >= 10)
					gameS.SendGroupBetRequest(name, name, OnError);
				else
					gameS.UpdateStatusMsg(Constants_RT3.MIN_ALLOW_BET_10);
			}
		}

		public void OnError(Exception e)
		{
			string error = string.Empty;
			if (e is GameUtil.NotEnoughCoinsException)
				error = Constants_RT3.NOT_ENOUGH_POINTS;
			else if (e is GameUtil.MaxLimitReachedException)
				error = Constants_RT3.MAX_LIMIT_REACHED;

			gameS.UpdateStatusMsg(error);
		}

		/// <summary>
		/// dontClear keeps the spot's entry in groupBetDict while the visuals and history are reset.
		/// </summary>
		public void Clear(bool dontClear = false)
		{
			if (!dontClear)
				gameS.groupBetDict.Remove(name);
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
		/// Returns the whole stake on this spot to the balance.
		/// </summary>
		public void Undo()
		{
			int val = betHistory.Sum();
			lastBet -= val;
			gameS.inPlay -= val;
			gameS.balance += val;
			gameS.UpdateBalance(gameS.balance);
			gameS.UpdateInPlayChips(gameS.inPlay);
			valueUpdates(val, true);
			Clear();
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
			betHistory.Clear();
			GameR3.grpButtons.Remove(this);
		}
	}
}
