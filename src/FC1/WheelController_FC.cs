using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace FC1
{
    /// <summary>
    /// Turns the 52-pocket card wheel onto the drawn seat and tells GameFC when it has stopped.
    /// Pockets run suit by suit in seat order, so seat "05" is pocket 5 and "012" pocket 12.
    /// </summary>
    public class WheelController_FC : MonoBehaviour
    {
        private GameFC gameS { get { return GetComponentInParent<GameFC>(); } }

        public Transform wheel;
        public WheelHighlight_FC highlight;
        public Text bonusTxt;
        public ParticleSystem coinPS;
        public float spinTime = 5f;
        private IEnumerator spinCo;

        /// <summary>
        /// Angle of a seat's pocket, e.g. "212" is pocket 2 * 13 + 12 = 38 of 52.
        /// </summary>
        private float PocketAngle(string seat)
        {
            int pocket = int.Parse(seat.Substring(0, 1)) * 13 + int.Parse(seat.Substring(1));
            return pocket * 360f / 52;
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
        /// Three full turns plus the way round to the drawn pocket, then the bonus multiplier is
        /// shown if the player has bonus play.
        /// </summary>
        private IEnumerator Spin(string luckyNo, bool bonusSpin, int bonusValue)
        {
            gameS.audioManager.StartWheelSpin();
            float turn = 3 * 360 + (wheel.eulerAngles.z + PocketAngle(luckyNo)) % 360;
            LeanTween.rotateAroundLocal(wheel.gameObject, Vector3.back, turn, spinTime);
            yield return new WaitForSeconds(spinTime);
            SetWinPos(luckyNo);
            gameS.audioManager.StopWheelSpin();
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
