using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace JJ1
{
    /// <summary>
    /// Turns the 12-pocket card wheel onto the drawn seat and tells GameJJ when it has stopped, as
    /// FC1's WheelController_FC. Pockets run in seat order, so seat "00" is pocket 0 and "23"
    /// pocket 2 * 4 + 3 = 11.
    /// </summary>
    public class WheelController_JJ : MonoBehaviour
    {
        private GameJJ gameS { get { return GetComponentInParent<GameJJ>(); } }

        public Transform wheel;
        public FC1.WheelHighlight_FC highlight;
        public Text bonusTxt;
        public ParticleSystem coinPS;
        public float spinTime = 5f;
        private IEnumerator spinCo;

        private float PocketAngle(string seat)
        {
            int pocket = int.Parse(seat.Substring(0, 1)) * 4 + int.Parse(seat.Substring(1, 1));
            return pocket * 360f / 12;
        }

        public void Reset()
        {
            RemoveListeners();
            ResetWheelComponents();
            ShowBonusOnReset();
            wheel.eulerAngles = Vector3.zero;
        }

        public void ResetWheelComponents()
        {
            highlight.ResetResult();
            coinPS.gameObject.SetActive(false);
        }

        /// <summary>
        /// Stops a running spin, so SpinComplete is not called after the game has stopped.
        /// </summary>
        public void RemoveListeners()
        {
            if (spinCo != null)
                StopCoroutine(spinCo);
            spinCo = null;
            LeanTween.cancel(wheel.gameObject);
        }

        public void SetWinPos(string luckyNo)
        {
            wheel.eulerAngles = new Vector3(0, 0, 360 - PocketAngle(luckyNo));
        }

        public void ShowBonusOnReset()
        {
            bonusTxt.gameObject.SetActive(false);
        }

        public void StartSpin(string luckyNo, bool bonusSpin, int bonusValue)
        {
            RemoveListeners();
            spinCo = Spin(luckyNo, bonusSpin, bonusValue);
            StartCoroutine(spinCo);
        }

        /// <summary>
        /// Three full turns plus the way round to the drawn pocket, then the pocket is marked and
        /// the bonus multiplier is shown if the player has bonus play.
        /// </summary>
        private IEnumerator Spin(string luckyNo, bool bonusSpin, int bonusValue)
        {
            gameS.audioManager.StartWheelSpin();
            float turn = 3 * 360 + (wheel.eulerAngles.z + PocketAngle(luckyNo)) % 360;
            LeanTween.rotateAroundLocal(wheel.gameObject, Vector3.back, turn, spinTime);
            yield return new WaitForSeconds(spinTime);
            SetWinPos(luckyNo);
            gameS.audioManager.StopWheelSpin();
            highlight.PlayHighlightAnim();
            if (bonusSpin && bonusValue > 1 && Aptitude.GameController.Instance.playerBonus)
            {
                bonusTxt.text = "x" + bonusValue;
                bonusTxt.gameObject.SetActive(true);
            }
            spinCo = null;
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
