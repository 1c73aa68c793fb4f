/*
 * Win popup. SetWinData shows the amount at zero scale, and one second later ShowPanel grows it to
 * 1.1 and settles it at 1. Three seconds after that, DisablePanel shrinks it back to zero and
 * deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RT2
{
	public class Windialog_RT2 : MonoBehaviour {

		public Text winTxt;
		public Text winSingleTxt;


		public void SetWinData(float winChips){
			gameObject.SetActive (true);
			transform.localScale = new Vector3 (0, 0, 0);
			winTxt.text = winChips.ToString();
            // Invoke finds the method by its name string, so renaming ShowPanel or DisablePanel
            // breaks the call without a compile error.
            Invoke("ShowPanel", 1);
        }

        void ShowPanel()
        {
            LeanTween.scale(gameObject, new Vector3(1.1f, 1.1f, 1.1f), 0.65f).setOnComplete(() =>
            {

                LeanTween.scale(gameObject, new Vector3(1f, 1f, 1f), 0.1f);
                Invoke("DisablePanel", 3);
            });
        }

		internal void DisablePanel(){
			LeanTween.scale(gameObject, new Vector3(0, 0, 0), 0.5f).setOnComplete(()=>{
				gameObject.SetActive(false);
			});
		}
	}
}
