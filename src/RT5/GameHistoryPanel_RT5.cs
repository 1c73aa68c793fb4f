/*
 * Opens the ticket history panel and rebuilds its rows from the player's game history.
 * OnHistoryPressed shows the panel and fills the player name from GameController and the spin id
 * from the parent GameR5. It then clears the old rows and builds one prefab row per
 * GameController.gameHistory entry. Rows live under the container's first child's first child,
 * which is the transform both the clear and populate steps use.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Aptitude;

namespace RT5
{
    public class GameHistoryPanel_RT5 : MonoBehaviour
    {
        public Text playerName;
        public Text gameName;
        public Text gameID;
        public GameObject gameHistoryCont;
        public GameObject gameHistoryPrefab;
        /// <summary>
        /// Needs a GameR5 above the panel in the hierarchy.
        /// </summary>
        private GameR5 gameS { get { return GetComponentInParent<GameR5>(); } }

        public void OnHistoryPressed()
        {
            gameObject.SetActive(true);
            playerName.text = GameController.Instance.userName;
            gameID.text = gameS.currentSpinID;
            PrepareGameHistory();
        }

        private void PrepareGameHistory()
        {
            ClearGameHistory(gameHistoryCont);
            GameController gameController = GameController.Instance;
            PopulateGameHistory(gameController.gameHistory);
        }

        private void ClearGameHistory(GameObject gameHistoryContainer)
        {
            // Destroy takes effect at the end of the frame, so the old rows are gone before the
            // new ones are drawn.
            foreach (Transform child in gameHistoryContainer.transform.GetChild(0).GetChild(0))
                Destroy(child.gameObject);
        }

        private void PopulateGameHistory(List<GameUtil.GameHistory> gameHistoryList)
        {
            int slnoCounter = 0;
            Vector2 histroyPanelSize = gameHistoryCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta;
            // Height is 18 per entry with the width kept, e.g. 10 entries give 180.
            gameHistoryCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(histroyPanelSize.x, gameHistoryList.Count * 18);
            foreach (GameUtil.GameHistory gh in gameHistoryList)
            {
                GameObject historyGO = Instantiate(gameHistoryPrefab);
                // Passing false keeps the prefab's local layout instead of its world position.
                historyGO.transform.SetParent(gameHistoryCont.transform.GetChild(0).GetChild(0).transform, false);
                // Serial numbers start at 1, so the first entry shows "1".
                historyGO.transform.Find("SNOTxt").GetComponent<Text>().text = (slnoCounter + 1).ToString();
                historyGO.transform.Find("GameIdTxt").GetComponent<Text>().text = gh.gameId;
                historyGO.transform.Find("ResultTxt").GetComponent<Text>().text = gh.luckyNo;
                historyGO.transform.Find("BetTxt").GetComponent<Text>().text = gh.playedChips.ToString();
                historyGO.transform.Find("WonTxt").GetComponent<Text>().text = gh.winChips.ToString();
                historyGO.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                slnoCounter++;
            }
        }
    }
}
