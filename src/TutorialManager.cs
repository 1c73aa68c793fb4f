using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tutorial panel of the lobby. The lobby opens it at login until it has been watched ten
/// times; the settings panel opens it on demand.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    public Button closeBtn;

    void Awake()
    {
        closeBtn.onClick.RemoveAllListeners();
        closeBtn.onClick.AddListener(() => { EnablePanel(false); });
    }

    public void EnablePanel(bool v)
    {
        gameObject.SetActive(v);
    }

    // shows the tutorial and counts it as watched
    public void PrepareVideo()
    {
        EnablePanel(true);
        Aptitude.UIManager.Instance.tutorialPlayed++;
        Aptitude.UIManager.Instance.SaveUserDetails();
    }
}
