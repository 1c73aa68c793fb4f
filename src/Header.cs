/*
 * Runs the top bar shared by the lobby and a running game. Awake binds its buttons and toggles to
 * handlers that mostly forward to UIManager.Instance. SwitchState rearranges tabs, key buttons,
 * logo and claim panel for either layout. Mute state lives in UIManager.Instance.muteB. Close
 * behaviour depends on UIManager.Instance.lobbyState. The transfer-points popup slides in with
 * LeanTween and slides out again after three seconds.
 */
using Aptitude;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class Header : MonoBehaviour {
    /* Button instance to handle lobby tab */
    [Header("Header Tabs")]
    public Button lobbyTab;
    [Space(10)]
    public GameObject logo;

    [Space (10)]
    /* Button instance to handle game tab */
    public Button gameTab;
    public Text gameNameTxt;
    public Button closeGameBtn;

    public Sprite enableTabSprite, disableTabSprite;

    [Space(10)]
    /* Button instance to handle password settings */
    public Button keyBtn0;
    public Button keyBtn1;
    public Sprite enableKeySprite, disableKeySprite;

    [Space(10)]
    /* Bal coin animation */
    public GameObject balanceCoinAnim;

    [Space(10)]
    /* For exit buttom in lobby */
    [Header("Exit Container")]
    public Image exitContainer;
    public Button exitBtn;

    /* For minimize button in lobby */
    public Button minBtn;
    [Space(10)]
    /* For username in lobby */
    public Image userNameBG;
    public Image userNameBG_L;
    public Sprite usernameBGLobby;
    public Sprite usernameBGGame;
    public Text usernameTxt0,usernameTxt1;

    [Space(10)]
    /* For balance in lobby */
    public Image balanceBG;
    public Sprite balanceBGLobby;
    public Sprite balanceBGGame;
    public Text balLabelTxt, balChipTxt0, balChipTxt1, amuseTxt;

    /// <summary>
    /// Looked up on every read, not cached.
    /// </summary>
    public CanvasGroup headerCanvasGroup {
        get {
            return GetComponent<CanvasGroup>();
        }
    }

    [Header("Mute Buttons")]
    public Button muteButton;
    [Space(10)]
    public Sprite muteOn;
    public Sprite muteOff;

    [Header("Transfer Points")]
    public GameObject transferPointsPopup;
    public Text transferTxt;

    [Header("Printer Components")]
    public ClaimPopUp claimPopUp;
    public Toggle printToggle;
    public Toggle autoClaimToggle;

    public GameObject headerButtonBlocker;

    private void Awake()
    {
        // Animated and popup parts start hidden until a balance or transfer update shows them.
        balanceCoinAnim.SetActive(false);
        exitContainer.gameObject.SetActive(false);
        transferPointsPopup.SetActive(false);

        // Each binding clears runtime listeners first, so the same handler is not added twice to
        // one event.
        keyBtn0.onClick.RemoveAllListeners();
        keyBtn0.onClick.AddListener(OnChangePasswordClicked);
        keyBtn1.onClick.RemoveAllListeners();
        keyBtn1.onClick.AddListener(OnChangePasswordClicked);

        closeGameBtn.onClick.RemoveAllListeners();
        closeGameBtn.onClick.AddListener(CloseGame);

        muteButton.onClick.RemoveAllListeners();
        muteButton.onClick.AddListener(MuteBtnPressed);

        minBtn.onClick.RemoveAllListeners();
        // Bound straight to UIManager's method, so UIManager.Instance must already exist when this
        // Awake runs.
        minBtn.onClick.AddListener(UIManager.Instance.OnMinimizeButtonClick);

        exitBtn.onClick.RemoveAllListeners();
        exitBtn.onClick.AddListener(CloseGame);

        autoClaimToggle.onValueChanged.RemoveAllListeners();
        // The new toggle value is ignored; UIManager's AutoClaim and PrintToggle act on their own
        // state.
        autoClaimToggle.onValueChanged.AddListener((a) => {
            UIManager.Instance.AutoClaim();
        });
        printToggle.onValueChanged.RemoveAllListeners();
        printToggle.onValueChanged.AddListener((a) =>
        {
            UIManager.Instance.PrintToggle();
        });
    }

    public void ShowBalanceAnim()
    {
        balanceCoinAnim.SetActive(true);
    }

    public void EnableCloseGameBtn(bool enable) {
        closeGameBtn.interactable = enable;
    }
    void OnChangePasswordClicked()
    {
        UIManager.Instance.EnablePanel(PanelType.Password, true);
    }
    public void EnableKeyButton(bool enable)
    {
        if (enable)
        {
            keyBtn0.interactable = true;
            // Both buttons get the same interactable flag and the same sprite, so the crossed
            // assignment gives the same result as setting each button's own.
            keyBtn1.image.sprite = enableKeySprite;

            keyBtn1.interactable = true;
            keyBtn0.image.sprite = enableKeySprite;
        }
        else
        {
            keyBtn0.interactable = false;
            keyBtn1.image.sprite = disableKeySprite;

            keyBtn1.interactable = false;
            keyBtn0.image.sprite = disableKeySprite;
        }

    }
    public void MuteBtnPressed()
    {
        // muteB is true while the sound is on (as UIManager.Mute reads it): the flag flips first.
        UIManager.Instance.muteB = !UIManager.Instance.muteB;
        // FindObjectsOfType returns only active objects, so sources that are inactive now, or
        // created later, keep their own enabled state.
        AudioSource[] allAudios = FindObjectsOfType<AudioSource>();
        foreach (AudioSource audio in allAudios)
        {
            audio.enabled = UIManager.Instance.muteB;
        }


        // muteOn is shown while sound is playing (muteB true), muteOff while it is silenced.
        if (UIManager.Instance.muteB)
            muteButton.GetComponent<Image>().sprite = muteOn;
        else
            muteButton.GetComponent<Image>().sprite = muteOff;
    }
    public void SwitchState(LobbyState lobbyState) {
        switch (lobbyState) {
            // Lobby layout: game tab hidden, lobby tab non-interactive with white label, both key
            // buttons shown and usable, logo hidden, claim popup and panel closed, settings button
            // shown.
            case LobbyState.LOBBY:
                EnableGameTab(false, string.Empty);
                EnableExitContainerBg(true);
                lobbyTab.interactable = false;
                lobbyTab.transform.GetChild(0).GetComponent<Text>().color = new Color32(255, 255, 255, 255);
                keyBtn0.gameObject.SetActive(true);
                keyBtn1.gameObject.SetActive(true);
                amuseTxt.gameObject.SetActive(true);
                keyBtn0.GetComponent<Button>().interactable = true;
                keyBtn1.GetComponent<Button>().interactable = true;
                logo.SetActive(false);
                userNameBG_L.enabled = true;

                claimPopUp.EnableClaimPopup(false);
                claimPopUp.EnablePanel(false);

                UIManager.Instance.settingsBtn.gameObject.SetActive(true);

                break;
            case LobbyState.IN_GAME:
                EnableGameTab(true, UIManager.Instance.gameName);
                EnableExitContainerBg(false);
                keyBtn0.gameObject.SetActive(false);
                keyBtn1.gameObject.SetActive(false);

                UIManager.Instance.settingsBtn.gameObject.SetActive(false);

                claimPopUp.EnableClaimPopup(false);
                // Only PRINT devices show the claim panel in game. Other device types keep it as
                // the lobby left it, which is disabled.
                switch (UIManager.Instance.deviceType)
                {
                    case GameUtil.GameDeviceType.PRINT:
                        claimPopUp.EnablePanel(true);
                        break;
                }

                // The listed games leave the logo as it is (hidden after the lobby state). Every
                // other game type shows it.
                switch (UIManager.Instance.gameType)
                {
                    case GameType.TFC1:
                    case GameType.STW2:
                    case GameType.TWC1:
                    case GameType.STW1:
                    case GameType.JJ1:
                    case GameType.FC1:
                    case GameType.SC1:
                        break;
                    default:
                        logo.SetActive(true);
                        break;
                }
                gameNameTxt.text = UIManager.Instance.gameName;

                // The key buttons are already hidden above; this also resets keyBtn1's sprite and
                // both flags, so they come back disabled until re-enabled.
                EnablePasswordButton(false);
                amuseTxt.gameObject.SetActive(false);
                userNameBG_L.enabled = false;
                break;
        }

    }
    /// <summary>
    /// Only keyBtn1's sprite follows the flag; keyBtn0 changes interactivity only.
    /// </summary>
    public void EnablePasswordButton(bool enable)
    {
        if (enable)
            keyBtn1.GetComponent<Image>().sprite = enableKeySprite;
        else
            keyBtn1.GetComponent<Image>().sprite = disableKeySprite;

        keyBtn0.GetComponent<Button>().interactable = enable;
        keyBtn1.GetComponent<Button>().interactable = enable;
    }
    internal void UpdateBalance(float balance)
    {
        // Uses default float formatting, e.g. 100f shows "100" and 1250.5f shows "1250.5".
        balChipTxt0.text = balance.ToString();
        balChipTxt1.text = balance.ToString();
    }
    internal void UpdateUserName(string uName)
    {
        // Concatenating with string.Empty turns a null name into empty text.
        usernameTxt0.text = string.Empty + uName;
        usernameTxt1.text = string.Empty + uName;
    }
    void EnableExitContainerBg(bool enable)
    {
        exitContainer.enabled = enable;
    }
    public void EnableGameTab(bool enable, string gameName)
    {
        if (enable)
        {
            gameTab.gameObject.SetActive(true);
            lobbyTab.GetComponent<Image>().sprite = disableTabSprite;
            gameNameTxt.text = gameName;
        }
        else
        {
            lobbyTab.GetComponent<Image>().sprite = enableTabSprite;
            gameTab.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// This nested enum is what SwitchState takes. CloseGame instead switches on
    /// Aptitude.LobbyState from UIManager.
    /// </summary>
    public enum LobbyState {
        LOBBY,
        IN_GAME,
    }

    /* Handler for Close button */
    public void CloseGame() {
        // In the lobby or login screen the app closes locally. In a game the server is asked to
        // close it. Any other state does nothing.
        switch (UIManager.Instance.lobbyState) {
            case Aptitude.LobbyState.LOBBY:
            case Aptitude.LobbyState.LOGIN:
                UIManager.Instance.CloseGame();
                break;
            case Aptitude.LobbyState.IN_GAME:
                ISFSObject dataObj = new SFSObject();
                dataObj.PutUtfString("cmd", "close_game");
                SFSConnect.Instance.SendExtensionRequest("close_game", dataObj);
                break;
        }
    }

    internal void UpdateAdjustpoints(float data)
    {
        // Cancels any running tween on the popup, snaps it to y 40, then slides it to y -55 over
        // 0.25 s. A repeated call therefore restarts the slide from the top.
        transferPointsPopup.SetActive(true);
        LeanTween.cancel(transferPointsPopup.gameObject);
        transferPointsPopup.transform.localPosition = new Vector3(0, 40, 0);
        LeanTween.moveLocalY(transferPointsPopup.gameObject, -55, 0.25f);
        // The float is concatenated directly, e.g. 50 gives "Rs.50 has been deducted from your
        // balance."
        transferTxt.text = "Rs." + data + " has been deducted from your balance.";

        // After 3 s DisableTransferPopup slides it back out.
        Invoke("DisableTransferPopup", 3);
    }

    internal void UpdateTransferpoints(float data) {
        transferPointsPopup.SetActive(true);
        LeanTween.cancel(transferPointsPopup.gameObject);
        transferPointsPopup.transform.localPosition = new Vector3(0, 40, 0);
        LeanTween.moveLocalY(transferPointsPopup.gameObject, -55, 0.25f);
        // Same slide-in sequence as UpdateAdjustpoints, with the credit wording instead.
        transferTxt.text = "Rs." + data + " has been transferred to your balance.";

        Invoke("DisableTransferPopup", 3);
    }
    void DisableTransferPopup()
    {
        // The popup is deactivated only once the 0.25 s slide back to y 40 finishes.
        LeanTween.moveLocalY(transferPointsPopup.gameObject, 40, 0.25f).setOnComplete(() =>
        {
            transferPointsPopup.SetActive(false);
        });
    }
}
