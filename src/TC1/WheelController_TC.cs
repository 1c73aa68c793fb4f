using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace TC1
{
    /// <summary>
    /// Turns three ten-pocket wheels, hundreds, tens and units, onto the digits of the drawn
    /// number ("472" stops them on 4, 7 and 2) and tells GameTC when they have stopped. The
    /// highlight is the one FC1 uses.
    /// </summary>
    public class WheelController_TC : MonoBehaviour
    {
        private GameTC gameS { get { return GetComponentInParent<GameTC>(); } }

        public Transform[] wheels;
        public FC1.WheelHighlight_FC highlight;
        public GameObject bonusObj;
        public Text bonusTxt;
        public int turns = 5;
        public float spinTime = 6f;
        private IEnumerator spinCo;

        private float Angle(string luckyNo, int wheel)
        {
            return (luckyNo[wheel] - '0') * 36f;
        }

        public void Reset()
        {
            RemoveListeners();
            ResetWheelComponents();
            SetWinPos("000");
        }

        /// <summary>
        /// Hides the last result and the bonus badge.
        /// </summary>
        public void ResetWheelComponents()
        {
            highlight.ResetResult();
            bonusObj.SetActive(false);
        }

        /// <summary>
        /// Stops a running spin, so SpinComplete is not called after the game has stopped.
        /// </summary>
        public void RemoveListeners()
        {
            if (spinCo != null)
                StopCoroutine(spinCo);
            spinCo = null;
        }

        public void SetWinPos(string luckyNo)
        {
            for (int i = 0; i < wheels.Length; i++)
                wheels[i].eulerAngles = new Vector3(0, 0, Angle(luckyNo, i));
        }

        /// <summary>
        /// Shows the bonus badge when the coming round is a bonus spin.
        /// </summary>
        public void ShowBonusOnReset()
        {
            ShowBonus(gameS.bonusSpin, gameS.bonusValue);
        }

        private void ShowBonus(bool bonusSpin, int bonusValue)
        {
            bonusObj.SetActive(bonusSpin);
            bonusTxt.text = "x" + bonusValue;
        }

        public void StartSpin(string luckyNo, bool bonusSpin, int bonusValue)
        {
            RemoveListeners();
            spinCo = Spin(luckyNo, bonusSpin, bonusValue);
            StartCoroutine(spinCo);
        }

        /// <summary>
        /// Each wheel eases out over spinTime through the given number of full turns onto its
        /// digit, then the result is marked.
        /// </summary>
        private IEnumerator Spin(string luckyNo, bool bonusSpin, int bonusValue)
        {
            gameS.audioManager.StartWheelSpin();
            ShowBonus(bonusSpin, bonusValue);
            float[] start = new float[wheels.Length];
            for (int i = 0; i < wheels.Length; i++)
                start[i] = wheels[i].eulerAngles.z;
            for (float t = 0; t < spinTime; t += Time.deltaTime)
            {
                float k = 1 - t / spinTime;
                for (int i = 0; i < wheels.Length; i++)
                {
                    float end = Angle(luckyNo, i) + 360f * turns;
                    wheels[i].eulerAngles = new Vector3(0, 0, start[i] + (end - start[i]) * (1 - k * k));
                }
                yield return null;
            }
            SetWinPos(luckyNo);
            gameS.audioManager.StopWheelSpin();
            highlight.PlayHighlightAnim();
            spinCo = null;
            gameS.SpinComplete();
        }
    }
}
