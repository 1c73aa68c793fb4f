/*
 * Shows one roulette result in a history slot. The number text is coloured yellow if it is in the
 * parent GameR3's black list, red if it is in its red list, and green for 0 or 00. The bonus image
 * comes from powerSpinImages[bonus - 1] and is shown only when bonus exceeds 1. Reset blanks the
 * texts but leaves colours and images.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RT3
{
    public class ScoreCard_RT3 : MonoBehaviour
    {
        public Transform[] gamePlayHis;
        GameR3 gameS { get { return GetComponentInParent<GameR3>(); } }
        public void UpdateGamePlayHistory(int index, string data, int bonus, string time)
        {
            // The value 37 is displayed as "00" and then coloured green.
            if (data == "37") { data = "00"; }
            for (int a = 0; a < gameS.blackButtonID.Length; a++)
            {
                if (data == gameS.blackButtonID[a])
                {
                    gamePlayHis[index].GetChild(0).GetComponent<Text>().color = Color.yellow;

                }
            }

            for (int a = 0; a < gameS.redButtonID.Length; a++)
            {
                if (data == gameS.redButtonID[a])
                {
                    gamePlayHis[index].GetChild(0).GetComponent<Text>().color = Color.red;
                }
            }
            if (data == "0" || data == "00")
            {
                gamePlayHis[index].GetChild(0).GetComponent<Text>().color = Color.green;
            }
            if (index < gamePlayHis.Length)
                gamePlayHis[index].GetChild(0).GetComponent<Text>().text = data;
            gamePlayHis[index].GetChild(1).GetComponent<Image>().sprite = gameS.powerSpinImages[bonus - 1];
            gamePlayHis[index].GetChild(1).gameObject.SetActive((bonus > 1) ? (true) : (false));
        }

        internal void Reset()
        {
            foreach (Transform t1 in gamePlayHis)
            {
                t1.GetChild(0).GetComponent<Text>().text = string.Empty;
            }
        }
    }
}
