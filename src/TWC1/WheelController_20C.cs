using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace TWC1
{
    /// <summary>
    /// Turns the wheel onto the lucky number with the wheel sound and then hands the round back to
    /// Game20C through SpinComplete, which shows the result on the highlight (TFC1's) and has
    /// big wins thrown as coins from here.
    /// </summary>
    public class WheelController_20C : MonoBehaviour
    {
        public Transform wheel;
        public TFC1.WheelHighlight_TFC highlight;
        public GameObject bonusObj;
        public Text bonusTxt;
        public ParticleSystem coinPS;
        /// <summary>
        /// Lucky numbers in wheel order; number i sits at the pointer when the wheel is turned
        /// i segments.
        /// </summary>
        public string[] numbers = { "00", "01", "02", "03", "10", "11", "12", "13", "20", "21", "22", "23",
            "30", "31", "32", "33", "40", "41", "42", "43" };
        public int turns = 5;
        public float spinTime = 6f;

        Game20C gameS { get { return GetComponentInParent<Game20C>(); } }
        IEnumerator spinCo;

        internal void Reset()
        {
            RemoveListeners();
            ResetWheelComponents();
            SetWinPos(numbers[0]);
        }

        /// <summary>
        /// Hides the last result, the bonus badge and the coins.
        /// </summary>
        public void ResetWheelComponents()
        {
            highlight.ResetResult();
            bonusObj.SetActive(false);
            coinPS.gameObject.SetActive(false);
        }

        /// <summary>
        /// Stops a running spin, so it no longer reaches SpinComplete.
        /// </summary>
        public void RemoveListeners()
        {
            if (spinCo != null)
                StopCoroutine(spinCo);
        }

        /// <summary>
        /// Shows the bonus badge when the coming round is a bonus spin.
        /// </summary>
        public void ShowBonusOnReset()
        {
            ShowBonus(gameS.bonusSpin, gameS.bonusValue);
        }

        void ShowBonus(bool bonusSpin, int bonusValue)
        {
            bonusObj.SetActive(bonusSpin);
            bonusTxt.text = "x" + bonusValue;
        }

        public void SetWinPos(string luckyNo)
        {
            wheel.eulerAngles = new Vector3(0, 0, Angle(luckyNo));
        }

        float Angle(string luckyNo)
        {
            return Array.IndexOf(numbers, luckyNo) * 360f / numbers.Length;
        }

        public void StartSpin(string luckyNo, bool bonusSpin, int bonusValue)
        {
            RemoveListeners();
            spinCo = Spin(luckyNo, bonusSpin, bonusValue);
            StartCoroutine(spinCo);
        }

        /// <summary>
        /// Eases out over spinTime from the current angle through the given number of full turns
        /// onto the lucky number. The bonus badge shows during the spin when it is a bonus spin.
        /// </summary>
        IEnumerator Spin(string luckyNo, bool bonusSpin, int bonusValue)
        {
            gameS.audioManager.StartWheelSpin();
            ShowBonus(bonusSpin, bonusValue);
            float start = wheel.eulerAngles.z;
            float end = Angle(luckyNo) + 360f * turns;
            for (float t = 0; t < spinTime; t += Time.deltaTime)
            {
                float k = 1 - t / spinTime;
                wheel.eulerAngles = new Vector3(0, 0, start + (end - start) * (1 - k * k));
                yield return null;
            }
            SetWinPos(luckyNo);
            gameS.audioManager.StopWheelSpin();
            gameS.SpinComplete();
        }

        public void ThrowCoins()
        {
            coinPS.gameObject.SetActive(true);
            coinPS.Play();
            gameS.PlayMusic(GameUtil.Music.COIN_ANIMATION);
        }
    }
}
