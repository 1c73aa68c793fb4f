using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace LCT
{
    /// <summary>
    /// A row button (R1 to R3): a click stakes the selected chip on every spot in ConnectButtons
    /// through GameLCT.SendBetArrayRequest, and a right click takes the newest such bet back.
    /// </summary>
    public class GroupBtnLCT : MonoBehaviour, IPointerClickHandler
	{
		[HideInInspector]
		public string seat;
		public string[] ConnectButtons;
		public int GroupbetCount;
		public List<int> chipValueHistory = new List<int>();
		/// <summary>
		/// Row bets per child slot, 0 to 3, counted by GameLCT.
		/// </summary>
		public int[] childBetValue = new int[4];

		private GameLCT gameS => GetComponentInParent<GameLCT>();

		void Start()
		{
			GetComponent<Button>().onClick.AddListener(() =>
			{
				gameS.PlayMusic(GameUtil.Music.BUTTON);
				gameS.SendBetArrayRequest(1, true, 1, name, gameS.OnError);
			});
			// Registers in the shared groupBtn list, as ButtonLCT does in betBtn.
			GameLCT.groupBtn.Add(this);
			seat = name;
		}

		/// <summary>
		/// Only while every spot still holds the chip, so a spot's own undo cannot be taken twice.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Right || chipValueHistory.Count <= 0)
				return;
			gameS.PlayMusic(GameUtil.Music.UNDO);
			int chip = chipValueHistory.Last();
			if (ConnectButtons.Any(spot => !gameS.seatBetDict.ContainsKey(spot) || gameS.seatBetDict[spot] < chip))
				return;

			chipValueHistory.RemoveAt(chipValueHistory.Count - 1);
			GroupbetCount--;
			ISFSArray undoBets = new SFSArray();
			foreach (string spot in ConnectButtons)
			{
				ISFSObject bet = new SFSObject();
				bet.PutText("seat", spot);
				bet.PutInt("bet", chip);
				undoBets.AddSFSObject(bet);
				ButtonLCT spotButton = GameObject.Find(spot).GetComponent<ButtonLCT>();
				spotButton.groupBetCount--;
				spotButton.parentName.Remove(name);
				childBetValue[int.Parse(spot.Substring(0, 1)) % 4]--;
			}
			gameS.SendUndoGroupBetRequest(undoBets);
			UpdateTotalAmount();
		}

		/// <summary>
		/// Shows the chip per spot of all this row's bets, summed; nothing while there are none.
		/// </summary>
		public void UpdateTotalAmount()
		{
			int total = chipValueHistory.Sum();
			transform.GetChild(1).GetChild(0).GetComponent<Text>().text = total > 0 ? total.ToString() : string.Empty;
		}

		public void clearV()
		{
			GroupbetCount = 0;
			chipValueHistory.Clear();
			Array.Clear(childBetValue, 0, childBetValue.Length);
			UpdateTotalAmount();
		}

		public void Clear()
		{
			clearV();
		}

		private void OnDestroy()
		{
			GameLCT.groupBtn.Remove(this);
		}
	}
}
