/*
 * Each chip selector enlarges on hover and, on a left click, becomes the single selected chip.
 * SelectChip first resets the scale, flag and hover marker on every chip in the controller's
 * array. It then records its own chips value as curSelectedChip and moves the shared highlight to
 * itself. The owning GameR is looked up through the parents on every access, so each chip must sit
 * under a GameR.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace AmericanRoulette
{
	public class BetChip_RT : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler {
		public int chips;

		public bool isSelected{ get; set; }
		private GameR gameS
		{
			get
			{
				return GetComponentInParent<GameR>();
			}
		}

		public Transform dummyChipHighliht;
		public bool copy;

		void Update()
		{
			if(isSelected)
			{
				// Runs every frame while the chip is selected, keeping the shared highlight on the
				// chip's exact local position.
				gameS.betChipsController.chipHighlight.localPosition = transform.localPosition;
			}
		}

		public void OnPointerEnter (PointerEventData eventData)
		{
			// The selected chip keeps its 1.2 scale and its marker, so hover changes only apply to
			// unselected chips.
			if(!isSelected)
			{
				transform.localScale = new Vector3 (1.2f, 1.2f, 1.2f);
				dummyChipHighliht.gameObject.SetActive (true);
			}
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if(eventData.button==PointerEventData.InputButton.Left)
			{
				SelectChip ();
			}
		}

		public void OnPointerExit (PointerEventData eventData)
		{
			if(!isSelected)
			{
				transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
				if(dummyChipHighliht)
					dummyChipHighliht.gameObject.SetActive (false);
			}
		}

		public void SelectChip()
		{
			gameS.PlayMusic (GameUtil.Music.CHIPS);
			for (int i = 0; i < gameS.betChipsController.betChips.Length; i++) {
				gameS.betChipsController.betChips [i].transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
				gameS.betChipsController.betChips [i].isSelected = false;
				gameS.betChipsController.betChips [i].dummyChipHighliht.gameObject.SetActive (false);
			}

			gameS.betChipsController.curSelectedChip = chips;
			isSelected = true;
			transform.localScale = new Vector3 (1.2f, 1.2f, 1.2f);
			dummyChipHighliht.gameObject.SetActive (true);
			gameS.betChipsController.SetChipHighLightPos(transform);
		}

        internal void ResetChip()
        {
			isSelected = false;
			transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}

        void OnDrawGizmos()
		{
			if(copy)
			{
				EuropeanRoulette2.BetChip_RT newSkin = gameObject.AddComponent<EuropeanRoulette2.BetChip_RT> ();
				newSkin.chips = chips;
				newSkin.dummyChipHighliht = dummyChipHighliht;
				copy = false;
			}		
		}

	}
}
