/*
 * Drives the lobby's tabbed game menu. Start binds each tab's button to EnableTabAt and opens tab
 * 0. OnLobbyJoined shows only the game buttons whose object names appear in GameController's
 * assigned list. It then puts UIManager in the lobby state, closes the selection panels and
 * reopens the last tab. It can also start the tutorial video once per login.
 */
using UnityEngine;
using UnityEngine.UI;

public class LobbyController : MonoBehaviour
{
    public bool canShowBanner;

    public GameObject gameBanner;
    public GameTab[] gameTabs;
    public GameObject[] gameButtons;

    public Text gameVersion;
    public Sprite enableBtn, diableBtn;
    public int currentTab = 0;

    /// <summary>
    /// Set in Awake and cleared when the tutorial starts, so the tutorial opens automatically at
    /// most once for this component's lifetime.
    /// </summary>
    bool newLogin = false;

    public bool showTutorial;

    [Space]
    public TutorialManager tutorialManager;

    private void Awake()
    {
        newLogin = true;
        gameVersion.text = "V " + Application.version;
        canShowBanner = false;
    }

    private void Start()
    {
        for (int i = 0; i < gameTabs.Length; i++)
        {
            // Copies the index so each lambda captures its own value. Capturing i directly would
            // give every tab gameTabs.Length.
            var temp = i;
            gameTabs[temp].AddButtonListioner(()=> {
                EnableTabAt(temp);
            });
        }
        gameBanner.SetActive(false);

        EnableTabAt(0);
    }

    public void OnLobbyJoined()
    {
        if (gameButtons.Length > 0)
        {
            // All buttons are hidden first, then a button is shown if its GameObject name equals
            // an assigned game name. Names with no button are ignored.
            foreach (var s in gameButtons)
            {
                s.SetActive(false);
            }
            foreach (string gName in Aptitude.GameController.Instance.assginedGames)
            {
                for (int i = 0; i < gameButtons.Length; i++)
                {
                    if (gameButtons[i].name == gName)
                        gameButtons[i].SetActive(true);
                }
            }
        }
        /* Switch state lobby tab */
        Aptitude.UIManager.Instance.ChangeState(Aptitude.LobbyState.LOBBY);
        CloseAllSelectionPanel();


        // Both branches hide the banner, so canShowBanner has no visible effect here.
        if (canShowBanner)
        {
            gameBanner.SetActive(false);
        }
        else
        {
            gameBanner.SetActive(false);
        }

        // Reopens whichever tab was active before, rather than tab 0.
        EnableTabAt(currentTab);

        foreach (var tab in gameTabs)
        {
            tab.CheckActiveButtons();
        }


        // Needs the inspector flag, fewer than 10 recorded plays in UIManager, and the first join
        // since Awake.
        if (showTutorial && Aptitude.UIManager.Instance.tutorialPlayed < 10 && newLogin == true)
        {
            tutorialManager.EnablePanel(true);
            tutorialManager.PrepareVideo();
            newLogin = false;
        }
    }

    internal void CloseAllSelectionPanel()
    {
        foreach (var g in gameButtons)
        {
            g.GetComponent<GameIcon>().EnableGameSelectionPanel(false, true);
        }
    }

    /// <summary>
    /// Walks the tabs with a counter. The match is shown, scrolled to the start, has its title
    /// shown and its button sprite set to enabled. Other tabs are hidden with the disabled sprite.
    /// An index matching no tab hides them all.
    /// </summary>
    void EnableTabAt(int index)
    {
        currentTab = index;
        int tempC = 0;
        foreach (var tab in gameTabs)
        {
            if (tempC == index)
            {
                tab.tab.SetActive(true);
                tab.tab.GetComponent<ScrollRect>().horizontalScrollbar.value = 0;
                tab.titleTxt.gameObject.SetActive(true);
                // Icons are expected two levels down (child 0 of child 0). Children with a
                // GameIcon get its normalSprite back when one is set.
                for (int i = 0; i < tab.tab.transform.GetChild(0).GetChild(0).childCount; i++)
                {
                    if (tab.tab.transform.GetChild(0).GetChild(0).GetChild(i).GetComponent<GameIcon>())
                    {
                        Image childImg = tab.tab.transform.GetChild(0).GetChild(0).GetChild(i).GetComponent<Image>();
                        Sprite iconSprite = tab.tab.transform.GetChild(0).GetChild(0).GetChild(i).GetComponent<GameIcon>().normalSprite;
                        if (iconSprite != null)
                        {
                            childImg.sprite = iconSprite;
                        }
                    }
                }
                tab.tabBtn.GetComponent<Image>().sprite = enableBtn;
            }
            else
            {
                for (int i = 0; i < tab.tab.transform.GetChild(0).GetChild(0).childCount; i++)
                {
                    tab.titleTxt.gameObject.SetActive(false);
                }
                tab.tab.SetActive(false);
                tab.tabBtn.GetComponent<Image>().sprite = diableBtn;


            }
            tempC++;
        }
    }
}
