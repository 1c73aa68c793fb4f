using UnityEngine;

namespace JJ1
{
    /// <summary>
    /// The chip row: curSelectedChip holds the selected chip's value, and SelectChip takes an index
    /// into betChips. The selected chip is scaled up.
    /// </summary>
    public class BetChipController_JJ : MonoBehaviour
    {
        public BetChip_JJ[] betChips;
        [Space]
        public int curSelectedChip;

        /// <summary>
        /// The index must be inside betChips or the array access throws.
        /// </summary>
        public void SelectChip(int index)
        {
            ResetChips();
            curSelectedChip = betChips[index].chipValue;
            betChips[index].transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
        }

        internal void ResetChips()
        {
            foreach (BetChip_JJ chip in betChips)
            {
                chip.transform.localScale = new Vector3(1, 1, 1);
            }
        }
    }
}
