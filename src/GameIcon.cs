/*
 * A lobby game icon that either starts a game directly or toggles its selection panel. When
 * clicked with directGameBtn set, it calls OnClickGame. Otherwise it opens the panel, closing the
 * lobby's other panels and widening itself to 450x200, or shrinks back to 250x200 and hides the
 * panel once the tween ends. The panel's startGame action also leads to OnClickGame, which reads
 * the panel's timer toggle and UIManager settings and asks SFSConnect to join the room named
 * gameName. Hovering shows the title text and the icon image.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Aptitude;

public class GameIcon : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    public IconState iconState = IconState.IDLE;
    [Header("Button Scaling")]
    public Vector3 normalScale;
    public Vector3 expandingScale;

    [Space(10)]
    public bool normalGame;
    [Space(10)]
    public string gameName;

    public Sprite highlightSprite;
    public Sprite normalSprite;

    public Button gameButton;
    public GameIconSelectionPanel gameSelectionPanel;

    public bool directGameBtn;

    public string gameTitle;
    public Text titleText;

    

    void Awake()
    {
        titleText.text = string.Empty;
        gameButton.onClick.RemoveAllListeners();

        gameButton.onClick.AddListener(() =>
        {
            if (directGameBtn)
            {
                OnClickGame();
            }
            else
            {
                // Whether the panel is currently visible decides between opening and closing it.
                if (gameSelectionPanel.gameObject.activeInHierarchy)
                {
                    EnableGameSelectionPanel(false, false);
                }else
                {
                    EnableGameSelectionPanel(true, false);
                }
            }
        });

        // sizeDelta is a Vector2, so the z component of normalScale is dropped.
        transform.GetComponent<RectTransform>().sizeDelta = normalScale;
        transform.localScale = new Vector3(1f, 1f, 1f);

        if(normalSprite != null)
            GetComponent<Image>().sprite = normalSprite;

        // Lets the panel's Play button start this icon's game.
        gameSelectionPanel.startGame += OnClickGame;

        // The image stays hidden until the pointer enters.
        GetComponent<Image>().enabled = false;

    }

   public void EnableGameSelectionPanel(bool enable, bool disable)
    {
        

        // reset
        if (disable)
        {
            GetComponent<RectTransform>().sizeDelta = normalScale;
            gameSelectionPanel.ResetData();
            gameSelectionPanel.EnablePanel(false);

        }
        else if (enable)
        {
            UIManager.Instance.lobbyPanel.CloseAllSelectionPanel();
            gameSelectionPanel.EnablePanel(true);
            LeanTween.size(this.gameObject.GetComponent<RectTransform>(), new Vector2(450, 200), 0.5f);
        }
        else
        {
            // The panel is hidden only after the 0.5 s shrink completes, so it stays visible while
            // the icon narrows.
            LeanTween.size(this.gameObject.GetComponent<RectTransform>(), new Vector2(250, 200), 0.5f).setOnComplete(() =>
            {
                gameSelectionPanel.EnablePanel(false);
            });
        }

       
    }

    public void OnPointerClick(PointerEventData eventData)
    {

    }

    public void OnPointerEnter(PointerEventData eventData)
    {

        titleText.text = gameTitle;
        titleText.gameObject.SetActive(true);
        GetComponent<Image>().enabled = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        titleText.text = string.Empty;
        titleText.gameObject.SetActive(false);
        GetComponent<Image>().enabled = false;
    }

    void OnClickGame()
    {
        Debug.Log("GameTimer: " + UIManager.Instance.gameTimerIndex);
        // With an empty gameName, clicking does nothing.
        if (gameName != string.Empty)
        {
            // normalGame forces NORMAL. Otherwise UIManager.printerGame chooses between PRINT and
            // NORMAL.
            UIManager.Instance.deviceType = normalGame? GameUtil.GameDeviceType.NORMAL : UIManager.Instance.printerGame ? GameUtil.GameDeviceType.PRINT : GameUtil.GameDeviceType.NORMAL;
            UIManager.Instance.timerType = gameSelectionPanel.timerToggle.isOn ? GameUtil.GameTimerType.TIMER : GameUtil.GameTimerType.SPIN;
            // The last argument is 2 for normal games and UIManager.gameTimerIndex for all others.
            SFSConnect.Instance.JoinRoom(gameName, UIManager.Instance.deviceType == GameUtil.GameDeviceType.PRINT ? true : false, normalGame ? 2 : UIManager.Instance.gameTimerIndex);
        }

    }

    /// <summary>
    /// Maps index 0 to 3 onto 2, 4, 6 or 8. Any other index gives 0.
    /// </summary>
    int getGameTime(int index)
    {
        int time = 0;

        switch(index)
        {
            case 0: time = 2; break;
            case 1: time = 4; break;
            case 2: time = 6; break;
            case 3: time = 8; break;
        }

        return time;
    }

    public enum IconState
    {
        IDLE,
        SELECTION
    }

}
