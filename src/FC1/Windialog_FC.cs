/*
 * Runs the win popup as a timed animation: SetWinData shows it at zero scale with the amount,
 * ShowPanel grows it to 1.1 a second later and settles it at 1, and DisablePanel shrinks it to
 * zero and hides it three seconds after that.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FC1
{
    /// <summary>
    /// The win popup, shaped like RT3's Windialog_RT3; it shows the total won.
    /// </summary>
    public class Windialog_FC : MonoBehaviour
    {
        public Text winTxt;

        public void SetWinData(float winChips, GameUtil.TotalWinAmount winAmount)
        {
            gameObject.SetActive(true);
            transform.localScale = new Vector3(0f, 0f, 0f);
            winTxt.text = winChips.ToString();
            // Invoke finds the method by its name string, so renaming ShowPanel or DisablePanel
            // breaks the sequence without any compile error.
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
