/*
 * A clickable chip that, when selected, resets all chips through the parent game's controller and
 * stores its value as the current chip. It then either moves the shared highlight onto itself or
 * enlarges itself, and spins its first child until reset.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LCT
{
    [RequireComponent(typeof(Button))]
	public class BetChip_LCT : MonoBehaviour
	{
		public bool isSelected;
		public int chipValue;

		private GameLCT gameS => transform.GetComponentInParent<GameLCT>();
		private void Awake()
		{
			GetComponent<Button>().onClick.RemoveAllListeners();
			GetComponent<Button>().onClick.AddListener(SelectChip);
		}

		public void SelectChip()
		{
			gameS.betChipsController.ResetChips();
			gameS.betChipsController.curSelectedChip = chipValue;
			gameS.PlayMusic(GameUtil.Music.CHIPS);
			if (gameS.betChipsController.showHighlight)
			{
				gameS.betChipsController.chipHighlight.position = transform.position;
			}
			else
			{
				transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
			}
			LeanTween.rotateAroundLocal(transform.GetChild(0).gameObject, Vector3.back, 360f, 8f).setLoopType(LeanTweenType.pingPong);
			isSelected = true;
		}
		/// <summary>
		/// Keeps the highlight on the selected chip every frame, so the marker follows the chip if
		/// it moves.
		/// </summary>
		private void Update()
		{
			if (isSelected && gameS.betChipsController.showHighlight)
			{
				gameS.betChipsController.chipHighlight.position = transform.position;
			}
		}

		internal void ResetChip()
		{
			isSelected = false;
			transform.localScale = new Vector3(1, 1, 1);
			LeanTween.cancel(transform.GetChild(0).gameObject);
		}
	}
}
