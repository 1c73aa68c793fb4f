/*
 * Lets the player pick device type, timer length and mute, and open the tutorial. Each slider
 * change updates UIManager, saves user details and sends a server request carrying both the stype
 * and dtype values. UpdateGameDetails and ChanegDeviceType set the sliders from outside values.
 * Because assigning Slider.value raises onValueChanged when the value changes, those calls also
 * save and send requests.
 */
using UnityEngine;
using UnityEngine.UI;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Aptitude;

public class SettingsPanel : MonoBehaviour {

    [Header("Device Type")]
    public Slider gameDeviceType;
    public Text deviceTypeTxt;
    [Header("Device Type")]
    public Slider timerType;
    public Text timerTypeTxt;

    [Header("Mute")]
    public Button muteBtn;
    public Sprite muteSprite, unMuteSprite;
    public Slider mute;

    public Button closeBtn;

    [Space(10)]
    public Button watchTuto;

    private void Awake()
    {
        Init();
    }

    /// <summary>
    /// Sliders and buttons are cleared before their handlers are added, so the bindings can be
    /// redone after Awake.
    /// </summary>
    internal void Init()
    {
        gameDeviceType.onValueChanged.RemoveAllListeners();
        gameDeviceType.onValueChanged.AddListener(DeviceTypeChanged);

        timerType.onValueChanged.RemoveAllListeners();
        timerType.onValueChanged.AddListener(TimerTypeChanged);

        mute.onValueChanged.RemoveAllListeners();
        muteBtn.onClick.AddListener(MuteChanged);

        closeBtn.onClick.RemoveAllListeners();
        closeBtn.onClick.AddListener(()=> { EnablePanel(false); });

        watchTuto.onClick.RemoveAllListeners();
        watchTuto.onClick.AddListener(WatchTutorial);
    }

    internal void UpdateGameDetails(bool printGame, int tType, bool muteB)
    {
        // Device slider 1 means printer, 0 normal. A timer type of 2 maps to slider 0, and any
        // other value maps to 1.
        gameDeviceType.value = printGame ? 1 : 0;
        timerType.value = tType == 2 ? 0 : 1;
        muteBtn.image.sprite = muteB ? muteSprite : unMuteSprite;
    }
    void MuteChanged()
    {
        // Flips muteB and sets the matching sprite (muteSprite while muteB is true). UIManager
        // then applies it to audio and the setting is saved.
        if (UIManager.Instance.muteB)
        {
            muteBtn.image.sprite = unMuteSprite;
            UIManager.Instance.muteB = false;
        }
        else
        {
            muteBtn.image.sprite = muteSprite;
            UIManager.Instance.muteB = true;
        }
        UIManager.Instance.Mute();
        UIManager.Instance.SaveUserDetails();
    }
    private void TimerTypeChanged(float arg0)
    {
        // Slider 0 gives index 2 and slider 1 gives index 4, the same numbers sent as stype below.
        UIManager.Instance.gameTimerIndex = (int)arg0 == 0 ? 2 : 4;
        UIManager.Instance.SaveUserDetails();
        SendTimerTypeRequest(arg0 == 0);
    }

    private void SendTimerTypeRequest(bool isShort)
    {
        Debug.Log(isShort);
        ISFSObject sObject = new SFSObject();
        sObject.PutInt("stype", isShort ? 2 : 4);
        // Reads the current device slider so the request carries both settings, "P" for printer
        // and "D" otherwise.
        sObject.PutText("dtype", gameDeviceType.value == 1 ? "P" : "D");
        sObject.PutText("cmd", "cst");
        SFSConnect.Instance.SendExtensionRequest("cst", sObject);
    }

    private void DeviceTypeChanged(float arg0)
    {
        UIManager.Instance.printerGame = arg0 == 1;
        UIManager.Instance.SaveUserDetails();
        SendDeviceTypeRequest(arg0 == 1);
    }
    private void SendDeviceTypeRequest(bool print)
    {
        ISFSObject sObject = new SFSObject();
        // Reads the current timer slider, so stype is 2 at slider 0 and 4 otherwise.
        sObject.PutInt("stype", timerType.value == 0 ? 2 : 4);
        sObject.PutText("dtype", print ? "P" : "D");
        sObject.PutText("cmd", "cgt");
        Debug.Log(print);
        SFSConnect.Instance.SendExtensionRequest("cgt", sObject);

    }

    internal void EnablePanel(bool e)
    {
        gameObject.SetActive(e);
    }

    public void WatchTutorial()
    {
        // Opens the tutorial through the lobby's TutorialManager and closes this panel.
        UIManager.Instance.lobbyPanel.tutorialManager.PrepareVideo();
        EnablePanel(false);
    }

    internal void ChanegDeviceType(DeviceConfig dConfig)
    {
        var dType = dConfig.deviceType;
        var sType = dConfig.spinType;

        // "M" is treated as "D" and "MP" as "P". Any other device string leaves the device slider
        // and printerGame unchanged.
        if (dType == "M")
            dType = "D";
        if (dType == "MP")
            dType = "P";

        if (dType == "D" || dType == "P")
        {
            gameDeviceType.value = dType == "D" ? 0 : 1;
            UIManager.Instance.printerGame = dType == "P";
        }
        // Spin type "2" selects the short timer (slider 0, index 2). Any other string, including
        // null, selects slider 1 and index 4.
        timerType.value = sType == "2" ? 0 : 1;
        UIManager.Instance.gameTimerIndex = sType == "2" ? 2 : 4;
    }
}
