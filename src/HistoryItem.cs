/*
 * Shows one game-history row in a Unity UI list: UpdateHistory fills the row's text fields from a
 * GameUtil.GameHistory record, and a left click reports the object's name, minus its last
 * character, through historyClicked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class HistoryItem : MonoBehaviour, IPointerClickHandler
{
	/// <summary>
	/// Listener for row clicks; while unset, clicks do nothing.
	/// </summary>
	public System.Action<string> historyClicked;
	public Text sNoTxt;
	public Text gameIDTxt;
	public Text startCTxt;
	public Text playTxt;
	public Text winTxt;
	public Text endCTxt;
	public Text endPTxt;
	public Text resultTxt;
	public Text ticketIDTxt;
	public Text ticketTimeTxt;
	public Text drawTimeTxt;
	#region IPointerClickHandler implementation

	public void OnPointerClick (PointerEventData eventData)
	{
		if (eventData.button == PointerEventData.InputButton.Left) {
			if(historyClicked != null){
				// Drops the last character of the GameObject name, so "row5x" sends "row5".
				historyClicked(this.name.Substring(0, this.name.Length-1));
			}
		}
	}
		

	#endregion

	public void UpdateHistory(int sNo, GameUtil.GameHistory gameHistroy){
		// Zero-based sNo shows one-based, so index 0 displays 1.
		sNoTxt.text = (sNo+1).ToString ();
		gameIDTxt.text = gameHistroy.gameId;
		startCTxt.text = gameHistroy.startChip.ToString ();
		playTxt.text = gameHistroy.playedChips.ToString ();
		winTxt.text = gameHistroy.winChips.ToString ();
		endCTxt.text = gameHistroy.endChip.ToString ();
		// Played minus won, e.g. 50 played and 20 won shows 30; negative when wins exceed plays.
		endPTxt.text = (gameHistroy.playedChips - gameHistroy.winChips).ToString ();
		resultTxt.text = gameHistroy.luckyNo;
		ticketIDTxt.text = gameHistroy.ticketId.ToString ();
		ticketTimeTxt.text = gameHistroy.ticketTime.ToString ();
		drawTimeTxt.text = gameHistroy.DrawTime.ToString ();
	}
}
