/*
 * Shows a win popup: it activates the panel at zero scale with the amount, and after one second it
 * grows to 1.1 and settles at 1.0. Three seconds later it shrinks to zero and deactivates.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RT4
{
    public class Windialog_RT4 : MonoBehaviour
    {
        public Text winTxt;
        public Text winSingleTxt;
        
        public void SetWinData(float winChips)
        {
            gameObject.SetActive(true);
            transform.localScale = new Vector3(0, 0, 0);
            winTxt.text = winChips.ToString() ;
            // Invoke calls by method name, so renaming ShowPanel silently stops the popup from
            // appearing.
            Invoke("ShowPanel", 1.0f);
        }

        void ShowPanel()
        {
            LeanTween.scale(gameObject, new Vector3(1.1f, 1.1f, 1.1f), 0.65f).setOnComplete(() =>
            {
                LeanTween.scale(gameObject, new Vector3(1.0f, 1.0f, 1.0f), 0.1f);

                // Scheduled only once the grow animation completes, so the panel stays fully
                // visible for three seconds.
                Invoke("DisablePanel", 3.0f);
            });
        }

        internal void DisablePanel()
        {
            LeanTween.scale(gameObject, new Vector3(0.0f, 0.0f, 0.0f), 0.5f).setOnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }

    }
}
