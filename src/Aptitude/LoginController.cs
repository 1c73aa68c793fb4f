using UnityEngine;
using UnityEngine.UI;

namespace Aptitude
{
    /// <summary>
    /// The login panel. The login button sends the user name and password through SFSConnect; the
    /// answer comes back as SFSConnect events that GameController handles.
    /// </summary>
    public class LoginController : MonoBehaviour
    {
        public InputField userNameField;
        public InputField passwordField;
        public Toggle rememberToggle;
        public Button loginButton;

        void Awake()
        {
            loginButton.onClick.RemoveAllListeners();
            loginButton.onClick.AddListener(OnLogin);
        }

        // fields stay off until the connection is up
        internal void EnableInputFields(bool v)
        {
            userNameField.interactable = v;
            passwordField.interactable = v;
            rememberToggle.interactable = v;
            loginButton.interactable = v;
        }

        public void OnLogin()
        {
            string userName = userNameField.text;
            string passWord = passwordField.text;

            // empty or whitespace-only fields are refused, as in the password dialog
            if (userName.Trim().Length == 0 || passWord.Trim().Length == 0)
            {
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants.LOGIN_EMPTY);
                return;
            }

            // remember me is saved with the user details; LoadUserDetails refills the fields from it
            UIManager.Instance.rememberMe = rememberToggle.isOn;
            UIManager.Instance.SaveUserDetails();

            SFSConnect.Instance.Login(userName, passWord);
        }
    }
}
