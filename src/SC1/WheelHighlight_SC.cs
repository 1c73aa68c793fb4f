using UnityEngine;
using UnityEngine.UI;

namespace SC1
{
    /// <summary>
    /// Glow over the wheel's result pointer, with the round's win written on it.
    /// </summary>
    public class WheelHighlight_SC : MonoBehaviour
    {
        public GameObject highlightBG;
        public Text winTxt;

        public void ResetResult()
        {
            highlightBG.SetActive(false);
        }

        /// <summary>
        /// A round without a win lights the result with the win line left empty.
        /// </summary>
        public void ShowResult(ResultType resultType, float winAmount)
        {
            highlightBG.SetActive(true);
            winTxt.text = winAmount > 0 ? winAmount.ToString() : string.Empty;
        }
    }
}
