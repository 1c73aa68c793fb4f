using UnityEngine;

namespace STW2
{
    /// <summary>
    /// Sits on a random-bet button and tells the game how many seats that button picks.
    /// </summary>
    public class RandomButton_STW : MonoBehaviour
    {
        public int totalButtons;
    }
}
