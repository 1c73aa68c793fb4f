using UnityEngine;
using UnityEngine.UI;

namespace HR1
{
    /// <summary>
    /// A runner on the track. GameTez gives it its HorseData, whose image it wears.
    /// </summary>
    public class Horse : MonoBehaviour
    {
        public HorseData horseData;

        void Start()
        {
            GetComponent<Image>().sprite = horseData.horseImg;
        }
    }
}
