using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JJ1
{
    /// <summary>
    /// Board of recent results, as STW2's ScoreCard_STW: key 0 of the history is the latest round
    /// and goes in the first slot, whose Text is child 0; rounds past the last slot are not shown.
    /// </summary>
    public class ScoreCard_JJ : MonoBehaviour
    {
        public Transform[] gamePlayHis;

        public void ShowSpinHistory(Dictionary<int, GameUtil.SpinHistory> spinHistory)
        {
            Reset();
            foreach (KeyValuePair<int, GameUtil.SpinHistory> pair in spinHistory)
            {
                if (pair.Key < gamePlayHis.Length)
                    gamePlayHis[pair.Key].GetChild(0).GetComponent<Text>().text = pair.Value.luckyNo;
            }
        }

        /// <summary>
        /// Plays the board's glow after a win, until the next Reset.
        /// </summary>
        public void EnableScoreAnim()
        {
            GetComponent<Animator>().enabled = true;
        }

        internal void Reset()
        {
            GetComponent<Animator>().enabled = false;
            foreach (Transform t1 in gamePlayHis)
            {
                t1.GetChild(0).GetComponent<Text>().text = string.Empty;
            }
        }
    }
}
