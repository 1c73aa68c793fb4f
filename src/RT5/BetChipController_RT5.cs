/*
 * Keeps track of the chip value chosen for betting and the highlight that marks it. Awake shows or
 * hides the highlight according to showHighlight. SelectChip clears the selected flag on every
 * chip, then selects the one at index.
 */
using UnityEngine;
namespace RT5
{
    public class BetChipController_RT5 : MonoBehaviour
    {
        public BetChip_RT5[] betChips;
        [Space]
        public int curSelectedChip;
        public Transform chipHighlight;

        [Space]
        public bool showHighlight;

        void Awake()
        {

            if (showHighlight == false)
            {
                chipHighlight.gameObject.SetActive(false);
            }
            else
            {
                chipHighlight.gameObject.SetActive(true);
            }
        }
        public void SetChipHighLightPos(Transform chip)
        {
            chipHighlight.SetParent(chip.parent);
            // Puts the highlight under the chip's parent, 4.3 units below the chip, so both
            // positions are in the same local space.
            chipHighlight.localPosition = new Vector3(chip.localPosition.x, chip.localPosition.y - 4.3f, 0);
        }

        public void SelectChip(int index)
        {
            ResetChips();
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
