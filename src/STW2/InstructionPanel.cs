using UnityEngine;

namespace STW2
{
    /// <summary>
    /// The status-message box. GameSTW writes the message text itself and only shows or hides the
    /// box through this panel.
    /// </summary>
    public class InstructionPanel : MonoBehaviour
    {
        public void EnablePanel(bool enable)
        {
            gameObject.SetActive(enable);
        }
    }
}
