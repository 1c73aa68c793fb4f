/*
 * Shows the win pop-up in three timed steps: SetWinData fills both texts and shrinks the panel to
 * nothing, ShowPanel grows it a little past full size one second later and settles it, and
 * DisablePanel shrinks it away and hides it three seconds after that.
 */
using UnityEngine;
using UnityEngine.UI;

namespace STW2
{
    /// <summary>
    /// Win pop-up, as Windialog_RT3, with the single-seat part of the win on its own line.
    /// </summary>
    public class Windialog_STW : MonoBehaviour
    {
        public Text winTxt;
        public Text winSingleTxt;

        public void SetWinData(float winChips, GameUtil.TotalWinAmount totalWin)
        {
            gameObject.SetActive(true);
            // The zero scale keeps the panel invisible during the one-second wait before ShowPanel
            // grows it.
            transform.localScale = new Vector3(0f, 0f, 0f);
            winTxt.text = winChips.ToString();
            winSingleTxt.text = totalWin.singleWin.ToString();

            Invoke("ShowPanel", 1f);
        }

        void ShowPanel()
        {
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
