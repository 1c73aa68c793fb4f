using UnityEngine;
using UnityEngine.UI;

namespace JM1
{
    /// <summary>
    /// The status-message box, after RT3's GameAlertPopup_RT3: GameJM shows every status message
    /// here; it stays up until the next one or until hidden.
    /// </summary>
    public class IntructionPanel_JM : MonoBehaviour
    {
        public Text msgTxt;

        public void UpdateStatusMsg(string msg)
        {
            gameObject.SetActive(true);
            msgTxt.text = msg;
        }

        public void HideInstructionPanel()
        {
            gameObject.SetActive(false);
        }
    }
}
