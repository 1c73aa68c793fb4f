using System;
using UnityEngine;

namespace HR1
{
    /// <summary>
    /// One horse of the race, listed in GameTez.horselist; the lucky number n is horselist[n - 1].
    /// </summary>
    [Serializable]
    public class HorseData
    {
        public string horseName;
        public Sprite horseImg;
    }
}
