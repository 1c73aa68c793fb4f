/*
 * A bet spot that sends a bet request when clicked. valueUpdates receives the running total and
 * stores each increase in betHistory, so a right-click or OnUndo can take back the latest increase
 * and Undo can remove them all. Each spot joins the static GameLCT.betBtn list on Start and leaves
 * it on destroy.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace LCT
{
    public class ButtonLCT : MonoBehaviour, IPointerClickHandler
	{
		[HideInInspector]
		public string seat;
		/// <summary>
		/// The total last shown by valueUpdates; subtracting it from the next total gives the size
		/// of each new bet.
		/// </summary>
		int lastBet = 0;
		public int groupBetCount = 0;
		public bool lastbetGroup;
		public List<string> parentName = new List<string>();

		private GameLCT gameS => GetComponentInParent<GameLCT>();
		public LinkedList<int> betHistory { get; set; }
		[HideInInspector]
		public int chipValue { get; set; }

		// Start is called before the first frame update
		void Start()
		{
			GetComponent<Button>().onClick.AddListener(() => numberSelection());
			GameLCT.betBtn.Add(this);
			// The object name serves as both the seat key for seatBetDict and the name sent with
			// each bet request.
			seat = name;
			betHistory = new LinkedList<int>();
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Right)
			{
				gameS.PlayMusic(GameUtil.Music.UNDO);
				// Only the newest increment is cleared, and nothing is sent when the history is
				// empty.
				if (betHistory.Count > 0)
				{
					gameS.SendClearSingleBetRequest(betHistory.LastOrDefault(), seat, false);
				}
			}
		}

		public void numberSelection()
		{
			gameS.PlayMusic(GameUtil.Music.BUTTON);
			gameS.EnablePlayButton(GameUtil.ButtonType.REPEAT, false);

			gameS.SendBetRequest(gameObject.name, OnError); //send single bet request
			groupBetCount += 1;
			parentName.Add("S");
		}

		public void OnError(System.Exception e)
		{
			if (e is GameUtil.NotEnoughCoinsException)
				gameS.UpdateStatusMsg(Constants_LCT.NOT_ENOUGH_POINTS);
			else if (e is GameUtil.MaxLimitReachedException)
				gameS.UpdateStatusMsg(Constants_LCT.MAX_LIMIT_REACHED);
		}

		public void Clear()
		{
			chipValue = 0;
			groupBetCount = 0;
			parentName.Clear();
			lastbetGroup = false;
			transform.GetChild(1).GetChild(0).GetComponent<Text>().text = string.Empty;
			betHistory.Clear();
			lastBet = 0;
			gameS.UpdateTotalBalanceGroup();

			// When no seat or group bets are left, the betting controls turn off, and Repeat is
			// offered only if an earlier round's bets exist.
			if (gameS.seatBetDict.Count <= 0 && gameS.groupBetDict.Count <= 0)
			{
				gameS.EnablePlayButton(GameUtil.ButtonType.CLEAR, false);
				gameS.EnablePlayButton(GameUtil.ButtonType.DOUBLE, false);
				gameS.EnablePlayButton(GameUtil.ButtonType.BET, false);

				if (gameS.previousBet.Count > 0 || gameS.previousGroupBet.Count > 0)
				{
					gameS.EnablePlayButton(GameUtil.ButtonType.REPEAT, true);
				}
				else
				{
					gameS.EnablePlayButton(GameUtil.ButtonType.REPEAT, false);

				}
			}
		}
		public void Undo()
		{
			// Sums every stored increment and removes that amount from the game's in-play total.
			var sum = 0;
			foreach (var item in betHistory)
				sum += item;
			lastBet -= sum;
			valueUpdates(sum, true);
			Clear();
			gameS.inPlay -= sum;
			gameS.UpdateInPlayChips(gameS.inPlay);
		}
		/// <summary>
		/// Drops the newest increment and shows the new total passed in; emptying the history
		/// removes the seat from seatBetDict.
		/// </summary>
		public void OnUndo(int chip)
		{
			var sum = betHistory.LastOrDefault();
			betHistory.RemoveLast();
			lastBet -= sum;
			valueUpdates(chip, true);
			if (betHistory.Count <= 0)
			{
				gameS.seatBetDict.Remove(seat);
				Clear();
			}
		}

		public void valueUpdates(int chip, bool undo = false)
		{
			chipValue = chip;
			GetComponent<Image>().sprite = gameS.betSprite;

			if (chip > 0)
			{
				transform.GetChild(1).GetChild(0).GetComponent<Text>().text = chip.ToString();
				if (!undo)
				{
					// For example, totals of 10 then 25 store increments of 10 and 15, leaving
					// lastBet at 25.
					var singleBetVal = chip - lastBet;
					betHistory.AddLast(singleBetVal);
					lastBet = chip;
				}
				gameS.EnablePlayButton(GameUtil.ButtonType.DOUBLE, true);
				gameS.EnablePlayButton(GameUtil.ButtonType.CLEAR, true);
				gameS.EnablePlayButton(GameUtil.ButtonType.BET, true);
			}
			else
			{
				Clear();
			}
			gameS.UpdateTotalBalanceGroup();
		}

		public void clearPlay(bool enable)
		{
		}

		private void OnDestroy()
		{
			if (betHistory != null)
			{
				betHistory.Clear();

			}
			GameLCT.betBtn.Remove(this);
		}
	}
}
