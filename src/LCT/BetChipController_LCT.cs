/*
 * Holds the row of bet chips, the currently selected chip value, and a highlight marker that Awake
 * shows or hides once, based on showHighlight.
 */
using UnityEngine;

namespace LCT
{
    public class BetChipController_LCT : MonoBehaviour
	{
		public BetChip_LCT[] betChips;
		[Space] public int curSelectedChip;
		public Transform chipHighlight;
		[Space] public bool showHighlight;

		private void Awake()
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

		public void SelectChip(int index)
		{
			betChips[index].SelectChip();
		}

		/// <summary>
		/// Deselects every chip; BetChip_LCT.SelectChip calls this before marking itself.
		/// </summary>
		internal void ResetChips()
		{
			foreach (var item in betChips)
				item.ResetChip();
		}
	}
}
