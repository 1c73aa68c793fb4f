using UnityEngine;
using UnityEngine.UI;

namespace JM1
{
    /// <summary>
    /// The countdown, shaped like GameJJ's UpdateTimer: the time as text and a ring that fills as
    /// the round runs out.
    /// </summary>
    public class Timer_JM : MonoBehaviour
    {
        public Text timerTxt;
        public Image timerBg;
        public int totalGameTime;

        public void UpdateTimer(float secs, GameUtil.TimeFormat timeFormat)
        {
            switch (timeFormat)
            {
                case GameUtil.TimeFormat.MIN_SEC:
                    float mins = Mathf.Floor(secs / 60);
                    timerTxt.text = mins.ToString("00") + ":" + (secs - mins * 60).ToString("00");
                    break;
                case GameUtil.TimeFormat.SEC:
                    timerTxt.text = secs.ToString("00");
                    break;
            }

            // With totalGameTime 60 and 15 seconds left the fill is 0.75.
            timerBg.fillAmount = 1 - (secs / totalGameTime);
        }
    }
}
