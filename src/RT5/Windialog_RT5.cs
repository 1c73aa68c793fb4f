/*
 * Shows a win popup. SetWinData activates it at zero scale with the amount. After 1 s it grows to
 * 1.1 over 0.65 s and settles to 1; 3 s later it shrinks to zero over 0.5 s and deactivates
 * itself.
 */
using RT5;
using UnityEngine;
using UnityEngine.UI;

namespace RT5
{
    public class Windialog_RT5 : MonoBehaviour
    {
        public Text winTxt;
        public Text winSingleTxt;

        public void SetWinData(float winChips)
        {
            gameObject.SetActive(true);
            transform.localScale = new Vector3(0, 0, 0);
            winTxt.text = winChips.ToString();
            // Invoke calls methods by name, so renaming ShowPanel or DisablePanel breaks these
            // calls without a compile error.
            Invoke("ShowPanel",1f);
        }

        void ShowPanel()
        {
            LeanTween.scale(gameObject, new Vector3(1.1f, 1.1f, 1.1f), 0.65f)
                .setOnComplete(() =>
                {
                    LeanTween.scale(gameObject, new Vector3(1, 1, 1), 0.1f);
                    Invoke("DisablePanel",3f);
                });
        }
        
        internal void DisablePanel()
        {
            LeanTween.scale(gameObject, new Vector3(0, 0, 0), 0.5f).setOnComplete(() => { gameObject.SetActive(false); });
        }
    }
}
