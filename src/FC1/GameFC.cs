/*
 * Runs one card-wheel betting screen. It builds 52 seat buttons, four suits of thirteen values
 * each, and keeps local stakes per seat in seatBetDict while chips move between the shared balance
 * and inPlay. A state machine drives the round, and the countdown coroutine moves it from betting
 * to stop-betting; a lucky-number response waits for the clock to reach zero, then spins the wheel
 * and shows the result. Server replies arrive through the Update*Response methods, and the Send*
 * methods apply bets locally and build extension requests. The device type decides whether bets go
 * out automatically when betting stops (NORMAL) or through the bet button as printed tickets
 * (PRINT).
 */
using Aptitude;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Logging;
using Sfs2X.Requests;
using Sfs2X.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using DeviceType = GameUtil.GameDeviceType;
using JsonData = LitJson.JsonData;
using JsonMapper = LitJson.JsonMapper;
using Version = System.Version;
using Constants_FC = STW2.Constants_STW;
using InstructionPanel_FC = RT3.GameAlertPopup_RT3;

namespace FC1
{
    /// <summary>
    /// The attribute makes Unity keep an AudioManager_FC on this object, so the audioManager
    /// property's GetComponent lookup, repeated on every access, finds one.
    /// </summary>
    [RequireComponent(typeof(AudioManager_FC))]
    public class GameFC : MonoBehaviour, GameUtil.GameCentre
    {
        /// <summary>
        /// The countdown loop runs only while this is COUNTDOWN or STOP_BETTING, the bet-changing
        /// Send* methods act only in COUNTDOWN, and PlayMusic stays silent while it is INITIATED.
        /// </summary>
        private GameUtil.GameState gameState;
        /// <summary>
        /// Set by InitGame before INITIATED runs, because that state and the stop-betting, clear
        /// and bet-sending paths branch on it.
        /// </summary>
        private GameUtil.GameDeviceType deviceType;
        /// <summary>
        /// SESSION between rounds and SPINNING from a lucky response until betting reopens;
        /// UpdateResetResponse reads it to decide whether a reset applies now or waits in
        /// resetData.
        /// </summary>
        private GameUtil.GameSpinState gameSpinState;
        /// <summary>
        /// UNIQUE opens this screen's own infoPanel; any other value opens the UI manager's shared
        /// panel with rulesPage.
        /// </summary>
        public GameUtil.InfoPanelType infoPanelType;

        [Header("Wheel Components")]
        public WheelController_FC wheelController;

        [Header("Button Components")]
        public GameObject buttonPrefab;
        [Space]    
        public Sprite normalButtonBg;
        public Sprite betButtonBg;
        [Space]
        public Transform betBtnContainer;

        [Space]
        [Header("Buttons")]
        public Button clearBtn;
        public Button repeatBtn;
        public Button doubleBtn;
        public Button infoBtn;
        public Button betBtn;

        [Space]
        [Header("Bet Chips")]
        public BetChipController_FC betChipsController;

        [Space]
        [Header("Timer Components")]
        [Range(0, 180)]
        public int gameTime;
        /// <summary>
        /// Stored from the init response; nothing else in this class reads it.
        /// </summary>
        public int totalGameTime;
        /// <summary>
        /// Denominator of the timer fill in UpdateTimer, so it must be non-zero for the fill to be
        /// a number between 0 and 1.
        /// </summary>
        public int gameTimeLimit;
        public string gameName;
        public string gameID;

        [Space]
        public Color normalTimeColor;
        public Color lastChanceTimeColor;
        public Color noBetTimeColor;

        [Space]
        public Text timerTxt;
        public Image timerBg;

        [Space]
        public Text inplayTxt;
        public Text winLabelTxt;
        public Text winTxt;
        public Text balanceTxt;
        public Text roomIDTxt;

        [Space]        
        [Header("StatusMsg")]
        public InstructionPanel_FC instructionPanel;

        [Space]
        public Sprite[] CardSuiteI;
        public string[] CardValueI = new string[] { "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" };

        [Space]
        public ScoreCard_FC scoreCard;

        [Space]
        public GameObject buttonBlocker;

        [Space]
        [Header("Info Components")]
        public Transform infoLayer;
        public Windialog_FC winDialog;
        public InfoPanel_FC infoPanel;
        /// <summary>
        /// Chips staked locally this round. Every bet method moves the same amount out of balance
        /// and into this value, and clears move it back.
        /// </summary>
        private int inPlay;
        /// <summary>
        /// Text inserted into the middle of round and game ids before they are displayed or stored
        /// in history.
        /// </summary>
        public string gameIDMark;

        [HideInInspector]
        public string nextSpin;
        [HideInInspector]
        public string nextSpinHis;
        [HideInInspector]
        public string ticketID;

        public bool bonusSpin;
        public int bonusValue;

        /// <summary>
        /// Breakdown of the winnings, kept by StartLuckyDraw until SHOWING_RESULT hands it to the
        /// win dialog.
        /// </summary>
        private GameUtil.TotalWinAmount winTotal;
        /// <summary>
        /// Keys are positions in the server's history list, starting at 0; the init response takes
        /// entry 0 as the wheel's resting position.
        /// </summary>
        private Dictionary<int, GameUtil.SpinHistory> spinHistoryDict = new Dictionary<int, GameUtil.SpinHistory>();
        internal float totalWinAmount;
        /// <summary>
        /// Seat name of the lucky result. SHOWING_RESULT looks up the bet button with this exact
        /// name under betBtnContainer.
        /// </summary>
        internal string winNumer;
        /// <summary>
        /// Per-seat caps chosen by the length of the seat name (1, 2 or 3 characters) in the
        /// random-bet and double checks. With the names built here, "00" to "09" are two
        /// characters, and "010" to "012", "110" and so on are three.
        /// </summary>
        private int singleBetLimit;
        private int doubleBetLimit;
        private int tripleBetLimit;
        public Text currentTime;
        public Text currentDate;
        public Text gameVersion;
        public Button[] randButton;
        /// <summary>
        /// Filled by InitSec1BetSlots with the same 52 names the seat buttons get, so random bets
        /// in section 1 draw from real buttons.
        /// </summary>
        public List<string> section1Slots = new List<string>();
        /// <summary>
        /// Seat name to total chips on that seat this round. SendAllBetRequest sends exactly this
        /// content, and Double, Repeat and the random bets rewrite it.
        /// </summary>
        public Dictionary<string, int> seatBetDict = new Dictionary<string, int>();
        /// <summary>
        /// Snapshot of the last sent or finished round's bets, replayed by the repeat button. It is
        /// replaced only when seatBetDict is non-empty, so an empty round keeps the older snapshot.
        /// </summary>
        public Dictionary<string, int> previousBetDict = new Dictionary<string, int>();
        /// <summary>
        /// UpdateDeleteResponse removes the entry whose ticketID matches a cancelled ticket.
        /// </summary>
        public LinkedList<GameUtil.MultiBet> multiBetHistory = new LinkedList<GameUtil.MultiBet>();
        /// <summary>
        /// Paired by index with randButton: the button at index i bets on this many distinct seats.
        /// randButton therefore needs no more than four entries.
        /// </summary>
        int[] randomBetValues = new int[] { 5, 10, 15, 20 };

        [Header("Printer Components")]
        public GameObject drawTimePanel;
        public Text drawTime;
        [Space]
        public Sprite rulesPage;
        public GameObject balanceAnim;
        /// <summary>
        /// Ticket ids printed in this order by PrintAllTickets after an all-claim history load.
        /// </summary>
        public List<int> allClaimTickets = new List<int>();

        /// <summary>
        /// Looks the component up on every access.
        /// </summary>
        internal AudioManager_FC audioManager { get { return GetComponent<AudioManager_FC>(); } }

        /// <summary>
        /// Pending WaitForGameOver coroutine; it is stopped before a new one replaces it, so only
        /// one round result waits at a time.
        /// </summary>
        private IEnumerator waitForGame;
        /// <summary>
        /// A reset that arrived during a spin, with hasData set, applied by WaitForGameOver once
        /// the spin has started.
        /// </summary>
        private GameUtil.ResetData resetData;
        /// <summary>
        /// firstGame is true from the init response until the first lucky response, and a reset
        /// response reopens betting only while it is true. betSaved records the last bet reply and
        /// picks the message shown at three seconds.
        /// </summary>
        private bool firstGame, betSaved;
        /// <summary>
        /// The running StartCountdown enumerator; it is stopped before another is created, so two
        /// loops don't both tick gameTime.
        /// </summary>
        private IEnumerator countdownTimerCo;

        [Space]
        private readonly object lock_ = new object();
        public int gameTimeR { get { return gameTime; } set { gameTime = value; } }
        public string gameNameR { get { return gameName; } }
        /// <summary>
        /// Forwards to GameController, so the balance changed here is the same value the rest of
        /// the program shows.
        /// </summary>
        public float balance
        {
            get { return GameController.Instance.playerBalance; }
            set { GameController.Instance.playerBalance = value; }
        }
        public bool playerBonus
        {
            get { return GameController.Instance.playerBonus; }
            set { GameController.Instance.playerBonus = value; }
        }

        /// <summary>
        /// Redraws the clock every frame in day-month-year order and 12-hour format with an AM/PM
        /// marker.
        /// </summary>
        void Update()
        {
            currentDate.text = DateTime.Now.ToString("dd-MM-yyyy");
            currentTime.text = DateTime.Now.ToString("hh:mm:ss tt");
        }

        /// <summary>
        /// Stores the new state first and then runs that state's entry work. SHOWING_RESULT calls
        /// this again with COUNTDOWN, so after a result the stored state is COUNTDOWN.
        /// </summary>
        void ChangeState(GameUtil.GameState gameS)
        {
            gameState = gameS;
            switch (gameS)
            {
                // Entered once per game load from InitGame. AddListener adds a listener on every
                // call, so entering this state again would make each click run its handler more
                // than once.
                case GameUtil.GameState.INITIATED:
                    gameSpinState = GameUtil.GameSpinState.SESSION;
                    gameVersion.text = "V " + Application.version.ToString();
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
                    audioManager.StopWheelSpin();
                    infoPanel.EnablePanel(false);
                    // betButtons is static, so it is emptied before this screen creates its own
                    // seat buttons.
                    betButtons.Clear();
                    // Each click runs the action first and then plays its sound; PlayMusic itself
                    // does nothing while the state is still INITIATED.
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

                    // All five action buttons start disabled. COUNTDOWN, EnableBettingState and
                    // the bet replies enable them again.
                    EnableGameButtons(GameUtil.ButtonType.INFO, false);
                    EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                    EnableGameButtons(GameUtil.ButtonType.REPEAT, false);
                    EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
                    EnableGameButtons(GameUtil.ButtonType.BET, false);
                    wheelController.Reset();

                    // The seat buttons are created before the blocker goes up, and the blocker
                    // keeps them untouchable until EnableBettingState lowers it.
                    InitButtonPanels();
                    EnableBlocker(true);
                    InitSec1BetSlots();
                    // Wires the random buttons for section 1, which is the only section
                    // GenRandomBet and ValidateRandBet know.
                    InitRandomBetButton(randButton, randomBetValues, 1);
                    scoreCard.Reset();
                    betChipsController.ResetChips();
                    betChipsController.SelectChip(0);
                    UpdateInPlayChips(0);
                    UpdateWinChips(0.0f);
                    EnableWinLabel(false);                    
                    winDialog.DisablePanel();
                    balanceAnim.SetActive(false);
                    // Shows the shared GameController balance as it stands; the init response
                    // refreshes it again later.
                    UpdateBalance(balance);
                    UpdateStatusMsg(string.Empty);
                    break;

                // Only closes the info panel and allows Info; opening the seats for betting is
                // done separately by EnableBettingState.
                case GameUtil.GameState.COUNTDOWN:
                    infoPanel.EnablePanel(false);
                    EnableGameButtons(GameUtil.ButtonType.INFO, true);
                    break;

                // Entered from the countdown at five seconds, or straight from the init response
                // when five seconds or fewer remain.
                case GameUtil.GameState.STOP_BETTING:                    
                    switch (deviceType)
                    {
                        // On NORMAL devices the stake still in play is returned to the shown
                        // balance and the local bets are dropped. Bets must already have been sent
                        // by SendAllBetRequest, which reads seatBetDict, before this runs.
                        case GameUtil.GameDeviceType.NORMAL:
                            balance += inPlay;
                            seatBetDict.Clear();
                            inPlay = 0;
                            UpdateInPlayChips(inPlay);
                            UpdateBalance(balance);
                            Clear();
                            break;
                    }

                    // Leaving the game is blocked from here until SHOWING_RESULT re-enables the
                    // close button.
                    UIManager.Instance.header.EnableCloseGameBtn(false);
                    wheelController.ResetWheelComponents();
                    PlayMusic(GameUtil.Music.NO_MORE_BET);                    
                    infoPanel.EnablePanel(false);
                    UIManager.Instance.EnablePanelContainer();                   
                    // The blocker, DisablePlay and DisableInputFields together stop all seat input
                    // until EnableBettingState.
                    EnableBlocker(true);
                    DisablePlay(true);
                    DisableInputFields();
                    SwitchSpritePlayWin(false);
                    EnableGameButtons(GameUtil.ButtonType.INFO, false);
                    EnableGameButtons(GameUtil.ButtonType.CLEAR, false); 
                    EnableGameButtons(GameUtil.ButtonType.REPEAT, false);                 
                    EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
                    break;

                // Clears the previous result's highlight before the new spin starts.
                case GameUtil.GameState.SPINNING:
                    wheelController.highlight.ResetResult();
                    break;

                // Needs winNumer to name a child of betBtnContainer. Transform.Find returns null
                // for an unknown name, and reading gameObject from it then throws.
                case GameUtil.GameState.SHOWING_RESULT:                
                    EnableWinLabel(true);
                    scoreCard.ShowSpinHistory(spinHistoryDict);
                    GameObject winBetObj = betBtnContainer.transform.Find(winNumer).gameObject;
                    winBetObj.GetComponent<Image>().sprite = betButtonBg;
                    if (totalWinAmount > 0)
                    {
                        wheelController.highlight.PlayHighlightAnim();
                        UpdateStatusMsg(Constants_FC.YOU_WIN);
                        SwitchSpritePlayWin(true);
                        PlayMusic(GameUtil.Music.WIN);
                        winBetObj.GetComponent<Image>().sprite = betButtonBg;                       
                        wheelController.highlight.HighLightBG.SetActive(true);                                             
                        winDialog.SetWinData(totalWinAmount, winTotal);
                        balanceAnim.SetActive(true);
                        // Totals of 900 or more also throw coins on the wheel; smaller wins get
                        // only the highlight, sound and dialog.
                        if (totalWinAmount >= 900)
                        {
                            wheelController.ThrowCoins();
                        }
                    }

                    // Reads the balance as it stands; this branch does not add totalWinAmount to
                    // it.
                    UpdateBalance(balance);
                    UIManager.Instance.header.EnableCloseGameBtn(true);
                    EnableGameButtons(GameUtil.ButtonType.INFO, true);
                    // The state is COUNTDOWN from here on, but the blocker from STOP_BETTING stays
                    // up, so seats can't be clicked until EnableBettingState runs.
                    ChangeState(GameUtil.GameState.COUNTDOWN);
                    // Invoke finds the method by its string name, so renaming EnableBettingState
                    // would silently stop betting from reopening.
                    Invoke("EnableBettingState", 3.0f);
                    break;
            }
        }

        /// <summary>
        /// Builds the names suit digit then value index, "0"+12 giving "012", in the same order as
        /// InitSingleButtons. It appends without clearing, so each call adds another 52 entries.
        /// </summary>
        private void InitSec1BetSlots()
        {
            for (int i = 0; i < 13; i++)
            {
                section1Slots.Add("0" + i);
            }
            for (int i = 0; i < 13; i++)
            {
                section1Slots.Add("1" + i);
            }
            for (int i = 0; i < 13; i++)
            {
                section1Slots.Add("2" + i);
            }
            for (int i = 0; i < 13; i++)
            {
                section1Slots.Add("3" + i);
            }
        }

        /// <summary>
        /// Runs on every seat button in the static list, including buttons created by any other
        /// instance.
        /// </summary>
        internal void DisableInputFields()
        {            
            foreach (Button_FC button in betButtons)
            {
                button.DisableInputField();
            }                 
        }

        private void EnableBlocker(bool v)
        {
            buttonBlocker.SetActive(v);            
        }

        /// <summary>
        /// Opens a betting round: it sets the status and music, offers Repeat when a snapshot
        /// exists, returns any stake, and lowers the blocker.
        /// </summary>
        private void EnableBettingState()
        {
            UpdateBalance(balance);
            UpdateStatusMsg(Constants_FC.PLACE_YOUR_CHIPS);
            audioManager.PlayMusic(GameUtil.Music.PLACE_BETS);            

            // Repeat is offered only when an earlier round left a snapshot in previousBetDict.
            if (previousBetDict.Count > 0)
            {
                EnableGameButtons(GameUtil.ButtonType.REPEAT, true);
            }

            // Returns inPlay to balance and clears the seats only when the state is COUNTDOWN.
            // Otherwise inPlay is zeroed on the next line with no refund.
            SendClearRequest(false);
            inPlay = 0;
            ResetBetButtons();
            seatBetDict.Clear();
            EnableBlocker(false);
            UpdateInPlayChips(inPlay);
            // Ends with the spin state back at SESSION, so reset responses from now on apply
            // immediately.
            wheelController.ShowBonusOnReset();
            gameSpinState = GameUtil.GameSpinState.SESSION;
        }

        /// <summary>
        /// The entry point for a game load; the device type must be set before INITIATED runs,
        /// because that state shows or hides the bet button by it.
        /// </summary>
        public void InitGame(string gID, GameUtil.GameDeviceType gt )
        {
            audioManager.Mute(UIManager.Instance.muteB);
            deviceType = gt;
            gameID = gID;
            ChangeState(GameUtil.GameState.INITIATED);
        }

        private void InitButtonPanels()
        {
            InitSingleButtons();
        }

        /// <summary>
        /// Creates thirteen buttons per suit, with CardSuiteI[0] to [3] as the suits, so CardSuiteI
        /// needs at least four sprites. The object name and seat are both suit digit plus value
        /// index, which is what GameObject.Find and section1Slots rely on.
        /// </summary>
        private void InitSingleButtons()
        {
            // For example, suit 1 and i = 9 gives name "19", showing "10" with the second suit
            // sprite.
            for (int i = 0; i < 13; i++)
            {
                string name = "0" + i;
                GameObject singleBet = Instantiate(buttonPrefab, betBtnContainer);
                singleBet.name = name;
                singleBet.GetComponent<Button_FC>().seat = name;
                singleBet.GetComponent<Button_FC>().DisableInputField();
                singleBet.GetComponent<Image>().sprite = normalButtonBg;
                singleBet.GetComponent<Button_FC>().suiteImg.sprite = CardSuiteI[0];
                singleBet.GetComponent<Button_FC>().valueTxt.text = cardName(i);
                singleBet.GetComponent<Button_FC>().valueChipG.SetActive(false);
                singleBet.GetComponent<Button_FC>().InitButton();
                
            }
            
            for (int i = 0; i < 13; i++)
            {
                string name = "1" + i;
                GameObject singleBet = Instantiate(buttonPrefab, betBtnContainer);
                singleBet.name = name;
                singleBet.GetComponent<Button_FC>().seat = name;
                singleBet.GetComponent<Button_FC>().DisableInputField();
                singleBet.GetComponent<Image>().sprite = normalButtonBg;
                singleBet.GetComponent<Button_FC>().suiteImg.sprite = CardSuiteI[1];
                singleBet.GetComponent<Button_FC>().valueTxt.text = cardName(i);
                singleBet.GetComponent<Button_FC>().valueChipG.SetActive(false);
                singleBet.GetComponent<Button_FC>().InitButton();
                
            }

            for (int i = 0; i < 13; i++)
            {
                string name = "2" + i;
                GameObject singleBet = Instantiate(buttonPrefab, betBtnContainer);
                singleBet.name = name;
                singleBet.GetComponent<Button_FC>().seat = name;
                singleBet.GetComponent<Button_FC>().DisableInputField();
                singleBet.GetComponent<Image>().sprite = normalButtonBg;
                singleBet.GetComponent<Button_FC>().suiteImg.sprite = CardSuiteI[2];
                singleBet.GetComponent<Button_FC>().valueTxt.text = cardName(i);
                singleBet.GetComponent<Button_FC>().valueChipG.SetActive(false);
                singleBet.GetComponent<Button_FC>().InitButton();
                
            }
            
            for (int i = 0; i < 13; i++)
            {
                string name = "3" + i;
                GameObject singleBet = Instantiate(buttonPrefab, betBtnContainer);
                singleBet.name = name;
                singleBet.GetComponent<Button_FC>().seat = name;
                singleBet.GetComponent<Button_FC>().DisableInputField();
                singleBet.GetComponent<Image>().sprite = normalButtonBg;
                singleBet.GetComponent<Button_FC>().suiteImg.sprite = CardSuiteI[3];
                singleBet.GetComponent<Button_FC>().valueTxt.text = cardName(i);
                singleBet.GetComponent<Button_FC>().valueChipG.SetActive(false);
                singleBet.GetComponent<Button_FC>().InitButton();                
            }
        }

        /// <summary>
        /// Adds one click listener per button. secRandBetChips must have at least as many entries
        /// as randButtons.
        /// </summary>
        private void InitRandomBetButton(Button[] randButtons, int[] secRandBetChips, int section)
        {
            for (int i = 0; i < randButtons.Length; i++)
            {
                // Copied into locals inside the loop so each lambda captures its own chip count
                // and button, not the shared loop variable.
                int randomChip = secRandBetChips[i];
                Button randButton = randButtons[i];
                randButtons[i].onClick.AddListener(() => RandBet(section, randomChip, randButton));
            }
        }

        /// <summary>
        /// Runs a random bet and turns the result into a message. Errors thrown inside GenRandomBet
        /// are already shown through OnError.
        /// </summary>
        public void RandBet(int section, int randomChip, Button button)
        {
            Debug.Log("section: " + section + ", chip: " + randomChip);
            PlayMusic(GameUtil.Music.BUTTON);
            GameUtil.RandomBet result = GenRandomBet(section, randomChip, OnError);
            bool v = false;
            bool partial = false;
            // FULL means every picked seat was affordable, PARTIAL that only some were, and NONE
            // that none were.
            switch (result)
            {
                case GameUtil.RandomBet.FULL:
                    v = true;
                    break;
                case GameUtil.RandomBet.PARTIAL:
                    v = true;
                    partial = true;
                    break;
                case GameUtil.RandomBet.NONE:
                    v = false;
                    break;
            }

            // Both the none and the partial outcomes tell the player there were not enough points.
            if (!v || partial)
            {
                UpdateStatusMsg(Constants_FC.NOT_ENOUGH_POINTS);
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, "NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT OR CONTACT ADMINISTATOR");
            }
        }

        /// <summary>
        /// Spreads the selected chip over `chip` distinct random seats of a section, replacing what
        /// the player already had there. For example, with balance 30, selected chip 10, five seats
        /// and no earlier stakes, the running totals 10, 20 and 30 fit and 40 and 50 don't, so
        /// three seats are bet, chipsRequired ends at 50 and the result is PARTIAL.
        /// </summary>
        public GameUtil.RandomBet GenRandomBet(int section, int chip, Action<Exception> onError)
        {
            int chipsRequired = 0;
            ISFSArray betArray = new SFSArray();
            int prevRandBetChips = 0;
            // Taken before the request, because SendRandomBetRequest moves chips between balance
            // and inPlay and the result has to be judged against the balance the player started
            // with.
            float balanceBefore = balance;

            try
            {
                ValidateRandBet(section, chip);
                List<string> seatList = null;
                List<string> randBetList = new List<string>();
                int totalSlotCount = 0;

                // Only section 1 gives a seat list. For any other section seatList stays null, and
                // the loop below throws into the catch, which hands the exception to onError.
                if (section == 1)
                {
                    totalSlotCount = section1Slots.Count;
                    seatList = new List<string>(section1Slots);
                }

                List<string> prevBetSeatList = new List<string>();

                // Stakes already on this section count as available, since the request removes and
                // refunds them before placing the new bets.
                foreach (string seat in seatList)
                {
                    if (seatBetDict.ContainsKey(seat))
                    {
                        prevRandBetChips += seatBetDict[seat];
                        prevBetSeatList.Add(seat);
                    }
                }

                // Draws without replacement, so the seats are distinct. The count must not exceed
                // the list size, because Random.Range(0, 0) returns 0 and indexing an empty list
                // throws.
                for (int i = 0; i < chip; i++)
                {
                    int index = UnityEngine.Random.Range(0, seatList.Count);
                    string seatName = seatList[index];
                    randBetList.Add(seatName);
                    seatList.Remove(seatName);
                }

                // chipsRequired grows for every picked seat, but only seats whose running total
                // still fits are added to the request.
                foreach (string seatName in randBetList)
                {
                    chipsRequired += betChipsController.curSelectedChip;
                    if (chipsRequired <= balance + prevRandBetChips)
                    {
                        ISFSObject seat = new SFSObject();
                        seat.PutText("seat", seatName);
                        seat.PutInt("bet", betChipsController.curSelectedChip);
                        betArray.AddSFSObject(seat);
                    }
                }
                // Calls the seven-argument overload. It does nothing unless the state is
                // COUNTDOWN.
                SendRandomBetRequest(section, betArray, 1, prevRandBetChips, prevBetSeatList, chipsRequired, prevRandBetChips);
            }
            catch (Exception e)
            {
                onError(e);
            }

            if (chipsRequired <= balanceBefore + prevRandBetChips)
            {
                return GameUtil.RandomBet.FULL;
            }
            else
            {
                return betArray.Count <= 0 ? GameUtil.RandomBet.NONE : GameUtil.RandomBet.PARTIAL;
            }
        }

        /// <summary>
        /// Maps a value index to its card label: 0 is "A", 1 to 9 become "2" to "10" through i + 1,
        /// and 10, 11 and 12 become "J", "Q" and "K".
        /// </summary>
        string cardName(int i)
        {
            string cardName = string.Empty;

            switch (i)
            {
                case 0:
                    cardName = "A";
                    break;
                case 10:
                    cardName = "J";
                    break;
                case 11:
                    cardName = "Q";
                    break;
                case 12:
                    cardName = "K";
                    break;
                default:
                    cardName = (i + 1).ToString();
                    break;
            }

            return cardName;
        }

        /// <summary>
        /// Searches the whole scene by object name and returns null when nothing matches; seat
        /// buttons carry their seat name as object name.
        /// </summary>
        public GameObject GetSeatBySeatNo(string seatNo)
        {
            return GameObject.Find(seatNo);
        }

        /// <summary>
        /// Only MaxLimitReachedException gets the max-limit message; any other exception, including
        /// ones that have nothing to do with coins, is shown as not enough points.
        /// </summary>
        public void OnError(Exception e)
        {
            if (e is GameUtil.MaxLimitReachedException)
            {
                UpdateStatusMsg(Constants_FC.MAX_LIMIT_REACHED);
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants_FC.MAX_LIMIT_REACHED);
            }
            else
            {
                UpdateStatusMsg(Constants_FC.NOT_ENOUGH_POINTS);
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants_FC.NOT_ENOUGH_POINTS);
            }
        }

        /// <summary>
        /// Changes only whether the button can be clicked; it stays visible either way.
        /// </summary>
        public void EnableGameButtons(GameUtil.ButtonType buttonType, bool enable)
        {
            switch (buttonType)
            {
                case GameUtil.ButtonType.CLEAR:
                    clearBtn.interactable = enable;
                    break;
                case GameUtil.ButtonType.REPEAT:
                    repeatBtn.interactable = enable;
                    break;
                case GameUtil.ButtonType.DOUBLE:
                    doubleBtn.interactable = enable;
                    break;
                case GameUtil.ButtonType.INFO:infoBtn.interactable = enable;
                    break;
                case GameUtil.ButtonType.BET:
                    betBtn.interactable = enable;
                    break;
            }
        }

        /// <summary>
        /// Sends first and clears second, because SendAllBetRequest reads seatBetDict and the clear
        /// empties it. With betClr true a PRINT device zeroes inPlay without refunding it, because
        /// the stake now belongs to the ticket.
        /// </summary>
        public void OnBetBtnClick()
        {
            SendAllBetRequest();  
            SendClearRequest(true);
        }

        private void OnClearBtnClick()
        {
            SendClearRequest(false);
        }

        private void OnDoubleBtnClick()
        {
            SendDoubleRequest(OnError);
        }

        private void OnRepeatBtnClick()
        {
            SendRebetRequest(OnError);
        }

        /// <summary>
        /// Info opens either this screen's own panel or the shared one, by infoPanelType.
        /// </summary>
        private void OnInfoBtnClick()
        {            
            switch (infoPanelType)
            {
                case GameUtil.InfoPanelType.UNIQUE:
                    infoPanel.EnablePanel(true);
                    break;
                default:
                    UIManager.Instance.EnableInfoPanel(gameID, rulesPage);
                    break;
            }
        }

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

        public void SwitchSpritePlayWin(bool b)
        {
            if (b)
            {
                winTxt.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// The local balance label is optional; the UI manager's balance display is updated in both
        /// cases.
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
        /// Splits the id at the middle and inserts gameIDMark. For example, with a mark of "#",
        /// "123456" becomes "123#456", and the odd-length "12345" becomes "12#345" because half
        /// rounds down.
        /// </summary>
        public void UpdateRoomID(string roomid)
        {
            // Ids shorter than two characters, an empty one included, get the mark appended at the
            // end.
            if (roomid.Length >= 2)
            {
                int half = roomid.Length / 2;
                string firstHalf = roomid.Substring(0, half);
                string secondHalf = roomid.Substring(half, roomid.Length - half);
                roomid = firstHalf + gameIDMark + secondHalf;
            }
            else
            {
                roomid = roomid + gameIDMark;
            }

            if (roomIDTxt)
            {
                roomIDTxt.text = roomid;
            }
        }

        private void UpdateNextSpinTxt(string data)
        {
            drawTime.text = data;
        }

        public void UpdateStatusMsg(string msg)
        {
            instructionPanel.msgTxt.text = msg;
        }

        /// <summary>
        /// Polls once per frame until the countdown reaches zero, so the result never shows before
        /// the betting clock has run out.
        /// </summary>
        IEnumerator WaitForGameOver(string lucky, float winAmount, GameUtil.TotalWinAmount totalWin, bool hasWin, float balance)
        {
            while (gameTime > 0)
            {
                yield return null;
            }
                           
            if (hasWin)
            {
                UpdateWinChips(winAmount);
            }
            else
            {
                winTxt.text = string.Empty;
            }
            // Stored before the spin starts, because SHOWING_RESULT uses it to find the winning
            // seat button.
            winNumer = lucky;
            StartLuckyDraw(lucky, winAmount, totalWin);


            // A reset that came in during this wait is applied right after the spin starts, so the
            // next round's clock begins while the wheel turns.
            if (resetData != null && resetData.hasData)
            {
                PopulateResetData();
            }
        }

        /// <summary>
        /// Stores the winnings before changing state, because SHOWING_RESULT reads them when the
        /// spin completes.
        /// </summary>
        private void StartLuckyDraw(string winNum, float winAmount, GameUtil.TotalWinAmount totalW)
        {
            winTotal = totalW;
            totalWinAmount = winAmount;
            ChangeState(GameUtil.GameState.SPINNING);
            wheelController.StartSpin(winNum, bonusSpin, bonusValue);
        }

        /// <summary>
        /// Moves to the result state; that state then sets COUNTDOWN and schedules betting to
        /// reopen after three seconds.
        /// </summary>
        internal void SpinComplete()
        {
            ChangeState(GameUtil.GameState.SHOWING_RESULT);
        }

        /// <summary>
        /// Silent during INITIATED, so setting up the screen makes no sound.
        /// </summary>
        public void PlayMusic(GameUtil.Music music)
        {
            if (gameState != GameUtil.GameState.INITIATED)
            {
                audioManager.PlayMusic(music);
            }
        }

        /// <summary>
        /// Applies a stored reset the same way the immediate branch of UpdateResetResponse does:
        /// next draw time, bet snapshot, room id, timer, a fresh countdown and a time request.
        /// </summary>
        public void PopulateResetData()
        {
            UpdateNextSpinTxt(resetData.nextSpin);
            if (countdownTimerCo != null)
            {
                StopCoroutine(countdownTimerCo);
            }
            countdownTimerCo = StartCountdown();

            // The stakes are copied for Repeat only when there are any, so an empty round keeps
            // the older snapshot.
            if (seatBetDict.Count > 0)
            {
                previousBetDict.Clear();
                foreach (KeyValuePair<string, int> bet in seatBetDict)
                {
                    previousBetDict.Add(bet.Key, bet.Value);
                }
            }

            UpdateRoomID(resetData.gameID);
            gameTime = resetData.gameTime;
            UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);
            GameController.Instance.lagProcessed = false;
            // Set directly, without ChangeState, so no COUNTDOWN entry work runs; it has to be set
            // before the coroutine starts, because the loop checks it.
            gameState = GameUtil.GameState.COUNTDOWN;
            // Stopping the fresh enumerator before starting it has no effect, since it has not run
            // yet.
            StopCoroutine(countdownTimerCo);
            StartCoroutine(countdownTimerCo);
            SendCurrentTimeRequest();
            if (resetData != null)
            {
                resetData.hasData = false;
            }
        }

        public void UpdateAdjustPointResponse(float data)
        {
            // Deducts straight from balance when it is enough. When only balance plus inPlay
            // covers the amount, the bets are cleared first to refund them (in COUNTDOWN), and
            // then the amount is taken. For example, balance 50, inPlay 30 and 70 to take leaves
            // 10. When even the sum is short, balance is unchanged.
            if (balance >= data)
            {
                balance -= data;
            }
            else if (balance < data && (balance + inPlay) >= data)
            {
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, "Insufficient Balance..\nContact admin.");
                SendClearRequest(false);
                balance -= data;
            }
            UpdateBalance(balance);
            Debug.Log(data);
            UpdateStatusMsg("Rs." + data + " has been deducted from your balance.");
        }

        /// <summary>
        /// Adds the transferred amount to the shared balance with no checks.
        /// </summary>
        public void UpdateTransferPointResponse(float data)
        {
            balance += data;
            UpdateBalance(balance);
            Debug.Log(data);
            UpdateStatusMsg("Rs." + data + " has been added to your balance.");
        }

        /// <summary>
        /// Prepares the screen from the server's init data: limits, history, timer, bonus mode and
        /// the countdown. Only gameTime decides the state: five seconds or fewer goes straight to
        /// STOP_BETTING, and anything more opens betting.
        /// </summary>
        public void UpdateInitResponse(float bal, int inplay, string roomID, int gTime, string rules, int singleBetL, int doubleBetL, int tripleBetL, bool powerSpinM, int powerSpinV, List<GameUtil.SpinHistory> spinHistory, bool gameStarted, GameUtil.PreviousSpinDetails psd, string spinID, string nextSpin, int totalGameT, string cardData, int roundData)
        {
            firstGame = true;
            totalGameTime = totalGameT;
            UpdateNextSpinTxt(nextSpin);
            singleBetLimit = singleBetL;
            doubleBetLimit = doubleBetL;
            tripleBetLimit = tripleBetL;
            gameTime = gTime;
            // index follows the server list order, so entry 0 is the first element of spinHistory.
            int index = 0;
            spinHistoryDict.Clear();

            foreach (GameUtil.SpinHistory spin in spinHistory)
            {
                string luckyNo = spin.luckyNo;
                spinHistoryDict.Add(index, spin);
                // The first history entry sets where the wheel rests before any spin of this
                // session.
                if (index == 0)
                {
                    wheelController.SetWinPos(luckyNo);
                }
                index++;
            }
            scoreCard.ShowSpinHistory(spinHistoryDict);
            if (gameTime <= 5)
            {
                ChangeState(GameUtil.GameState.STOP_BETTING);
            }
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
            // With no bonus the multiplier is forced to 1, whatever powerSpinV holds.
            bonusValue = bonusSpin ? powerSpinV : 1;
            UpdateBalance(balance);
            // Started last, after the state change, because the loop runs only in COUNTDOWN or
            // STOP_BETTING.
            countdownTimerCo = StartCountdown();
            StartCoroutine(countdownTimerCo);
            gameSpinState = GameUtil.GameSpinState.SESSION;
        }

        /// <summary>
        /// Replaces the local clock with the server's count. The countdown keeps ticking from the
        /// new value, and if it jumps past 15 or 5 those exact-second events don't fire.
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
        /// Marks the spin state SPINNING so resets arriving now are stored until WaitForGameOver
        /// applies them.
        /// </summary>
        public void UpdateLuckyResponse(string luckyNumber, bool hasWin, float betAmount, float winAmount, GameUtil.TotalWinAmount totalWinValue, List<GameUtil.SpinHistory> spinHistory, float bal, string gID, bool powerSpinM, int powerSpinV)
        {            
            firstGame = false;
            bonusSpin = powerSpinM;
            bonusValue = powerSpinV;
            UpdateSpinHistory(spinHistory);           
            // Any earlier wait is stopped so only the newest result gets shown.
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
        /// Takes balance and inPlay from the server and empties the local seats.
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

        /// <summary>
        /// Only stored; the values take effect when StartLuckyDraw passes them to the wheel.
        /// </summary>
        public void UpdateBonusResponse(bool powerMode, int powerValue)
        {
            bonusSpin = powerMode;
            bonusValue = powerValue;
        }

        /// <summary>
        /// Applies a round reset now, or keeps it for WaitForGameOver.
        /// </summary>
        public void UpdateResetResponse(GameUtil.ResetData rData)
        {            
            // Applied now when the clock is at zero or no spin is pending. For example, a reset
            // during a spin with time left is stored, and WaitForGameOver applies it right after
            // the wheel starts.
            if (gameTimeR == 0 || gameSpinState == GameUtil.GameSpinState.SESSION)
            {
                // Before the first result, nothing else reopens betting, so the reset does it.
                if (firstGame)
                {
                    EnableBettingState();
                }

                UpdateNextSpinTxt(rData.nextSpin);
                if (countdownTimerCo != null)
                {
                    StopCoroutine(countdownTimerCo);
                }

                countdownTimerCo = StartCountdown();

                // Snapshot for Repeat, taken only when the round had stakes.
                if (seatBetDict.Count > 0)
                {
                    previousBetDict.Clear();
                    foreach (KeyValuePair<string, int> bet in seatBetDict)
                    {
                        previousBetDict.Add(bet.Key, bet.Value );
                    }
                }

                UpdateRoomID(rData.gameID);
                gameTime = rData.gameTime;
                UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);
                GameController.Instance.lagProcessed = false;
                // Set without ChangeState so the coroutine's loop condition holds when it starts.
                gameState = GameUtil.GameState.COUNTDOWN;
                StopCoroutine(countdownTimerCo);
                StartCoroutine(countdownTimerCo);
                SendCurrentTimeRequest();
                if (resetData != null)
                {
                    resetData.hasData = false;
                }
            }
            else
            {
                // The reset object itself is kept and marked; WaitForGameOver clears the mark
                // after applying it.
                resetData = rData;
                resetData.hasData = true;
            }
        }

        public void UpdateHistoryResponse(string cmd, SFSObject obj)
        {
            
        }

        /// <summary>
        /// A ticket id of "0" marks a save that failed; any other value is shown in the status text
        /// and printed when printing is on.
        /// </summary>
        public void UpdateBetSavedResponse(GameUtil.GameHistory ticketData, float balance, string ticketID, string nextSpinHis)
        {
            if (ticketID == "0")
            {
                UpdateStatusMsg(Constants_FC.TICKET_SAVED_FAILED);
            }
            else
            {
                UpdateStatusMsg(Constants_FC.TICKET_SAVED + ticketID);

                if (UIManager.Instance.printTicket)
                {
                    UIManager.Instance.printJob.CreateData(ticketData, PrinterComponents.PrintType.BETSAVED);
                }
            }

            // The parameter named balance hides the property, so this updates only the display and
            // not GameController's balance.
            UpdateBalance(balance);
        }

        public void UpdateClaimTicketResponse(string ticketID, float bal)
        {            
            // "0" means the claim was refused; on success the server balance replaces the local
            // one.
            if (ticketID == "0")
            {
                UpdateStatusMsg(Constants_FC.INVALID_CLAIM);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_FC.INVALID_CLAIM);
            }
            else
            {
                balance = bal;
                UpdateBalance(bal);
                UpdateStatusMsg(Constants_FC.TICKET_CLAIMED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_FC.TICKET_CLAIMED);
                if (UIManager.Instance.printTicket && UIManager.Instance.claimPrint)
                {
                    // Prints every history record whose ticket id, as text, equals the claimed id.
                    foreach (GameUtil.GameHistory history in GameController.Instance.gameHistory)
                    {
                        if (history.ticketId.ToString() == ticketID)
                        {
                            UIManager.Instance.printJob.CreateData(history, PrinterComponents.PrintType.CLAIM);
                        }
                    }
                }
            }

            // Refreshes whichever history view is open so the claimed ticket shows its new state.
            switch (infoPanelType)
            {
                case GameUtil.InfoPanelType.UNIQUE:
                    if (infoPanel.gameHistoryCont.activeSelf)
                    {
                        infoPanel.OnHistoryClicked(true);
                    }
                    break;

                case GameUtil.InfoPanelType.COMMON:
                    if (deviceType == GameUtil.GameDeviceType.NORMAL && UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
                    {
                        UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel(true);
                    }
                    break;
            }
        }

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
        /// With ticket and claim printing on, the history is reloaded first, and the tickets listed
        /// in allClaimTickets are printed once it arrives.
        /// </summary>
        public void UpdateClaimTodayTicketResponse(float bal)
        {
            UpdateBalance(bal);

            if (UIManager.Instance.printTicket && UIManager.Instance.claimPrint)
            {
                LoadHistory(PrinterComponents.PrintType.ALL_CLAIM);
            }
            UpdateStatusMsg(Constants_FC.ALL_TICKETS_CLAIMED);
            UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_FC.ALL_TICKETS_CLAIMED);

            switch (infoPanelType)
            {
                case GameUtil.InfoPanelType.UNIQUE:
                    if (infoPanel.gameHistoryCont.activeSelf)
                    {
                        infoPanel.OnHistoryClicked(true);
                    }
                    break;

                case GameUtil.InfoPanelType.COMMON:
                    if (deviceType == GameUtil.GameDeviceType.NORMAL && UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
                    {                        
                        UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel(true);
                    }
                    break;
            }
        }

        public void UpdateNotClaimedResponse(string cmd, SFSObject obj)
        {
            
        }

        /// <summary>
        /// "0" marks a failed cancel. On success the server balance is stored, history views
        /// refresh and the ticket may print.
        /// </summary>
        public void UpdateDeleteResponse(string tid, float balance)
        {
            if (tid == "0")
            {
                UpdateStatusMsg(Constants_FC.TICKET_CANCEL_FAILED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_FC.TICKET_CANCEL_FAILED);
            }
            else
            {
                // this.balance is the shared property; the bare name balance in this method is the
                // parameter.
                this.balance = balance;
                UpdateBalance(balance);
                UpdateStatusMsg(Constants_FC.TICKET_CANCELED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_FC.TICKET_CANCELED);
                switch (infoPanelType)
                {
                    case GameUtil.InfoPanelType.UNIQUE:
                        if (infoPanel.gameHistoryCont.activeSelf)
                        {
                            infoPanel.OnHistoryClicked(true);
                        }
                        break;

                    case GameUtil.InfoPanelType.COMMON:
                        if (deviceType == GameUtil.GameDeviceType.NORMAL && UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
                        {
                            UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel(true);
                        }
                        break;
                }

                if (UIManager.Instance.printTicket && UIManager.Instance.cancelPrint)
                {
                    foreach (GameUtil.GameHistory history in GameController.Instance.gameHistory)
                    {
                        if (history.ticketId.ToString() == tid)
                        {
                            UIManager.Instance.printJob.CreateData(history, PrinterComponents.PrintType.CANCEL);
                        }
                    }
                }
            }

            Debug.Log(balance);
            Debug.Log(tid + " delete ticket");
            // Runs on success and on failure alike. When several entries share the ticket id, the
            // last one found is removed.
            GameUtil.MultiBet mbToDelete = null;

            foreach (GameUtil.MultiBet mb in multiBetHistory)
            {                
                if (mb.ticketID == tid)
                {
                    mbToDelete = mb;
                }
            }

            // When nothing matched, mbToDelete is null and LinkedList.Remove finds no null entry
            // to remove.
            multiBetHistory.Remove(mbToDelete);
        }

        /// <summary>
        /// The seats the server confirms overwrite the local stakes; balance and inPlay come from
        /// the server.
        /// </summary>
        public void UpdateRebetResponse(ISFSArray seatsChipsArr, float bal, int betInplay)
        {
            if (seatsChipsArr != null && seatsChipsArr.Count > 0)
            {
                foreach (SFSObject dtSeat in seatsChipsArr)
                {
                    string seatNo = dtSeat.GetText("seat");
                    int chip = dtSeat.GetInt("bet");
                    UpdateChipsOnSeat(seatNo, chip);
                    // Remove then Add has the same effect as assigning the key, whether or not it
                    // existed.
                    seatBetDict.Remove(seatNo);
                    seatBetDict.Add(seatNo, chip);
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        public void UpdateClrSbResponse(float bal, string seatNo, int lastBet, int betInplay)
        {
            
        }

        /// <summary>
        /// Same handling as the rebet reply: the listed seats are overwritten with the server's
        /// chips.
        /// </summary>
        public void UpdateBetArrResponse(ISFSArray bets, int betInplay, float bal)
        {
            if (bets != null && bets.Count > 0)
            {
                foreach (SFSObject sfsObject in bets)
                {
                    int chip = sfsObject.GetInt("bet");
                    string seatNo = sfsObject.GetText("seat");                 
                    UpdateChipsOnSeat(seatNo, chip);
                    seatBetDict.Remove(seatNo);
                    seatBetDict.Add(seatNo, chip);
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        /// <summary>
        /// Undo reply: each listed seat is redrawn with its remaining chips, and a seat left at
        /// zero is removed from seatBetDict.
        /// </summary>
        public void UpdateClrMbResponse(ISFSArray undobets, float bal, int betInplay)
        {
            if (undobets != null && undobets.Count > 0)
            {
                foreach (SFSObject dtSeat in undobets)
                {
                    int chip = dtSeat.GetInt("bet");
                    string seatNo = dtSeat.GetText("seat");
                    UpdateChipsOnSeat(seatNo, chip);
                    // Removing zero-chip seats keeps Count equal to the number of staked seats,
                    // which the check below depends on.
                    seatBetDict.Remove(seatNo);
                    if (chip > 0)
                    {
                        seatBetDict.Add(seatNo, chip);
                    }
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
            // Clear and Double are disabled once no seat holds chips.
            if (seatBetDict.Count <= 0)
            {
                EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        /// <summary>
        /// Same overwrite pattern for seats placed by a random bet.
        /// </summary>
        public void UpdateRandomBetResponse(ISFSArray randomBets, float bal, int betInplay)
        {
            if (randomBets != null && randomBets.Count > 0)
            {
                foreach (SFSObject dtSeat in randomBets)
                {
                    int chip = dtSeat.GetInt("bet");
                    string seatNo = dtSeat.GetText("seat");
                    UpdateChipsOnSeat(seatNo, chip);
                    seatBetDict.Remove(seatNo);
                    seatBetDict.Add(seatNo, chip);
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        public void UpdatePaySlipResponse(string cmd, SFSObject obj)
        {
            
        }

        /// <summary>
        /// A positive in-play amount means the server holds the stake; otherwise the local bets are
        /// returned and cleared. The flag sets the message at three seconds.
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
            UpdateStatusMsg(Constants_FC.BET_NOT_ACCEPTED);
        }

        /// <summary>
        /// The server refused the bet, so the local stake is returned and the server's balance is
        /// shown.
        /// </summary>
        public void UpdateBetNotSavedResponse(float bal)
        {
            UpdateStatusMsg(Constants_FC.BET_NOT_ACCEPTED);
            SendClearRequest(false);
            UpdateBalance(bal);
        }

        /// <summary>
        /// The server's stop signal. The blocker goes up at once, and NORMAL devices send their
        /// bets here.
        /// </summary>
        public void UpdateStopBettingResponse()
        {
            EnableBlocker(true);
            switch(deviceType)
            {
                case GameUtil.GameDeviceType.NORMAL:
                    SendAllBetRequest();
                    // The chips are sent, so the local close at five seconds gives none of them back.
                    inPlay = 0;
                    break;
            }
        }
                
        /// <summary>
        /// Ticks once per second until the clock reaches zero or the state leaves COUNTDOWN and
        /// STOP_BETTING. For example, 16 to 15 plays the final-chance cue, 6 to 5 stops betting, at
        /// 3 a NORMAL device reports whether the bet was accepted, and at 0 the state change ends
        /// the loop.
        /// </summary>
        public IEnumerator StartCountdown()
        {
            // The test runs before each wait, so a state change elsewhere ends the loop after at
            // most one more tick.
            while (gameTime > 0 && (gameState == GameUtil.GameState.COUNTDOWN || gameState == GameUtil.GameState.STOP_BETTING))
            {
                // The wait comes before the decrement, so the first second is shown in full before
                // the display changes.
                yield return new WaitForSeconds(1.0f);
                UpdateGameTimer(1, false);

                if (gameTime <= 15)
                {
                    // The checks test equality, so they fire only when the count lands exactly on
                    // that second; a server time that skips it skips the event.
                    if (gameTime == 15)
                    {                        
                        PlayMusic(GameUtil.Music.FINAL_CHANCE);
                        UpdateStatusMsg(Constants_FC.LAST_CHANCE);
                    }
                }

                if(gameTime <= 5)
                {                    
                    // At exactly five seconds the state machine enters STOP_BETTING, which on
                    // NORMAL devices returns any remaining inPlay and clears the seats.
                    if (gameTime == 5)
                    {
                        UpdateStatusMsg(Constants_FC.NO_MORE_PLAY);
                        ChangeState(GameUtil.GameState.STOP_BETTING);
                    }
                }

                // Only NORMAL devices report here, from betSaved as set by the last bet reply.
                if (gameTime == 3)
                {
                    switch (deviceType)
                    {
                        case GameUtil.GameDeviceType.NORMAL:
                            if (betSaved)
                            {
                                UpdateStatusMsg(Constants_FC.BET_ACCEPTED);
                            }
                            else
                            {
                                UpdateStatusMsg(Constants_FC.BET_NOT_ACCEPTED);
                            }
                            break;
                    }
                }                

                // STOP_COUNTDOWN has no entry work in ChangeState; it only makes the loop
                // condition false.
                if (gameTime <= 0)
                {                    
                    ChangeState(GameUtil.GameState.STOP_COUNTDOWN);
                }
            }
        }

        /// <summary>
        /// Subtracts from the clock and clamps at zero, so later reads never see a negative time;
        /// hide skips the redraw.
        /// </summary>
        public void UpdateGameTimer(int seconds, bool hide)
        {
            lock (lock_)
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
        /// Draws the clock text, picks its colour by range and sets the fill of the timer
        /// background.
        /// </summary>
        private void UpdateTimer(float secs, GameUtil.TimeFormat timeFormat)
        {
           
            switch (timeFormat)
            {
                // For example, 125 seconds gives min 2 and sec 5, shown as "02:05"; SEC format
                // shows only a two-digit second count.
                case GameUtil.TimeFormat.MIN_SEC:
                    float min = Mathf.Floor(secs / 60);
                    float sec = secs - (min * 60);
                    timerTxt.text = min.ToString("00") + ":" + sec.ToString("00");
                    break;

                case GameUtil.TimeFormat.SEC:
                    timerTxt.text = secs.ToString("00");
                    break;
            }

            // Above 15 seconds uses the normal colour, 6 to 15 the last-chance colour and 5 or
            // fewer the no-bet colour.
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

            // The fill grows as time runs out: with gameTimeLimit 60 and 45 seconds left it is
            // 0.25.
            timerBg.fillAmount = 1 - (secs / gameTimeLimit);
        }

        /// <summary>
        /// Asks the server for the remaining seconds; UpdateCurrentTimeResponse applies the answer.
        /// </summary>
        public void SendCurrentTimeRequest()
        {
            SFSObject dataSend = new SFSObject();
            dataSend.PutUtfString("cmd", "current_time");
            SFSConnect.Instance.SendExtensionRequest("current_time", dataSend);
        }

        /// <summary>
        /// Sends the whole of seatBetDict as one request, even when it is empty, to "bet" on NORMAL
        /// devices and "PRINTER_BET" on PRINT devices.
        /// </summary>
        public void SendAllBetRequest()
        {
            ISFSArray chipsTypesArray = new SFSArray();
            // Each seat becomes its own group object with group id FC_GRP1, a seats array holding
            // just that seat, and the seat's total bet.
            foreach (KeyValuePair<string, int> seatVal in seatBetDict)
            {
                ISFSObject singleSeatObject = new SFSObject();
                ISFSObject prizeGroup = new SFSObject();
                ISFSArray seats = new SFSArray();
                prizeGroup.PutText("group_id", "FC_GRP1");
                singleSeatObject.PutText("seat", seatVal.Key);
                seats.AddSFSObject(singleSeatObject);
                prizeGroup.PutSFSArray("seats", seats);
                prizeGroup.PutInt("bet", seatVal.Value);
                chipsTypesArray.AddSFSObject(prizeGroup);
            }

            SFSObject dataSend = new SFSObject();
            dataSend.PutSFSArray("bets", chipsTypesArray);
            dataSend.PutUtfString("cmd", "bet");
            // long.Parse throws if GameController's spinID isn't a whole number, and then nothing
            // is sent.
            dataSend.PutLong("game_id", long.Parse((GameController.Instance.spinID)));

            switch (deviceType)
            {
                case GameUtil.GameDeviceType.NORMAL:
                case GameUtil.GameDeviceType.PRINT:
                    // Repeat is armed as soon as the bets are sent (a ticket placed, or the
                    // server's stop on a NORMAL device), since the bet is final at that point.
                    if (seatBetDict.Count > 0)
                    {
                        EnableGameButtons(GameUtil.ButtonType.REPEAT, true);
                        previousBetDict.Clear();
                        foreach (KeyValuePair<string, int> bet in seatBetDict)
                        {
                            previousBetDict.Add(bet.Key, bet.Value);
                        }
                    }
                    SFSConnect.Instance.SendExtensionRequest(deviceType == GameUtil.GameDeviceType.NORMAL ? "bet" : "PRINTER_BET", dataSend);
                    break;
            }
        }

        /// <summary>
        /// Redraws a seat's chip amount and hides the win display, since a new bet replaces the
        /// last result.
        /// </summary>
        private void UpdateChipsOnSeat(string seatNo, int chip)
        {
            EnableWinLabel(false);
            SwitchSpritePlayWin(false);
            // GameObject.Find returns null when no object has this name, and calling GetComponent
            // on that null throws.
            if (GameObject.Find(seatNo).GetComponent<Button_FC>())
            {
                Button_FC button_FC = GameObject.Find(seatNo).GetComponent<Button_FC>();                
                button_FC.ValueUpdates(chip, false);
            }
            
        }

        /// <summary>
        /// Adds the selected chip to a seat; works only in COUNTDOWN. For example, a seat holding
        /// 20 with a selected chip of 10 ends at 30, with balance down 10 and inPlay up 10.
        /// </summary>
        public void SendBetRequest(string seat, Action<Exception> onError)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
                    int chip = betChipsController.curSelectedChip;
                    // Validation comes before any change, so a refused bet leaves balance, inPlay
                    // and the seat as they were.
                    ValidateSingleBet(chip, seat);
                    inPlay += chip;
                    balance -= chip;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                    int existingTotal = 0;

                    if (seatBetDict.ContainsKey(seat))
                    {
                        existingTotal = seatBetDict[seat];
                    }

                    existingTotal += chip;
                    // The dictionary keeps the seat's running total, not the individual chips
                    // placed.
                    seatBetDict[seat] = existingTotal;
                    UpdateChipsOnSeat(seat, existingTotal);                
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    onError(e);
                }
            }
        }

        /// <summary>
        /// Sets a seat to an absolute amount instead of adding to it. For example, from 20 to 50:
        /// the 30 difference is validated, the old 20 goes back to balance, and 50 is taken again.
        /// </summary>
        public void SendBetRequest(string seat, int currentBet, Action<Exception> onError)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
                    // Only the difference must fit the balance; ValidateSingleBet adds the
                    // existing stake back, so the cap applies to the new total.
                    ValidateSingleBet(currentBet - (seatBetDict.ContainsKey(seat) ? seatBetDict[seat] : 0), seat);
                    if (seatBetDict.ContainsKey(seat))
                    {
                        inPlay -= seatBetDict[seat];
                        balance += seatBetDict[seat];
                    }
                    inPlay += currentBet;
                    balance -= currentBet;                    
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                    // A currentBet of 0 leaves the seat in the dictionary with 0.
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
        /// Places a random-bet array in COUNTDOWN: the section's earlier stakes are refunded, then
        /// each bet within its seat-length limit replaces that seat's entry.
        /// </summary>
        public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                // The earlier seats are cleared only when there is something to place.
                if (betArray.Count > 0)
                {
                    foreach (string seat in prevBetSeatList)
                    {
                        seatBetDict.Remove(seat);
                        UpdateChipsOnSeat(seat, 0);
                    }
                }

                ISFSObject dataSend = new SFSObject();
                dataSend.PutSFSArray("bets", betArray);
                dataSend.PutInt("section", section);
                dataSend.PutInt("tab_index", tripleBetTabIndex);
                dataSend.PutUtfString("cmd", "randomBet");
                // The earlier stake comes back to balance before the new total is taken, so the
                // player can re-stake those chips.
                balance += prevRandBets;
                inPlay -= prevRandBets;
                int totalBet = 0;
                bool maxLimitReached = false;

                if (betArray != null && betArray.Count > 0)
                {
                    foreach (SFSObject bet in betArray)
                    {
                        bool isMaxLimitReached = false;
                        int chip = bet.GetInt("bet");
                        string seat = bet.GetText("seat");

                        // Seat-name length picks the cap; a length outside 1 to 3 has no cap here.
                        switch (seat.Length)
                        {
                            case 1:
                                if (chip > singleBetLimit)
                                {
                                    isMaxLimitReached = true;
                                }
                                break;
                            case 2:
                                if (chip > doubleBetLimit)
                                {
                                    isMaxLimitReached = true;
                                }
                                break;
                            case 3:
                                if (chip > tripleBetLimit)
                                {
                                    isMaxLimitReached = true;
                                }
                                break;
                        }

                        // Seats over their cap are left out of the dictionary and the total, and a
                        // single max-limit message is shown at the end.
                        if (!isMaxLimitReached)
                        {
                            seatBetDict[seat] = chip;
                            UpdateChipsOnSeat(seat, chip);
                            totalBet += chip;
                        }
                        else
                        {
                            maxLimitReached = isMaxLimitReached;
                        }
                    }
                }                

                balance -= totalBet;
                inPlay += totalBet;
                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);
                if (maxLimitReached)
                {
                    UpdateStatusMsg(Constants_FC.MAX_LIMIT_REACHED);
                }
            }
        }

        /// <summary>
        /// Seven-argument form used by GenRandomBet; it performs the same steps as the
        /// five-argument form.
        /// </summary>
        public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList, int reqChips, int prevBet)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                if (betArray.Count > 0)
                {
                    foreach (string seat in prevBetSeatList)
                    {
                        seatBetDict.Remove(seat);
                        UpdateChipsOnSeat(seat, 0);
                    }
                }

                ISFSObject dataSend = new SFSObject();
                dataSend.PutSFSArray("bets", betArray);
                dataSend.PutInt("section", section);
                dataSend.PutInt("tab_index", tripleBetTabIndex);
                dataSend.PutUtfString("cmd", "randomBet");
                balance += prevRandBets;
                inPlay -= prevRandBets;
                int totalBet = 0;
                bool maxLimitReached = false;

                if (betArray != null && betArray.Count > 0)
                {
                    foreach (SFSObject bet in betArray)
                    {
                        bool isMaxLimitReached = false;
                        int chip = bet.GetInt("bet");
                        string seat = bet.GetText("seat");

                        switch (seat.Length)
                        {
                            case 1:
                                if (chip > singleBetLimit)
                                {
                                    isMaxLimitReached = true;
                                }
                                break;
                            case 2:
                                if (chip > doubleBetLimit)
                                {
                                    isMaxLimitReached = true;
                                }
                                break;
                            case 3:
                                if (chip > tripleBetLimit)
                                {
                                    isMaxLimitReached = true;
                                }
                                break;
                        }

                        if (!isMaxLimitReached)
                        {
                            seatBetDict[seat] = chip;
                            UpdateChipsOnSeat(seat, chip);
                            totalBet += chip;
                        }
                        else
                        {
                            maxLimitReached = isMaxLimitReached;
                        }
                    }
                }

                balance -= totalBet;
                inPlay += totalBet;
                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);
                if (maxLimitReached)
                {
                    UpdateStatusMsg(Constants_FC.MAX_LIMIT_REACHED);
                }
            }
        }

        /// <summary>
        /// Doubles the stake on every seat that can be afforded, in COUNTDOWN. Affordability is a
        /// running total of current stakes compared with the balance.
        /// </summary>
        public void SendDoubleRequest(Action<Exception> onError)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
                    ValidateDoubleBet();
                    int chipsRequired = 0;
                    List<string> seatsWithPrevBets = new List<string>();

                    // For example, with balance 50 and stakes of 20 then 40, the running total is
                    // 20 (fits) and then 60 (doesn't), so only the first seat doubles. Dictionary
                    // enumeration order decides which seats come first.
                    foreach (KeyValuePair<string, int> seatBets in seatBetDict)
                    {
                        chipsRequired += seatBets.Value;
                        if (chipsRequired <= balance)
                        {
                            seatsWithPrevBets.Add(seatBets.Key);
                        }
                    }

                    Debug.Log("chipsRequired after: " + chipsRequired);
                    int totalChips = 0;
                    bool maxLimitReached = false;

                    foreach (string seat in seatsWithPrevBets)
                    {
                        bool isMaxLimitReached = false;
                        int prevChip = 0;
                        if (seatBetDict.ContainsKey(seat))
                        {
                            prevChip = seatBetDict[seat];
                        }

                        // A doubled amount above the cap for the seat's name length is refused,
                        // and that seat keeps its old stake.
                        int doubledChips = prevChip * 2;
                        Debug.Log("doubledChips: " + doubledChips + ",tripleBetLimit: " + tripleBetLimit);
                        switch (seat.Length)
                        {
                            case 1:
                                if (doubledChips > singleBetLimit)
                                {
                                    isMaxLimitReached = true;
                                }
                                break;
                            case 2:
                                if (doubledChips > doubleBetLimit)
                                {
                                    isMaxLimitReached = true;
                                }
                                break;
                            case 3:
                                if (doubledChips > tripleBetLimit)
                                {
                                    isMaxLimitReached = true;
                                }
                                break;
                        }

                        if (!isMaxLimitReached)
                        {
                            UpdateChipsOnSeat(seat, doubledChips);
                            seatBetDict[seat] = doubledChips;
                            // Only the added half leaves the balance: doubling 20 to 40 takes 20.
                            totalChips += prevChip;
                        }
                        else
                        {
                            maxLimitReached = isMaxLimitReached;
                        }                        
                    }

                    Debug.Log("chipsRequired: " + chipsRequired + ", balance: " + balance);
                    // Compared with the balance before the deduction, so any seat left out for
                    // lack of points produces this message.
                    if (chipsRequired > balance)
                    {
                        UpdateStatusMsg(Constants_FC.NOT_ENOUGH_POINTS);
                    }

                    if (maxLimitReached)
                    {
                        UpdateStatusMsg(Constants_FC.MAX_LIMIT_REACHED);
                    }

                    // In the example, balance falls from 50 to 30 and inPlay rises by 20.
                    balance -= totalChips;
                    inPlay += totalChips;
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
        /// Replaces the current stakes with the previous round's snapshot in COUNTDOWN. For
        /// example, with 30 staked and a snapshot totalling 50, balance gains 30 and loses 50 and
        /// inPlay ends at its old value plus 20.
        /// </summary>
        public void SendRebetRequest(Action<Exception> onError)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
                    // Throws before anything changes when the snapshot costs more than the current
                    // balance.
                    ValidateRebet();

                    int totalChips = 0;
                    int totalPrevChips = 0;
                    List<string> seatsWithPrevBets = new List<string>();

                    // The current stakes are collected first so they can be refunded and their
                    // buttons zeroed before the snapshot is drawn.
                    foreach (KeyValuePair<string, int> seatBets in seatBetDict)
                    {
                        totalChips += seatBets.Value;                        
                        seatsWithPrevBets.Add(seatBets.Key);
                    }

                    foreach (string seat in seatsWithPrevBets)
                    {
                        seatBetDict[seat] = 0;
                        UpdateChipsOnSeat(seat, 0);
                    }

                    balance += totalChips;
                    inPlay -= totalChips;

                    // Emptied so seats not in the snapshot don't keep zero entries.
                    seatBetDict.Clear();

                    // The snapshot is copied into seatBetDict without limit checks.
                    foreach (KeyValuePair<string, int> bet in previousBetDict)
                    {
                        int prevChip = bet.Value;
                        string seat = bet.Key;
                        UpdateChipsOnSeat(seat, prevChip);
                        seatBetDict[seat] = prevChip;
                        totalPrevChips += prevChip;                        
                    }
                    balance -= totalPrevChips;
                    inPlay += totalPrevChips;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                    // Repeat can be used once per round; sending the bets arms it again.
                    EnableGameButtons(GameUtil.ButtonType.REPEAT, false);
                }
                catch (Exception e)
                {
                    onError(e);
                }
            }
        }

        /// <summary>
        /// Checks a row or column bet in COUNTDOWN; errors are logged and passed to onError.
        /// </summary>
        public void SendBetArrayRequest(int section, bool row, int tab, string name, Action<Exception> onError)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
                    int total = 0;
                    // ValidateMultiBet throws at the first seat that can't take the selected chip.
                    ValidateMultiBet(section, row, tab, name);
                    balance -= total;
                    inPlay += total;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    onError(e);
                }
            }
        }

        /// <summary>
        /// Throws when a bet can't be placed on a seat: first when the new amount exceeds the
        /// balance, then when the seat's total would pass 10000. A bet that breaks both rules
        /// reports not-enough-coins.
        /// </summary>
        private void ValidateSingleBet(int bet, string seat)
        {            
            int total = bet;
            if (total > balance)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }
            if (seatBetDict.ContainsKey(seat))
            {
                total += seatBetDict[seat];
            }
            // For example, a seat at 9995 plus a chip of 10 reaches 10005 and is refused.
            if (total > 10000)
            {
                throw new GameUtil.MaxLimitReachedException();
            }
        }

        /// <summary>
        /// Draws random seats as GenRandomBet does and throws only when not even the first one is
        /// affordable. For example, balance 5 with a selected chip of 10 and no earlier stakes fits
        /// no seat and throws.
        /// </summary>
        public void ValidateRandBet(int section, int randBetChip)
        {
            List<string> seatList = null;
            List<string> randBetList = new List<string>();
            int totalSlotCount = 0;

            // Any section other than 1 leaves seatList null, and the loop below then throws
            // NullReferenceException.
            if (section == 1)
            {
                totalSlotCount = section1Slots.Count;
                seatList = new List<string>(section1Slots);
            }

            int prevRandBetChips = 0;

            foreach (string seat in seatList)
            {
                if (seatBetDict.ContainsKey(seat))
                {
                    prevRandBetChips += seatBetDict[seat];
                }
            }
            
            // The seats drawn here are independent of the ones GenRandomBet draws later; only
            // their count affects the result.
            for (int i = 0; i < randBetChip; i++)
            {
                int index = UnityEngine.Random.Range(0, seatList.Count);
                string seatName = seatList[index];
                randBetList.Add(seatName);
                seatList.Remove(seatName);
            }

            int totalBet = 0;
            int bettableRandBets = 0;

            // Stakes already on the section count as available, as in GenRandomBet.
            foreach (string seatName in randBetList)
            {
                totalBet += betChipsController.curSelectedChip;
                if (totalBet <= balance + prevRandBetChips)
                {
                    bettableRandBets++;
                }
            }

            // Passing one affordable seat is enough; partial coverage is reported by GenRandomBet.
            if (bettableRandBets <= 0)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }
        }

        /// <summary>
        /// Applies the same running-total rule as SendDoubleRequest and throws when no seat fits.
        /// Because the total only grows, it throws exactly when the first enumerated stake alone
        /// exceeds the balance, or when nothing is staked.
        /// </summary>
        public void ValidateDoubleBet()
        {
            int chipsRequired = 0;
            List<string> seatsWithPrevBets = new List<string>();

            foreach (KeyValuePair<string, int> seatBets in seatBetDict)
            {
                chipsRequired += seatBets.Value;
                if (chipsRequired <= balance)
                {
                    seatsWithPrevBets.Add(seatBets.Key);
                }
            }

            // An empty seatBetDict also ends here, so Double with no bets reports not enough
            // points.
            if (seatsWithPrevBets.Count <= 0)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }
        }

        /// <summary>
        /// Throws when the snapshot's total is larger than the balance; the stake that Repeat would
        /// refund first is not counted. For example, balance 40, staked 30 and a snapshot of 50
        /// throws, although 70 would be free after the refund.
        /// </summary>
        public void ValidateRebet()
        {
            int lastBet = 0;
            foreach (KeyValuePair<string, int> seatBets in seatBetDict)
            {
                lastBet += seatBets.Value;
            }

            int totalPrevChips = 0;
            foreach (KeyValuePair<string, int> bet in previousBetDict)
            {
                totalPrevChips += bet.Value;
            }

            // An empty snapshot totals 0 and always passes.
            if (totalPrevChips > balance)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }
        }

        /// <summary>
        /// Checks a group bet seat by seat. A row covers three seats, suits 0 to 2 at value `tab`;
        /// otherwise four seats, suit `tab` at values 0 to 3. Each seat goes through
        /// ValidateSingleBet with the selected chip.
        /// </summary>
        public void ValidateMultiBet(int section, bool row, int tab, string seatName)
        {            
            int total = betChipsController.curSelectedChip * 10;
            string seat = null;
            // The row test compares three chips with the balance, and the column test four chips;
            // for example, a chip of 10 needs 30 or 40.
            if (row)
            {
                for (int i = 0; i < 3; i++)
                {
                    total = betChipsController.curSelectedChip * 3;
                    if (total > balance)
                    {
                        throw new GameUtil.NotEnoughCoinsException();
                    }
                    // Seat name is suit digit then value, for example i = 2 and tab = 5 gives
                    // "25".
                    seat = "" + i + "" + tab;
                    try
                    {
                        ValidateSingleBet(betChipsController.curSelectedChip, seat);
                    }
                    catch (Exception e)
                    {
                        Debug.Log(e.ToString());
                        throw e;
                    }
                }
            }
            else
            {
                // Column form: the suit is tab and the value runs from 0 to 3.
                for (int i = 0; i < 4; i++)
                {
                    total = betChipsController.curSelectedChip * 4;
                    if (total > balance)
                    {
                        throw new GameUtil.NotEnoughCoinsException();
                    }

                    // For example, tab = 1 and i = 3 gives "13".
                    seat = "" + tab + "" + i;
                    try
                    {
                        ValidateSingleBet(betChipsController.curSelectedChip, seat);
                    }
                    catch (Exception e)
                    {
                        Debug.Log(e.ToString());
                        throw e;
                    }
                }
            }
        }

        /// <summary>
        /// Acts only in COUNTDOWN. On NORMAL devices it returns inPlay to balance. PRINT with
        /// betClr keeps the stake on the ticket and just zeroes inPlay; without it PRINT refunds
        /// like NORMAL. The local seats are then emptied.
        /// </summary>
        public void SendClearRequest(bool betClr = false)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                switch(deviceType)
                {
                    case GameUtil.GameDeviceType.NORMAL:
                        balance += inPlay;
                        inPlay = 0;
                        UpdateInPlayChips(inPlay);
                        UpdateBalance(balance);
                        break;

                    // betClr is true only when the bet button has just sent the bets as a ticket.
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
                               

                // Runs for both device types, and after the refund so the cleared stakes are not
                // counted.
                Clear();
            }
        }

        /// <summary>
        /// Returns the last chip placed on one seat. With a positive lastBet the seat must already
        /// be in seatBetDict, or the lookup throws after balance and inPlay have been changed.
        /// </summary>
        public void SendClearSingleBetRequest(int lastBet, string seat)
        {            
            balance += lastBet;
            inPlay -= lastBet;
            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);
            // A seat lowered to zero stays in the dictionary with 0.
            if (lastBet > 0)
            {
                int existingTotal = seatBetDict[seat];
                existingTotal -= lastBet;
                seatBetDict[seat] = existingTotal;
                OnUndo(seat, existingTotal);
            }
        }

        /// <summary>
        /// Looks the seat button up by object name and hands it the net amount left after the undo.
        /// </summary>
        private void OnUndo(string seat, int netChips)
        {
            if (GameObject.Find(seat).GetComponent<Button_FC>())
            {
                Button_FC button_FC = GameObject.Find(seat).GetComponent<Button_FC>();
                button_FC.OnUndo(netChips);
            }            
        }

        /// <summary>
        /// Returns a group of chips seat by seat and refunds the whole group at once. Every seat
        /// named must exist in seatBetDict, or the lookup throws.
        /// </summary>
        public void SendUndoGroupBetRequest(Dictionary<string, int> betArray)
        {            
            int total;            
            int totalClearBet = 0;
            if (betArray != null && betArray.Count > 0)
            {
                foreach (KeyValuePair<string, int> bet in betArray)
                {
                    int chip = bet.Value;
                    string seat = bet.Key;

                    totalClearBet += chip;
                    // Seats lowered to zero stay as keys with 0, so Count does not drop after this
                    // loop.
                    total = seatBetDict[seat];
                    total -= chip;
                    seatBetDict[seat] = total;
                    OnUndo(seat, total);
                }
            }            
            
            balance += totalClearBet;
            inPlay -= totalClearBet;
            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);

            // Clear and Double are disabled only when the dictionary is empty.
            if (seatBetDict.Count <= 0)
            {
                EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
            }
        }       

        /// <summary>
        /// Passes the flag to every seat button in the static list.
        /// </summary>
        public void DisablePlay(bool enable)
        {
            foreach (Button_FC button_FC in betButtons)
            {                
                button_FC.ClearPlay(enable);
            }
        }

        /// <summary>
        /// Rebuilds the history keyed by list position; the result view reads it in SHOWING_RESULT.
        /// </summary>
        private void UpdateSpinHistory(List<GameUtil.SpinHistory> dt)
        {
            spinHistoryDict.Clear();
            int index = 0;
            foreach (GameUtil.SpinHistory data in dt)
            {
                spinHistoryDict.Add(index, data);
                index++;
            }
        }        

        /// <summary>
        /// Ends the game session: StopAllCoroutines ends the countdown, the pending result wait and
        /// any history download.
        /// </summary>
        public void StopGame()
        {
            wheelController.ResetWheelComponents();
            wheelController.RemoveListeners();
            // Only coroutines started on this component are stopped.
            StopAllCoroutines();
            audioManager.StopWheelSpin();
            // Set directly so no ChangeState entry work runs.
            gameState = GameUtil.GameState.STOP_COUNTDOWN;
        }

        /// <summary>
        /// Clears history, seat stakes and chip selection, and leaves balance and inPlay as they
        /// are.
        /// </summary>
        public void ClearGame()
        {
            ClearSpinHistory();
            Clear();
            betChipsController.ResetChips();
            betChipsController.SelectChip(0);
        }

        /// <summary>
        /// The dictionary is emptied before the buttons are reset, so ResetBetButtons sees no stake
        /// and disables Clear and Double.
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
        /// Clears every seat button and adds up the stakes still recorded for their seats; with
        /// none left, Clear and Double are disabled. Info is enabled either way.
        /// </summary>
        public void ResetBetButtons()
        {
            int total = 0;
            foreach (Button_FC button_FC in betButtons)
            {
                button_FC.Clear();
                if (seatBetDict.ContainsKey(button_FC.seat))
                {
                    total += seatBetDict[button_FC.seat];
                }
            }

            // A total of 0 means no staked seat is left to clear or double.
            if (total <= 0)
            {
                EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
            }
            EnableGameButtons(GameUtil.ButtonType.INFO, true);
        }

        /// <summary>
        /// Requests today's game results for this user and game, then hands them to LoadData for
        /// parsing and printing.
        /// </summary>
        public void LoadHistory(PrinterComponents.PrintType printType)
        {            
            // Both bounds are the milliseconds from 1970-01-01 to local midnight today, so the
            // request covers a single day.
            DateTime readingStart = new DateTime(1970, 1, 1);
            DateTime readingEnd = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            TimeSpan timespan = readingEnd - readingStart;
            // Local midnight is a whole number of milliseconds, so "####" writes an integer with
            // no separators or decimals.
            string fromTime = timespan.TotalMilliseconds.ToString("####");
            string toTime = fromTime;
            // Request time is UTC in a fixed format with the invariant culture, so the device's
            // locale doesn't change the text.
            string sendTime = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);

            // The query values are joined into the URL as they are, with no encoding.
            string url = GameController.baseURL + "printerGameResultREST/index?username=" + GameController.Instance.userName + "&game=" + gameID + "&gametype=" + UIManager.Instance.gameTimerIndex + "&fromDate=" + fromTime + "&toDate=" + toTime + "&time=" + sendTime;
            Debug.Log(url);
            StartCoroutine(LoadData(url, printType));
        }

        /// <summary>
        /// Returns the response body once the request is finished, or the text "not loaded" before
        /// then.
        /// </summary>
        private string jsonData(WWW url)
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
        /// Downloads results, rebuilds GameController's history list and then prints according to
        /// printType.
        /// </summary>
        private IEnumerator LoadData(string url, PrinterComponents.PrintType printType)
        {
            string data = string.Empty;
            WWW www = new WWW(url);
            // Yields every frame until WWW finishes, so jsonData below always gets the finished
            // body.
            while (www.isDone == false)
            {
                yield return null;
            }

            data = jsonData(www);
            // LitJson's explicit casts below need each field to hold that exact JSON kind, such as
            // an integer for ticketId or a double for prize.
            JsonData json = JsonMapper.ToObject(data);
            JsonData result = json["data"];

            // The shared history is replaced, not merged, so records from earlier loads are
            // dropped.
            GameController.Instance.gameHistory.Clear();
            for (int i = 0; i < result.Count; i++)
            {
                int tId = (int)result[i]["ticketId"];
                int pCs = (int)result[i]["playedChips"];
                int wCs = (int)result[i]["winChips"];
                bool claimedd = (bool)result[i]["claimed"];
                int gameIdd = (int)result[i]["gameId"];
                double comm = (double)result[i]["stokezPoints"];
                string LN = (string)result[i]["luckyNo"];
                int PSV = (int)result[i]["bonusSpinVal"];
                string drawTime = nextSpinHis;
                string ticketTime = (string)result[i]["ticketTime"];
                bool canceled = (bool)result[i]["cancelled"];
                bool hasBonus = (bool)result[i]["bonusSpin"];
                int sPoint = (int)result[i]["startChips"];
                int ePoint = (int)result[i]["endChips"];
                List<GameUtil.Bets> aBets = new List<GameUtil.Bets>();
                List<GameUtil.Bets> bBets = new List<GameUtil.Bets>();
                List<GameUtil.Bets> cBets = new List<GameUtil.Bets>();
                List<GameUtil.GroupBets> gBets = new List<GameUtil.GroupBets>();
                // The game id gets gameIDMark in its middle as in UpdateRoomID, but without the
                // short-id rule: a one-digit id like "7" becomes the mark followed by "7".
                string gidd = gameIdd.ToString();
                int half = gidd.Length / 2;
                string firstHalf = gidd.Substring(0, half);
                string secondHalf = gidd.Substring(half, gidd.Length - half);
                gidd = firstHalf + gameIDMark + secondHalf;

                for (int j = 0; j < result[i]["bets"].Count; j++)
                {
                    string sN = (string)result[i]["bets"][j]["seatNo"];
                    int cS = (int)result[i]["bets"][j]["chips"];
                    Debug.Log(result[i]["bets"][j]);
                    double pr = (double)result[i]["bets"][j]["prize"];
                    GameUtil.Bets bet = new GameUtil.Bets(sN, cS, pr);
                    // Single bets go into three lists by seat-name length; names of any other
                    // length are skipped.
                    if (sN.Length == 1)
                    {
                        aBets.Add(bet);
                    }
                    else if (sN.Length == 2)
                    {
                        bBets.Add(bet);
                    }
                    else if (sN.Length == 3)
                    {
                        cBets.Add(bet);
                    }
                }
                // Sorted by string comparison of names, so "010" comes before "02".
                aBets.Sort((x, y) => x.seatNo.CompareTo(y.seatNo));
                bBets.Sort((x, y) => x.seatNo.CompareTo(y.seatNo));
                cBets.Sort((x, y) => x.seatNo.CompareTo(y.seatNo));

                // Group bets keep the server order and are not sorted.
                for (int j = 0; j < result[i]["groupBets"].Count; j++)
                {
                    string gp = (string)result[i]["groupBets"][j]["group"];
                    string sN = (string)result[i]["groupBets"][j]["seatNo"];
                    int cS = (int)result[i]["groupBets"][j]["chips"];
                    double pr = (double)result[i]["groupBets"][j]["prize"];
                    GameUtil.GroupBets dt = new GameUtil.GroupBets(gp, sN, cS, pr);
                    gBets.Add(dt);
                }
                // drawTime for every record comes from the nextSpinHis field, not from the record
                // itself.
                GameUtil.GameHistory gameHistory = new GameUtil.GameHistory(gidd, pCs, wCs, claimedd, tId, aBets, bBets, cBets, LN, PSV, drawTime, ticketTime, canceled, comm, gBets, hasBonus, sPoint, ePoint);
                GameController.Instance.gameHistory.Add(gameHistory);
            }

            // Only BETSAVED, AUTO_CLAIM and ALL_CLAIM print; other types only refresh the history.
            if (UIManager.Instance.printTicket)
            {                
                switch(printType)
                {
                    case PrinterComponents.PrintType.BETSAVED:
                        foreach (GameUtil.GameHistory history in GameController.Instance.gameHistory)
                        {
                            if (history.ticketId.ToString() == ticketID)
                            {
                                UIManager.Instance.printJob.CreateData(history, printType);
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
        /// Prints every history record whose gameId equals this screen's gameID, numbering them
        /// from 0 in list order.
        /// </summary>
        private void PrintTickets(PrinterComponents.PrintType printType)
        {
            int count = 0;
            foreach (GameUtil.GameHistory history in GameController.Instance.gameHistory)
            {
                // Compares by string equality with gameID.
                if (history.gameId == gameID)
                {
                    UIManager.Instance.printJob.CreateData(history, printType, count);
                    count++;
                }
            }
        }

        /// <summary>
        /// Prints in the order of allClaimTickets and passes the ticket's position in that list as
        /// the print index; a ticket missing from the history prints nothing.
        /// </summary>
        private void PrintAllTickets(PrinterComponents.PrintType printType)
        {
            for (int i = 0; i < allClaimTickets.Count; i++)
            {
                foreach (GameUtil.GameHistory history in GameController.Instance.gameHistory)
                {
                    if (history.ticketId == allClaimTickets[i])
                    {
                        UIManager.Instance.printJob.CreateData(history, printType, i);
                    }
                }
            }
        }

        /// <summary>
        /// Static, so the list is shared by all instances and outlives any one screen; INITIATED
        /// empties it before creating new seat buttons.
        /// </summary>
        [Space]
        internal static List<Button_FC> betButtons = new List<Button_FC>();
    }
}
