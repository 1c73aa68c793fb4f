using UnityEngine;
using UnityEngine.UI;
using Aptitude;

namespace ABC_C
{
    /// <summary>
    /// The game's own history panel: a clicked history row opens the details of that game from
    /// GameController.gameHistory.
    /// </summary>
    public class InfoPanelAB : MonoBehaviour
    {
        public Text detailTxt;

        /// <summary>
        /// gameId is the id as the history row shows it; every ticket of that game is listed.
        /// </summary>
        public void GHClicked(string gameId)
        {
            gameObject.SetActive(true);
            string details = "GAME ID: " + gameId + "\n";
            foreach (GameUtil.GameHistory gh in GameController.Instance.gameHistory)
            {
                if (gh.gameId == gameId)
                    details += "TICKET " + gh.ticketId + "  RESULT " + gh.luckyNo + "  PLAYED " + gh.playedChips + "  WON " + gh.winChips + "\n";
            }
            detailTxt.text = details;
        }

        public void OnCloseInfoDialog()
        {
            gameObject.SetActive(false);
        }
    }
}
