/*
 * Holds the win dialog's text field and sets the amount it shows.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EuropeanRoulette2
{
    public class Windialog_RT : MonoBehaviour
    {
        public Text winTxt;

        public void SetWinAmount(string winAmount)
        {
            winTxt.text = winAmount;
        }
    }
}
