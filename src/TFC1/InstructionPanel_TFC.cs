using UnityEngine;
using UnityEngine.UI;

namespace TFC1
{
    /// <summary>
    /// The status-message box; GameTFC shows it for three seconds per message. TWC1 uses it too.
    /// </summary>
    public class InstructionPanel_TFC : MonoBehaviour
    {
        public Text msgTxt;

        public void UpdateStatusMsg(string msg)
        {
            msgTxt.text = msg;
        }
    }
}
