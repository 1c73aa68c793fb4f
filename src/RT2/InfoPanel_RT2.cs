using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Aptitude;

namespace RT2
{
	/// <summary>
	/// The game's own info panel (InfoPanelType.UNIQUE): the rules page, today's tickets as
	/// HistoryItem rows (GameController.gameHistory, which the game's LoadHistory fills) and the
	/// retailer report (Report_RT2, a child of this panel).
	/// </summary>
	public class InfoPanel_RT2 : MonoBehaviour
	{
		public Image rulesImg;
		public GameObject gameHistoryContants;
		// one row of the ticket list, carrying a HistoryItem
		public GameObject historyItemPrefab;
		public Report_RT2 report;
		public Button rulesBtn;
		public Button historyBtn;
		public Button reportBtn;
		public Button closeBtn;
		// the ticket of the row clicked last
		public Button claimBtn;
		public Button cancelBtn;
		string selectedTicket = string.Empty;
		List<GameUtil.GameHistory> shown = new List<GameUtil.GameHistory>();

		private GameR2 gameS { get { return GetComponentInParent<GameR2>(); } }

		void Awake()
		{
			rulesBtn.onClick.AddListener(() => { rulesImg.sprite = gameS.rulesPage; Show(rulesImg.gameObject); });
			historyBtn.onClick.AddListener(() => OnHistoryPressed(false));
			reportBtn.onClick.AddListener(() => { Show(report.gameObject); report.OnReportPressed(); });
			closeBtn.onClick.AddListener(OnCloseInfoDialog);
			claimBtn.onClick.AddListener(() => UIManager.Instance.ClaimTicket(selectedTicket));
			cancelBtn.onClick.AddListener(() => InfoPanel.CancelTicket(selectedTicket));
		}

		void Show(GameObject view)
		{
			gameObject.SetActive(true);
			rulesImg.gameObject.SetActive(view == rulesImg.gameObject);
			gameHistoryContants.SetActive(view == gameHistoryContants);
			report.gameObject.SetActive(view == report.gameObject);
		}

		/// <summary>
		/// Shows the ticket list and has the game reload today's tickets. A refresh (the tickets
		/// changed on the server) reloads only while the panel is open.
		/// </summary>
		public void OnHistoryPressed(bool refresh)
		{
			if (refresh && !gameObject.activeInHierarchy)
				return;
			Show(gameHistoryContants);
			// NORMAL prints nothing; the game's LoadData replaces the list once the reply is in
			gameS.LoadHistory(PrinterComponents.PrintType.NORMAL);
		}

		// the rows follow the list while it is shown
		void Update()
		{
			if (gameHistoryContants.activeSelf && !shown.SequenceEqual(GameController.Instance.gameHistory))
				ShowRows();
		}

		void ShowRows()
		{
			shown = new List<GameUtil.GameHistory>(GameController.Instance.gameHistory);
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

		public void OnCloseInfoDialog()
		{
			gameHistoryContants.SetActive(false);
			gameObject.SetActive(false);
		}
	}
}
