using UnityEngine;
using UnityEngine.UI;

namespace HR1
{
    /// <summary>
    /// The chip row: curSelectedChip holds the selected chip's value, and SelectChip takes an index
    /// into betChips. The selected chip is scaled up.
    /// </summary>
    public class BetChipController_TZ : MonoBehaviour
    {
        public BetChip_TZ[] betChips;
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
            foreach (BetChip_TZ chip in betChips)
            {
                chip.transform.localScale = new Vector3(1, 1, 1);
            }
        }

        /// <summary>
        /// GameTez passes true while betting is open and false to lock the chips.
        /// </summary>
        internal void DisableChips(bool enable)
        {
            foreach (BetChip_TZ chip in betChips)
            {
                chip.GetComponent<Button>().interactable = enable;
            }
        }
    }
}
