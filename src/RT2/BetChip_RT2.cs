using UnityEngine;
using UnityEngine.UI;

namespace RT2
{
	public class BetChip_RT2 : MonoBehaviour
	{
		public int chips;
		GameR2 gameS { get { return GetComponentInParent<GameR2>(); } }

		public bool isSelected { get; set; }

		void Start()
		{
			GetComponent<Button>().onClick.AddListener(() => { SelectChip(); });
		}

		void Update()
		{
			// While selected, the shared highlight follows this chip every frame.
			if (isSelected)
			{
				gameS.betChipsController.chipHighlight.localPosition = transform.localPosition;
			}
		}

		/// <summary>
		/// The value is stored before ResetChips clears every flag, so only this chip stays selected.
		/// </summary>
		public void SelectChip()
		{
			gameS.betChipsController.curSelectedChip = chips;
			gameS.betChipsController.ResetChips();
			isSelected = true;
		}

		public void ResetChip()
		{
			isSelected = false;
		}
	}
}
