/*
 * Holds the chip buttons, the value of the chip picked last in curSelectedChip, and the highlight
 * marker. Awake shows or hides the marker according to showHighlight.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RT3
{
	public class BetChipController_RT3 : MonoBehaviour {

		public BetChip_RT3[] betChips;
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
			// Moves the marker under the chip's parent, 4.3 units below the chip.
			chipHighlight.localPosition = new Vector3(chip.localPosition.x, chip.localPosition.y - 4.3f, 0);
		}

		public void SelectChip(int index)
		{
			// Every chip is cleared first, so only the chosen one stays selected.
			ResetChips();
			betChips[index].SelectChip();
		}

		internal void ResetChips()
		{
			foreach (BetChip_RT3 chip in betChips)
			{
				chip.ResetChip();
			}
		}
	}		
}
