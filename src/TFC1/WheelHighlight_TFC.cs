using UnityEngine;
using UnityEngine.UI;

namespace TFC1
{
    /// <summary>
    /// Glow over the wheel's result pointer, with the round's win written on it, as
    /// WheelHighlight_SC. TWC1's wheel uses it too; Game20C passes the result as a number.
    /// </summary>
    public class WheelHighlight_TFC : MonoBehaviour
    {
        public GameObject highlightBG;
        public Text winTxt;

        public void ResetResult()
        {
            highlightBG.SetActive(false);
        }

        public void ShowResult(GameUtil.GameResult result, float winAmount)
        {
            ShowResult((int)result, winAmount);
        }

        /// <summary>
        /// A round without a win lights the result with the win line left empty.
        /// </summary>
        public void ShowResult(int result, float winAmount)
        {
            highlightBG.SetActive(true);
            winTxt.text = winAmount > 0 ? winAmount.ToString() : string.Empty;
        }
    }
}
