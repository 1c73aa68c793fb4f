/*
 * Shows a message popup, then hides it two seconds later through a name-based Invoke of
 * DisablePopup.
 */
using Aptitude;
using UnityEngine;
using UnityEngine.UI;

namespace RT3
{
	public class GameAlertPopup_RT3 : MonoBehaviour
	{
		public Text msgTxt;

		public void UpdateMsg(string data)
		{
			gameObject.SetActive(true);
			msgTxt.text = data;
			Invoke("DisablePopup", 2f);
		}

		private void DisablePopup()
		{
			gameObject.SetActive(false);
		}
	}
}
