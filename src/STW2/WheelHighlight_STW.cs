using UnityEngine;

namespace STW2
{
    /// <summary>
    /// Glow over the wheel's result pointer. WheelController_STW and WheelController_RK hold one
    /// as their highlight.
    /// </summary>
    public class WheelHighlight_STW : MonoBehaviour
    {
        public GameObject highlightBG;

        public void ResetResult()
        {
            highlightBG.SetActive(false);
        }
    }
}
