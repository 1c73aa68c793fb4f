using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Aptitude;

namespace EuropeanRoulette2
{
    /// <summary>
    /// The game's own info panel (InfoPanelType.UNIQUE): the rules page, today's tickets as
    /// HistoryItem rows (GameController.gameHistory, which the game's LoadHistory fills) and the
    /// retailer report (Report_RT, a child of this panel).
    /// </summary>
    public class InfoPanel_RT : MonoBehaviour
    {
        public Image rulesImg;
        public GameObject gameHistoryCont;
        // one row of the ticket list, carrying a HistoryItem
        public GameObject historyItemPrefab;
        // the bets of the ticket whose row was clicked
        public Text ticketTxt;
        public Report_RT report;
        public Button rulesBtn;
        public Button historyBtn;
        public Button reportBtn;
        public Button closeBtn;
        // cancels the ticket of the row clicked last
        public Button cancelBtn;
        string selectedTicket = string.Empty;

        private GameR gameS { get { return GetComponentInParent<GameR>(); } }

        void Awake()
        {
            rulesBtn.onClick.AddListener(OnRulesPressed);
            historyBtn.onClick.AddListener(() => OnHistoryPressed(false));
            reportBtn.onClick.AddListener(() => { Show(report.gameObject); report.OnReportPressed(); });
            closeBtn.onClick.AddListener(OnCloseInfoDialog);
            cancelBtn.onClick.AddListener(() => InfoPanel.CancelTicket(selectedTicket));
        }

        void Show(GameObject view)
        {
            gameObject.SetActive(true);
            rulesImg.gameObject.SetActive(view == rulesImg.gameObject);
            gameHistoryCont.SetActive(view == gameHistoryCont);
            report.gameObject.SetActive(view == report.gameObject);
        }

        public void OnRulesPressed()
        {
            rulesImg.sprite = gameS.rulesPage;
            Show(rulesImg.gameObject);
        }

        /// <summary>
        /// Shows the ticket list and has the game reload today's tickets. A refresh (the tickets
        /// changed on the server) reloads only while the panel is open.
        /// </summary>
        public void OnHistoryPressed(bool refresh = false)
        {
            if (refresh && !gameObject.activeInHierarchy)
                return;
            Show(gameHistoryCont);
            ticketTxt.text = string.Empty;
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
            foreach (Transform row in gameHistoryCont.transform)
                Destroy(row.gameObject);
            var tickets = GameController.Instance.gameHistory;
            for (int i = 0; i < tickets.Count; i++)
            {
                GameObject row = Instantiate(historyItemPrefab, gameHistoryCont.transform);
                // HistoryItem hands on its name minus the last character: the ticket id.
                row.name = tickets[i].ticketId + "R";
                row.SetActive(true);
                HistoryItem item = row.GetComponent<HistoryItem>();
                item.UpdateHistory(i, tickets[i]);
                item.historyClicked = gameS.GameHistoryItemClicked;
            }
        }

        public void GHClicked(string ticketId)
        {
            selectedTicket = ticketId;
            var t = GameController.Instance.gameHistory.Find(h => h.ticketId.ToString() == ticketId);
            if (t != null)
                ticketTxt.text = string.Join("  ", t.singleBets.Concat(t.doubleBets).Concat(t.tripleBets)
                    .Select(b => b.seatNo + ":" + b.chips).Concat(t.groupBets.Select(b => b.seatNo + ":" + b.chips)));
        }

        public void OnCloseInfoDialog()
        {
            gameHistoryCont.SetActive(false);
            gameObject.SetActive(false);
        }
    }
}
