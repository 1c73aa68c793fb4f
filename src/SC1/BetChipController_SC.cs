using UnityEngine;

namespace SC1
{
    /// <summary>
    /// The chip row: curSelectedChip holds the selected chip's value, and SelectChip takes an index
    /// into betChips.
    /// </summary>
    public class BetChipController_SC : MonoBehaviour
    {
        public BetChip_SC[] betChips;
        [Space]
        public int curSelectedChip;
        public Transform chipHighlight;

        [Space]
        public bool showHighlight;


        void Awake()
        {
            if (!showHighlight)
                chipHighlight.gameObject.SetActive(false);
            else
                chipHighlight.gameObject.SetActive(true);

        }

        /// <summary>
        /// The index must be inside betChips or the array access throws.
        /// </summary>
        public void SelectChip(int index)
        {
            betChips[index].SelectChip();
        }

        internal void ResetChips()
        {
            foreach(BetChip_SC chips in betChips)
            {
                chips.ResetChip();
            }
        }
    }
}
