/*
 * Fills one slot in a row of result slots with a spin's number, its colour, the time and a bonus
 * icon, and can clear the number and time texts of every slot. The colour comes from the parent
 * GameR's blackButtonID and redButtonID lists. In the editor, ticking copyValues adds the
 * EuropeanRoulette2 version of this component and copies the slot array to it.
 */
using EuropeanRoulette2;
using Aptitude;
using UnityEngine;
using UnityEngine.UI;

namespace AmericanRoulette
{
    public class ScoreCard_RT : MonoBehaviour
    {
        public Transform[] gamePlayHis;

        public bool copyValues = false;



        GameR gameS { get { return GetComponentInParent<GameR>(); } }

        /// <summary>
        /// Number 37 is shown as "00". Black ids turn yellow, red ids turn red, and 0 or 00 turns
        /// green. powerSpinImages is indexed at bonus - 1, so bonus must be at least 1, and the
        /// icon shows only when bonus is above 1 and player bonus is on.
        /// </summary>
        public void UpdateGamePlayHistory(int index, string data, int bonus, string time)
        {
            if (data == "37")
                data = "00";
            for (int i = 0; i < gameS.blackButtonID.Length; i++)
            {
                if (data == gameS.blackButtonID[i])
                {
                    gamePlayHis[index].GetChild(0).GetComponent<Text>().color = Color.yellow;
                }
            }
            for (int j = 0; j < gameS.redButtonID.Length; j++)
            {
                if (data == gameS.redButtonID[j])
                {
                    gamePlayHis[index].GetChild(0).GetComponent<Text>().color = Color.red;
                }
            }
            if (data == "0" || data == "00")
                gamePlayHis[index].GetChild(0).GetComponent<Text>().color = Color.green;
            if (index < gamePlayHis.Length)
            {
                gamePlayHis[index].GetChild(0).GetComponent<Text>().text = data;
            }
            gamePlayHis[index].GetChild(1).GetComponent<Text>().text = time;
            gamePlayHis[index].GetChild(2).GetComponent<Image>().sprite = gameS.powerSpinImages[bonus - 1];
            gamePlayHis[index].GetChild(2).gameObject.SetActive(bonus > 1 && GameController.Instance.playerBonus);
        }

        /// <summary>
        /// Colours and bonus icons are left as they were.
        /// </summary>
        internal void Reset()
        {
            foreach (Transform a in gamePlayHis)
            {
                a.GetChild(0).GetComponent<Text>().text = string.Empty;
                a.GetChild(1).GetComponent<Text>().text = string.Empty;
            }
        }

        private void OnDrawGizmos()
        {
            if (copyValues)
            {
                EuropeanRoulette2.ScoreCard_RT rAC = gameObject.AddComponent<EuropeanRoulette2.ScoreCard_RT>();
                rAC.gamePlayHis = gamePlayHis;

                copyValues = false;
            }
        }
    }
}
