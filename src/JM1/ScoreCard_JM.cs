using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JM1
{
    /// <summary>
    /// Board of recent results, as STW2's ScoreCard_STW: key 0 of the history is the latest round
    /// and goes in the first slot; rounds past the last slot are not shown.
    /// </summary>
    public class ScoreCard_JM : MonoBehaviour
    {
        /// <summary>
        /// Each slot shows the lucky number in the Text of child 0; child 1 is the bonus badge,
        /// whose Text shows the multiplier of a bonus spin above 1.
        /// </summary>
        public Transform[] gamePlayHis;

        public void ShowSpinHistory(Dictionary<int, GameUtil.SpinHistory> spinHistory)
        {
            ResetData();
            foreach (KeyValuePair<int, GameUtil.SpinHistory> pair in spinHistory)
            {
                if (pair.Key < gamePlayHis.Length)
                {
                    gamePlayHis[pair.Key].GetChild(0).GetComponent<Text>().text = pair.Value.luckyNo;
                    gamePlayHis[pair.Key].GetChild(1).GetComponent<Text>().text = "x" + pair.Value.bonusSpin;
                    gamePlayHis[pair.Key].GetChild(1).gameObject.SetActive(pair.Value.bonusSpin > 1);
                }
            }
        }

        internal void ResetData()
        {
            foreach (Transform t1 in gamePlayHis)
            {
                t1.GetChild(0).GetComponent<Text>().text = string.Empty;
                t1.GetChild(1).gameObject.SetActive(false);
            }
        }
    }
}
