/*
 * Collects the current, new and confirm passwords and checks that none is blank and that the new
 * one matches the confirmation. It then sends one of two server requests, chosen by panelState.
 * EnablePanel sets that state just before activating the object. OnEnable clears the fields and
 * focuses the first one each time the dialog opens. Update adds Tab navigation that wraps around,
 * plus Enter-to-submit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Aptitude;
using Sfs2X.Entities.Data;

namespace Aptitude
{
    public class PasswordDialog : MonoBehaviour
    {

        /// <summary>
        /// Selects which request OnChange sends. EnablePanel assigns it before SetActive, so the
        /// state is already in place when OnEnable runs.
        /// </summary>
        public PassPanelState panelState;
        public InputField curPassword;
        public InputField newPassword;
        public InputField confirmPassword;

        [Space(10)]
        public Button changeButton;
        public Button cancelButton;

        EventSystem system;
        // Use this for initialization
        void Start()
        {
            changeButton.onClick.AddListener(OnChange);
            cancelButton.onClick.AddListener(OnCancel);
            // Cached once here; Update reads it every frame for Tab navigation and the Enter
            // check.
            system = EventSystem.current;
            system.SetSelectedGameObject(changeButton.gameObject, new BaseEventData(system));
        }

        public void OnCancel()
        {
            gameObject.SetActive(false);
        }
        public void OnChange()
        {
            string newPass = newPassword.text;
            string curPass = curPassword.text;
            string confirmPass = confirmPassword.text;

            // A field is rejected if it is empty or whitespace only. For example, "   " trims to
            // length 0 and shows the empty-field alert.
            if (newPass.Equals(string.Empty) || newPass.Trim().Length == 0 || curPass.Equals(string.Empty) || curPass.Trim().Length == 0 ||
                confirmPass.Equals(string.Empty) || confirmPass.Trim().Length == 0)
            {
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants.PASSWORD_CHANGED_EMPTY);
            }
            else if (!newPass.Equals(confirmPass))
            {
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants.PASSWORD_CHANGED_CONF_INVALID);
            }
            else
            {
                // A panelState other than these two cases sends nothing and shows no popup.
                switch (panelState)
                {
                    case PassPanelState.NORMAL:
                        ISFSObject obj = new SFSObject();
                        obj.PutText("new_password", newPass);
                        obj.PutText("cur_password", curPass);
                        obj.PutText("ip", SFSConnect.Instance.GetLocalIPAddress);
                        obj.PutText("loc", SFSConnect.Instance.locationData);
                        obj.PutText("dtype", "D");
                        obj.PutUtfString("cmd", "password_change");
                        SFSConnect.Instance.SendExtensionRequest("password_change", obj);
                        break;
                    case PassPanelState.EXPIRED_PASS:
                        // Reads the field texts again, which hold the same values as the local
                        // copies. The username comes from the login panel's field.
                        SFSConnect.Instance.SendChangePassLoginRequest(UIManager.Instance.loginPanel.userNameField.text,curPassword.text, newPassword.text);
                        break;
                }
            }
        }
        private void OnEnable()
        {
            // Fields are cleared on every activation, so a reopened dialog never shows earlier
            // input. Focus then goes to the current-password field.
            newPassword.text = string.Empty;
            curPassword.text = string.Empty;
            confirmPassword.text = string.Empty;

            curPassword.Select();
            curPassword.ActivateInputField();
        }
        // Update is called once per frame
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                if (system.currentSelectedGameObject)
                {
                    // Moves to the selectable below in the navigation graph. When nothing is
                    // below, it wraps back to the current-password field.
                    Selectable nextUi = system.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnDown();

                    if (nextUi == null) {
                        nextUi = curPassword.GetComponent<Selectable>();
                    }

                    if (nextUi != null)
                    {
                        InputField inputfield = nextUi.GetComponent<InputField>();
                        if (inputfield != null)

                            inputfield.OnPointerClick(new PointerEventData(system));  //if it's an input field, also set the text caret
                        // Selection moves to the next element whether it is an input field or a
                        // button.
                        system.SetSelectedGameObject(nextUi.gameObject, new BaseEventData(system));
                    }
                }

            }
            // Enter submits unless the change button is selected; that press is left to the button
            // itself.
            if ((Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown("enter"))
                && system.currentSelectedGameObject != changeButton.gameObject)
            {
                OnChange();
            }
        }

        /// <summary>
        /// Stores the state first, then activates, so OnEnable and any later OnChange see the new
        /// mode.
        /// </summary>
        internal void EnablePanel(bool v, PassPanelState state)
        {
            panelState = state;
            gameObject.SetActive(v);
        }
    }
}
