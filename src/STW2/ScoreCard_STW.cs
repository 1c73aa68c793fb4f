using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace STW2
{
    /// <summary>
    /// Board of recent results, one slot per round. Key 0 of the history is the latest round and
    /// goes in the first slot; rounds past the last slot are not shown.
    /// </summary>
    public class ScoreCard_STW : MonoBehaviour
    {
        /// <summary>
        /// Each slot shows the lucky number in the Text of child 0; child 1 is the bonus badge,
        /// shown only for a bonus spin above 1.
        /// </summary>
        public Transform[] gamePlayHis;

        public void ShowSpinHistory(Dictionary<int, GameUtil.SpinHistory> spinHistory)
        {
            Reset();
            foreach (KeyValuePair<int, GameUtil.SpinHistory> pair in spinHistory)
            {
                if (pair.Key < gamePlayHis.Length)
                {
                    gamePlayHis[pair.Key].GetChild(0).GetComponent<Text>().text = pair.Value.luckyNo;
                    gamePlayHis[pair.Key].GetChild(1).gameObject.SetActive(pair.Value.bonusSpin > 1);
                }
            }
        }

        internal void Reset()
        {
            foreach (Transform t1 in gamePlayHis)
            {
                t1.GetChild(0).GetComponent<Text>().text = string.Empty;
                t1.GetChild(1).gameObject.SetActive(false);
            }
        }
    }
}
