/*
 * Shows past spin results in a row of history slots. UpdateGamePlayHistory colours slot index
 * black, red or green by matching the result against the parent GameR2's button id lists, writes
 * the number, and shows a bonus icon when bonus is above 1. Reset sets every slot back to white
 * with no text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RT2
{
	public class ScoreCard_RT2 : MonoBehaviour {
		public Transform[] gamePlayHis;

		/// <summary>
		/// Looks up the parent GameR2 again on every access.
		/// </summary>
		GameR2 gameS {
			get {
				return GetComponentInParent<GameR2> ();
			}
		}

		public void UpdateGamePlayHistory(int index, string data, int bonus, string time){
			// Result 37 is shown as "00".
			if (data == "37")
			{
				data = "00";
			}
			for (int i = 0; i < gameS.blackButtonID.Length; i++)
			{
				if (data == gameS.blackButtonID[i])
				{
					gamePlayHis[index].GetChild(0).GetComponent<Image>().color = Color.black;
				}
			}
			for (int i = 0; i < gameS.redButtonID.Length; i++)
			{
				if (data == gameS.redButtonID[i])
				{
					gamePlayHis[index].GetChild(0).GetComponent<Image>().color = Color.red;
				}
			}
			// The green check comes after the black and red ones, so it wins for "0" and "00".
			if (data == "0" || data == "00")
			{
				gamePlayHis[index].GetChild(0).GetComponent<Image>().color = Color.green;
			}

			if (index < gamePlayHis.Length)
			{
				gamePlayHis[index].GetChild(0).GetChild(0).GetComponent<Text>().text = data;
			}

			// The sprite index is bonus - 1, so bonus must be at least 1.
			gamePlayHis[index].GetChild(1).GetComponent<Image>().sprite = gameS.powerSpinImages[bonus - 1];
			gamePlayHis[index].GetChild(1).gameObject.SetActive(bonus > 1);
		}

		internal void Reset()
		{
			foreach (Transform ticket in gamePlayHis)
			{
				ticket.GetChild(0).GetComponent<Image>().color = Color.white;
				ticket.GetChild(0).GetChild(0).GetComponent<Text>().text = string.Empty;
			}
		}
	}
}
