using UnityEngine;
using UnityEngine.UI;

namespace HR1
{
    /// <summary>
    /// Shows the horse that won the previous race; GameTez shows it in place of the track when a
    /// round has already run out on joining.
    /// </summary>
    public class PrevSpinPanel : MonoBehaviour
    {
        public Text msgTxt;
        public Image horseImg;

        public void UpdateMsg(HorseData horse)
        {
            msgTxt.text = horse.horseName;
            horseImg.sprite = horse.horseImg;
        }
    }
}
