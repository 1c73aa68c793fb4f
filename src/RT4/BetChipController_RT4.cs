/*
 * Holds the bet chips; selecting one by index first resets every chip in the array, then selects
 * the chosen chip.
 */
using UnityEngine;

namespace RT4
{
    public class BetChipController_RT4 : MonoBehaviour
    {
        public BetChip_RT4[] betChips;
        [Space]
        public int curSelectedChip;
        public Transform chipHighlight;

        /// <summary>
        /// index is a position in betChips; one outside the array throws IndexOutOfRangeException
        /// after the reset has already run.
        /// </summary>
        public void SelectChip(int index)
        {
            ResetChips();
            betChips[index].SelectChip();
        }

        internal void ResetChips()
        {
            foreach (BetChip_RT4 chip in betChips)
            {
                chip.ResetChip();
            }
        }
    }
}
