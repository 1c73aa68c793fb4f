using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace AB1
{
    /// <summary>
    /// Turns the 100-pocket wheel (pockets "00".."99" in order) onto the drawn number and tells
    /// GameDC_AB when it has stopped. The highlight is the one FC1 uses.
    /// </summary>
    public class WheelController_DC_AB : MonoBehaviour
    {
        private GameDC_AB gameS { get { return GetComponentInParent<GameDC_AB>(); } }

        public Transform wheel;
        public FC1.WheelHighlight_FC highlight;
        public Text bonusTxt;
        public ParticleSystem coinPS;
        public float spinTime = 5f;
        private IEnumerator spinCo;

        private float PocketAngle(string luckyNo)
        {
            return int.Parse(luckyNo) * 360f / 100;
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

        /// <summary>
        /// The result is always marked; the glow behind it only on a win.
        /// </summary>
        public void ShowWinAnim(bool win)
        {
            highlight.PlayHighlightAnim();
            highlight.HighLightBG.SetActive(win);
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
