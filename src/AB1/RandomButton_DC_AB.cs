using UnityEngine;

namespace AB1
{
    /// <summary>
    /// Sits on a random-bet button; totalButtons is how many double seats one press fills.
    /// </summary>
    public class RandomButton_DC_AB : MonoBehaviour
    {
        public int totalButtons;
    }
}
