using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace LCT
{
    /// <summary>
    /// The result reels: numberReel shows the lucky number out of GameLCT.numbersSprite and
    /// powerReel the power-spin multiplier out of GameLCT.powerValSprite. SpinTo either rolls both
    /// reels for spinTime before they stop on the result, or shows the result at once.
    /// </summary>
    public class Slot_LCT : MonoBehaviour
	{
		public Image numberReel;
		public Image powerReel;
		/// <summary>
		/// Shorter than the 5 seconds GameLCT.Highlight waits before it shows the result.
		/// </summary>
		public float spinTime = 4.5f;
		public float stepTime = 0.05f;

		private GameLCT gameS => GetComponentInParent<GameLCT>();
		private IEnumerator spinCo;

		/// <summary>
		/// luckyNo "1" to "10" picks numbersSprite[luckyNo - 1]; powerSpin picks
		/// powerValSprite[powerSpin - 1], where 0 and 1 both mean no power spin.
		/// </summary>
		public void SpinTo(string luckyNo, int powerSpin, bool animate)
		{
			ResetReals();
			if (animate)
			{
				spinCo = Roll(luckyNo, powerSpin);
				StartCoroutine(spinCo);
			}
			else
			{
				Show(luckyNo, powerSpin);
			}
		}

		IEnumerator Roll(string luckyNo, int powerSpin)
		{
			for (int i = 0; i * stepTime < spinTime; i++)
			{
				numberReel.sprite = gameS.numbersSprite[i % gameS.numbersSprite.Length];
				powerReel.sprite = gameS.powerValSprite[i % gameS.powerValSprite.Length];
				yield return new WaitForSeconds(stepTime);
			}
			Show(luckyNo, powerSpin);
		}

		void Show(string luckyNo, int powerSpin)
		{
			numberReel.sprite = gameS.numbersSprite[int.Parse(luckyNo) - 1];
			powerReel.sprite = gameS.powerValSprite[powerSpin > 1 ? powerSpin - 1 : 0];
		}

		/// <summary>
		/// Stops a roll where it is.
		/// </summary>
		public void ResetReals()
		{
			if (spinCo != null)
				StopCoroutine(spinCo);
		}
	}
}
