/*
 * Shows two kinds of popup. The alert stays open until it is closed some other way; the message
 * closes itself after two seconds. DisablePopups hides both at once.
 */
using UnityEngine;
using UnityEngine.UI;
using Sfs2X;
using Sfs2X.Util;

public class PopupManager : MonoBehaviour
{
    public enum PopupType
    {
        ALERT,
        MESSAGE
    }

    [Header("Alert Popup")]
    public GameObject alertPopup;
    public Text alertTxt;
    public Button alertOk;

    [Space(10)]
    [Header("Message Popup")]
    public GameObject messagePopup;
    public Text messageTxt;

    public void ShowPopup(PopupType popupType, string message)
    {
        switch (popupType)
        {
            case PopupType.ALERT:
                alertPopup.SetActive(true);
                alertTxt.text = message;
                break;
            case PopupType.MESSAGE:
                messagePopup.SetActive(true);
                messageTxt.text = message;
                // Only the message popup is hidden; any open alert stays.
                Invoke("HideMessagePopup", 2f);
                break;
        }
    }
    /// <summary>
    /// Each call adds another listener and none are removed, so after this every press of the
    /// alert's OK button quits the application.
    /// </summary>
    public void AddQuitListioner()
    {
        alertOk.onClick.AddListener(()=> {
            Application.Quit();
        });
    }
    
    private void HideMessagePopup()
    {
        messagePopup.SetActive(false);
    }

    /// <summary>
    /// Hides both popups at once. A message Invoke still pending will just hide an already hidden
    /// popup.
    /// </summary>
    internal void DisablePopups()
    {
        alertPopup.SetActive(false);
        messagePopup.SetActive(false);
    }
}
