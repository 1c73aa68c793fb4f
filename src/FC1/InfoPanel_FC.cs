using UnityEngine;
using UnityEngine.UI;
using Aptitude;

namespace FC1
{
    /// <summary>
    /// The game's own info panel: the rules page, and a history view listing the tickets that
    /// GameController.gameHistory holds (one row per ticket: serial, game id, result, played, won).
    /// </summary>
    public class InfoPanel_FC : MonoBehaviour
    {
        public GameObject rulesCont;
        public GameObject gameHistoryCont;
        public Transform historyContent;
        public GameObject historyRowPrefab;
        public Button historyBtn;
        public Button closeBtn;

        private void Awake()
        {
            historyBtn.onClick.AddListener(() => OnHistoryClicked(false));
            closeBtn.onClick.AddListener(() => EnablePanel(false));
        }

        /// <summary>
        /// Opening shows the rules page first.
        /// </summary>
        public void EnablePanel(bool enable)
        {
            gameObject.SetActive(enable);
            rulesCont.SetActive(true);
            gameHistoryCont.SetActive(false);
        }

        /// <summary>
        /// Shows the history view, rebuilt from the current history; the games call it with true
        /// to redraw an open view after a claim or cancel.
        /// </summary>
        public void OnHistoryClicked(bool refresh)
        {
            rulesCont.SetActive(false);
            gameHistoryCont.SetActive(true);
            // Destroy takes effect at the end of the frame, so the loop sees every old row.
            foreach (Transform row in historyContent)
            {
                Destroy(row.gameObject);
            }
            int sNo = 1;
            foreach (GameUtil.GameHistory gh in GameController.Instance.gameHistory)
            {
                Transform row = Instantiate(historyRowPrefab, historyContent).transform;
                row.GetChild(0).GetComponent<Text>().text = sNo.ToString();
                row.GetChild(1).GetComponent<Text>().text = gh.gameId;
                row.GetChild(2).GetComponent<Text>().text = gh.luckyNo;
                row.GetChild(3).GetComponent<Text>().text = gh.playedChips.ToString();
                row.GetChild(4).GetComponent<Text>().text = gh.winChips.ToString();
                sNo++;
            }
        }
    }
}
