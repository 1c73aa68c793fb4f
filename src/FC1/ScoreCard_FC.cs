using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FC1
{
    /// <summary>
    /// The strip of recent results, newest first. Each slot shows the suit image at child 0 and
    /// the rank label at child 1; results past the last slot are not shown.
    /// </summary>
    public class ScoreCard_FC : MonoBehaviour
    {
        private GameFC gameS { get { return GetComponentInParent<GameFC>(); } }

        public Transform[] slots;

        public void ShowSpinHistory(Dictionary<int, GameUtil.SpinHistory> spinHistory)
        {
            Reset();
            foreach (KeyValuePair<int, GameUtil.SpinHistory> spin in spinHistory)
            {
                if (spin.Key >= slots.Length)
                    continue;
                // A seat such as "012" is suit 0 and rank 12, the king.
                string luckyNo = spin.Value.luckyNo;
                slots[spin.Key].GetChild(0).GetComponent<Image>().sprite = gameS.CardSuiteI[int.Parse(luckyNo.Substring(0, 1))];
                slots[spin.Key].GetChild(1).GetComponent<Text>().text = gameS.CardValueI[int.Parse(luckyNo.Substring(1))];
                slots[spin.Key].gameObject.SetActive(true);
            }
        }

        internal void Reset()
        {
            foreach (Transform slot in slots)
            {
                slot.gameObject.SetActive(false);
            }
        }
    }
}
