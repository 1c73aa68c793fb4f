/*
 * Holds the bet chips, the value of the chosen chip and the highlight marker. The chips themselves
 * write curSelectedChip and move the marker when they are picked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FC1
{
    public class BetChipController_FC : MonoBehaviour
    {
        public BetChip_FC[] betChips;

        [Space]
        public int curSelectedChip;
        public Transform chipHighlight;

        [Space]
        public bool showHighlight;

        /// <summary>
        /// The highlight marker is visible only when showHighlight is set.
        /// </summary>
        private void Awake()
        {
            if(!showHighlight)
                chipHighlight.gameObject.SetActive(false);
            else
                chipHighlight.gameObject.SetActive(true);
        }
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
