using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace STW2
{
    /// <summary>
    /// The game's own info panel (InfoPanelType.UNIQUE): the rules page and today's tickets, as
    /// the game's LoadHistory puts them into GameController.gameHistory. The ticket of the row
    /// clicked last can be claimed or cancelled. GameSTW and GameRK both use it; LCT and SC1
    /// derive their panels from it.
    /// </summary>
    public class InfoPanel_STW : MonoBehaviour
    {
        public GameObject rulesCont;
        public GameObject gameHistoryCont;
        /// <summary>
        /// Parent of the history rows. Each row is a copy of historyRowPrefab, whose Text holds the
        /// whole line and whose HistoryItem picks the row's ticket.
        /// </summary>
        public Transform historyContent;
        public GameObject historyRowPrefab;
        public Button rulesBtn, historyBtn, closeBtn, claimBtn, cancelBtn;

        List<GameUtil.GameHistory> shownHistory = new List<GameUtil.GameHistory>();
        string selectedTicket = string.Empty;

        void Awake()
        {
            rulesBtn.onClick.AddListener(() => OnHistoryClicked(false));
            historyBtn.onClick.AddListener(() => OnHistoryClicked(true));
            closeBtn.onClick.AddListener(() => EnablePanel(false));
            claimBtn.onClick.AddListener(() => Aptitude.UIManager.Instance.ClaimTicket(selectedTicket));
            cancelBtn.onClick.AddListener(() => InfoPanel.CancelTicket(selectedTicket));
        }

        /// <summary>
        /// Opens on the rules page. Closing also hides the history, so the games refresh it after a
        /// claim or cancel only while it is on screen.
        /// </summary>
        public void EnablePanel(bool enable)
        {
            gameObject.SetActive(enable);
            rulesCont.SetActive(enable);
            gameHistoryCont.SetActive(false);
        }

        /// <summary>
        /// true shows the history and has the game load it again; false goes back to the rules.
        /// </summary>
        public void OnHistoryClicked(bool show)
        {
            rulesCont.SetActive(!show);
            gameHistoryCont.SetActive(show);
            if (show)
                LoadHistory();
        }

        /// <summary>
        /// NORMAL is a print type the games' loaders print nothing for.
        /// </summary>
        protected virtual void LoadHistory()
        {
            GameSTW gameSTW = GetComponentInParent<GameSTW>();
            if (gameSTW)
                gameSTW.LoadHistory(PrinterComponents.PrintType.NORMAL);
            else
                GetComponentInParent<RK1.GameRK>().LoadHistory(PrinterComponents.PrintType.NORMAL);
        }

        /// <summary>
        /// The loader replaces the list entries once its download is done, so the rows are built
        /// again whenever the list differs from the one shown.
        /// </summary>
        void Update()
        {
            List<GameUtil.GameHistory> history = Aptitude.GameController.Instance.gameHistory;
            if (!gameHistoryCont.activeSelf || shownHistory.SequenceEqual(history))
                return;
            shownHistory = new List<GameUtil.GameHistory>(history);
            foreach (Transform row in historyContent)
                Destroy(row.gameObject);
            for (int i = 0; i < history.Count; i++)
            {
                GameUtil.GameHistory gh = history[i];
                string state = gh.cancelled ? "CANCELLED" : gh.claimed ? "CLAIMED" : string.Empty;
                GameObject row = Instantiate(historyRowPrefab, historyContent);
                // Serial number from 1, ticket, round, result, played, won and state.
                row.GetComponent<Text>().text = (i + 1) + "  " + gh.ticketId + "  " + gh.gameId
                    + "  " + gh.luckyNo + "  " + gh.playedChips + "  " + gh.winChips + "  " + state;
                // HistoryItem hands on its name minus the last character: the ticket id
                row.name = gh.ticketId + "R";
                row.GetComponent<HistoryItem>().historyClicked = id => selectedTicket = id;
            }
        }
    }
}
