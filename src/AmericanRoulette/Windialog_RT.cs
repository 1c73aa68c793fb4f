/*
 * Shows a win amount string in a UI text field.
 */
using UnityEngine;
using UnityEngine.UI;


namespace AmericanRoulette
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
