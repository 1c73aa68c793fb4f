using Aptitude;
using LitJson;
using Sfs2X.Entities.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using TC1;
using UnityEngine;
using UnityEngine.UI;
using static Aptitude.GameController;
using static TC1.TabsManager_TC;
using AudioManager_TC = FC1.AudioManager_FC;
using Constants_TC = STW2.Constants_STW;
using RandomButton_TC = STW2.RandomButton_STW;
using ScoreCard_TC = STW2.ScoreCard_STW;
using Windialog_TC = FC1.Windialog_FC;

namespace TC1
{
    /// <summary>
    /// The aliases above map the _TC names onto FC1 and STW2 types, so this is FC1.AudioManager_FC.
    /// RequireComponent makes Unity add it next to this component, and audioManager relies on that.
    /// </summary>
    [RequireComponent(typeof(AudioManager_TC))]
    public class GameTC : MonoBehaviour, GameUtil.GameCentre
    {
        /// <summary>
        /// Looks the component up with GetComponent on every access instead of caching it.
        /// </summary>
        internal AudioManager_TC audioManager { get { return GetComponent<AudioManager_TC>(); } }

        /// <summary>
        /// Only COUNTDOWN accepts bets, clears, doubles and repeats. StartCountdown keeps ticking
        /// only in COUNTDOWN or STOP_BETTING, and PlayMusic stays silent while this is INITIATED.
        /// </summary>
        private GameUtil.GameState gameState;
        /// <summary>
        /// Set by InitGame. NORMAL hides the Bet button and sends bets under "bet". PRINT shows the
        /// Bet button and sends them as "PRINTER_BET".
        /// </summary>
        private GameUtil.GameDeviceType deviceType;
        /// <summary>
        /// SESSION while betting is open, and SPINNING from a lucky response until
        /// EnableBettingState. UpdateResetResponse applies a reset at once only in SESSION or with
        /// the timer at zero; otherwise it keeps the reset for later.
        /// </summary>
        private GameUtil.GameSpinState gameSpinState;

        /// <summary>
        /// UNIQUE opens this game's own infoPanel and refreshes its history after claims or
        /// cancels. Any other value opens the shared panel on UIManager, and COMMON refreshes that
        /// panel's printer view on NORMAL devices.
        /// </summary>
        public GameUtil.InfoPanelType infoPanelType;

        /// <summary>
        /// Reset in INITIATED and given the first history entry's number by UpdateInitResponse.
        /// StartLuckyDraw spins it, and its components are reset when betting stops and in
        /// StopGame.
        /// </summary>
        [Header("Wheel Components")]
        public WheelController_TC wheelController;

        /// <summary>
        /// Each prefab is instantiated once per seat and must carry an Image and a Button_TC; the
        /// object's name and seat are both set to the seat number.
        /// </summary>
        [Header("Button Components")]
        public GameObject singleBetPrefab;
        public GameObject doubleBetPrefab;
        public GameObject tripleBetPrefab;
        [Space]
        public Transform singleBtnContainer;
        public Transform doubleBtnContainer;
        /// <summary>
        /// Holds ten tabs of 100 three-digit buttons. A tab's index equals the first digit of every
        /// seat it contains, which is how three-digit seats are looked up.
        /// </summary>
        public TabsManager_TC tripleTabManager;

        /// <summary>
        /// Buttons alternate between the red and green sprites in a checkerboard. In
        /// SHOWING_RESULT, winNumImg replaces the sprite of the winning buttons.
        /// </summary>
        [Space]
        public Sprite redImg;
        public Sprite redSelectedImg;
        [Space]
        public Sprite greenImg;
        public Sprite greenSelectedImg;
        [Space]
        public Sprite winNumImg;

        /// <summary>
        /// The INITIATED state adds the click listeners for these buttons, and EnableGameButtons
        /// switches whether each one can be pressed.
        /// </summary>
        [Space]
        [Header("Buttons")]
        public Button clearBtn;
        public Button repeatBtn;
        public Button doubleBtn;
        public Button infoBtn;

        /// <summary>
        /// Shown only when deviceType is PRINT. Pressing it sends the table's bets and then clears
        /// them without a refund.
        /// </summary>
        public Button betBtn;
        [Space]
        public Sprite btnEnableSprite;

        /// <summary>
        /// Each button needs a RandomButton_TC whose totalButtons sets how many seats one press
        /// bets on. Left buttons bet in the two-digit section; right buttons bet in the open
        /// three-digit tab.
        /// </summary>
        [Space]
        public Button[] leftRandomButton;
        public Button[] rightRandomButton;


        /// <summary>
        /// curSelectedChip is the chip value used per seat by every add, row, column and random
        /// bet.
        /// </summary>
        [Space]
        [Header("Bet Chips")]
        public BetChipController_TC betChipsController;

        /// <summary>
        /// Seconds left in the round. StartCountdown lowers it through UpdateGameTimer, and
        /// responses overwrite it. At 15 the last-chance cue plays, at 5 betting closes, at 3
        /// NORMAL devices report the bet status, and at 0 the countdown ends and WaitForGameOver is
        /// released.
        /// </summary>
        [Space]
        [Header("Timer Components")]
        [Range(0, 180)]
        public int gameTime;
        /// <summary>
        /// Stored from UpdateInitResponse.
        /// </summary>
        public int totalGameTime;
        public string gameName;
        public string gameID;
        /// <summary>
        /// UpdateTimer picks among these: the normal colour above 15 seconds, last chance from 6 to
        /// 15, and no bet at 5 and below.
        /// </summary>
        [Space]
        public Color normalTimeColor;
        public Color lastChanceTimeColor;
        public Color noBetTimeColor;
        public Text timerTxt;

        // where game balance is updated
        [Space]
        public Text inplayTxt;
        public Text winTxt;
        public Text balanceTxt;
        /// <summary>
        /// Shows the round ID with gameIDMark inserted in its middle; see UpdateRoomID.
        /// </summary>
        public Text roomIDTxt;

        [Space]
        [Header("StatusMsg")]
        public Text statusMsgTxt;
        /// <summary>
        /// Its object is turned on, and the "StatusBlinker" state played, whenever a non-empty
        /// status message is set.
        /// </summary>
        public Animator statusBlinker;

        /// <summary>
        /// Shows spinHistoryDict after init and at every result. INITIATED and ClearSpinHistory
        /// reset it.
        /// </summary>
        [Space]
        public ScoreCard_TC scoreCard;

        /// <summary>
        /// Active whenever betting is closed, from INITIATED or STOP_BETTING until
        /// EnableBettingState turns it off.
        /// </summary>
        [Space]
        public GameObject buttonBlocker;

        /// <summary>
        /// Parent of every popup made in InitSlotInfo.
        /// </summary>
        [Space]
        [Header("Info Components")]
        public Transform infoLayer;
        public Windialog_TC winDialog;
        public InfoPanel_TC infoPanel;
        /// <summary>
        /// The R prefabs are used for the three-digit winning popup and for betSlotInfoRUI and
        /// totalPlayInfoRUI.
        /// </summary>
        [Space]
        public GameObject betSlotInfoPrefab;
        public GameObject totalPlayInfoPrefab;
        public GameObject betSlotInfoRPrefab;
        public GameObject totalPlayInfoRPrefab;
        /// <summary>
        /// Popups made by InitSlotInfo and destroyed in OnDestroy. The two total-play popups are
        /// static, so every GameTC shares them, and the latest InitSlotInfo call decides which
        /// objects they point at.
        /// </summary>
        public GameObject betSlotInfoUI { get; private set; }
        public static GameObject totalPlayInfoUI { get; private set; }

        public GameObject betSlotInfoRUI { get; private set; }
        public static GameObject totalPlayInfoRUI { get; set; }


        /// <summary>
        /// Winning-bet popups, placed over the winning buttons in SHOWING_RESULT and hidden again
        /// whenever a reset is applied.
        /// </summary>
        public GameObject winSingleBetSlotInfoUI { get; private set; }
        public GameObject winDoubleBetSlotInfoUI { get; private set; }
        public GameObject winTripleBetSlotInfoRUI { get; private set; }
        [Space]
        public GameObject insuffBalanceBox;
        public GameObject insuffBalanceBoxR;

        /// <summary>
        /// One particle object per section, created in INITIATED from winParticlePrefab. PlayWinPS
        /// moves them: 1 for the single seat, 2 for the double, 3 for the triple.
        /// </summary>
        [HideInInspector]
        public GameObject section1WinPS;
        [HideInInspector]
        public GameObject section2WinPS;
        [HideInInspector]
        public GameObject section3WinPS;
        [Space]
        public GameObject winParticlePrefab;

        /// <summary>
        /// Chips placed this round that have not yet been returned or sent. Every local add, undo,
        /// double, random bet or repeat moves the same amount between balance and inPlay in one
        /// step, so balance plus inPlay stays unchanged by those actions.
        /// </summary>
        private int inPlay;

        /// <summary>
        /// Text inserted in the middle of room IDs by UpdateRoomID and of ticket game IDs by
        /// LoadData.
        /// </summary>
        public string gameIDMark;

        /// <summary>
        /// LoadData copies nextSpinHis as the draw time into every ticket it builds. ticketID is
        /// the value LoadData matches when printing a BETSAVED ticket.
        /// </summary>
        [HideInInspector]
        public string nextSpin;
        [HideInInspector]
        public string nextSpinHis;
        [HideInInspector]
        public string ticketID;

        /// <summary>
        /// Both are passed to wheelController.StartSpin. UpdateInitResponse forces bonusValue to 1
        /// when bonusSpin is false; the lucky and bonus responses store the value they are given.
        /// </summary>
        public bool bonusSpin;
        public int bonusValue;
        /// <summary>
        /// Keyed 0, 1, 2... in the order the list arrives. It is rebuilt, not merged, on init and
        /// on each lucky response.
        /// </summary>
        Dictionary<int, GameUtil.SpinHistory> spinHistoryDict = new Dictionary<int, GameUtil.SpinHistory>();

        /// <summary>
        /// StartLuckyDraw sets these just before SPINNING, so SHOWING_RESULT can read the
        /// per-section wins and the total.
        /// </summary>
        GameUtil.TotalWinAmount winTotal;
        private float totalWinAmount;

        /// <summary>
        /// Maps a seat string to the chips placed on it this round. The string's length (1, 2 or 3)
        /// picks the bet limit and the way the button is looked up. Some undo paths leave a seat in
        /// the dictionary with 0 chips.
        /// </summary>
        public Dictionary<string, int> seatBetDict = new Dictionary<string, int>();
        /// <summary>
        /// The set that Repeat restores. It is copied from seatBetDict when bets are sent, and when
        /// a reset arrives while bets are on the table.
        /// </summary>
        public Dictionary<string, int> previousBetDict = new Dictionary<string, int>();

        /// <summary>
        /// The three-digit winning number. The first digit is the tab, the last two are the
        /// two-digit seat and the last one is the single seat; for "472" that means tab 4, seats
        /// "72" and "2", and triple "472".
        /// </summary>
        private string winNumer;

        /// <summary>
        /// Per-seat maximums for one-, two- and three-digit seats, set by UpdateInitResponse.
        /// Single-bet validation and random and double bets check against them.
        /// </summary>
        private int singleBetLimit;
        private int doubleBetLimit;
        private int tripleBetLimit;

        /// <summary>
        /// Hold "00" to "99" and "000" to "999", filled by InitSec2BetSlots and InitSec3BetSlots.
        /// Random bets copy from these lists, so a pick never removes anything from them.
        /// </summary>
        [HideInInspector]
        private List<string> section2Slots = new List<string>();
        [HideInInspector]
        private List<string> section3Slots = new List<string>();


        /// <summary>
        /// drawTimePanel is shown in INITIATED. drawTime shows the next-spin text from the init and
        /// reset data.
        /// </summary>
        [Header("Printer Components")]
        public GameObject drawTimePanel;
        public Text drawTime;
        /// <summary>
        /// Passed to the shared info panel when infoPanelType is not UNIQUE.
        /// </summary>
        [Space]
        public Sprite rulesPage;
        /// <summary>
        /// Update writes both every frame.
        /// </summary>
        [Space]
        public Text currentTime;
        public Text currentDate;
        /// <summary>
        /// UpdateDeleteResponse removes the entry whose ticketID matches a cancelled ticket.
        /// </summary>
        public LinkedList<GameUtil.MultiBet> multiBetHistory = new LinkedList<GameUtil.MultiBet>();
        /// <summary>
        /// balanceAnim is shown on any win. coinPS plays through ThrowCoins for wins of 900 or
        /// more.
        /// </summary>
        public GameObject balanceAnim;
        public ParticleSystem coinPS;

        /// <summary>
        /// UpdateResetResponse reads this to tell whether the round's time has already run out.
        /// </summary>
        public int gameTimeR
        {
            get
            {
                return gameTime;
            }

            set
            {
                gameTime = value;
            }
        }

        public string gameNameR
        {
            get
            {
                return gameName;
            }
        }

        /// <summary>
        /// Handle of the running WaitForGameOver. A newer lucky response stops it before starting
        /// another.
        /// </summary>
        private IEnumerator waitForGame;

        /// <summary>
        /// A reset that arrived while a spin was pending. hasData marks it as waiting until
        /// WaitForGameOver applies it through PopulateResetData.
        /// </summary>
        private GameUtil.ResetData resetData;


        /// <summary>
        /// Ticket IDs to print after claiming all tickets; the list index becomes the print
        /// position.
        /// </summary>
        public List<int> allClaimTickets = new List<int>();

        /// <summary>
        /// True from UpdateInitResponse until the first lucky response. While it is true, an
        /// applied reset also runs EnableBettingState.
        /// </summary>
        private bool firstGame;
        /// <summary>
        /// Set by UpdateBetResponse. At three seconds, NORMAL devices show accepted or not accepted
        /// from it.
        /// </summary>
        private bool betSaved;

        /// <summary>
        /// Refreshes the local date label and 12-hour clock label every frame.
        /// </summary>
        void Update()
        {
            currentDate.text = DateTime.Now.ToString("dd-MM-yyyy");
            currentTime.text = DateTime.Now.ToString("hh:mm:ss tt");
        }
        /// <summary>
        /// The StartCountdown enumerator in use, kept so a reset can stop it before starting a new
        /// one.
        /// </summary>
        IEnumerator countdownTimerCo;
        /// <summary>
        /// Guards the decrement in UpdateGameTimer.
        /// </summary>
        [Space]
        readonly object lock_ = new System.Object();
        /// <summary>
        /// Static, so every GameTC shares it. INITIATED clears it before the board is rebuilt, and
        /// DisableInputFields and ResetBetButtons walk it.
        /// </summary>
        [Space]
        internal static List<Button_TC> betButtons = new List<Button_TC>();

        //######################### GAME BALANCE #########################
        public float balance
        {
            // The balance is stored on the GameController singleton, so every write here is seen
            // outside this class. It is a float, while bets are ints.
            get
            {
                return GameController.Instance.playerBalance;
            }
            set
            {
                GameController.Instance.playerBalance = value;
            }
        }

        /// <summary>
        /// Passes straight through to GameController.Instance.playerBonus.
        /// </summary>
        public bool playerBonus
        {
            get
            {
                return GameController.Instance.playerBonus;
            }
            set
            {
                GameController.Instance.playerBonus = value;
            }
        }

        //######################### FUNCTIONS #########################
        private void ChangeState(GameUtil.GameState gameS)
        {
            // gameState is set before the entry work, so calls made from it, such as PlayMusic,
            // see the new state. A state with no case here, such as STOP_COUNTDOWN, is only
            // recorded. SHOWING_RESULT ends by entering COUNTDOWN itself.
            gameState = gameS;
            switch (gameS)
            {
                case GameUtil.GameState.INITIATED:
                    // InitGame runs this state. It builds the whole table (buttons, particles,
                    // popups and listeners) and leaves every action button disabled and the
                    // blocker on until a round opens.
                    gameSpinState = GameUtil.GameSpinState.SESSION;
                    switch (deviceType)
                    {
                        case GameUtil.GameDeviceType.NORMAL:
                            betBtn.gameObject.SetActive(false);
                            break;
                        case GameUtil.GameDeviceType.PRINT:
                            betBtn.gameObject.SetActive(true);
                            break;

                    }

                    drawTimePanel.SetActive(true);

                    // Three new particle objects are made each time this state runs.
                    section1WinPS = Instantiate(winParticlePrefab);
                    section2WinPS = Instantiate(winParticlePrefab);
                    section3WinPS = Instantiate(winParticlePrefab);

                    section1WinPS.SetActive(false);
                    section2WinPS.SetActive(false);
                    section3WinPS.SetActive(false);

                    // Cleared before InitButtonPanels, so that afterwards the list holds only the
                    // buttons of the new board.
                    betButtons.Clear();

                    audioManager.StopWheelSpin();

                    infoPanel.EnablePanel(false);

                    clearBtn.onClick.AddListener(() =>
                    {
                        OnClearBtnClick();
                        PlayMusic(GameUtil.Music.UNDO);
                    });
                    doubleBtn.onClick.AddListener(() =>
                    {
                        OnDoubleBtnClick();
                        PlayMusic(GameUtil.Music.CHIPS);
                    });
                    repeatBtn.onClick.AddListener(() =>
                    {
                        OnRepeatBtnClick();
                        PlayMusic(GameUtil.Music.CHIPS);
                    });
                    infoBtn.onClick.AddListener(() =>
                    {
                        OnInfoBtnClick();
                        PlayMusic(GameUtil.Music.CHIPS);
                    });
                    betBtn.onClick.AddListener(() =>
                    {
                        OnBetBtnClick();
                        PlayMusic(GameUtil.Music.CHIPS);
                    });

                    // On NORMAL devices this shows Double and hides Repeat. All five actions start
                    // disabled and are enabled later as bets or a previous bet set appear.
                    SwitchDoubleBtn(true);
                    EnableGameButtons(GameUtil.ButtonType.INFO, false);
                    EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                    EnableGameButtons(GameUtil.ButtonType.REPEAT, false);
                    EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
                    EnableGameButtons(GameUtil.ButtonType.BET, false);
                    balanceAnim.SetActive(false);
                    coinPS.gameObject.SetActive(false);

                    wheelController.Reset();

                    InitButtonPanels();
                    // The blocker stays on until EnableBettingState, so no seat can be clicked
                    // before the first round opens.
                    EnableBlocker(true);
                    scoreCard.Reset();
                    betChipsController.ResetChips();
                    // Chip 0 is selected so that curSelectedChip has a value before any bet is
                    // made.
                    betChipsController.SelectChip(0);

                    // Must run before any result or reset, since both use the popups it creates.
                    InitSlotInfo();

                    UpdateInPlayChips(0);
                    UpdateWinChips(0);
                    EnableWinLabel(false);

                    winDialog.DisablePanel();

                    UpdateBalance(balance);
                    UpdateStatusMsg(string.Empty);
                    break;

                // Only hides the info panel and enables Info. Opening the table for bets is done
                // separately by EnableBettingState.
                case GameUtil.GameState.COUNTDOWN:
                    infoPanel.EnablePanel(false);
                    EnableGameButtons(GameUtil.ButtonType.INFO, true);
                    break;

                case GameUtil.GameState.STOP_BETTING:
                    switch (deviceType)
                    {
                        case GameUtil.GameDeviceType.NORMAL:
                            // On NORMAL devices the chips still in play go back to the local
                            // balance when betting stops; those sent from UpdateStopBettingResponse
                            // are no longer in play.
                            balance += inPlay;
                            seatBetDict.Clear();
                            inPlay = 0;
                            UpdateInPlayChips(inPlay);
                            UpdateBalance(balance);
                            Clear();
                            break;
                    }

                    // The close-game button stays off from here until the result has been shown.
                    UIManager.Instance.header.EnableCloseGameBtn(false);
                    wheelController.ResetWheelComponents();

                    PlayMusic(GameUtil.Music.NO_MORE_BET);
                    EnableBlocker(true);
                    infoPanel.EnablePanel(false);

                    UIManager.Instance.EnablePanelContainer();
                    DisableInputFields();

                    // Info, Clear, Repeat and Double are all disabled here; Bet is left as it was.
                    EnableGameButtons(GameUtil.ButtonType.INFO, false);
                    EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                    EnableGameButtons(GameUtil.ButtonType.REPEAT, false);
                    EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
                    break;

                // Clears the previous round's highlight before the new spin starts.
                case GameUtil.GameState.SPINNING:
                    wheelController.highlight.ResetResult();
                    break;

                case GameUtil.GameState.SHOWING_RESULT:
                    EnableWinLabel(true);
                    scoreCard.ShowSpinHistory(spinHistoryDict);
                    // The winning buttons are found by name: the last two digits under the double
                    // container and the last digit under the single container. Transform.Find
                    // returns null for a missing name, so those children must exist.
                    string g = winNumer;
                    string group2 = winNumer.Substring(1, 2);
                    string group3 = winNumer.Substring(2, 1);
                    GameObject objectTOHighlightGrp2 = doubleBtnContainer.transform.Find(group2).gameObject;
                    GameObject objectTOHighlightGrp3 = singleBtnContainer.transform.Find(group3).gameObject;

                    // Places the single and double popups 20 units right of and 40 units above the
                    // button; the triple popup uses -20 instead.
                    Vector3 offset = new Vector3(20, 40, 0);
                    // Each section follows the same pattern. If it won and its seat holds a bet,
                    // the button gets winNumImg, the popup is filled with seat, stake and win when
                    // betPriceMap has an entry for that seat length, and the section's particle
                    // plays. If the section did not win, the button is still marked with
                    // winNumImg.
                    if (winTotal.singleWin > 0)
                    {
                        string seat = objectTOHighlightGrp3.GetComponent<Button_TC>().seat;

                        if (seatBetDict.ContainsKey(seat))
                        {
                            int bet = seatBetDict[seat];
                            objectTOHighlightGrp3.GetComponent<Image>().sprite = winNumImg;
                            if (GameController.Instance.betPriceMap.ContainsKey(seat.Length))
                            {
                                winSingleBetSlotInfoUI.transform.position = objectTOHighlightGrp3.transform.position + offset;
                                winSingleBetSlotInfoUI.transform.Find("NumberTxt").GetComponent<Text>().text = seat;

                                winSingleBetSlotInfoUI.transform.Find("PlayForTxt").GetComponent<Text>().text = bet.ToString();
                                winSingleBetSlotInfoUI.transform.Find("WinTxt").GetComponent<Text>().text = winTotal.singleWin.ToString();
                            }
                            PlayWinPS(objectTOHighlightGrp3.transform, 1);
                        }
                    }
                    else
                    {
                        objectTOHighlightGrp3.GetComponent<Image>().sprite = winNumImg;
                    }

                    if (winTotal.doubleWin > 0)
                    {
                        string seat = objectTOHighlightGrp2.GetComponent<Button_TC>().seat;
                        if (seatBetDict.ContainsKey(seat))
                        {
                            int bet = seatBetDict[seat];
                            objectTOHighlightGrp2.GetComponent<Image>().sprite = winNumImg;
                            if (GameController.Instance.betPriceMap.ContainsKey(seat.Length))
                            {
                                winDoubleBetSlotInfoUI.transform.position = objectTOHighlightGrp2.transform.position + offset;
                                winDoubleBetSlotInfoUI.transform.Find("NumberTxt").GetComponent<Text>().text = seat;

                                winDoubleBetSlotInfoUI.transform.Find("PlayForTxt").GetComponent<Text>().text = bet.ToString();
                                winDoubleBetSlotInfoUI.transform.Find("WinTxt").GetComponent<Text>().text = winTotal.doubleWin.ToString();
                            }
                            PlayWinPS(objectTOHighlightGrp2.transform, 2);
                        }
                    }
                    else
                    {
                        objectTOHighlightGrp2.GetComponent<Image>().sprite = winNumImg;
                    }

                    // The first digit opens the matching triple tab so the winning button is on
                    // screen. The button is then found by its full three-digit name inside that
                    // tab.
                    int tabIndex = Convert.ToInt32(g.Substring(0, 1));
                    tripleTabManager.TabClicked(tabIndex);

                    GameObject tabButton = tripleTabManager.GetTabById(tabIndex);

                    GameObject objectToHighlightGrp1 = tabButton.transform.Find(winNumer).gameObject;
                    GameController gameController = GameController.Instance;
                    if (winTotal.tripleWin > 0)
                    {
                        offset = new Vector3(-20, 40, 0);
                        string seat = objectToHighlightGrp1.GetComponent<Button_TC>().seat;
                        if (seatBetDict.ContainsKey(seat))
                        {
                            int bet = seatBetDict[seat];
                            objectToHighlightGrp1.GetComponent<Image>().sprite = winNumImg;
                            if (gameController.betPriceMap.ContainsKey(seat.Length))
                            {
                                winTripleBetSlotInfoRUI.transform.position = objectToHighlightGrp1.transform.position + offset;
                                winTripleBetSlotInfoRUI.transform.Find("NumberTxt").GetComponent<Text>().text = seat;

                                winTripleBetSlotInfoRUI.transform.Find("PlayForTxt").GetComponent<Text>().text = bet.ToString();
                                winTripleBetSlotInfoRUI.transform.Find("WinTxt").GetComponent<Text>().text = winTotal.tripleWin.ToString();
                            }
                            PlayWinPS(objectToHighlightGrp1.transform, 3);
                        }

                    }
                    else
                        objectToHighlightGrp1.GetComponent<Image>().sprite = winNumImg;

                    // Any win shows the message, plays the sound, starts the balance animation and
                    // fills the win dialog. ThrowCoins is added only from 900 upward.
                    if (totalWinAmount > 0)
                    {
                        UpdateStatusMsg(Constants_TC.YOU_WIN);
                        PlayMusic(GameUtil.Music.WIN);

                        balanceAnim.SetActive(true);
                        winDialog.SetWinData(totalWinAmount, winTotal);
                        if (totalWinAmount >= 900)
                        {
                            ThrowCoins();
                        }
                    }

                    UpdateBalance(balance);
                    UIManager.Instance.header.EnableCloseGameBtn(true);
                    EnableGameButtons(GameUtil.ButtonType.INFO, true);

                    Debug.Log("Showing Result");
                    // Enters COUNTDOWN at once and opens betting one second later. Invoke finds
                    // the method by its name string, so renaming EnableBettingState means changing
                    // this string too.
                    ChangeState(GameUtil.GameState.COUNTDOWN);

                    Invoke("EnableBettingState", 1);
                    break;
            }
        }

        /// <summary>
        /// Turns the coin particle object on, then plays it and its sound. In this class, only
        /// INITIATED turns it back off.
        /// </summary>
        public void ThrowCoins()
        {

            coinPS.gameObject.SetActive(true);
            coinPS.Play();
            PlayMusic(GameUtil.Music.COIN_ANIMATION);
        }

        /// <summary>
        /// Tells every registered bet button to close its input field; called when betting stops.
        /// </summary>
        internal void DisableInputFields()
        {
            foreach (Button_TC betButton in betButtons)
            {
                betButton.DisableInputField();
            }
        }

        private void EnableBlocker(bool v)
        {
            buttonBlocker.SetActive(v);
        }

        /// <summary>
        /// Opens a new betting round. It clears the board and seatBetDict, zeroes inPlay without
        /// crediting it back, re-enables Repeat when a previous bet set exists, lifts the blocker
        /// and sets the spin state to SESSION. The SendClearRequest call below acts only in
        /// COUNTDOWN, and since inPlay is already zero it credits nothing.
        /// </summary>
        private void EnableBettingState()
        {
            UpdateBalance(balance);

            UpdateStatusMsg(Constants_TC.PLACE_YOUR_CHIPS);

            audioManager.PlayMusic(GameUtil.Music.PLACE_BETS);

            if (previousBetDict.Count > 0)
                EnableGameButtons(GameUtil.ButtonType.REPEAT, true);

            EnableBlocker(false);
            inPlay = 0;
            UpdateInPlayChips(inPlay);
            ResetBetButtons();
            seatBetDict.Clear();
            tripleTabManager.ResetTabs();
            wheelController.ShowBonusOnReset();

            SendClearRequest(false);

            gameSpinState = GameUtil.GameSpinState.SESSION;
        }

        /// <summary>
        /// Entry point of a game session. It copies the mute setting from UIManager, stores the
        /// device type and game ID, then builds the table through INITIATED; responses need this
        /// done first.
        /// </summary>
        public void InitGame(string gID, GameUtil.GameDeviceType gt)
        {
            audioManager.Mute(UIManager.Instance.muteB);
            deviceType = gt;
            gameID = gID;
            ChangeState(GameUtil.GameState.INITIATED);
        }

        /// <summary>
        /// Builds the three button sections, hooks up the random-bet buttons (section 2 for
        /// two-digit seats, 3 for three-digit ones) and fills the slot lists that random bets draw
        /// from.
        /// </summary>
        private void InitButtonPanels()
        {
            InitSingleButtons();
            InitDoubleButtons();
            InitTripleButtons();

            InitRandomBetUI(leftRandomButton, 2);
            InitRandomBetUI(rightRandomButton, 3);

            InitSec2BetSlots();
            InitSec3BetSlots();
        }

        #region init normal buttons

        /// <summary>
        /// Replaces the ten single-digit buttons. Even digits are red and flagged redBtn, odd
        /// digits are green, and each button is named and seated by its digit so lookups by name
        /// work.
        /// </summary>
        private void InitSingleButtons()
        {
            //Destroy SingleButtons
            for (int i = 0; i < singleBtnContainer.childCount; i++)
            {
                // Destroy takes effect at the end of the frame, so childCount does not shrink
                // during this loop and every old child is reached.
                Destroy(singleBtnContainer.GetChild(i).gameObject);
            }

            //Spawn Single Button
            for (int i = 0; i < 10; i++)
            {
                GameObject singleBtnObj = Instantiate(singleBetPrefab, singleBtnContainer);
                if (i % 2 == 0)
                {
                    singleBtnObj.GetComponent<Image>().sprite = redImg;
                    singleBtnObj.GetComponent<Button_TC>().redBtn = true;
                }
                else
                {
                    singleBtnObj.GetComponent<Image>().sprite = greenImg;
                }

                singleBtnObj.name = (i + "");
                singleBtnObj.GetComponent<Button_TC>().seat = (i + "");
                singleBtnObj.GetComponent<Button_TC>().Reset();
                singleBtnObj.GetComponent<Button_TC>().InitButton();
            }
        }

        private void InitDoubleButtons()
        {
            //Destroy DoubleButtons
            for (int i = 0; i < doubleBtnContainer.childCount; i++)
            {
                Destroy(doubleBtnContainer.GetChild(i).gameObject);
            }

            // Toggled at the start of each row of ten, which swaps which parity is red. Row 0
            // ("00" to "09") has odd seats red, row 1 ("10" to "19") has even seats red, and so
            // on, giving a checkerboard.
            string isSwitched = string.Empty;
            //Spawn Double Button
            for (int i = 0; i < 100; i++)
            {
                GameObject doubleBtnObject = Instantiate(doubleBetPrefab, doubleBtnContainer);
                if (i % 10 == 0)
                {
                    isSwitched = isSwitched == string.Empty ? "red" : string.Empty;
                }
                if (isSwitched == string.Empty)
                {
                    if (i % 2 == 0)
                    {
                        doubleBtnObject.GetComponent<Button_TC>().redBtn = true;
                        doubleBtnObject.GetComponent<Image>().sprite = redImg;
                    }

                    else
                    {
                        doubleBtnObject.GetComponent<Button_TC>().redBtn = false;
                        doubleBtnObject.GetComponent<Image>().sprite = greenImg;
                    }
                }
                else
                {
                    if (i % 2 == 0)
                    {
                        doubleBtnObject.GetComponent<Button_TC>().redBtn = false;
                        doubleBtnObject.GetComponent<Image>().sprite = greenImg;
                    }

                    else
                    {
                        doubleBtnObject.GetComponent<Button_TC>().redBtn = true;
                        doubleBtnObject.GetComponent<Image>().sprite = redImg;
                    }
                }
                // Named "00" to "99". UpdateChipsOnSeat and SHOWING_RESULT look buttons up by this
                // name.
                doubleBtnObject.name = (i.ToString("00"));
                doubleBtnObject.GetComponent<Button_TC>().seat = (i.ToString("00"));
                doubleBtnObject.GetComponent<Button_TC>().Reset();
                doubleBtnObject.GetComponent<Button_TC>().InitButton();
            }
        }

        /// <summary>
        /// Fills ten tabs with 100 buttons each. Tab t gets "t00" to "t99" (tab 3 with i = 45 gives
        /// "345"), and the row checkerboard restarts in every tab.
        /// </summary>
        private void InitTripleButtons()
        {
            tripleTabManager.ResetTabs();
            for (int tab = 0; tab < 10; tab++)
            {
                string isSwitched = string.Empty;
                //Spawn Triple Button
                for (int i = 0; i < 100; i++)
                {
                    string button = (i + (tab * 100)).ToString("D3");
                    // Buttons are parented directly to their tab object, which is why lookups go
                    // through GetTabById and Transform.Find.
                    GameObject tripleBtnObject = Instantiate(tripleBetPrefab, tripleTabManager.tabs[tab].transform);
                    if (i % 10 == 0)
                    {
                        isSwitched = isSwitched == string.Empty ? "red" : string.Empty;
                    }
                    if (isSwitched == string.Empty)
                    {
                        if (i % 2 == 0)
                        {
                            tripleBtnObject.GetComponent<Button_TC>().redBtn = true;
                            tripleBtnObject.GetComponent<Image>().sprite = redImg;
                        }

                        else
                        {
                            tripleBtnObject.GetComponent<Button_TC>().redBtn = false;
                            tripleBtnObject.GetComponent<Image>().sprite = greenImg;
                        }
                    }
                    else
                    {
                        if (i % 2 == 0)
                        {
                            tripleBtnObject.GetComponent<Button_TC>().redBtn = false;
                            tripleBtnObject.GetComponent<Image>().sprite = greenImg;
                        }

                        else
                        {
                            tripleBtnObject.GetComponent<Button_TC>().redBtn = true;
                            tripleBtnObject.GetComponent<Image>().sprite = redImg;
                        }
                    }
                    tripleBtnObject.name = (button);
                    tripleBtnObject.GetComponent<Button_TC>().seat = (button);
                    tripleBtnObject.GetComponent<Button_TC>().Reset();
                    tripleBtnObject.GetComponent<Button_TC>().InitButton();
                }
            }
        }

        #endregion

        #region infoui
        /// <summary>
        /// Creates the seven popups, hidden, under infoLayer. SetParent keeps the world transform
        /// by default, so each localScale is reset to 1 afterwards.
        /// </summary>
        public void InitSlotInfo()
        {
            betSlotInfoUI = Instantiate(betSlotInfoPrefab);
            betSlotInfoUI.SetActive(false);
            betSlotInfoUI.transform.SetParent(infoLayer.transform);
            betSlotInfoUI.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

            winSingleBetSlotInfoUI = Instantiate(betSlotInfoPrefab);
            winSingleBetSlotInfoUI.SetActive(false);
            winSingleBetSlotInfoUI.transform.SetParent(infoLayer.transform);
            winSingleBetSlotInfoUI.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

            winDoubleBetSlotInfoUI = Instantiate(betSlotInfoPrefab);
            winDoubleBetSlotInfoUI.SetActive(false);
            winDoubleBetSlotInfoUI.transform.SetParent(infoLayer.transform);
            winDoubleBetSlotInfoUI.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

            winTripleBetSlotInfoRUI = Instantiate(betSlotInfoRPrefab);
            winTripleBetSlotInfoRUI.SetActive(false);
            winTripleBetSlotInfoRUI.transform.SetParent(infoLayer.transform);
            winTripleBetSlotInfoRUI.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

            totalPlayInfoUI = Instantiate(totalPlayInfoPrefab);
            totalPlayInfoUI.SetActive(false);
            totalPlayInfoUI.transform.SetParent(infoLayer.transform);
            totalPlayInfoUI.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

            betSlotInfoRUI = Instantiate(betSlotInfoRPrefab);
            betSlotInfoRUI.SetActive(false);
            betSlotInfoRUI.transform.SetParent(infoLayer.transform);
            betSlotInfoRUI.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

            totalPlayInfoRUI = Instantiate(totalPlayInfoRPrefab);
            totalPlayInfoRUI.SetActive(false);
            totalPlayInfoRUI.transform.SetParent(infoLayer.transform);
            totalPlayInfoRUI.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        }
        #endregion

        /// <summary>
        /// Moves the particle for section 1, 2 or 3 onto the given button and reparents it under
        /// this object; any other index does nothing. Setting the parent keeps the world position
        /// just assigned, and localScale is then set to 1.
        /// </summary>
        public void PlayWinPS(Transform parent, int index)
        {
            switch (index)
            {
                case 1:
                    section1WinPS.SetActive(true);
                    section1WinPS.transform.position = parent.transform.position;
                    section1WinPS.transform.parent = transform;
                    section1WinPS.transform.localScale = new Vector3(1, 1, 1);

                    break;
                case 2:
                    section2WinPS.SetActive(true);
                    section2WinPS.transform.position = parent.transform.position;
                    section2WinPS.transform.parent = transform;
                    section2WinPS.transform.localScale = new Vector3(1, 1, 1);

                    break;
                case 3:
                    section3WinPS.SetActive(true);
                    section3WinPS.transform.position = parent.transform.position;
                    section3WinPS.transform.parent = transform;
                    section3WinPS.transform.localScale = new Vector3(1, 1, 1);

                    break;
            }
        }

        /// <summary>
        /// Three-digit seats are searched inside their tab, because Transform.Find also reaches
        /// children of an inactive tab. Shorter seats use GameObject.Find, which searches the whole
        /// scene by name and returns only active objects.
        /// </summary>
        public GameObject GetSeatBySeatNo(string seatNo)
        {
            if (seatNo.Length == 3)
            {
                int tabIndex = Convert.ToInt32(seatNo.Substring(0, 1));
                GameObject tabButton = tripleTabManager.GetTabById(tabIndex);
                GameObject objectToHighlightGrp1 = tabButton.transform.Find(seatNo).gameObject;
                return objectToHighlightGrp1;
            }
            else
            {
                return GameObject.Find(seatNo);
            }
        }

        /// <summary>
        /// randButton is copied per iteration so each listener keeps its own button. section is the
        /// method parameter and is shared by all of them.
        /// </summary>
        private void InitRandomBetUI(Button[] randButtons, int section)
        {
            for (int i = 0; i < randButtons.Length; i++)
            {
                Button randButton = randButtons[i];
                randButtons[i].onClick.AddListener(() =>
                {
                    PlayMusic(GameUtil.Music.BUTTON);
                    RandBet(section, randButton.GetComponent<RandomButton_TC>().totalButtons, randButton);
                });
            }
        }

        /// <summary>
        /// A FULL result shows nothing. PARTIAL and NONE both show the not-enough-points message,
        /// on top of any alert OnError has already raised.
        /// </summary>
        public void RandBet(int section, int randomChip, Button button)
        {
            GameUtil.RandomBet randBetResult = GenRandomBet(section, randomChip, (e) => OnError(e));
            bool action = false;
            bool switchOff = false;
            switch (randBetResult)
            {
                case GameUtil.RandomBet.FULL:
                    action = true;
                    break;
                case GameUtil.RandomBet.PARTIAL:
                    action = true;
                    switchOff = true;
                    break;
                case GameUtil.RandomBet.NONE:
                    action = false;
                    break;
            }

            if (!action || switchOff)
                UpdateStatusMsg(Constants_TC.NOT_ENOUGH_POINTS);
        }

        /// <summary>
        /// Places curSelectedChip on `chip` distinct random seats: section 2 draws from all 100
        /// two-digit seats, section 3 from the 100 seats of the open tab. Existing bets on those
        /// seats go into betSum, because SendRandomBetRequest removes and refunds them, so
        /// affordability is measured against balance plus betSum. Each seat adds one chip to a
        /// running total and is kept only while that total fits. With balance 50, no prior bets, a
        /// chip of 20 and 4 picks, the totals are 20, 40, 60 and 80, so two seats are placed.
        /// </summary>
        public GameUtil.RandomBet GenRandomBet(int section, int chip, Action<Exception> onError)
        {
            int chipsRequired = 0;
            ISFSArray selectedRandomBet = new SFSArray();
            int betSum = 0;
            float balanceBefore = balance;
            try
            {
                // Throws NotEnoughCoinsException when not even one seat fits, so nothing below
                // runs in that case.
                ValidateRandBet(section, chip);
                List<string> randBetSlots = null;
                List<string> selectedSeats = new List<string>();

                int start = 0;
                int end = 0;
                if (section == 2)
                {
                    start = 0;
                    end = section2Slots.Count;
                    randBetSlots = new List<string>(section2Slots);
                }
                else if (section == 3)
                {
                    start = tripleTabManager.currentTab * 100;
                    end = (tripleTabManager.currentTab + 1) * 100;
                    randBetSlots = new List<string>();
                    for (int i = start; i < end; i++)
                    {
                        randBetSlots.Add(section3Slots[i]);
                    }
                }

                List<string> prevBetSlotsToClear = new List<string>();
                foreach (string seat in randBetSlots)
                {
                    if (seatBetDict.ContainsKey(seat))
                    {
                        betSum += seatBetDict[seat];
                        prevBetSlotsToClear.Add(seat);
                    }
                }

                // Removing each pick from the candidate list keeps the chosen seats distinct.
                for (int i = 0; i < chip; i++)
                {
                    int randomIndex = UnityEngine.Random.Range(0, randBetSlots.Count);
                    string selectedSeat = randBetSlots[randomIndex];

                    selectedSeats.Add(selectedSeat);
                    randBetSlots.Remove(selectedSeat);
                }

                foreach (string seat in selectedSeats)
                {
                    chipsRequired += betChipsController.curSelectedChip;

                    if (chipsRequired <= balance + betSum)
                    {
                        ISFSObject json = new SFSObject();
                        json.PutText("seat", seat);
                        json.PutInt("bet", betChipsController.curSelectedChip);
                        selectedRandomBet.AddSFSObject(json);
                    }
                }
                SendRandomBetRequest(section, selectedRandomBet, tripleTabManager.currentTab, betSum, prevBetSlotsToClear);
            }
            catch (Exception e)
            {
                onError(e);
            }

            // Compares with balanceBefore, because SendRandomBetRequest has already changed
            // balance by the time this runs. With the earlier example, 80 exceeds 50 but two bets
            // were kept, so the result is PARTIAL.
            if (chipsRequired <= balanceBefore + betSum)
            {
                return GameUtil.RandomBet.FULL;
            }
            else if (selectedRandomBet.Count > 0)
            {
                return GameUtil.RandomBet.PARTIAL;
            }

            return GameUtil.RandomBet.NONE;
        }


        /// <summary>
        /// Adds "00" to "99" in order, matching the double button names.
        /// </summary>
        private void InitSec2BetSlots()
        {
            for (int i = 0; i < 100; i++)
            {
                section2Slots.Add(i.ToString("D2"));
            }
        }

        /// <summary>
        /// Adds "000" to "999", so index n holds seat n and tab t's seats sit at indexes t*100 to
        /// t*100+99.
        /// </summary>
        private void InitSec3BetSlots()
        {
            for (int i = 0; i < 1000; i++)
            {
                section3Slots.Add(i.ToString("D3"));
            }
        }
        /// <summary>
        /// A MaxLimitReachedException shows the limit message. Any other exception, not only
        /// NotEnoughCoinsException, is reported as not enough points. Both go to the status line
        /// and an alert popup.
        /// </summary>
        public void OnError(Exception e)
        {
            if (e is GameUtil.MaxLimitReachedException)
            {
                UpdateStatusMsg(Constants_TC.MAX_LIMIT_REACHED);
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants_TC.MAX_LIMIT_REACHED);
            }
            else
            {
                UpdateStatusMsg(Constants_TC.NOT_ENOUGH_POINTS);
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants_TC.NOT_ENOUGH_POINTS);
            }
        }

        /// <summary>
        /// On NORMAL devices exactly one of Double and Repeat is visible: true shows Double, false
        /// shows Repeat. PRINT devices keep whatever is currently shown.
        /// </summary>
        internal void SwitchDoubleBtn(bool enable)
        {
            switch (deviceType)
            {
                case GameUtil.GameDeviceType.NORMAL:
                    if (enable)
                    {
                        doubleBtn.gameObject.SetActive(true);
                        repeatBtn.gameObject.SetActive(false);
                    }
                    else
                    {
                        doubleBtn.gameObject.SetActive(false);
                        repeatBtn.gameObject.SetActive(true);
                    }
                    break;
            }
        }

        #region On button clicks
        /// <summary>
        /// Changes only whether a button can be pressed, never whether it is visible. Unknown types
        /// are ignored.
        /// </summary>
        public void EnableGameButtons(GameUtil.ButtonType buttonType, bool enable)
        {
            switch (buttonType)
            {
                case GameUtil.ButtonType.BET:
                    betBtn.interactable = enable;
                    break;
                case GameUtil.ButtonType.CLEAR:
                    clearBtn.interactable = enable;
                    break;
                case GameUtil.ButtonType.REPEAT:
                    repeatBtn.interactable = enable;
                    break;
                case GameUtil.ButtonType.DOUBLE:
                    doubleBtn.interactable = enable;
                    break;
                case GameUtil.ButtonType.INFO:
                    infoBtn.interactable = enable;
                    break;
            }
        }

        /// <summary>
        /// Clears all local bets and, in COUNTDOWN, credits inPlay back to the balance.
        /// </summary>
        private void OnClearBtnClick()
        {
            SendClearRequest(false);
        }

        private void OnDoubleBtnClick()
        {
            SendDoubleRequest((e) => OnError(e));
        }

        private void OnRepeatBtnClick()
        {
            SendRebetRequest((e) => OnError(e));
        }

        private void OnInfoBtnClick()
        {
            if (infoPanelType == GameUtil.InfoPanelType.UNIQUE)
            {
                infoPanel.EnablePanel(true);
            }
            else
            {
                UIManager.Instance.EnableInfoPanel(gameID, rulesPage);
            }
        }

        /// <summary>
        /// Sends the table's bets, then clears them with betClr set, so on PRINT devices the sent
        /// chips leave inPlay without returning to balance. The order matters: SendAllBetRequest
        /// reads seatBetDict, which the clear empties.
        /// </summary>
        public void OnBetBtnClick()
        {
            SendAllBetRequest();
            SendClearRequest(true);
        }
        #endregion

        #region update UI
        private void UpdateInPlayChips(int data)
        {
            inplayTxt.text = data.ToString();
        }

        private void UpdateWinChips(float data)
        {
            winTxt.text = data.ToString();
        }

        private void EnableWinLabel(bool enable)
        {
            winTxt.enabled = enable;
        }

        /// <summary>
        /// Only displays the value; balance itself is not changed. The test on balanceTxt uses
        /// Unity's object check, and the header on UIManager is updated either way.
        /// </summary>
        private void UpdateBalance(float data)
        {
            if (balanceTxt)
            {
                balanceTxt.text = data.ToString();
            }

            UIManager.Instance.UpdateBalance(data);
        }

        /// <summary>
        /// Splits the ID in half and puts gameIDMark between the halves. An odd length puts the
        /// shorter half first, so "12345" becomes "12" + mark + "345". IDs shorter than 2
        /// characters get the mark appended instead.
        /// </summary>
        public void UpdateRoomID(string roomid)
        {
            if (roomid.Length >= 2)
            {
                int halfLength = roomid.Length / 2;
                string firstHalf = roomid.Substring(0, halfLength);
                string lastHalf = roomid.Substring(halfLength, roomid.Length - halfLength);

                roomid = firstHalf + gameIDMark + lastHalf;
            }
            else
            {
                roomid = roomid + gameIDMark;
            }

            roomIDTxt.text = roomid;
        }

        private void UpdateNextSpinTxt(string data)
        {
            drawTime.text = data;
        }

        /// <summary>
        /// An empty message hides the blinker but leaves the old text in statusMsgTxt.
        /// </summary>
        public void UpdateStatusMsg(string msg)
        {
            if (msg != string.Empty)
            {
                statusMsgTxt.text = msg;
                Blink(true);
            }
            else
            {
                Blink(false);
            }
        }

        /// <summary>
        /// Enabling restarts the "StatusBlinker" animation from its start each time a message is
        /// set.
        /// </summary>
        public void Blink(bool enable)
        {
            if (enable)
            {
                statusBlinker.gameObject.SetActive(true);
                statusBlinker.Play("StatusBlinker");
            }
            else
            {
                statusBlinker.gameObject.SetActive(false);
            }
        }
        #endregion

        /// <summary>
        /// Waits frame by frame until the countdown reaches zero. It then shows the win amount (or
        /// an empty label), records the winning number and starts the spin, and finally applies any
        /// reset held while the spin was pending.
        /// </summary>
        private IEnumerator WaitForGameOver(string lucky, float winAmount, GameUtil.TotalWinAmount totalWin, bool hasWin, float balance)
        {
            while (gameTime > 0)
            {
                yield return null;
            }

            if (hasWin)
                UpdateWinChips(winAmount);
            else
                winTxt.text = string.Empty;

            winNumer = lucky;
            StartLuckyDraw(lucky, winAmount, totalWin);

            if (resetData != null && resetData.hasData)
                PopulateResetData();

        }
        /// <summary>
        /// The win data is stored before SPINNING so it is ready when SpinComplete moves on to
        /// SHOWING_RESULT.
        /// </summary>
        private void StartLuckyDraw(string winNum, float winAmount, GameUtil.TotalWinAmount totalW)
        {
            winTotal = totalW;

            totalWinAmount = winAmount;

            ChangeState(GameUtil.GameState.SPINNING);
            wheelController.StartSpin(winNum, bonusSpin, bonusValue);
        }

        /// <summary>
        /// Moves to SHOWING_RESULT, which marks the winners and reopens betting one second later.
        /// </summary>
        internal void SpinComplete()
        {
            ChangeState(GameUtil.GameState.SHOWING_RESULT);
        }

        /// <summary>
        /// Applies a reset stored in resetData: next-spin text, a new countdown, round ID and time,
        /// hidden win popups and, when bets are on the table, a copy of them into previousBetDict
        /// for Repeat. Unlike the immediate path in UpdateResetResponse, it also zeroes inPlay and
        /// updates its label.
        /// </summary>
        public void PopulateResetData()
        {
            UpdateNextSpinTxt(resetData.nextSpin);

            if (countdownTimerCo != null)
            {
                StopCoroutine(countdownTimerCo);
            }
            // StartCountdown only builds the enumerator. It starts at the StartCoroutine call
            // below, after gameState has become COUNTDOWN, so the loop condition holds on the
            // first pass.
            countdownTimerCo = StartCountdown();


            inPlay = 0;
            if (seatBetDict.Count > 0)
            {
                SwitchDoubleBtn(false);
                previousBetDict.Clear();
                foreach (KeyValuePair<string, int> pair in seatBetDict)
                    previousBetDict.Add(pair.Key, pair.Value);
            }

            winSingleBetSlotInfoUI.SetActive(false);
            winDoubleBetSlotInfoUI.SetActive(false);
            winTripleBetSlotInfoRUI.SetActive(false);


            UpdateRoomID(resetData.gameID);
            gameTime = resetData.gameTime;

            UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);
            GameController.Instance.lagProcessed = false;

            // Set directly instead of through ChangeState, so none of COUNTDOWN's entry work runs
            // here.
            gameState = GameUtil.GameState.COUNTDOWN;

            UpdateInPlayChips(inPlay);
            StopCoroutine(countdownTimerCo);
            StartCoroutine(countdownTimerCo);
            // Asks the server for the current time so gameTime can be corrected.
            SendCurrentTimeRequest();

            if (resetData != null)
                resetData.hasData = false;
        }

        /// <summary>
        /// Silent while the state is INITIATED, so building the board makes no sound.
        /// </summary>
        public void PlayMusic(GameUtil.Music music)
        {
            if (gameState != GameUtil.GameState.INITIATED)
                audioManager.PlayMusic(music);
        }
        #region Response from handler

        /// <summary>
        /// Deducts an amount from the balance. If the balance alone is short but balance plus
        /// inPlay covers it, an alert is shown and the table is cleared first, which in COUNTDOWN
        /// credits inPlay back. For example, balance 30, inPlay 50 and amount 60 becomes 80 after
        /// the clear and 20 after the deduction. If neither case holds, the balance is left as it
        /// is.
        /// </summary>
        public void UpdateAdjustPointResponse(float data)
        {
            if (balance >= data)
            {
                balance -= data;
            }
            else if (balance < data && (balance + inPlay >= data))
            {
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, "Insufficient Balance..\nContact admin.");
                SendClearRequest();
                balance -= data;
            }

            UpdateBalance(balance);
            Debug.Log(data);
            UpdateStatusMsg("Rs." + data + " has been deducted from your balance.");
        }

        /// <summary>
        /// Adds the amount to the stored balance and reports it on the status line.
        /// </summary>
        public void UpdateTransferPointResponse(float data)
        {
            balance += data;

            UpdateBalance(balance);
            Debug.Log(data);
            UpdateStatusMsg("Rs." + data + " has been added to your balance.");
        }

        /// <summary>
        /// Sets up the client from the init data. It stores limits, time and next-spin text and
        /// rebuilds the history, then closes betting at once if 5 seconds or less remain, or
        /// otherwise opens a round. After that it shows the round ID and time, sets the bonus
        /// values and starts the countdown. inplay only sets the label; the inPlay field keeps its
        /// value.
        /// </summary>
        public void UpdateInitResponse(float bal, int inplay, string roomID, int gTime, string rules,
            int singleBetL, int doubleBetL, int tripleBetL, bool powerSpinM, int powerSpinV, List<GameUtil.SpinHistory> spinHistory
            , bool gameStarted, GameUtil.PreviousSpinDetails psd, string spinID, string nextSpin, int totalGameT, string cardData, int roundData)
        {
            firstGame = true;

            totalGameTime = totalGameT;
            UpdateNextSpinTxt(nextSpin);
            singleBetLimit = singleBetL;
            doubleBetLimit = doubleBetL;
            tripleBetLimit = tripleBetL;
            gameTime = gTime;

            int i = 0;
            spinHistoryDict.Clear();
            foreach (GameUtil.SpinHistory history in spinHistory)
            {
                string luckyNumber = history.luckyNo;
                spinHistoryDict.Add(i, history);
                // Only the first history entry is used to position the wheel.
                if (i == 0)
                {
                    wheelController.SetWinPos(luckyNumber);
                }
                i++;
            }

            scoreCard.ShowSpinHistory(spinHistoryDict);

            // The same 5-second cut-off that StartCountdown uses to stop betting.
            if (gameTime <= 5)
                ChangeState(GameUtil.GameState.STOP_BETTING);
            else
            {
                ChangeState(GameUtil.GameState.COUNTDOWN);
                EnableBettingState();
            }

            UpdateBalance(balance);
            UpdateRoomID(spinID);
            UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);
            UpdateInPlayChips(inplay);

            bonusSpin = powerSpinM;
            bonusValue = (bonusSpin) ? powerSpinV : 1;
            UpdateBalance(balance);

            countdownTimerCo = StartCountdown();
            StartCoroutine(countdownTimerCo);

            gameSpinState = GameUtil.GameSpinState.SESSION;
        }

        /// <summary>
        /// The server time replaces the local count and its label, and the running coroutine keeps
        /// ticking from the new value.
        /// </summary>
        public void UpdateCurrentTimeResponse(int sec)
        {
            gameTime = sec;
            UpdateTimer(sec, GameUtil.TimeFormat.SEC);
        }

        public void UpdateRoundTwoResponse(int sec, Dictionary<string, int> seatBet)
        {

        }

        /// <summary>
        /// Stores the bonus and the history and starts WaitForGameOver, replacing any earlier one,
        /// so the spin begins only when the local time reaches zero. The spin state becomes
        /// SPINNING now, which makes later resets wait.
        /// </summary>
        public void UpdateLuckyResponse(string luckyNumber, bool hasWin, float betAmount, float winAmount, GameUtil.TotalWinAmount totalWinValue
            , List<GameUtil.SpinHistory> spinHistory, float bal, string gID, bool powerSpinM, int powerSpinV)
        {
            firstGame = false;
            bonusSpin = powerSpinM;
            bonusValue = powerSpinV;
            UpdateSpinHistory(spinHistory);

            if (waitForGame != null)
            {
                StopCoroutine(waitForGame);
            }
            waitForGame = WaitForGameOver(luckyNumber, winAmount, totalWinValue, hasWin, bal);
            StartCoroutine(waitForGame);

            gameSpinState = GameUtil.GameSpinState.SPINNING;
        }

        public void UpdateCheckNetworkResponse(string cmd, SFSObject obj)
        {

        }

        public void UpdateBettingResponse(ISFSObject dt, float bal, int betInplay)
        {

        }

        public void UpdateDoubleResponse(float bal, int betInplay, ISFSArray seatsChipsDoubeArr)
        {
        }

        /// <summary>
        /// Shows the given balance and in-play values and clears the seats and buttons; the balance
        /// and inPlay fields themselves are not changed.
        /// </summary>
        public void UpdateClearResponse(float bal, int betInplay)
        {
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
            Clear();
        }

        public void UpdateStopResponse(string cmd, SFSObject obj)
        {

        }

        public void UpdateBonusResponse(bool powerMode, int powerValue)
        {
            bonusSpin = powerMode;
            bonusValue = powerValue;
        }

        /// <summary>
        /// A reset applies at once when the timer is at zero or no spin is pending. Otherwise it is
        /// kept in resetData until WaitForGameOver runs PopulateResetData. Unlike
        /// PopulateResetData, the immediate path leaves inPlay and its label alone.
        /// </summary>
        public void UpdateResetResponse(GameUtil.ResetData rData)
        {
            if ((gameTimeR == 0) || (gameSpinState == GameUtil.GameSpinState.SESSION))
            {
                // Before the first lucky response no result has run EnableBettingState, so the
                // reset opens the round itself.
                if (firstGame)
                    EnableBettingState();
                UpdateNextSpinTxt(rData.nextSpin);

                if (countdownTimerCo != null)
                {
                    StopCoroutine(countdownTimerCo);
                }
                countdownTimerCo = StartCountdown();


                if (seatBetDict.Count > 0)
                {
                    SwitchDoubleBtn(false);
                    previousBetDict.Clear();
                    foreach (KeyValuePair<string, int> pair in seatBetDict)
                        previousBetDict.Add(pair.Key, pair.Value);
                }

                winSingleBetSlotInfoUI.SetActive(false);
                winDoubleBetSlotInfoUI.SetActive(false);
                winTripleBetSlotInfoRUI.SetActive(false);


                UpdateRoomID(rData.gameID);
                gameTime = rData.gameTime;

                UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);
                GameController.Instance.lagProcessed = false;

                gameState = GameUtil.GameState.COUNTDOWN;
                StopCoroutine(countdownTimerCo);
                StartCoroutine(countdownTimerCo);
                SendCurrentTimeRequest();

                if (resetData != null)
                    resetData.hasData = false;
            }
            else
            {
                resetData = rData;
                resetData.hasData = true;
            }
        }

        public void UpdateHistoryResponse(string cmd, SFSObject obj)
        {

        }

        /// <summary>
        /// A ticket ID of "0" means the ticket was not saved. The parameters ticketID and balance
        /// hide the fields of the same name, so the ticketID field is not changed here and the
        /// balance is only displayed.
        /// </summary>
        public void UpdateBetSavedResponse(GameUtil.GameHistory ticketData, float balance, string ticketID, string nextSpinHis)
        {
            if (ticketID == "0")
            {
                UpdateStatusMsg(Constants_TC.TICKET_SAVED_FAILED);
            }
            else
            {
                UpdateStatusMsg(Constants_TC.TICKET_SAVED + ticketID);

                if (UIManager.Instance.printTicket)
                    UIManager.Instance.printJob.CreateData(ticketData, PrinterComponents.PrintType.BETSAVED, 0);
            }
            UpdateBalance(balance);
        }

        /// <summary>
        /// A ticket ID of "0" marks an invalid claim. Otherwise the returned balance replaces the
        /// stored one, and when both printing and claim printing are on, every history entry with
        /// this ticket ID is printed.
        /// </summary>
        public void UpdateClaimTicketResponse(string ticketID, float bal)
        {
            if (ticketID == "0")
            {
                UpdateStatusMsg(Constants_TC.INVALID_CLAIM);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_TC.INVALID_CLAIM);
            }
            else
            {
                balance = bal;
                UpdateBalance(bal);
                UpdateStatusMsg(Constants_TC.TICKET_CLAIMED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_TC.TICKET_CLAIMED);

                if (UIManager.Instance.printTicket && UIManager.Instance.claimPrint)
                {
                    foreach (GameUtil.GameHistory gHistory in GameController.Instance.gameHistory)
                    {
                        if (gHistory.ticketId.ToString() == ticketID)
                        {
                            UIManager.Instance.printJob.CreateData(gHistory, PrinterComponents.PrintType.CLAIM, 0);
                        }
                    }
                }
            }

            // UNIQUE refreshes this game's history only if it is open. COMMON refreshes the shared
            // printer panel only on NORMAL devices, and only while that panel is open.
            switch (infoPanelType)
            {
                case GameUtil.InfoPanelType.UNIQUE:
                    if (infoPanel.gameHistoryCont.activeSelf)
                    {
                        infoPanel.OnHistoryClicked(true);
                    }
                    break;
                case GameUtil.InfoPanelType.COMMON:
                    if (deviceType == GameUtil.GameDeviceType.NORMAL)
                    {
                        if (UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
                        {
                            UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel(true);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Reports on the status line whether automatic claiming is now on or off.
        /// </summary>
        public void UpdateAutoClaimResponse(bool autoC)
        {
            if (autoC)
            {
                UpdateStatusMsg("AUTO CLAIM ENABLED");
            }
            else
            {
                UpdateStatusMsg("AUTO CLAIM DISABLED");
            }
        }

        /// <summary>
        /// Shows the returned balance without storing it. When printing and claim printing are on,
        /// it reloads today's history so LoadData can print the tickets in allClaimTickets, then
        /// refreshes the open history view.
        /// </summary>
        public void UpdateClaimTodayTicketResponse(float bal)
        {
            UpdateBalance(bal);

            if (UIManager.Instance.printTicket && UIManager.Instance.claimPrint)
                LoadHistory(PrinterComponents.PrintType.ALL_CLAIM);

            UpdateStatusMsg(Constants_TC.ALL_TICKETS_CLAIMED);
            UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_TC.ALL_TICKETS_CLAIMED);
            switch (infoPanelType)
            {
                case GameUtil.InfoPanelType.UNIQUE:
                    if (infoPanel.gameHistoryCont.activeSelf)
                    {
                        infoPanel.OnHistoryClicked(true);
                    }
                    break;
                case GameUtil.InfoPanelType.COMMON:
                    if (deviceType == GameUtil.GameDeviceType.NORMAL)
                    {
                        if (UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
                        {
                            UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel(true);
                        }
                    }
                    break;
            }
        }

        public void UpdateNotClaimedResponse(string cmd, SFSObject obj)
        {

        }

        /// <summary>
        /// A ticket ID of "0" means the cancel failed. Otherwise the returned balance is stored,
        /// the open history view is refreshed and, when cancel printing is on, the cancelled ticket
        /// is printed.
        /// </summary>
        public void UpdateDeleteResponse(string tid, float balance)
        {
            if (tid == "0")
            {
                UpdateStatusMsg(Constants_TC.TICKET_CANCEL_FAILED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_TC.TICKET_CANCEL_FAILED);
            }
            else
            {
                this.balance = balance;
                UpdateBalance(balance);
                UpdateStatusMsg(Constants_TC.TICKET_CANCELED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_TC.TICKET_CANCELED);
                switch (infoPanelType)
                {
                    case GameUtil.InfoPanelType.UNIQUE:
                        if (infoPanel.gameHistoryCont.activeSelf)
                        {
                            infoPanel.OnHistoryClicked(true);
                        }
                        break;
                    case GameUtil.InfoPanelType.COMMON:
                        if (deviceType == GameUtil.GameDeviceType.NORMAL)
                        {
                            if (UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
                            {
                                UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel(true);
                            }
                        }
                        break;
                }

                if (UIManager.Instance.printTicket && UIManager.Instance.cancelPrint)
                {
                    foreach (GameUtil.GameHistory gHistory in GameController.Instance.gameHistory)
                    {
                        if (gHistory.ticketId.ToString() == tid)
                        {
                            UIManager.Instance.printJob.CreateData(gHistory, PrinterComponents.PrintType.CANCEL, 0);
                        }
                    }
                }
            }

            Debug.Log(balance);
            Debug.Log(tid + " delete ticket");
            // Runs whether or not the cancel succeeded. If several entries match, the last one is
            // removed; if none matches, LinkedList.Remove finds nothing and returns false.
            GameUtil.MultiBet multiBet = null;
            foreach (GameUtil.MultiBet mBet in multiBetHistory)
            {
                if (mBet.ticketID == tid)
                {
                    multiBet = mBet;
                }
            }
            multiBetHistory.Remove(multiBet);
        }

        /// <summary>
        /// Server seat totals replace the local ones: the button is updated, then the dictionary
        /// entry is replaced with the returned amount. Balance and in-play are displayed from the
        /// response but not stored.
        /// </summary>
        public void UpdateRebetResponse(ISFSArray seatsChipsArr, float bal, int betInplay)
        {
            if (seatsChipsArr != null && seatsChipsArr.Count > 0)
            {
                foreach (SFSObject data in seatsChipsArr)
                {
                    string seatNo = data.GetText("seat");
                    int bet = data.GetInt("bet");

                    UpdateChipsOnSeat(seatNo, bet);
                    seatBetDict.Remove(seatNo);
                    seatBetDict.Add(seatNo, bet);
                }
            }

            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        public void UpdateClrSbResponse(float bal, string seatNo, int lastBet, int betInplay)
        {

        }

        /// <summary>
        /// Same seat overwrite as the rebet response, followed by a refresh of the group-bet info.
        /// </summary>
        public void UpdateBetArrResponse(ISFSArray bets, int betInplay, float bal)
        {
            if (bets != null && bets.Count > 0)
            {
                foreach (SFSObject data in bets)
                {
                    int bet = data.GetInt("bet");
                    string seatNo = data.GetText("seat");

                    UpdateChipsOnSeat(seatNo, bet);
                    seatBetDict.Remove(seatNo);
                    seatBetDict.Add(seatNo, bet);
                }
            }

            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
            GroupBtn_TC.RefreshInfoUI();
        }

        /// <summary>
        /// Returned amounts replace the seat totals, and seats returned at 0 are removed from
        /// seatBetDict. When no seats remain, Clear and Double are disabled.
        /// </summary>
        public void UpdateClrMbResponse(ISFSArray undobets, float bal, int betInplay)
        {
            if (undobets != null && undobets.Count > 0)
            {
                foreach (SFSObject data in undobets)
                {
                    int bet = data.GetInt("bet");
                    string seatNo = data.GetText("seat");
                    UpdateChipsOnSeat(seatNo, bet);
                    seatBetDict.Remove(seatNo);
                    if (bet > 0)
                        seatBetDict.Add(seatNo, bet);
                }
            }

            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
            GroupBtn_TC.RefreshInfoUI();
            if (seatBetDict.Count <= 0)
            {
                EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
            }

            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        /// <summary>
        /// Same seat overwrite as the rebet response, for the seats the random bet placed.
        /// </summary>
        public void UpdateRandomBetResponse(ISFSArray randomBets, float bal, int betInplay)
        {
            if (randomBets != null && randomBets.Count > 0)
            {
                foreach (SFSObject data in randomBets)
                {
                    int bet = data.GetInt("bet");
                    string seatNo = data.GetText("seat");

                    UpdateChipsOnSeat(seatNo, bet);
                    seatBetDict.Remove(seatNo);
                    seatBetDict.Add(seatNo, bet);
                }
            }

            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        public void UpdatePaySlipResponse(string cmd, SFSObject obj)
        {

        }

        /// <summary>
        /// A positive in-play value means the bet was stored. Zero or less clears the table, which
        /// on NORMAL devices credits inPlay back during COUNTDOWN.
        /// </summary>
        public void UpdateBetResponse(float bal, int betInplay)
        {

            if (betInplay > 0)
            {
                betSaved = true;
            }
            else
            {
                betSaved = false;
                SendClearRequest(false);
            }
        }

        public void UpdateBetErrorResponse()
        {
            UpdateStatusMsg(Constants_TC.BET_NOT_ACCEPTED);
        }

        /// <summary>
        /// Shows the rejection, clears the table and displays the returned balance.
        /// </summary>
        public void UpdateBetNotSavedResponse(float bal)
        {
            UpdateStatusMsg(Constants_TC.BET_NOT_ACCEPTED);
            SendClearRequest(false);
            UpdateBalance(bal);
        }

        /// <summary>
        /// The blocker goes up at once so no bet can be added after this point.
        /// </summary>
        public void UpdateStopBettingResponse()
        {
            EnableBlocker(true);

            switch (deviceType)
            {
                case GameUtil.GameDeviceType.NORMAL:
                    SendAllBetRequest();
                    // The chips are sent, so the local close at five seconds gives none of them back.
                    inPlay = 0;
                    break;
            }
        }
        #endregion

        #region countdown timer control
        /// <summary>
        /// Ticks once per second while time remains and the state is COUNTDOWN or STOP_BETTING; any
        /// other state ends the loop after the current wait. Each tick lowers gameTime by one and
        /// then checks for exact values, so a check fires only when the count lands on that number.
        /// </summary>
        public IEnumerator StartCountdown()
        {
            while (gameTime > 0 && (gameState == GameUtil.GameState.COUNTDOWN || gameState == GameUtil.GameState.STOP_BETTING))
            {
                yield return new WaitForSeconds(1);
                UpdateGameTimer(1, false);

                // Fires once per round, when the count reaches exactly 15.
                if (gameTime <= 15 && gameTime == 15)
                {
                    PlayMusic(GameUtil.Music.FINAL_CHANCE);
                    UpdateStatusMsg(Constants_TC.LAST_CHANCE);
                }

                // This is where betting normally closes. The loop continues afterwards because
                // STOP_BETTING is still one of its states.
                if (gameTime <= 5 && gameTime == 5)
                {
                    UpdateStatusMsg(Constants_TC.NO_MORE_PLAY);
                    ChangeState(GameUtil.GameState.STOP_BETTING);
                }

                // At three seconds NORMAL devices report betSaved, as last set by
                // UpdateBetResponse.
                if (gameTime == 3 && deviceType == GameUtil.GameDeviceType.NORMAL)
                {
                    if (betSaved)
                    {
                        UpdateStatusMsg(Constants_TC.BET_ACCEPTED);
                    }
                    else
                    {
                        UpdateStatusMsg(Constants_TC.BET_NOT_ACCEPTED);
                    }
                }

                // ChangeState has no case for STOP_COUNTDOWN, so this only records the state,
                // which ends the loop. WaitForGameOver then sees gameTime at zero and starts the
                // spin.
                if (gameTime <= 0)
                {
                    ChangeState(GameUtil.GameState.STOP_COUNTDOWN);
                }
            }
        }

        /// <summary>
        /// Subtracts the seconds and clamps the result at 0. hide skips the label update.
        /// </summary>
        public void UpdateGameTimer(int seconds, bool hide)
        {
            lock (lock_) //to avoid threading issues in countdown, do not remove this 
            {
                gameTime -= seconds;

                if (gameTime < 0)
                {
                    gameTime = 0;
                }

                if (!hide)
                {
                    UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);
                }
            }
        }

        /// <summary>
        /// MIN_SEC splits the count into minutes and seconds (75 gives "01:15"). SEC shows the raw
        /// count with two digits (75 gives "75", 7 gives "07"). The colour follows the same
        /// 15-second and 5-second bands as the countdown.
        /// </summary>
        private void UpdateTimer(float secs, GameUtil.TimeFormat timeFormat)
        {
            switch (timeFormat)
            {
                case GameUtil.TimeFormat.MIN_SEC:
                    {
                        float minutes = Mathf.Floor(secs / 60);
                        float seconds = secs - (minutes * 60);

                        timerTxt.text = minutes.ToString("00") + ":" + seconds.ToString("00");
                    }
                    break;
                case GameUtil.TimeFormat.SEC:
                    {
                        timerTxt.text = secs.ToString("00");
                    }
                    break;
            }

            if (secs <= 15 && secs > 5)
            {
                timerTxt.color = lastChanceTimeColor;
            }
            else if (secs <= 5)
            {
                timerTxt.color = noBetTimeColor;
            }
            else if (secs > 15)
            {
                timerTxt.color = normalTimeColor;
            }
        }
        #endregion

        #region requestfunctions
        /// <summary>
        /// Asks for the server's current time with the current_time command.
        /// </summary>
        public void SendCurrentTimeRequest()
        {
            SFSObject obj = new SFSObject();
            obj.PutUtfString("cmd", "current_time");
            SFSConnect.Instance.SendExtensionRequest("current_time", obj);
        }

        /// <summary>
        /// Sends every seat in seatBetDict in one "bets" array, with the round ID from
        /// GameController.spinID, which must parse as a long. Only NORMAL and PRINT devices send,
        /// using "bet" and "PRINTER_BET" respectively, and the cmd field inside is "bet" for both.
        /// </summary>
        public void SendAllBetRequest()
        {
            ISFSArray list = new SFSArray();
            foreach (KeyValuePair<string, int> pair in seatBetDict)
            {
                ISFSObject json = new SFSObject();
                json.PutText("seat", pair.Key);
                json.PutInt("bet", pair.Value);
                list.AddSFSObject(json);
            }

            ISFSObject obj = new SFSObject();
            obj.PutSFSArray("bets", list);
            obj.PutUtfString("cmd", "bet");
            obj.PutLong("game_id", long.Parse(GameController.Instance.spinID));

            switch (deviceType)
            {
                case GameUtil.GameDeviceType.NORMAL:
                case GameUtil.GameDeviceType.PRINT:
                    // Bets become the repeat set as soon as they are sent, and Repeat is enabled;
                    // the table is cleared before the reset (Bet on a printer, the five-second
                    // close on a normal terminal).
                    if (seatBetDict.Count > 0)
                    {
                        SwitchDoubleBtn(false);
                        EnableGameButtons(GameUtil.ButtonType.REPEAT, true);
                        previousBetDict.Clear();
                        foreach (KeyValuePair<string, int> pair in seatBetDict)
                            previousBetDict.Add(pair.Key, pair.Value);
                    }
                    Debug.Log("sending print bets");
                    SFSConnect.Instance.SendExtensionRequest(deviceType == GameUtil.GameDeviceType.NORMAL ? "bet" : "PRINTER_BET", obj);
                    break;
            }
        }

        /// <summary>
        /// Shows a seat's new total on its button and hides the win label. Three-digit seats are
        /// found in their tab; other seats are found by a scene-wide GameObject.Find, which must
        /// return an object or the GetComponent call throws.
        /// </summary>
        private void UpdateChipsOnSeat(string seatNo, int chip)
        {
            EnableWinLabel(false);
            Button_TC buttonScript;
            int size = seatNo.Length;
            if (size == 3)
            {
                int tabIndex = Convert.ToInt32(seatNo.Substring(0, 1));
                GameObject tabButton = tripleTabManager.GetTabById(tabIndex);
                buttonScript = tabButton.transform.Find(seatNo).GetComponent<Button_TC>();
                buttonScript.ValueUpdates(chip, false);
            }
            else
            {
                if (GameObject.Find(seatNo).GetComponent<Button_TC>())
                {
                    buttonScript = GameObject.Find(seatNo).GetComponent<Button_TC>();
                    buttonScript.ValueUpdates(chip, false);
                }
            }
        }

        /// <summary>
        /// Adds one curSelectedChip to a seat, and only during COUNTDOWN. Validation runs before
        /// anything changes, so a rejected bet leaves balance and seats as they were. Seat "7"
        /// holding 20 with a chip of 10 becomes 30, balance drops by 10 and inPlay rises by 10.
        /// </summary>
        public void SendBetRequest(string seat, Action<Exception> onError)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
                    int chip = betChipsController.curSelectedChip;

                    ValidateSingleBet(chip, seat);

                    inPlay += chip;
                    balance -= chip;

                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);

                    int betTotal = 0;
                    if (seatBetDict.ContainsKey(seat))
                    {
                        betTotal = seatBetDict[seat];
                    }
                    betTotal += chip;
                    seatBetDict[seat] = betTotal;
                    UpdateChipsOnSeat(seat, betTotal);
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    onError(e);
                }
            }
        }

        /// <summary>
        /// Sets a seat to an exact total. Only the difference is validated; then the old amount is
        /// refunded and the new one charged. Seat "42" at 30 set to 50 validates 20, and balance
        /// and inPlay each move by a net 20.
        /// </summary>
        public void SendBetRequest(string seat, int currentBet, Action<Exception> onError)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
                    ValidateSingleBet(currentBet - (seatBetDict.ContainsKey(seat) ? seatBetDict[seat] : 0), seat);

                    if (seatBetDict.ContainsKey(seat))
                    {
                        inPlay = inPlay - seatBetDict[seat];
                        balance = balance + seatBetDict[seat];
                    }

                    inPlay = inPlay + currentBet;
                    balance = balance - currentBet;

                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                    seatBetDict[seat] = currentBet;
                    UpdateChipsOnSeat(seat, currentBet);
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    onError(e);
                }
            }
        }

        /// <summary>
        /// Puts one chip on each of the ten seats in a row or column. For a row, name is the tens
        /// digit; for a column, it is the units digit; three-digit seats add tab*100. With tab 2,
        /// row "3" covers 230 to 239, and column "3" covers 203, 213 and so on up to 293.
        /// ValidateMultiBet checks all ten seats first, so a failure leaves every seat unchanged.
        /// </summary>
        public void SendBetArrayRequest(GroupBtn_TC.Section section, bool row, int tab, string name, Action<Exception> onError)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
                    int sentInPlay = 0;
                    string seatName = null;

                    ValidateMultiBet(section, row, tab, name);

                    for (int i = 0; i < 10; i++)
                    {
                        seatName = null;
                        if (row)
                        {
                            switch (section)
                            {
                                case GroupBtn_TC.Section.DOUBLE:
                                    seatName = (i + (Convert.ToInt32(name) * 10)).ToString("D2");
                                    break;
                                case GroupBtn_TC.Section.TRIPLE:
                                    int t = tab == 0 ? 0 : tab * 100;
                                    seatName = (t + (i + Convert.ToInt32(name) * 10)).ToString("D3");
                                    break;
                            }
                        }
                        else
                        {
                            switch (section)
                            {
                                case GroupBtn_TC.Section.DOUBLE:
                                    seatName = ((i * 10) + Convert.ToInt32(name)).ToString("D2");
                                    break;
                                case GroupBtn_TC.Section.TRIPLE:
                                    int t = tab == 0 ? 0 : tab * 100;
                                    seatName = (t + ((i * 10) + Convert.ToInt32(name))).ToString("D3");
                                    break;
                            }
                        }
                        int total = betChipsController.curSelectedChip;

                        if (seatBetDict.ContainsKey(seatName))
                        {
                            total += seatBetDict[seatName];
                        }
                        UpdateChipsOnSeat(seatName, total);
                        seatBetDict[seatName] = total;
                        sentInPlay += betChipsController.curSelectedChip;
                    }

                    balance -= sentInPlay;
                    inPlay += sentInPlay;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                    GroupBtn_TC.RefreshInfoUI();
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    onError(e);
                }
            }
        }

        /// <summary>
        /// Applies a random bet, and only during COUNTDOWN. When there is at least one new bet, the
        /// section's previous seats are removed and zeroed. prevRandBets then moves from inPlay
        /// back to balance, and each new bet within its seat-length limit is placed and charged.
        /// Bets over their limit are skipped and reported with the limit message.
        /// </summary>
        public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                if (betArray.Count > 0)
                {
                    foreach (string seatNo in prevBetSeatList)
                    {
                        seatBetDict.Remove(seatNo);
                        UpdateChipsOnSeat(seatNo, 0);
                    }
                }

                ISFSObject data = new SFSObject();
                data.PutSFSArray("bets", betArray);
                data.PutInt("section", section);
                data.PutInt("tab_index", tripleBetTabIndex);
                data.PutUtfString("cmd", "randomBet");

                balance += prevRandBets;
                inPlay -= prevRandBets;
                int netBet = 0;
                bool limitReached = false;
                if (betArray != null && betArray.Count > 0)
                {
                    foreach (SFSObject obj in betArray)
                    {
                        bool limit = false;
                        int bet = obj.GetInt("bet");
                        string seatNo = obj.GetText("seat");
                        // The limit is checked against the bet alone, since the seat's previous
                        // amount was refunded above.
                        switch (seatNo.Length)
                        {
                            case 1:
                                if (bet > singleBetLimit)
                                    limit = true;
                                break;
                            case 2:
                                if (bet > doubleBetLimit)
                                    limit = true;
                                break;
                            case 3:
                                if (bet > tripleBetLimit)
                                    limit = true;
                                break;
                        }
                        if (!limit)
                        {
                            seatBetDict[seatNo] = bet;
                            UpdateChipsOnSeat(seatNo, bet);
                            netBet += bet;
                        }
                        else
                            limitReached = limit;
                    }
                }

                balance -= netBet;
                inPlay += netBet;
                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);

                if (limitReached)
                {
                    UpdateStatusMsg(Constants_TC.MAX_LIMIT_REACHED);
                }
            }
        }

        /// <summary>
        /// Doubles seats in dictionary order while the running sum of their current bets fits in
        /// the balance, since doubling costs each seat's amount again. With balance 50 and seats at
        /// 20 and 40, the sums are 20 and 60, so only the first seat is doubled, to 40, for a cost
        /// of 20. Seats whose doubled value would pass their limit are left as they are and not
        /// charged.
        /// </summary>
        public void SendDoubleRequest(Action<Exception> onError)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
                    ValidateDoubleBet();

                    int chipsRequired = 0;
                    List<string> selected = new List<string>();
                    foreach (KeyValuePair<string, int> pair in seatBetDict)
                    {
                        chipsRequired += pair.Value;
                        if (chipsRequired <= balance)
                        {
                            selected.Add(pair.Key);
                        }
                    }
                    Debug.Log("chipsRequired after: " + chipsRequired);

                    int netBet = 0;
                    bool limitReached = false;
                    // The keys were collected into selected first, so the dictionary is written
                    // here while a separate list is being iterated.
                    foreach (string seat in selected)
                    {
                        bool limit = false;
                        int currentBeted = 0;
                        if (seatBetDict.ContainsKey(seat))
                        {
                            currentBeted = seatBetDict[seat];
                        }
                        int doubledChips = currentBeted * 2;
                        Debug.Log("doubledChips: " + doubledChips + ",tripleBetLimit: " + tripleBetLimit);
                        switch (seat.Length)
                        {
                            case 1:
                                if (doubledChips > singleBetLimit)
                                    limit = true;
                                break;
                            case 2:
                                if (doubledChips > doubleBetLimit)
                                    limit = true;
                                break;
                            case 3:
                                if (doubledChips > tripleBetLimit)
                                    limit = true;
                                break;
                        }
                        if (!limit)
                        {
                            UpdateChipsOnSeat(seat, doubledChips);
                            seatBetDict[seat] = doubledChips;
                            netBet += currentBeted;
                        }
                        else
                            limitReached = limit;

                    }

                    Debug.Log("chipsRequired: " + chipsRequired + ", balance: " + balance);

                    // Shows not-enough-points whenever the full sum did not fit, even if some
                    // seats were doubled.
                    if (chipsRequired > balance)
                    {
                        UpdateStatusMsg(Constants_TC.NOT_ENOUGH_POINTS);
                    }

                    if (limitReached)
                    {
                        UpdateStatusMsg(Constants_TC.MAX_LIMIT_REACHED);
                    }

                    balance -= netBet;
                    inPlay += netBet;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                }
                catch (Exception e)
                {
                    onError(e);
                }
            }
        }

        /// <summary>
        /// Replaces the table with the previous bet set: current seats are zeroed and refunded,
        /// then every previous seat is placed and charged. Balance 100 with 30 on "5" and a
        /// previous set of 40 on "12" and 20 on "345" ends at balance 70 with 60 in play. Limits
        /// are not checked here, and Repeat is disabled afterwards.
        /// </summary>
        public void SendRebetRequest(Action<Exception> onError)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
                    ValidateRebet();

                    int totalChips = 0;
                    int chipsSent = 0;
                    List<string> selected = new List<string>();
                    foreach (KeyValuePair<string, int> pair in seatBetDict)
                    {
                        totalChips += pair.Value;
                        selected.Add(pair.Key);
                    }

                    // Current seats are zeroed on their buttons before the dictionary is cleared,
                    // so seats missing from the previous set stop showing chips.
                    foreach (string seat in selected)
                    {
                        seatBetDict[seat] = 0;
                        UpdateChipsOnSeat(seat, 0);
                    }
                    balance += totalChips;
                    inPlay -= totalChips;

                    seatBetDict.Clear();
                    foreach (KeyValuePair<string, int> pair in previousBetDict)
                    {
                        int chips = pair.Value;
                        string seat = pair.Key;
                        UpdateChipsOnSeat(seat, chips);
                        seatBetDict[seat] = chips;
                        chipsSent += chips;
                    }

                    balance -= chipsSent;
                    inPlay += chipsSent;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                    EnableGameButtons(GameUtil.ButtonType.REPEAT, false);
                }
                catch (Exception e)
                {
                    onError(e);
                }
            }
        }

        /// <summary>
        /// Checks the new chips against the balance first, so a short balance is reported before a
        /// limit. Then the seat's existing total plus the new chips is checked against the limit
        /// for its digit count; other lengths skip the limit check.
        /// </summary>
        private void ValidateSingleBet(int bet, string seat)
        {
            int doubledChips = bet;
            if (doubledChips > balance)
                throw new GameUtil.NotEnoughCoinsException();

            if (seatBetDict.ContainsKey(seat))
            {
                doubledChips += seatBetDict[seat];
            }
            switch (seat.Length)
            {
                case 1:
                    if (doubledChips > singleBetLimit)
                        throw new GameUtil.MaxLimitReachedException();
                    break;
                case 2:
                    if (doubledChips > doubleBetLimit)
                        throw new GameUtil.MaxLimitReachedException();
                    break;
                case 3:
                    if (doubledChips > tripleBetLimit)
                        throw new GameUtil.MaxLimitReachedException();
                    break;
            }
        }

        /// <summary>
        /// A dry run of GenRandomBet's selection that throws NotEnoughCoinsException only when not
        /// one seat fits. Its random picks differ from GenRandomBet's, but every pick costs the
        /// same chip, so how many fit depends only on the number of picks, the balance and betSum.
        /// </summary>
        public void ValidateRandBet(int section, int randBetChip)
        {
            List<string> randBetSlots = null;

            List<string> selectedRandomBet = new List<string>();
            int start = 0;
            int end = 0;
            if (section == 2)
            {
                start = 0;
                end = section2Slots.Count;
                randBetSlots = new List<string>(section2Slots);
            }
            else if (section == 3)
            {
                start = tripleTabManager.currentTab * 100;
                end = (tripleTabManager.currentTab + 1) * 100;
                randBetSlots = new List<string>();
                for (int i = start; i < end; i++)
                {
                    randBetSlots.Add(section3Slots[i]);
                }
            }

            int betSum = 0;
            foreach (string seat in randBetSlots)
            {
                if (seatBetDict.ContainsKey(seat))
                {
                    betSum += seatBetDict[seat];
                }
            }

            for (int i = 0; i < randBetChip; i++)
            {
                int randomIndex = UnityEngine.Random.Range(0, randBetSlots.Count);
                string selectedSeat = randBetSlots[randomIndex];

                selectedRandomBet.Add(selectedSeat);
                randBetSlots.Remove(selectedSeat);
            }

            int chipsRequired = 0;
            int chipsToSpend = 0;
            foreach (string seat in selectedRandomBet)
            {
                chipsRequired += betChipsController.curSelectedChip;

                if (chipsRequired <= balance + betSum)
                {
                    chipsToSpend++;
                }
            }
            if (chipsToSpend <= 0)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }
        }

        /// <summary>
        /// First checks ten chips against the balance, then validates each of the ten seats with
        /// one chip through ValidateSingleBet. Its seat formulas match SendBetArrayRequest's and
        /// must be changed together with them.
        /// </summary>
        public void ValidateMultiBet(GroupBtn_TC.Section section, bool row, int tab, string seatName)
        {
            string seat = null;
            int value = betChipsController.curSelectedChip * 10;

            if (value > balance)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }

            for (int i = 0; i < 10; i++)
            {
                int value1 = betChipsController.curSelectedChip;
                seat = null;
                if (row)
                {
                    switch (section)
                    {
                        case GroupBtn_TC.Section.DOUBLE:
                            seat = (i + (Convert.ToInt32(seatName) * 10)).ToString("D2");
                            break;
                        case GroupBtn_TC.Section.TRIPLE:
                            int t = tab == 0 ? 0 : tab * 100;

                            seat = (t + (i + Convert.ToInt32(seatName) * 10)).ToString("D3");
                            break;
                    }
                }
                else
                {
                    switch (section)
                    {
                        case GroupBtn_TC.Section.DOUBLE:
                            seat = ((i * 10) + Convert.ToInt32(seatName)).ToString("D2");
                            break;
                        case GroupBtn_TC.Section.TRIPLE:
                            int t = tab == 0 ? 0 : tab * 100;
                            seat = (t + ((i * 10) + Convert.ToInt32(seatName))).ToString("D3");
                            break;
                    }
                }

                try
                {
                    ValidateSingleBet(value1, seat);
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    throw e;
                }
            }


        }

        /// <summary>
        /// Throws NotEnoughCoinsException when the table is empty or the first seat's bet alone
        /// exceeds the balance, which is when SendDoubleRequest would select nothing.
        /// </summary>
        public void ValidateDoubleBet()
        {
            int chipsRequired = 0;
            List<string> selected = new List<string>();
            foreach (KeyValuePair<string, int> pair in seatBetDict)
            {
                chipsRequired += pair.Value;
                if (chipsRequired <= balance)
                {
                    selected.Add(pair.Key);
                }
            }

            if (selected.Count <= 0)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }
        }

        /// <summary>
        /// Throws when the previous set's total exceeds the balance alone. An empty previous set
        /// totals 0 and passes.
        /// </summary>
        public void ValidateRebet()
        {
            int currentBet = 0;
            foreach (KeyValuePair<string, int> pair in seatBetDict)
            {
                currentBet += pair.Value;
            }

            int previousBet = 0;
            foreach (KeyValuePair<string, int> pair in previousBetDict)
            {
                previousBet += pair.Value;
            }


            if (previousBet > balance)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }
        }

        /// <summary>
        /// Clears all local bets, and only during COUNTDOWN. NORMAL devices always credit inPlay
        /// back. PRINT devices do so unless betClr is set, which OnBetBtnClick passes after the
        /// bets were sent. When a previous set exists, Repeat is then shown and enabled.
        /// </summary>
        public void SendClearRequest(bool betClr = false)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                switch (deviceType)
                {
                    case GameUtil.GameDeviceType.NORMAL:
                        balance += inPlay;
                        inPlay = 0;
                        UpdateInPlayChips(inPlay);
                        UpdateBalance(balance);
                        break;
                    case GameUtil.GameDeviceType.PRINT:
                        if (betClr)
                        {
                            inPlay = 0;
                            UpdateInPlayChips(inPlay);
                            UpdateBalance(balance);
                        }
                        else
                        {
                            balance += inPlay;
                            inPlay = 0;
                            UpdateInPlayChips(inPlay);
                            UpdateBalance(balance);
                        }
                        break;
                }

                tripleTabManager.ResetTabs();
                Clear();

                if (previousBetDict.Count > 0)
                {
                    EnableGameButtons(GameUtil.ButtonType.REPEAT, true);
                    SwitchDoubleBtn(false);
                }
            }
        }

        /// <summary>
        /// Takes back a seat's last chips. The balance moves first; when lastBet is above 0, the
        /// seat must already be in seatBetDict or the lookup throws KeyNotFoundException. The seat
        /// stays in the dictionary even at 0, and there is no state check here.
        /// </summary>
        public void SendClearSingleBetRequest(int lastBet, string seat)
        {
            balance += lastBet;
            inPlay -= lastBet;
            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);

            if (lastBet > 0)
            {
                int seatValue = seatBetDict[seat];
                seatValue -= lastBet;
                seatBetDict[seat] = seatValue;
                OnUndo(seat, seatValue);
            }
        }

        /// <summary>
        /// Looks the button up the same way UpdateChipsOnSeat does and lets it show the reduced
        /// amount.
        /// </summary>
        private void OnUndo(string seat, int netChips)
        {
            if (seat.Length == 3)
            {
                int tabIndex = Convert.ToInt32(seat.Substring(0, 1));
                GameObject tabButton = tripleTabManager.GetTabById(tabIndex);

                Button_TC buttonScript = tabButton.transform.Find(seat).GetComponent<Button_TC>();
                buttonScript.OnUndo(netChips);


            }
            else
            {
                if (GameObject.Find(seat).GetComponent<Button_TC>())
                {
                    Button_TC buttonScript = GameObject.Find(seat).GetComponent<Button_TC>();
                    buttonScript.OnUndo(netChips);
                }
            }
        }

        /// <summary>
        /// Subtracts each amount from its seat, refunds the sum and refreshes the group info. Every
        /// key must already be in seatBetDict, and seats left at 0 stay in it.
        /// </summary>
        public void SendUndoGroupBetRequest(Dictionary<string, int> betArray)
        {
            int betTotal;
            int netChips = 0;

            if (betArray != null && betArray.Count > 0)
            {
                foreach (KeyValuePair<string, int> pair in betArray)
                {
                    int bet = pair.Value;
                    string seatNo = pair.Key;

                    netChips += bet;

                    betTotal = seatBetDict[seatNo];
                    betTotal -= bet;

                    seatBetDict[seatNo] = betTotal;
                    OnUndo(seatNo, betTotal);
                }
            }
            balance += netChips;
            inPlay -= netChips;
            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);
            GroupBtn_TC.RefreshInfoUI();
            if (seatBetDict.Count <= 0)
            {
                EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
            }
        }
        #endregion

        #region data update and clear functions
        /// <summary>
        /// Rebuilds spinHistoryDict with keys 0, 1, 2... in list order; the score card shows it at
        /// the next result.
        /// </summary>
        private void UpdateSpinHistory(List<GameUtil.SpinHistory> dt)
        {
            spinHistoryDict.Clear();
            int i = 0;
            foreach (GameUtil.SpinHistory obj in dt)
            {
                spinHistoryDict.Add(i, obj);
                i++;
            }
        }

        /// <summary>
        /// Stops the session's activity: the wheel is reset and its listeners removed, all
        /// coroutines of this component are stopped, and the state becomes STOP_COUNTDOWN so bet
        /// and clear requests are refused.
        /// </summary>
        public void StopGame()
        {
            wheelController.ResetWheelComponents();
            wheelController.RemoveListeners();
            StopAllCoroutines();
            audioManager.StopWheelSpin();
            gameState = GameUtil.GameState.STOP_COUNTDOWN;
        }

        /// <summary>
        /// Resets the history, the tabs (opening tab 0), the seats and the chips; balance and
        /// inPlay are not touched.
        /// </summary>
        public void ClearGame()
        {
            ClearSpinHistory();
            tripleTabManager.ResetTabs();
            tripleTabManager.TabClicked(0);
            Clear();
            betChipsController.ResetChips();
            betChipsController.SelectChip(0);
        }

        /// <summary>
        /// seatBetDict is cleared before ResetBetButtons, so the sum it computes is 0 and Clear and
        /// Double end up disabled.
        /// </summary>
        private void Clear()
        {
            seatBetDict.Clear();
            ResetBetButtons();
        }

        public void ClearSpinHistory()
        {
            scoreCard.Reset();
            spinHistoryDict.Clear();
        }

        /// <summary>
        /// Clears every registered button's display, disables Clear and Double if no registered
        /// seat holds chips, and always enables Info.
        /// </summary>
        public void ResetBetButtons()
        {
            int netBet = 0;
            foreach (Button_TC buttonTC in betButtons)
            {
                buttonTC.Clear();
                if (seatBetDict.ContainsKey(buttonTC.seat))
                {
                    netBet += seatBetDict[buttonTC.seat];
                }
            }

            if (netBet <= 0)
            {
                EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
            }

            EnableGameButtons(GameUtil.ButtonType.INFO, true);
        }

        /// <summary>
        /// The popups sit under infoLayer rather than under this object, so they are destroyed here
        /// explicitly.
        /// </summary>
        private void OnDestroy()
        {
            Destroy(betSlotInfoUI);
            Destroy(winSingleBetSlotInfoUI);
            Destroy(winDoubleBetSlotInfoUI);
            Destroy(winTripleBetSlotInfoRUI);
            Destroy(totalPlayInfoUI);
            Destroy(betSlotInfoRUI);
            Destroy(totalPlayInfoRUI);
        }
        #endregion

        // ************  WEB
        public void LoadHistory(PrinterComponents.PrintType printType)
        {
            // Today's local midnight, as whole milliseconds since the Unix epoch, is sent as both
            // fromDate and toDate. time is the current UTC time with milliseconds, in invariant
            // format.
            DateTime today = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
            DateTime epoch = new DateTime(1970, 1, 1);

            //here you will get the needed milliseconds
            TimeSpan c = today - epoch;
            string title = c.TotalMilliseconds.ToString("####");

            string b = System.DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);

            // Built by plain string concatenation from baseURL, the user name, game ID, timer
            // index and both times; LoadData then fetches it.
            string uri = GameController.baseURL + "printerGameResultREST/index?username=" + GameController.Instance.userName + "&game=" + gameID + "&gametype=" + UIManager.Instance.gameTimerIndex + "&fromDate=" + title + "&toDate=" + title + "&time=" + b;
            Debug.Log(uri);

            StartCoroutine(LoadData(uri, printType));
        }

        /// <summary>
        /// Returns the response text once the request is done, otherwise "not loaded". LoadData
        /// only calls it after the request has finished.
        /// </summary>
        string jsonData(WWW url)
        {
            if (url.isDone)
            {
                return url.text;
            }
            else
            {
                return "not loaded";
            }
        }

        /// <summary>
        /// Fetches today's tickets, replaces GameController's gameHistory with them and prints
        /// according to printType. Each ticket's bets are split by seat length into single, double
        /// and triple lists sorted by seat, group bets are kept as given, and the game ID gets
        /// gameIDMark in its middle. The casts expect each JSON field in exactly that type.
        /// </summary>
        IEnumerator LoadData(string url, PrinterComponents.PrintType printType)
        {
            string data = string.Empty;

            WWW www = new WWW(url);
            // Polled once per frame until the WWW request finishes.
            while (!www.isDone)
            {
                yield return null;
            }
            data = jsonData(www);
            JsonData json1 = JsonMapper.ToObject(data);
            JsonData json = json1["data"];
            GameController.Instance.gameHistory.Clear();

            for (int i = 0; i < json.Count; i++)
            {
                int tId = (int)json[i]["ticketId"];
                int pCs = (int)json[i]["playedChips"];
                int wCs = (int)json[i]["winChips"];
                bool claimedd = (bool)json[i]["claimed"];
                int gameIdd = (int)json[i]["gameId"];
                double comm = (double)json[i]["stokezPoints"];
                string LN = (string)json[i]["luckyNo"];
                int PSV = (int)json[i]["bonusSpinVal"];
                // Every ticket gets the same draw time, nextSpinHis.
                string drawTime = nextSpinHis;
                string ticketTime = (string)json[i]["ticketTime"];
                bool canceled = (bool)json[i]["cancelled"];
                bool hasBonus = (bool)json[i]["bonusSpin"];
                int sPoint = (int)json[i]["startChips"];
                int ePoint = (int)json[i]["endChips"];

                List<GameUtil.Bets> lt = new List<GameUtil.Bets>();
                List<GameUtil.Bets> dt = new List<GameUtil.Bets>();
                List<GameUtil.Bets> tt = new List<GameUtil.Bets>();
                List<GameUtil.GroupBets> gttf = new List<GameUtil.GroupBets>();
                // The same half split as UpdateRoomID, without the short-ID case, so a one-digit
                // ID gets the mark in front of it.
                string gt = gameIdd.ToString();
                int dF = gt.Length / 2;
                string sF1 = gt.Substring(0, dF);
                string sF2 = gt.Substring(dF, gt.Length - dF);
                gt = sF1 + gameIDMark + sF2;

                for (int j = 0; j < json[i]["bets"].Count; j++)
                {
                    string sNo = (string)json[i]["bets"][j]["seatNo"];
                    int cs = (int)json[i]["bets"][j]["chips"];
                    Debug.Log(json[i]["bets"][j]);
                    double prz = (double)json[i]["bets"][j]["prize"];
                    GameUtil.Bets bt = new GameUtil.Bets(sNo, cs, prz);
                    if (sNo.Length == 1)
                    {
                        lt.Add(bt);
                    }
                    else if (sNo.Length == 2)
                    {
                        dt.Add(bt);
                    }
                    else if (sNo.Length == 3)
                    {
                        tt.Add(bt);
                    }
                }
                // Seat strings of equal length made only of digits sort in numeric order.
                lt.Sort((x, y) => x.seatNo.CompareTo(y.seatNo));
                dt.Sort((x, y) => x.seatNo.CompareTo(y.seatNo));
                tt.Sort((x, y) => x.seatNo.CompareTo(y.seatNo));

                for (int k = 0; k < json[i]["groupBets"].Count; k++)
                {
                    string grp = (string)json[i]["groupBets"][k]["group"];
                    string sNo = (string)json[i]["groupBets"][k]["seatNo"];
                    int cs = (int)json[i]["groupBets"][k]["chips"];
                    double prz = (double)json[i]["groupBets"][k]["prize"];

                    GameUtil.GroupBets gtt = new GameUtil.GroupBets(grp, sNo, cs, prz);

                    gttf.Add(gtt);
                }
                GameUtil.GameHistory gHist = new GameUtil.GameHistory(gt, pCs, wCs, claimedd, tId, lt, dt, tt, LN, PSV, drawTime,
                     ticketTime, canceled, comm, gttf, hasBonus, sPoint, ePoint);
                GameController.Instance.gameHistory.Add(gHist);
            }


            // Prints only when UIManager.printTicket is on. BETSAVED prints the ticket matching
            // the ticketID field, AUTO_CLAIM prints every ticket of this game, and ALL_CLAIM
            // prints the tickets in allClaimTickets; other types print nothing.
            if (UIManager.Instance.printTicket)
            {
                switch (printType)
                {
                    case PrinterComponents.PrintType.BETSAVED:
                        foreach (GameUtil.GameHistory ticket in GameController.Instance.gameHistory)
                        {
                            if (ticket.ticketId.ToString() == ticketID)
                            {
                                UIManager.Instance.printJob.CreateData(ticket, printType, 0);
                            }
                        }
                        break;
                    case PrinterComponents.PrintType.AUTO_CLAIM:
                        PrintTickets(printType);
                        break;
                    case PrinterComponents.PrintType.ALL_CLAIM:
                        PrintAllTickets(printType);
                        break;
                }
            }
        }

        /// <summary>
        /// The print index counts only this game's tickets, starting at 0.
        /// </summary>
        private void PrintTickets(PrinterComponents.PrintType printType)
        {
            int count = 0;
            foreach (GameUtil.GameHistory ticket in GameController.Instance.gameHistory)
            {
                if (ticket.gameId == gameID)
                {
                    UIManager.Instance.printJob.CreateData(ticket, printType, count);
                    count++;
                }
            }
        }

        /// <summary>
        /// Prints in allClaimTickets order, using the list index as the position. IDs missing from
        /// the history print nothing but still use up an index.
        /// </summary>
        private void PrintAllTickets(PrinterComponents.PrintType printType)
        {
            for (int i = 0; i < allClaimTickets.Count; i++)
            {
                foreach (GameUtil.GameHistory ticket in GameController.Instance.gameHistory)
                {
                    if (ticket.ticketId == allClaimTickets[i])
                    {
                        UIManager.Instance.printJob.CreateData(ticket, printType, i);
                    }
                }
            }
        }
    }
}
