using UnityEngine;

namespace AB1
{
    /// <summary>
    /// Holds the chips and the value of the one picked; curSelectedChip is a chip value, not an
    /// index into betChips.
    /// </summary>
    public class BetChipController_DC_AB : MonoBehaviour
    {
        public BetChip_DC_AB[] betChips;

        [Space]
        public int curSelectedChip;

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
