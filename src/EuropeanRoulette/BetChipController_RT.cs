/*
 * Holds the tray's bet chips, the value of the chip in use and one shared highlight marker.
 * BetChip_RT writes curSelectedChip and calls SetChipHighLightPos when it is picked, and
 * ResetChips clears each chip's selection.
 */
using UnityEngine;

namespace EuropeanRoulette2
{
    public class BetChipController_RT : MonoBehaviour
    {
        public BetChip_RT[] betChips;

        [Space]
        public int curSelectedChip;
        public Transform chipHighlight;

        [Space]
        public bool showHighlight;

        private void Awake()
        {
            // showHighlight is read only here, so changing it after Awake does not show or hide
            // the marker.
            if (!showHighlight)
                chipHighlight.gameObject.SetActive(false);
            else
                chipHighlight.gameObject.SetActive(true);
        }

        public void SetChipHighLightPos(Transform chip)
        {
            chipHighlight.SetParent(chip.parent);
            // The marker is moved to the chip's parent first, so the chip's local coordinates
            // apply directly; a chip at (10, 20) puts the marker at (10, 15.7, 0).
            chipHighlight.localPosition = new Vector3(chip.localPosition.x, chip.localPosition.y - 4.3f, 0);
        }

        public void SelectChip(int index)
        {
            // index must lie within betChips, or the array access throws IndexOutOfRangeException.
            betChips[index].SelectChip();
        }

        internal void ResetChips()
        {
            foreach (var chip in betChips)
            {
                chip.ResetChip();
            }
        }
    }
}
