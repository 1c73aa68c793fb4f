/*
 * Shows the win pop-up in three timed steps: SetWinData fills the texts and opens the panel at
 * zero scale, ShowPanel grows it one second later, and DisablePanel shrinks and hides it three
 * seconds after it settles.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JM1
{
    /// <summary>
    /// Win pop-up, as STW2's Windialog_STW, with the bonus multiplier shown when it is above 1.
    /// </summary>
    public class Windialog_JM : MonoBehaviour
    {
        public Text winTxt;
        public Text bonusTxt;

        public void SetWinData(float winChips, int bonusValue, GameUtil.TotalWinAmount totalWin)
        {
            gameObject.SetActive(true);
            // Zero scale keeps the panel unseen during the one-second wait before ShowPanel.
            transform.localScale = new Vector3(0f, 0f, 0f);
            winTxt.text = winChips.ToString();
            // A multiplier of 3 shows "x3"; 1 or below leaves the text blank.
            bonusTxt.text = bonusValue > 1 ? "x" + bonusValue : string.Empty;

            Invoke("ShowPanel", 1f);
        }

        void ShowPanel()
        {
            // It overshoots to 1.1, then settles back to full size in 0.1 seconds.
            LeanTween.scale(gameObject, new Vector3(1.1f, 1.1f, 1.1f), 0.65f).setOnComplete(() =>
            {
                LeanTween.scale(gameObject, new Vector3(1f, 1f, 1f), 0.1f);
                Invoke("DisablePanel", 3f);
            });
        }

        internal void DisablePanel()
        {
            LeanTween.scale(gameObject, new Vector3(0f, 0f, 0f), 0.5f).setOnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }
    }
}
