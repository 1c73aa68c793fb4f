using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AB1
{
    /// <summary>
    /// The strip of recent results, newest first: each slot's child 0 shows the two-digit result.
    /// Results past the last slot are not shown.
    /// </summary>
    public class ScoreCard_DC_AB : MonoBehaviour
    {
        public Transform[] slots;

        public void ShowSpinHistory(Dictionary<int, GameUtil.SpinHistory> spinHistory)
        {
            Reset();
            foreach (KeyValuePair<int, GameUtil.SpinHistory> spin in spinHistory)
            {
                if (spin.Key < slots.Length)
                    slots[spin.Key].GetChild(0).GetComponent<Text>().text = spin.Value.luckyNo;
            }
        }

        internal void Reset()
        {
            foreach (Transform slot in slots)
            {
                slot.GetChild(0).GetComponent<Text>().text = string.Empty;
            }
        }
    }
}
