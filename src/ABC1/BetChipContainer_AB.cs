using UnityEngine;

namespace ABC1
{
    /// <summary>
    /// Holds the chip row. The picked chip's value goes to GameAB.curChip.
    /// </summary>
    public class BetChipContainer_AB : MonoBehaviour
    {
        public BetChipAB[] betChips;

        /// <summary>
        /// index must be within betChips or it throws.
        /// </summary>
        public void SelectChip(int index)
        {
            betChips[index].SelectChip();
        }

        internal void ResetChips()
        {
            foreach (var item in betChips)
            {
                item.ResetChip();
            }
        }
    }
}
