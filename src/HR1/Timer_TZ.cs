using UnityEngine;
using UnityEngine.UI;

namespace HR1
{
    /// <summary>
    /// The countdown display. GameTez formats the time itself; secOnly tells a seconds count
    /// ("007") from minutes and seconds ("02:05") and shows the seconds label with the former.
    /// </summary>
    public class Timer_TZ : MonoBehaviour
    {
        public Text timerTxt;
        public GameObject secLabel;

        /// <summary>
        /// Shows zero in the given format.
        /// </summary>
        public void Init(bool secOnly)
        {
            UpdateTimer(secOnly ? "000" : "00:00", secOnly);
        }

        public void UpdateTimer(string time, bool secOnly)
        {
            timerTxt.text = time;
            secLabel.SetActive(secOnly);
        }
    }
}
