/*
 * Holds the selected chip's value; SelectChip clears every chip before the chip at index marks
 * itself.
 */
using UnityEngine;

namespace RT2
{
	public class BetChipController_RT2 : MonoBehaviour
	{
		public BetChip_RT2[] betChips;
		[Space]
		public int curSelectedChip;
		public Transform chipHighlight;

		public void SelectChip(int index)
		{
			ResetChips();
			betChips[index].SelectChip();
		}

		internal void ResetChips()
		{
			foreach (BetChip_RT2 chip in betChips)
			{
				chip.ResetChip();
			}
		}
	}
}
