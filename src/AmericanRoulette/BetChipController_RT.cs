/*
 * Holds the row of chip selectors, the chosen chip value and one shared highlight marker;
 * BetChip_RT reads and writes these through GameR.betChipsController when a chip is clicked.
 */
using UnityEngine;

namespace AmericanRoulette
{
	public class BetChipController_RT : MonoBehaviour {
		public BetChip_RT[] betChips;
        [Space]
		public int curSelectedChip;
		public Transform chipHighlight;
		[Space]
        public bool showHighlight;
       
		void Awake()
        {
			if (!showHighlight)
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
			// The marker joins the chip's parent so both positions share one space, then sits 4.3
			// units below the chip.
			chipHighlight.localPosition = new Vector3(chip.localPosition.x, chip.localPosition.y-4.3f,0);
        }

		public void SelectChip(int index)
        {
			betChips[index].SelectChip();
        }

        internal void ResetChips()
        {
			foreach (BetChip_RT item in betChips)
			{
				item.ResetChip();
            }
        }
    }
}
