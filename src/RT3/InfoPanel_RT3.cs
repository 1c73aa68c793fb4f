using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Aptitude;

namespace RT3
{
	/// <summary>
	/// The game's ticket panel: today's tickets as HistoryItem rows (GameController.gameHistory,
	/// which the game's LoadHistory fills). The ticket of the row clicked last can be claimed or
	/// cancelled.
	/// </summary>
	public class InfoPanel_RT3 : MonoBehaviour
	{
		public GameObject gameHistoryContants;
		// one row of the ticket list, carrying a HistoryItem
		public GameObject historyItemPrefab;
		public Button closeBtn;
		public Button claimBtn;
		public Button cancelBtn;
		string selectedTicket = string.Empty;

		private GameR3 gameS { get { return GetComponentInParent<GameR3>(); } }

		void Awake()
		{
			closeBtn.onClick.AddListener(() => gameObject.SetActive(false));
			claimBtn.onClick.AddListener(() => UIManager.Instance.ClaimTicket(selectedTicket));
			cancelBtn.onClick.AddListener(() => InfoPanel.CancelTicket(selectedTicket));
		}

		/// <summary>
		/// Shows the ticket list and has the game reload today's tickets. A refresh (the tickets
		/// changed on the server) reloads only while the panel is open.
		/// </summary>
		public void OnHistoryPressed(bool refresh)
		{
			if (refresh && !gameObject.activeInHierarchy)
				return;
			gameObject.SetActive(true);
			gameHistoryContants.SetActive(true);
			StopAllCoroutines();
			StartCoroutine(ShowHistory());
		}

		IEnumerator ShowHistory()
		{
			var tickets = GameController.Instance.gameHistory;
			var first = tickets.FirstOrDefault();
			ShowRows();
			// NORMAL prints nothing; the game's LoadData replaces the list with new entries once
			// the reply is in.
			gameS.LoadHistory(PrinterComponents.PrintType.NORMAL);
			while (tickets.FirstOrDefault() == first)
				yield return null;
			ShowRows();
		}

		void ShowRows()
		{
			foreach (Transform row in gameHistoryContants.transform)
				Destroy(row.gameObject);
			var tickets = GameController.Instance.gameHistory;
			for (int i = 0; i < tickets.Count; i++)
			{
				GameObject row = Instantiate(historyItemPrefab, gameHistoryContants.transform);
				// HistoryItem hands on its name minus the last character: the ticket id
				row.name = tickets[i].ticketId + "R";
				row.SetActive(true);
				row.GetComponent<HistoryItem>().UpdateHistory(i, tickets[i]);
				row.GetComponent<HistoryItem>().historyClicked = id => selectedTicket = id;
			}
		}
	}
}
