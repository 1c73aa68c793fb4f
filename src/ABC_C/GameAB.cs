/*
 * Runs one card-betting table screen in Unity. It keeps the local bet table (seatBetDict and
 * groupBetDict), the in-play total and the balance held on GameController, and mirrors every
 * change onto bet buttons, group buttons and the two round panels. Server replies arrive through
 * the Update*Response methods, which set the countdown, house card, round and results; the Send*
 * methods change the local bets and the balance. Bet submission, time sync and pay slip requests
 * go out through SFSConnect. A countdown coroutine lowers gameTime once a second and closes
 * betting at five seconds; WaitForGameOver then waits for zero before dealing and showing
 * winnings. InitGame must run first, because its INITIATED transition creates the dictionaries and
 * wires the buttons.
 */
namespace ABC_C
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;
    using GameUtil;
    using Aptitude;
    using Sfs2X.Entities.Data;
    using System;
    using PrinterComponents;
    using LitJson;
    using System.Globalization;
    using System.Linq;
    using AudioManager_ABC_C = ABC1.AudioManager_AB;
    using ConstantsABC_C = STW2.Constants_STW;
    using WinDialogAB = RT3.Windialog_RT3;

    public class GameAB : MonoBehaviour, GameCentre
    {
        /// <summary>
        /// Looked up with GetComponent on every read, so the audio manager component must sit on
        /// this same GameObject as GameAB.
        /// </summary>
        internal AudioManager_ABC_C audioManager { get { return GetComponent<AudioManager_ABC_C>(); } }

        /// <summary>
        /// Gates every Send* bet method, which act only in COUNTDOWN, and PlayMusic, which stays
        /// silent while INITIATED.
        /// </summary>
        private GameState gameState;
        private GameDeviceType deviceType;
        /// <summary>
        /// SESSION while bets are open, SPINNING from UpdateLuckyResponse on. UpdateResetResponse
        /// applies a reset at once only in SESSION or when gameTime is 0; otherwise it stores the
        /// reset for later.
        /// </summary>
        private GameSpinState gameSpinState;

        /// <summary>
        /// Chooses which round panel mirrors chip changes and which banner SwitchRound animates;
        /// EnableBettingState sets it back to ROUND1.
        /// </summary>
        public RoundState roundState;

        /// <summary>
        /// Seconds left in the current countdown. UpdateGameTimer lowers it under lock_ and clamps
        /// it at 0. WaitForGameOver polls it to know when the result may be shown.
        /// </summary>
        private int gameTime;
        /// <summary>
        /// Length of a full countdown, set by UpdateInitResponse. UpdateTimer divides by it to size
        /// the timer bar.
        /// </summary>
        public int totalGameTime;

        public string gameName;
        public string gameID;

        [HideInInspector]
        public int curChip { get; set; }
        /// <summary>
        /// Local sum of chips staked this round. Every Send* method moves it by the same amount as
        /// balance, in the opposite direction.
        /// </summary>
        public int inPlay { get; set; }

        [Space]
        public Color normalColor;
        public Color lastchanceColor;
        public Color noBetColor;

        /// <summary>
        /// Per-seat caps chosen by the length of the seat string: length 1 uses singleBetLimit, 2
        /// uses doubleBetLimit, 3 uses tripleBetLimit. Double, triple and random bets check these.
        /// ValidateSingleBet uses its own fixed 10000 cap instead.
        /// </summary>
        public int singleBetLimit;
        public int doubleBetLimit;
        public int tripleBetLimit;

        public List<BetButtonAB> betButtons;
        /// <summary>
        /// Static, so every GameAB instance shares it and it outlives this component. ClrAction
        /// clears every group button in it.
        /// </summary>
        public static List<GroupButtonAB> grpBetButtons = new List<GroupButtonAB>();

        public Text gameVersion;
        public Text balanceTxt;
        public Button clearBtn, rebetBtn, infoBtn, doubleUpBtn;
        public Button betBtn, takeBtn, exitBtn;

        public Text winTxt, winNameTxt, txtInPlay;
        public Image timerBg;
        public Text txtTimer;

        [Space]
        public GameObject instructionPanel;
        public Text txtMsg;

        public Text txtRoomID;
        public string spinID;
        /// <summary>
        /// Full overlay toggled by EnableBlocker. It is shown while betting is closed so taps
        /// cannot reach the table.
        /// </summary>
        public Image ButtonBlocker;

        public string gameNameR { get { return gameName; } }
        public int gameTimeR { get { return gameTime; } set { gameTime = value; } }

        public ScoreCardAB scoreCard;

        /// <summary>
        /// Chip objects for choosing a stake. Index 0 is the default chip at init and after Reset.
        /// </summary>
        public GameObject[] selectedChip;
        public Sprite[] selectedChipSprites;

        public GameObject chipHighLight;
        public GameObject infoPanel;

        public GameHistoryPanelAB gameHistoryPanel;

        public GameObject betSlotInfoLayer;

        public WinDialogAB winDialog;

        public Text currentDate;

        public CardDealer cardDealer;

        public Image bonusImg;
        public Sprite[] powerSpinImg;

        public bool powerSpinMode { get; set; }
        public int powerSpinValue { get; set; }

        [Space]
        public Sprite[] spadeSprites;
        public Sprite[] heartSprites;
        public Sprite[] clubSprites;
        public Sprite[] diamondSprites;

        [Space]
        public Sprite rulesPage;

        public string[] CardSuiteI = { "H", "S", "D", "C" };
        public string[] CardValueI = { "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" };

        /// <summary>
        /// Seat string mapped to the total chips on that seat this round. This is the main bet
        /// table. It stays null until ChangeState(INITIATED) creates it.
        /// </summary>
        public Dictionary<string, int> seatBetDict { get; set; }
        /// <summary>
        /// Group bets keyed by seat. Double and rebet add them in with the seat bets.
        /// </summary>
        public Dictionary<string, int> groupBetDict = new Dictionary<string, int>();

        /// <summary>
        /// Repeat template. It is copied from seatBetDict at submit, at a reset and after a result,
        /// and SendRebetRequest places it again.
        /// </summary>
        public Dictionary<string, int> previousBet { get; set; }
        public Dictionary<string, int> previousGroupBet = new Dictionary<string, int>();

        /// <summary>
        /// Text inserted into the middle of room and game ids when they are shown.
        /// </summary>
        public string gameIDMark;

        [HideInInspector]
        public string nextSpin, nextSpinHis, ticketID;

        /// <summary>
        /// Keyed by position 0, 1, 2… in server list order. It is rebuilt whole on init and on each
        /// result.
        /// </summary>
        public Dictionary<int, SpinHistory> spinHistoryDict = new Dictionary<int, SpinHistory>();

        public string spinID_R { get { return spinID; } }

        public float totalBetWinChips { get; set; }

        /// <summary>
        /// UpdateDeleteResponse removes the entry whose ticketID matches a cancelled ticket.
        /// </summary>
        public LinkedList<MultiBet> multiBetHistory = new LinkedList<MultiBet>();

        [Header("Round Vriables")]
        public Image round1Banner;
        public Image round2Banner;
        public RoundPanel round1;
        public RoundPanel round2;

        /// <summary>
        /// House card code from the server. StartRoundOneDealing takes its first digit, then the
        /// next one or two digits.
        /// </summary>
        public string houseCard;

        public GameObject balanceAnim;
        public ParticleSystem coinPS;

        /// <summary>
        /// The running status-message coroutine, kept so that a new message can stop the old one's
        /// hide timer.
        /// </summary>
        private IEnumerator messageIenum;

        /// <summary>
        /// The single running countdown. Each restart stops it first, so two loops never lower
        /// gameTime at once.
        /// </summary>
        private IEnumerator countdownTimerCo;
        /// <summary>
        /// Pending result coroutine. A newer result stops it before starting its own.
        /// </summary>
        private IEnumerator waitForGame;

        /// <summary>
        /// Guards the read-modify-write of gameTime in UpdateGameTimer.
        /// </summary>
        private readonly object lock_ = new object();
        /// <summary>
        /// True from UpdateInitResponse until the first result. While it is set,
        /// UpdateResetResponse also runs EnableBettingState.
        /// </summary>
        bool firstGame = false;

        /// <summary>
        /// Set by UpdateBetResponse. At three seconds the countdown shows bet accepted or not
        /// accepted from it, on NORMAL devices only.
        /// </summary>
        bool betSaved = false;

        /// <summary>
        /// Has no storage of its own: it reads and writes GameController.Instance.playerBalance, so
        /// every change is seen globally. The on-screen value changes only when UpdateBalance is
        /// called.
        /// </summary>
        public float balance
        {
            set { GameController.Instance.playerBalance = value; }
            get { return GameController.Instance.playerBalance; }
        }

        /// <summary>
        /// Ticket ids that PrintAllTickets prints in list order; the list position becomes the
        /// print index.
        /// </summary>
        public List<int> allClaimTickets = new List<int>();

        /// <summary>
        /// Fills the version label but keeps it hidden, and hides the win label until a win is
        /// shown.
        /// </summary>
        private void Start()
        {
            gameVersion.gameObject.SetActive(false);
            UpdateGameVersion();
            EnableWinLabel(false);

        }


        void UpdateGameVersion()
        {
            gameVersion.text = "V " + Application.version;
        }

        /// <summary>
        /// For a true argument, sprite index is powerSpinValue minus 1, with 0 mapped to 0. The
        /// image is shown only when the value exceeds 1. For example, value 3 shows sprite 2, and
        /// value 1 sets sprite 0 but keeps it hidden. powerSpinImg must hold at least
        /// powerSpinValue entries.
        /// </summary>
        internal void ShowBonus(bool enable)
        {
            if (enable)
            {
                bonusImg.sprite = powerSpinImg[(powerSpinValue == 0) ? 0 : (powerSpinValue - 1)];
                bonusImg.gameObject.SetActive((powerSpinValue > 1));
            }
            else
                bonusImg.gameObject.SetActive(false);
        }


        void Update()
        {
            // Rewritten every frame from local time, with a 12-hour clock and an AM/PM marker.
            currentDate.text = DateTime.Now.ToString("dd-MM-yyyy") + "   " + DateTime.Now.ToString("hh:mm:ss tt");
        }

        /// <summary>
        /// Maps keys to table actions. The else-if chain handles only the first matching key
        /// released in a frame. Arrow keys need a selected GameObject with a Selectable; they move
        /// to the neighbouring BetButtonAB and select it.
        /// </summary>
        void UpdateKeyMapping()
        {
            if (Input.GetKeyUp(KeyCode.LeftArrow))
            {
                var leftSelectable =
                EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnLeft();
                if (leftSelectable != null && leftSelectable.GetComponent<BetButtonAB>())
                {
                    leftSelectable.GetComponent<BetButtonAB>().numberSelection();
                }
            }
            else if (Input.GetKeyUp(KeyCode.RightArrow))
            {
                var rightSelectable =
                EventSystem
                .current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnRight();
                if (rightSelectable != null && rightSelectable.GetComponent<BetButtonAB>())
                {
                    rightSelectable.GetComponent<BetButtonAB>().numberSelection();
                }
            }
            else if (Input.GetKeyUp(KeyCode.UpArrow))
            {
                var upSelectable =
                EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnUp();
                if (upSelectable != null && upSelectable.GetComponent<BetButtonAB>())
                {
                    upSelectable.GetComponent<BetButtonAB>().numberSelection();
                }
            }
            else if (Input.GetKeyUp(KeyCode.DownArrow))
            {
                var downSelectable =
                EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnDown();
                if (downSelectable != null && downSelectable.GetComponent<BetButtonAB>())
                {
                    downSelectable.GetComponent<BetButtonAB>().numberSelection();
                }
            }
            else if (Input.GetKeyUp(KeyCode.C))
            {
                ClearBtnPressed();
            }
            else if (Input.GetKeyUp(KeyCode.D))
            {
                DoubleBtnPressed();
            }
            else if (Input.GetKeyUp(KeyCode.R))
            {
                RepeatBtnPressed();
            }
            else if (Input.GetKeyUp(KeyCode.I))
            {
                InfoBtnPressed();
            }
            else if (Input.GetKeyUp(KeyCode.Escape))
            {
                // Escape first closes an open info panel. Only when the panel is already closed
                // does it leave the game.
                if (infoPanel.activeSelf)
                {
                    infoPanel.SetActive(false);
                }
                else
                {
                    Quit();
                }
            }
        }

        /// <summary>
        /// When disconnected it shows an alert, and it closes the game in either case.
        /// </summary>
        private void Quit()
        {
            if (!SFSConnect.IsConnected)
            {
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, "Unable to connect server...");
            }
            UIManager.Instance.header.CloseGame();
        }

        public void DisableInputFields()
        {
            foreach (BetButtonAB button in betButtons)
            {
                button.DisableInputField();
            }
        }

        /// <summary>
        /// Entry point for a session. The device type must be stored before ChangeState, because
        /// INITIATED uses it to show or hide the Bet button.
        /// </summary>
        public void InitGame(string gID, GameDeviceType gdt)
        {
            gameID = gID;
            deviceType = gdt;
            gameSpinState = GameSpinState.SESSION;
            audioManager.Mute(UIManager.Instance.muteB);
            ChangeState(GameState.INITIATED);
        }

        /// <summary>
        /// The new state is stored before the switch, so PlayMusic calls made inside a branch
        /// already see it. States without a case here, such as SHOWING_RESULT and STOP_COUNTDOWN,
        /// only record the state.
        /// </summary>
        void ChangeState(GameState gameS)
        {
            gameState = gameS;


            switch (gameS)
            {
                case GameState.INITIATED:
                    // PRINT devices show a Bet button that submits a printed ticket. NORMAL
                    // devices hide it and submit from UpdateStopBettingResponse.
                    switch (deviceType)
                    {
                        case GameDeviceType.NORMAL:
                            betBtn.gameObject.SetActive(false);
                            break;
                        case GameDeviceType.PRINT:
                            betBtn.gameObject.SetActive(true);
                            break;
                    }
                    // Fresh dictionaries for the session. Any bets or repeat template from an
                    // earlier session are dropped.
                    seatBetDict = new Dictionary<string, int>();
                    groupBetDict = new Dictionary<string, int>();
                    previousBet = new Dictionary<string, int>();
                    previousGroupBet = new Dictionary<string, int>();

                    infoPanel.SetActive(false);

                    UIManager.Instance.EnablePanelContainer();
                    betBtn.onClick.AddListener(BetbuttonPressed);


                    coinPS.gameObject.SetActive(false);

                    balanceAnim.SetActive(false);

                    cardDealer.ShowSpinnerAnim(false);

                    ShowBonus(false);

                    clearBtn.onClick.AddListener(() =>
                    {
                        PlayMusic(Music.BUTTON);

                        ClearBtnPressed();
                    });
                    rebetBtn.onClick.AddListener(() =>
                    {
                        PlayMusic(Music.BUTTON);

                        RepeatBtnPressed();
                    });
                    doubleUpBtn.onClick.AddListener(() =>
                    {
                        PlayMusic(Music.BUTTON);

                        DoubleBtnPressed();
                    });

                    infoBtn.onClick.AddListener(() =>
                    {
                        PlayMusic(Music.BUTTON);

                        InfoBtnPressed();
                    });

                    exitBtn.onClick.AddListener(Quit);

                    cardDealer.EnableDealer(false);

                    EnablePlayButton(ButtonType.CLEAR, false);
                    EnablePlayButton(ButtonType.REPEAT, false);
                    EnablePlayButton(ButtonType.DOUBLE, false);
                    EnablePlayButton(ButtonType.TRIPLE, false);
                    EnablePlayButton(ButtonType.BET, false);
                    EnablePlayButton(ButtonType.TAKE, false);

                    // Selects chip 0 by default: full scale, highlight moved over it, and curChip
                    // taken from its value.
                    selectedChip[0].transform.localScale = new Vector3(1, 1, 1);
                    selectedChip[0].GetComponent<BetChipAB>().selected = true;
                    chipHighLight.transform.position = selectedChip[0].transform.position;

                    curChip = selectedChip[0].GetComponent<BetChipAB>().chips;
                    selectedChip[0].GetComponent<BetChipAB>().SelectChip(curChip);

                    UpdateWonChips("0");

                    DisableInputFields();

                    winDialog.DisablePanel();
                    break;
                // Opening the betting enables Info and starts the glow on every bet button.
                case GameState.COUNTDOWN:
                    EnablePlayButton(ButtonType.INFO, true);
                    foreach (BetButtonAB button in betButtons)
                    {
                        button.EnableGlowAnimation(true);
                    }
                    break;
                case GameState.SHOWING_RESULT:
                    break;

                case GameState.STOP_BETTING:

                    GameDeviceType gameDeviceType = deviceType;
                    // PRINT devices keep their stake in play here, since their ticket holds it.
                    if (gameDeviceType != GameDeviceType.NORMAL)
                    {
                    }
                    else
                    {
                        // On a NORMAL device, closing the betting returns the stake still in play
                        // to the balance and clears the local bets. The stake sent in
                        // UpdateStopBettingResponse is no longer in play.
                        balance += inPlay;
                        seatBetDict.Clear();
                        inPlay = 0;
                        UpdateInPlayChips(inPlay);
                        UpdateBalance(balance);

                        Clear();
                    }
                    // The notification form of DisableUI shows the closed-betting message and the
                    // blocker through UpdateMsg.
                    DisableUI();

                    PlayMusic(Music.NO_MORE_BET);

                    round1.ActivatePanel(false);
                    round2.ActivatePanel(false);
                    break;
            }
        }

        /// <summary>
        /// Waits for the delay, then plays the banner for the current roundState. The banner grows
        /// from zero over 0.5 s, holds for about 0.5 s, then shrinks and hides in the tween
        /// callback. ROUND2 also prompts for chips and reopens the close-game button. The
        /// roundState read after the delay is the one that counts.
        /// </summary>
        IEnumerator SwitchRound(float delay = 0.2f)
        {
            yield return new WaitForSeconds(delay);
            switch (roundState)
            {
                case RoundState.ROUND1:
                    round1Banner.gameObject.SetActive(true);
                    round2Banner.gameObject.SetActive(false);

                    // Set to zero before each tween so the banner always grows from nothing, even
                    // if an earlier shrink left it part-way.
                    round1Banner.transform.localScale = new Vector3(0, 0, 0);
                    LeanTween.scale(round1Banner.gameObject, new Vector3(1, 1, 1), 0.5f);
                    yield return new WaitForSeconds(1.0f);
                    LeanTween.scale(round1Banner.gameObject, new Vector3(0, 0, 0), 0.5f).setOnComplete(() =>
                    {
                        round1Banner.gameObject.SetActive(false);
                    });

                    round1.ActivatePanel(true);
                    round2.ActivatePanel(false);
                    break;
                case RoundState.ROUND2:
                    round1Banner.gameObject.SetActive(false);
                    round2Banner.gameObject.SetActive(true);

                    round2Banner.transform.localScale = new Vector3(0, 0, 0);
                    LeanTween.scale(round2Banner.gameObject, new Vector3(1, 1, 1), 0.5f);
                    yield return new WaitForSeconds(1.0f);

                    UpdateStatusMsg(ConstantsABC_C.PLACE_YOUR_CHIPS);


                    PlayMusic(Music.PLACE_BETS);

                    LeanTween.scale(round2Banner.gameObject, new Vector3(0, 0, 0), 0.5f).setOnComplete(() =>
                    {
                        round2Banner.gameObject.SetActive(false);
                    });

                    UIManager.Instance.header.EnableCloseGameBtn(true);

                    round1.ActivatePanel(false);
                    round2.ActivatePanel(true);
                    break;
            }
        }

        /// <summary>
        /// Shared error handler for the bet actions. MaxLimitReachedException shows the limit
        /// message. Every other exception, NotEnoughCoinsException included, shows the
        /// not-enough-points message and popup.
        /// </summary>
        public void OnError(Exception e)
        {
            if (e is MaxLimitReachedException)
            {
                UpdateStatusMsg(Constants.MAX_LIMIT_REACHED);
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants.MAX_LIMIT_REACHED);
            }
            else
            {
                UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, "NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT OR CONTACT ADMINISTATOR");
            }
        }

        public void OnCloseInfoDialog()
        {
            infoPanel.GetComponent<InfoPanelAB>().OnCloseInfoDialog();
            UIManager.Instance.EnablePanelContainer();
        }

        /// <summary>
        /// TAKE and any type without a case, such as TRIPLE, change nothing.
        /// </summary>
        public void EnablePlayButton(ButtonType bttonType, bool enable)
        {
            switch (bttonType)
            {
                case ButtonType.CLEAR:
                    clearBtn.interactable = enable;
                    break;
                case ButtonType.DOUBLE:
                    doubleUpBtn.interactable = enable;
                    break;
                case ButtonType.INFO:
                    infoBtn.interactable = enable;
                    break;
                case ButtonType.REPEAT:
                    rebetBtn.interactable = enable;
                    break;

                case ButtonType.BET:
                    betBtn.interactable = enable;
                    break;
                case ButtonType.TAKE:
                    break;
            }
        }

        /// <summary>
        /// Stopping the old coroutine keeps its 3-second timer from hiding the new text early. For
        /// example, message A at 0 s and message B at 2 s: left running, A's timer would slide B
        /// away at 3 s.
        /// </summary>
        public void UpdateStatusMsg(string msg)
        {
            if (messageIenum != null)
            {
                StopCoroutine(messageIenum);
            }
            txtMsg.text = msg;
            messageIenum = ShowInstructionPanel();
            StartCoroutine(messageIenum);
        }

        /// <summary>
        /// Slides the panel to y 600 over one second. Three seconds after the start it slides back
        /// to 900 and deactivates at the end of the tween.
        /// </summary>
        IEnumerator ShowInstructionPanel()
        {
            instructionPanel.SetActive(true);
            LeanTween.moveY(instructionPanel.GetComponent<RectTransform>(), 600, 1.0f);
            yield return new WaitForSeconds(3);
            DisableInstructionPanel();
        }

        public void DisableInstructionPanel()
        {
            LeanTween.moveY(instructionPanel.GetComponent<RectTransform>(), 900, 1.0f).setOnComplete(() =>
            {
                instructionPanel.SetActive(false);
            });
        }

        public void TakeButtonPressed()
        {
            AllClaimTicket();
            EnablePlayButton(ButtonType.TAKE, false);
        }

        public void AllClaimTicket()
        {
        }

        /// <summary>
        /// PRINT flow. SendAllBetRequest must run first, because it reads seatBetDict and saves the
        /// repeat template. SendClearRequest(true) then zeroes in-play without a refund, since the
        /// stake now belongs to the printed ticket, and empties the table.
        /// </summary>
        public void BetbuttonPressed()
        {
            SendAllBetRequest(true);
            EnablePlayButton(ButtonType.BET, false);
            EnablePlayButton(ButtonType.CLEAR, false);
            SendClearRequest(true);
        }

        /// <summary>
        /// Refunds the whole in-play stake to balance and empties the table. As with every
        /// SendClearRequest call, this happens only during COUNTDOWN.
        /// </summary>
        public void ClearBtnPressed()
        {
            DisableInputFields();
            SendClearRequest();
        }

        /// <summary>
        /// Errors from validation reach OnError, which turns them into a status message and popup.
        /// </summary>
        public void RepeatBtnPressed()
        {
            SendRebetRequest(OnError);
        }

        public void InfoBtnPressed()
        {
            UIManager.Instance.EnableInfoPanel(gameID, rulesPage);
        }

        public void DoubleBtnPressed()
        {
            SendDoubleRequest(OnError);
        }

        public void GameHistoryItemClicked(string a)
        {
            infoPanel.GetComponent<InfoPanelAB>().GHClicked(a);
        }

        /// <summary>
        /// Inserts gameIDMark at the midpoint, with the extra character of an odd length going to
        /// the second half. For example, with mark "-", "123456" becomes "123-456" and "12345"
        /// becomes "12-345". Ids shorter than two characters get the mark appended.
        /// </summary>
        public void UpdateRoomID(string roomid)
        {
            if (roomid.Length >= 2)
            {
                int index = roomid.Length / 2;
                string subPartOne = roomid.Substring(0, index);
                string subPartSecond = roomid.Substring(index, roomid.Length - index);
                roomid = subPartOne + gameIDMark + subPartSecond;
            }
            else
            {
                roomid += gameIDMark;
            }
            if (txtRoomID)
            {
                txtRoomID.text = roomid;
            }
        }

        /// <summary>
        /// Colours the text by seconds left, then sizes the bar. With totalGameTime 60 and sec 45,
        /// timeLeft is 15, the ratio 0.25, and the fill 0.75. In effect the fill equals sec divided
        /// by totalGameTime.
        /// </summary>
        public void UpdateTimer(int sec)
        {
            txtTimer.text = sec.ToString();

            if (sec <= 15 && sec > 5)
            {
                txtTimer.color = lastchanceColor;
                txtTimer.GetComponent<Outline>().enabled = false;
            }
            else if (sec <= 5)
            {
                txtTimer.color = noBetColor;
                txtTimer.GetComponent<Outline>().enabled = true;
            }
            else
            {
                txtTimer.color = normalColor;
                txtTimer.GetComponent<Outline>().enabled = false;
            }

            float timeLeft = totalGameTime - (float)sec;

            UpdateTimerBar(timeLeft / totalGameTime);
        }

        /// <summary>
        /// Takes the elapsed fraction and fills the rest. Passing 0 fills the bar completely.
        /// </summary>
        public void UpdateTimerBar(float time)
        {
            timerBg.fillAmount = 1 - time;
        }

        public void UpdateInPlayChips(int inp)
        {
            txtInPlay.text = Convert.ToString(inp);
        }

        public void UpdateWonChips(string chips)
        {
            winTxt.text = chips;
        }

        public void EnableWinLabel(bool enable)
        {
            winTxt.gameObject.SetActive(enable);
        }

        /// <summary>
        /// Only STOP_BETTING and COUNTDOWN have cases. In other states nothing is shown, and the
        /// blocker is left as it is.
        /// </summary>
        public void UpdateMsg()
        {
            switch (gameState)
            {

                case GameState.STOP_BETTING:
                    EnableBlocker(true);
                    UpdateStatusMsg(ConstantsABC_C.NO_MORE_PLAY);
                    break;

                case GameState.COUNTDOWN:
                    UpdateStatusMsg(ConstantsABC_C.PLACE_YOUR_CHIPS);
                    PlayMusic(Music.PLACE_BETS);
                    EnableBlocker(false);

                    break;
            }
        }

        /// <summary>
        /// Resets the table for a new round. Called from UpdateInitResponse when more than five
        /// seconds remain, from UpdateResetResponse while firstGame is set, and three seconds after
        /// HighlightWonNumber through Invoke.
        /// </summary>
        public void EnableBettingState()
        {
            UpdateBalance(balance);
            if (previousBet.Count > 0 || previousGroupBet.Count > 0)
                EnablePlayButton(ButtonType.REPEAT, true);

            gameSpinState = GameSpinState.SESSION;

            inPlay = 0;
            UpdateMsg();
            ShowPowerModeOnReset(powerSpinMode, powerSpinValue);

            // ClrAction runs while seatBetDict still holds bets and clears every button. The
            // dictionary is emptied right after.
            ClrAction();
            seatBetDict.Clear();
            UpdateInPlayChips(inPlay);

            // A round that ended in round two needs the new house card dealt and logged here
            // before play returns to round one.
            if (roundState == RoundState.ROUND2)
            {
                cardDealer.ResetCards();
                cardDealer.DealHouseCard(houseCard);
                scoreCard.UpdateHouseCardHistory(houseCard);
            }

            roundState = RoundState.ROUND1;

            // One-second delay, so the round-one banner appears after the result effects.
            StartCoroutine(SwitchRound(1.0f));

            EnableBlocker(false);

        }

        public void EnableBlocker(bool enabled)
        {
            if (enabled)
            {
                ButtonBlocker.gameObject.SetActive(true);
            }
            else
            {
                ButtonBlocker.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Stores the total win. A positive win shows the win label and the balance animation, and
        /// 900 or more adds the coin burst. EnableBettingState is scheduled by its method name, so
        /// renaming it stops the Invoke from finding it.
        /// </summary>
        public void HighlightWonNumber(string number, float totaWin, float andarWin, float baharWin, float doubleWin)
        {
            totalBetWinChips = totaWin;

            if (totalBetWinChips > 0)
            {
                EnableWinLabel(true);
                balanceAnim.SetActive(true);

                if (totalBetWinChips >= 900)
                {
                    ThrowCoins();
                }
            }
            else
            {

            }

            UIManager.Instance.header.EnableCloseGameBtn(true);
            EnablePlayButton(ButtonType.INFO, true);
            Invoke("EnableBettingState", 3.0f);
        }

        public void ThrowCoins()
        {
            coinPS.gameObject.SetActive(true);
            coinPS.Play();
            PlayMusic(Music.COIN_ANIMATION);
        }

        public void ShowPowerModeAfterSpin(bool powerSpinMode, int powerSpinValue)
        {
            
        }
        public void ShowPowerModeOnReset(bool powerSpinMode, int powerSpinValue)
        {
           
        }
        public void ShowPowerModeBeforeSpin(bool powerSpinMode, int powerSpinValue)
        {
          
        }


        public void ScalePowerModeOnSpin(bool powerSpinMode, int powerSpinValue)
        {
           
        }

        /// <summary>
        /// Reads houseCard as digits. The first character is outer. inner1 is the second character,
        /// or the second and third when the code has three characters. For example, "35" gives
        /// outer 3, inner 5, and "312" gives outer 3, inner 12. A non-digit character makes
        /// Int32.Parse throw FormatException.
        /// </summary>
        public void StartRoundOneDealing()
        {
            int outer = Int32.Parse(houseCard.Substring(0, 1));
            int inner1 = Int32.Parse(houseCard.Substring(1, 1));

            if (houseCard.Length == 3)
            {
                inner1 = Int32.Parse(houseCard.Substring(1, 2));
            }

            cardDealer.DealRoundOneCards(outer, inner1);
        }

        /// <summary>
        /// inPlay is set to 0 and then rebuilt from the seat bets carried over, so it counts only
        /// seatBetDict and not group bets.
        /// </summary>
        public void StartRoundTwo()
        {
            inPlay = 0;
            roundState = RoundState.ROUND2;

            StartCoroutine(SwitchRound());
            UpdateTimer(gameTime);
            EnableBlocker(false);
            // The state must be COUNTDOWN before the coroutine starts, or StartCountdown's loop
            // condition fails at once and the timer never ticks.
            ChangeState(GameState.COUNTDOWN);
            if (countdownTimerCo != null)
            {
                StopCoroutine(countdownTimerCo);
            }
            countdownTimerCo = StartCountdown();
            StopCoroutine(countdownTimerCo);
            StartCoroutine(countdownTimerCo);
            foreach (var t in seatBetDict)
            {
                inPlay += t.Value;

            }
            UpdateInPlayChips(inPlay);
        }

        /// <summary>
        /// Applies a server deduction. If balance covers it, it is subtracted. If only balance plus
        /// in-play covers it, the stake is first refunded through SendClearRequest and then
        /// subtracted. Example: balance 100, inPlay 50, data 120 takes the second branch: refund
        /// gives 150, deduction leaves 30.
        /// </summary>
        public void UpdateAdjustPointResponse(float data)
        {
            if (balance >= data)
            {
                balance -= data;
            }
            else if (balance < data && balance + inPlay >= data)
            {
                UIManager.Instance.ShowPopup(PopupManager.PopupType.MESSAGE, "Insufficient Balance..\nContact admin.");
                SendClearRequest();
                balance -= data;
            }
            UpdateBalance(balance);
            Debug.Log(data);
            UpdateStatusMsg("Rs." + data + " has been deducted from your balance.");
        }

        public void UpdateTransferPointResponse(float data)
        {
            balance += data;
            UpdateBalance(balance);
            Debug.Log(data);
            UpdateStatusMsg("Rs." + data + " has been added to your balance.");
        }

        /// <summary>
        /// Applies the join snapshot. It deals and logs the house card, takes the round from
        /// roundData, stores the limits, balance and time, and rebuilds history. It then opens
        /// betting or, with five seconds or fewer left, closes it, refreshes the displays and
        /// starts the countdown.
        /// </summary>
        public void UpdateInitResponse(float bal, int inplay, string roomID, int gTime, string rules, int singleBetLimit, int doubleBetLimit, int tripleBetLimit, bool powerSpinMode, int powerSpinValue,
                            List<SpinHistory> spinHistory, bool gameStarted, PreviousSpinDetails previousSD, string sID, string nextSpin, int totalGameT, string cardData, int roundData)
        {
            firstGame = true;

            houseCard = cardData;
            cardDealer.ResetCards();
            cardDealer.DealHouseCard(cardData);
            scoreCard.UpdateHouseCardHistory(houseCard);

            // Only 1 and 2 are recognised. Any other value leaves roundState as it was.
            if (roundData == 1)
            {
                roundState = RoundState.ROUND1;
            }
            if (roundData == 2)
            {
                roundState = RoundState.ROUND2;
            }

            totalGameTime = totalGameT;

            this.singleBetLimit = singleBetLimit;
            this.doubleBetLimit = doubleBetLimit;
            this.tripleBetLimit = tripleBetLimit;

            balance = bal;
            inPlay = inplay;
            spinID = sID;
            gameTime = gTime;

            // Positions start at 0 in server order; ShowSpinHistory passes them to the score card
            // as row indices.
            int index = 0;
            spinHistoryDict.Clear();
            foreach (var sh in spinHistory)
            {
                spinHistoryDict.Add(index, sh);
                index++;
            }
            ShowSpinHistory();

            long lastGameID = previousSD.lastGameID;

            // Five seconds or fewer is too late to bet, the same threshold StartCountdown uses to
            // close betting.
            if (gameTime <= 5)
            {
                ChangeState(GameState.STOP_BETTING);
            }
            else
            {
                EnableBettingState();
                ChangeState(GameState.COUNTDOWN);

            }

            UpdateBalance(balance);
            UpdateRoomID(spinID);
            UpdateTimer(gameTime);
            UpdateInPlayChips(inplay);
            UpdateMsg();
            ShowPowerModeBeforeSpin(powerSpinMode, powerSpinValue);

            // A zero or negative balance disables the header's password button.
            if (balance <= 0)
            {
                UIManager.Instance.header.EnablePasswordButton(false);
            }

            UpdateNextSpinTxt(nextSpin);

            countdownTimerCo = StartCountdown();
            StartCoroutine(countdownTimerCo);
            gameSpinState = GameUtil.GameSpinState.SESSION;
        }

        void UpdateNextSpinTxt(string nextSpin)
        {
        }

        /// <summary>
        /// Server time resync. gameTime is replaced and the countdown restarted, so ticking resumes
        /// from the server's value and not the drifted local one.
        /// </summary>
        public void UpdateCurrentTimeResponse(int sec)
        {
            gameTime = sec;
            UpdateTimer(sec);
            if (countdownTimerCo != null)
            {
                StopCoroutine(countdownTimerCo);
            }
            countdownTimerCo = StartCountdown();
            StopCoroutine(countdownTimerCo);
            StartCoroutine(countdownTimerCo);
        }

        /// <summary>
        /// A positive second count starts the round-two countdown with that many seconds. Zero or
        /// less deals the round-one cards from houseCard.
        /// </summary>
        public void UpdateRoundTwoResponse(int sec, Dictionary<string, int> seatBet)
        {
            if (sec > 0)
            {
                gameTime = sec;
                StartRoundTwo();
            }
            else
            {
                StartRoundOneDealing();
            }
        }

        /// <summary>
        /// The result can arrive before the local countdown ends, so WaitForGameOver holds it until
        /// gameTime reaches 0. isRound1 is taken now because roundState may change before the
        /// coroutine resumes.
        /// </summary>
        public void UpdateLuckyResponse(string luckyNumber, bool hasWin, float playAmount, float winAmount, TotalWinAmount totalWinValue, List<SpinHistory> spinHistory, float bal, string gID, bool powerSpinM, int powerSpinV)
        {
            firstGame = false;
            powerSpinValue = powerSpinV;
            powerSpinMode = powerSpinM;

            UpdateSpinHistory(spinHistory);

            if (waitForGame != null)
            {
                StopCoroutine(waitForGame);
            }

            bool isRound1 = false;

            if (roundState == RoundState.ROUND1)
            {
                isRound1 = true;
            }
            else
            {
                isRound1 = false;
            }

            waitForGame = WaitForGameOver(luckyNumber, winAmount, totalWinValue.andarWin, totalWinValue.baharWin, totalWinValue.doubleWin, hasWin, isRound1);

            StartCoroutine(waitForGame);
            // SPINNING makes UpdateResetResponse store any reset that arrives during the reveal
            // and apply it later.
            gameSpinState = GameUtil.GameSpinState.SPINNING;
        }

        public void UpdateCheckNetworkResponse(string cmd, SFSObject obj)
        {

        }

        public void UpdateBettingResponse(ISFSObject dt, float bal, int betInplay)
        {
            UIUpdate(dt);
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        /// <summary>
        /// Each array element is an object with one key, the seat, whose int value is the new
        /// total. Remove followed by Add overwrites the seat's entry.
        /// </summary>
        public void UpdateDoubleResponse(float bal, int betInplay, ISFSArray seatsChipsDoubeArr)
        {
            if (seatsChipsDoubeArr != null && seatsChipsDoubeArr.Count > 0)
            {
                foreach (SFSObject item in seatsChipsDoubeArr)
                {
                    string[] keys = item.GetKeys();
                    string seatNo = keys[0];
                    int chip = item.GetInt(seatNo);

                    UpdateChipsOnSeat(seatNo, chip);

                    seatBetDict.Remove(seatNo);
                    seatBetDict.Add(seatNo, chip);
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);

        }

        /// <summary>
        /// ClearGame also resets the score card and curChip to the default chip.
        /// </summary>
        public void UpdateClearResponse(float bal, int betInplay)
        {
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
            ClearGame();
        }

        public void UpdateStopResponse(string cmd, SFSObject obj)
        {

        }

        public void UpdateBonusResponse(bool powerMode, int powerValue)
        {
        }

        /// <summary>
        /// A reset that arrived mid-spin. hasData stays true until PopulateResetData applies it
        /// after the result wait.
        /// </summary>
        private ResetData resetData;

        /// <summary>
        /// Starts the next game. When the countdown is over or bets are still open, it deals the
        /// new house card, saves the repeat template, switches to COUNTDOWN, asks the server for
        /// the current time and restarts the countdown. Otherwise it keeps rData for
        /// WaitForGameOver to apply.
        /// </summary>
        public void UpdateResetResponse(ResetData rData)
        {
            if (gameTime == 0 || gameSpinState == GameUtil.GameSpinState.SESSION)
            {
                houseCard = rData.cardData;
                // The house card is redealt here only in round one. In round two,
                // EnableBettingState deals it when firstGame calls it.
                if (roundState == RoundState.ROUND1)
                {
                    cardDealer.ResetCards();
                    cardDealer.DealHouseCard(houseCard);
                    scoreCard.UpdateHouseCardHistory(houseCard);
                }
                if (firstGame)
                {
                    EnableBettingState();
                }

                // Saves the repeat template before anything later can empty the table.
                if (seatBetDict.Count > 0)
                {
                    previousBet.Clear();
                    foreach (var b in seatBetDict) { previousBet.Add(b.Key, b.Value); }
                }
                if (countdownTimerCo != null)
                {
                    StopCoroutine(countdownTimerCo);
                }
                countdownTimerCo = StartCountdown();
                spinID = rData.gameID;
                gameTime = rData.gameTime;

                UIManager.Instance.header.EnableCloseGameBtn(true);
                // Must come before the coroutine starts, because StartCountdown runs only in
                // COUNTDOWN or STOP_BETTING.
                ChangeState(GameState.COUNTDOWN);
                UpdateRoomID(rData.gameID);
                UpdateTimer(gameTime);
                // Cleared before the time request, so the coming current-time reply is handled as
                // fresh.
                GameController.Instance.lagProcessed = false;
                SendCurrentTimeRequest();
                StopCoroutine(countdownTimerCo);
                StartCoroutine(countdownTimerCo);
                if (resetData != null)
                {
                    resetData.hasData = false;
                }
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
        /// A ticket id of "0" means the server rejected the ticket. Any other id is accepted and
        /// printed when printing is on. In both cases the balance is set to the server's value.
        /// </summary>
        public void UpdateBetSavedResponse(GameHistory ticketData, float bal, string ticketID, string nextSpinHis)
        {
            if (ticketID == "0")
            {
                UpdateStatusMsg(ConstantsABC_C.TICKET_SAVED_FAILED);
            }

            else
            {
                UpdateStatusMsg(ConstantsABC_C.BET_ACCEPTED);
                if (UIManager.Instance.printTicket)
                    UIManager.Instance.printJob.CreateData(ticketData, PrinterComponents.PrintType.BETSAVED);
            }

            string currnT = DateTime.Now.ToString("MM-dd-yyyy hh:mm tt");

            balance = bal;
            UpdateBalance(balance);

        }

        /// <summary>
        /// A ticket id of "0" means an invalid claim. On success, balance takes the server value,
        /// and every history entry with that ticket id is printed when both print flags are on.
        /// </summary>
        public void UpdateClaimTicketResponse(string ticketID, float bal)
        {
            if (ticketID == "0")
            {
                UpdateStatusMsg(ConstantsABC_C.INVALID_CLAIM);
                UIManager.Instance.infoPanelContainer.UpdateMessage(ConstantsABC_C.INVALID_CLAIM);
            }
            else
            {
                balance = bal;
                UpdateBalance(balance);
                UpdateStatusMsg(ConstantsABC_C.TICKET_CLAIMED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(ConstantsABC_C.TICKET_CLAIMED);
                if (UIManager.Instance.printTicket && UIManager.Instance.claimPrint)
                {
                    foreach (var h in GameController.Instance.gameHistory)
                    {
                        if (h.ticketId.ToString() == ticketID)
                        {
                            UIManager.Instance.printJob.CreateData(h, PrinterComponents.PrintType.CLAIM);
                        }
                    }
                }
            }

            // On PRINT devices an open printer panel is refreshed, so it shows the claimed state.
            if (deviceType == GameDeviceType.PRINT)
            {
                if (UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
                {
                    UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel(true);
                }
            }
        }

        public void UpdateAutoClaimResponse(bool autoC)
        {
            UIManager.Instance.autoClaim = autoC;
            Debug.Log("res AutoClaim: " + UIManager.Instance.autoClaim);
            Debug.Log(autoC + " auto claim");
        }

        /// <summary>
        /// Printing needs fresh history, so LoadHistory refetches it and prints allClaimTickets
        /// once the download finishes.
        /// </summary>
        public void UpdateClaimTodayTicketResponse(float bal)
        {
            UpdateBalance(bal);
            if (UIManager.Instance.printTicket && UIManager.Instance.claimPrint)
            {
                LoadHistory(PrintType.ALL_CLAIM);
            }
            UpdateStatusMsg(ConstantsABC_C.ALL_TICKETS_CLAIMED);
            UIManager.Instance.infoPanelContainer.UpdateMessage(ConstantsABC_C.ALL_TICKETS_CLAIMED);
            if (deviceType == GameDeviceType.PRINT)
            {
                if (UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
                {
                    UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel(true);
                }
            }
        }

        public void UpdateNotClaimedResponse(string cmd, SFSObject obj)
        {

        }

        /// <summary>
        /// "0" means the cancel failed. On success, balance is updated, the printer panel refreshed
        /// and the ticket printed when cancel printing is on. In either case the matching multi-bet
        /// entry is removed.
        /// </summary>
        public void UpdateDeleteResponse(string tickId, float bal)
        {

            if (tickId == "0")
            {
                UpdateStatusMsg(ConstantsABC_C.TICKET_CANCEL_FAILED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(ConstantsABC_C.TICKET_CANCEL_FAILED);
            }
            else
            {
                balance = bal;
                UpdateBalance(balance);
                UpdateStatusMsg(ConstantsABC_C.TICKET_CANCELED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(ConstantsABC_C.TICKET_CANCELED);
                if (deviceType == GameDeviceType.PRINT)
                {
                    if (UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
                    {
                        UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel(true);
                    }
                }
                if (UIManager.Instance.printTicket && UIManager.Instance.cancelPrint)
                {
                    foreach (var h in GameController.Instance.gameHistory)
                    {
                        if (h.ticketId.ToString() == tickId)
                        {
                            UIManager.Instance.printJob.CreateData(h, PrintType.CANCEL);
                        }
                    }
                }
            }

            Debug.Log(balance);

            Debug.Log(tickId + " delete ticket");

            // If several entries share the id, the last one wins. If none match, ticket stays null
            // and Remove finds nothing to drop.
            MultiBet ticket = null;
            foreach (var multiBet in multiBetHistory)
            {
                if (multiBet.ticketID == tickId)
                {
                    ticket = multiBet;
                }
            }
            multiBetHistory.Remove(ticket);
        }

        /// <summary>
        /// Entries carry "seat" and "bet" keys. Each one overwrites the seat total locally and on
        /// its button.
        /// </summary>
        public void UpdateRebetResponse(ISFSArray seatsChipsArr, float bal, int betInplay)
        {
            if (seatsChipsArr != null && seatsChipsArr.Count > 0)
            {
                foreach (SFSObject item in seatsChipsArr)
                {
                    string seatNo = item.GetText("seat");
                    int chip = item.GetInt("bet");

                    UpdateChipsOnSeat(seatNo, chip);
                    seatBetDict.Remove(seatNo);
                    seatBetDict.Add(seatNo, chip);
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        /// <summary>
        /// A lastBet of zero or less removes the seat. A positive lastBet becomes the seat's new
        /// total and is shown through OnUndo.
        /// </summary>
        public void UpdateClrSbResponse(float bal, string seatNo, int lastBet, int betInplay)
        {
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);

            if (seatBetDict.ContainsKey(seatNo) && lastBet <= 0)
            {
                seatBetDict.Remove(seatNo);
            }
            if (lastBet > 0)
            {
                seatBetDict.Remove(seatNo);
                seatBetDict.Add(seatNo, lastBet);
                OnUndo(seatNo, lastBet);
            }
        }

        public void UpdateBetArrResponse(ISFSArray bets, int betInplay, float bal)
        {
            if (bets != null && bets.Count > 0)
            {
                foreach (SFSObject item in bets)
                {
                    int chip = item.GetInt("bet");
                    string seatNo = item.GetText("seat");

                    UpdateChipsOnSeat(seatNo, chip);

                    seatBetDict.Remove(seatNo);
                    seatBetDict.Add(seatNo, chip);
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        /// <summary>
        /// Seats whose remaining chips are zero are dropped from the table. Once none remain, Clear
        /// and Double are disabled.
        /// </summary>
        public void UpdateClrMbResponse(ISFSArray undobets, float bal, int betInplay)
        {
            if (undobets != null && undobets.Count > 0)
            {
                foreach (SFSObject item in undobets)
                {
                    int chip = item.GetInt("bet");
                    string seatNo = item.GetText("seat");

                    UpdateChipsOnSeat(seatNo, chip);

                    seatBetDict.Remove(seatNo);
                    if (chip > 0) { seatBetDict.Add(seatNo, chip); }
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);

            if (seatBetDict.Count <= 0)
            {
                EnablePlayButton(ButtonType.CLEAR, false);
                EnablePlayButton(ButtonType.DOUBLE, false);
            }
        }

        public void UpdateRandomBetResponse(ISFSArray betsArray, float bal, int betInplay)
        {
            if (betsArray != null && betsArray.Count > 0)
            {
                foreach (SFSObject item in betsArray)
                {
                    int chip = item.GetInt("bet");
                    string seatNo = item.GetText("seat");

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
        /// A positive in-play total from the server marks the bet as saved for the three-second
        /// message. Otherwise the local table is cleared and refunded.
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
                SendClearRequest();
            }
        }


        public void UpdateBetNotSavedResponse(float bal)
        {
            UIManager.Instance.UpdateStatusMsg(ConstantsABC_C.BET_NOT_ACCEPTED);
            SendClearRequest();
            UpdateBalance(bal);
        }

        /// <summary>
        /// SendClearRequest acts only in COUNTDOWN, so the state is set to COUNTDOWN just long
        /// enough for the refund and clear, then to STOP_BETTING. It is assigned directly, not
        /// through ChangeState, to avoid that method's UI work.
        /// </summary>
        public void UpdateBetErrorResponse()
        {
            Debug.Log("Bet Error");
            gameState = GameState.COUNTDOWN;
            SendClearRequest();
            gameState = GameState.STOP_BETTING;
        }

        public void UpdateStopBettingResponse()
        {
            // The false argument shows only the blocker and not a status message.
            DisableUI(false);
            GameDeviceType gameDeviceType = deviceType;
            if (gameDeviceType != GameDeviceType.NORMAL)
            { }
            else
            {
                // SendAllBetRequest reads seatBetDict, so it must run before the five-second close
                // empties the table.
                SendAllBetRequest();
                // The chips are sent, so the local close at five seconds gives none of them back.
                inPlay = 0;
            }
        }

        /// <summary>
        /// Takes lastBet chips back from one seat locally. The balance is refunded, in-play
        /// lowered, the seat or group total reduced, and the new total shown. Example: seat "07"
        /// holds 50 and lastBet is 20, so balance rises by 20 and the seat shows 30. With a
        /// positive lastBet the seat key must already exist in the chosen dictionary.
        /// </summary>
        public void SendClearSingleBetRequest(int lastBet, string seat, bool Group = false)
        {
            var data = new SFSObject();
            data.PutText("seatno", seat);
            data.PutInt("lastbet", lastBet);
            data.PutUtfString("cmd", "clrsb");
            balance += lastBet;
            inPlay -= lastBet;
            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);
            if (lastBet > 0)
            {
                if (Group)
                {
                    int tempChip = groupBetDict[seat];
                    Debug.Log(tempChip + " netCHip" + seat + " " + groupBetDict[seat]);
                    tempChip = tempChip - lastBet;
                    groupBetDict[seat] = tempChip;
                    OnUndo(seat, tempChip);
                }
                else
                {
                    int tempChip = seatBetDict[seat];
                    tempChip = tempChip - lastBet;
                    seatBetDict[seat] = tempChip;
                    OnUndo(seat, tempChip);
                }
            }

        }

        /// <summary>
        /// Refreshes the label and the shared UI manager only; the balance value itself is not
        /// changed here.
        /// </summary>
        public void UpdateBalance(float bal)
        {
            balanceTxt.text = bal.ToString();
            UIManager.Instance.UpdateBalance(bal);
        }

        /// <summary>
        /// Each entry subtracts its "bet" from that seat's total, and the sum is refunded. Example:
        /// entries of 10 and 20 on seats holding 30 and 50 leave 20 and 30, raise balance by 30 and
        /// lower in-play by 30. Every seat in the array must already be in seatBetDict.
        /// </summary>
        public void SendUndoGroupBetRequest(ISFSArray betArray)
        {
            var data = new SFSObject();
            int chipsFromPrevious = 0;
            data.PutSFSArray("undobets", betArray);
            data.PutUtfString("cmd", "clrmb");
            int chipsRequired = 0;
            chipsFromPrevious = 0;
            if (betArray != null && betArray.Count > 0)
            {
                foreach (SFSObject item in betArray)
                {
                    int chip = item.GetInt("bet");
                    string seatNo = item.GetText("seat");
                    chipsRequired += chip;
                    chipsFromPrevious = seatBetDict[seatNo];
                    chipsFromPrevious = chipsFromPrevious - chip;
                    seatBetDict[seatNo] = chipsFromPrevious;
                    OnUndo(seatNo, chipsFromPrevious);
                }
            }
            balance += chipsRequired;
            inPlay -= chipsRequired;
            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);

            if (seatBetDict.Count <= 0)
            {
                EnablePlayButton(ButtonType.CLEAR, false);
                EnablePlayButton(ButtonType.DOUBLE, false);
            }
        }

        /// <summary>
        /// Doubles the stake locally, only during COUNTDOWN. ValidateDoubleBet runs first, so an
        /// empty table or too large a total reaches onError before any change.
        /// </summary>
        public void SendDoubleRequest(Action<Exception> onError)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                    ValidateDoubleBet();

                    SFSObject data = new SFSObject();
                    data.PutUtfString("cmd", "double");
                    int chipsRequired = 0;
                    List<string> valSeats = new List<string>();
                    // A running total over seat bets, then group bets, admits a seat only while
                    // the total stays within balance. Example with balance 100 and seats of 40, 50
                    // and 30: the totals are 40, 90 and 120, so only the first two are doubled.
                    foreach (var m in seatBetDict)
                    {
                        chipsRequired += m.Value;
                        if (chipsRequired <= balance) { valSeats.Add(m.Key); }
                    }
                    foreach (var m in groupBetDict)
                    {
                        chipsRequired += m.Value;
                        if (chipsRequired <= balance) { valSeats.Add(m.Key); }
                    }

                    Debug.Log("chipsRequired after: " + chipsRequired);
                    int chipsFromPrevious = 0;
                    bool flag = false;

                    foreach (var item in valSeats)
                    {
                        bool maxLimit = false;
                        int v = 0;
                        if (seatBetDict.ContainsKey(item))
                        {
                            v = seatBetDict[item];
                        }
                        else
                        {
                            v = groupBetDict[item];
                        }
                        int doubledChips = v * 2;
                        Debug.Log("doubledChips: " + doubledChips + ",tripleBetLimit: " + tripleBetLimit);
                        // Caps are chosen by seat length. Lengths outside 1 to 3 get no cap check
                        // here.
                        switch (item.Length)
                        {
                            case 1:
                                if (doubledChips > singleBetLimit)
                                {
                                    maxLimit = true;
                                }
                                break;
                            case 2:
                                if (doubledChips > doubleBetLimit)
                                {
                                    maxLimit = true;
                                }
                                break;

                            case 3:
                                if (doubledChips > tripleBetLimit)
                                {
                                    maxLimit = true;
                                }
                                break;
                        }

                        if (!maxLimit)
                        {
                            UpdateChipsOnSeat(item, doubledChips);
                            seatBetDict[item] = doubledChips;
                            // The charge is the original value of each doubled seat. Example: 40
                            // and 50 doubled to 80 and 100 cost 90 more.
                            chipsFromPrevious += v;
                        }
                        else
                        {
                            flag = maxLimit;
                        }
                    }
                    Debug.Log("chipsRequired: " + chipsRequired + ", balance: " + balance);
                    // The message can follow a partial doubling. When both messages apply, the
                    // max-limit text replaces the points text, since UpdateStatusMsg overwrites.
                    if (chipsRequired > balance)
                    {
                        UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
                    }
                    if (flag)
                    {
                        UpdateStatusMsg(Constants.MAX_LIMIT_REACHED);
                    }
                    balance -= chipsFromPrevious;
                    inPlay += chipsFromPrevious;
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
        /// Triples the stake locally with the same running-total admission and length-based caps as
        /// SendDoubleRequest, but only over seatBetDict.
        /// </summary>
        public void SendTripleRequest(Action<Exception> onError)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                    ValidateTripleBet();
                    var data = new SFSObject();
                    data.PutUtfString("cmd", "triple");
                    int chipsRequired = 0;
                    List<string> valSeats = new List<string>();
                    foreach (var m in seatBetDict)
                    {
                        chipsRequired += m.Value;
                        if (chipsRequired <= balance) { valSeats.Add(m.Key); }
                    }

                    Debug.Log("chipsRequired after: " + chipsRequired);
                    int chipsFromPrevious = 0;
                    bool flag = false;

                    foreach (var item in valSeats)
                    {
                        bool maxLimit = false;
                        int v = 0;
                        if (seatBetDict.ContainsKey(item))
                        {
                            v = seatBetDict[item];
                        }
                        int tripledChips = v * 3;
                        Debug.Log("tripledChips: " + tripledChips + ",tripleBetLimit: " + tripleBetLimit);
                        switch (item.Length)
                        {
                            case 1:
                                if (tripledChips > singleBetLimit)
                                {
                                    maxLimit = true;
                                }
                                break;
                            case 2:
                                if (tripledChips > doubleBetLimit)
                                {
                                    maxLimit = true;
                                }
                                break;

                            case 3:
                                if (tripledChips > tripleBetLimit)
                                {
                                    maxLimit = true;
                                }
                                break;
                        }

                        if (!maxLimit)
                        {
                            UpdateChipsOnSeat(item, tripledChips);
                            seatBetDict[item] = tripledChips;
                            // Only twice the old value is charged, since the first third is
                            // already staked. Example: a seat of 30 becomes 90 and costs 60.
                            chipsFromPrevious += v * 2;
                        }
                        else
                        {
                            flag = maxLimit;
                        }
                    }
                    Debug.Log("chipsRequired: " + chipsRequired + ", balance: " + balance);
                    if (chipsRequired > balance)
                    {
                        UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
                    }
                    if (flag)
                    {
                        UpdateStatusMsg(Constants.MAX_LIMIT_REACHED);
                    }
                    balance -= chipsFromPrevious;
                    inPlay += chipsFromPrevious;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                }
                catch (Exception e)
                {
                    onError(e);
                }
            }
        }

        public void SendHistoryRequest()
        {

        }

        /// <summary>
        /// Sent only while betting is open.
        /// </summary>
        public void SendPaySlipRequest()
        {
            if (gameState == GameState.COUNTDOWN)
            {
                var data = new SFSObject();
                data.PutUtfString("cmd", "paySlip");
                SFSConnect.Instance.SendExtensionRequest("paySlip", data);
            }

        }

        /// <summary>
        /// Repeats the saved bets. The whole current table is refunded and emptied, then
        /// previousBet and previousGroupBet are placed and charged. Example: 50 on the table, a
        /// template of 80, balance 200: the refund gives 250 and the charge leaves 170, with
        /// in-play at 80.
        /// </summary>
        public void SendRebetRequest(Action<Exception> onError)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                    ValidateRebet();

                    int chipsFromPrevious = 0;
                    int chipsSelected = 0;
                    List<string> userSeat = new List<string>();
                    List<string> grpSeat = new List<string>();
                    foreach (var item in seatBetDict)
                    {
                        chipsFromPrevious += item.Value;
                        userSeat.Add(item.Key);
                    }
                    foreach (var item in groupBetDict)
                    {
                        chipsFromPrevious += item.Value;
                        grpSeat.Add(item.Key);
                    }
                    // Each current seat's display is set to 0 before the dictionaries are emptied,
                    // so no old chips stay on screen.
                    foreach (var item in userSeat)
                    {
                        seatBetDict[item] = 0;
                        UpdateChipsOnSeat(item, 0);
                    }
                    foreach (var item in grpSeat)
                    {
                        seatBetDict[item] = 0;
                        UpdateChipsOnSeat(item, 0);
                    }
                    balance += chipsFromPrevious;
                    inPlay -= chipsFromPrevious;
                    seatBetDict.Clear();
                    groupBetDict.Clear();
                    foreach (var item in previousBet)
                    {
                        int chips = item.Value;
                        string seat = item.Key;

                        UpdateChipsOnSeat(seat, chips);
                        seatBetDict[seat] = chips;
                        chipsSelected += chips;
                    }
                    foreach (var item in previousGroupBet)
                    {
                        int chips = item.Value;
                        string seat = item.Key;

                        UpdateChipsOnSeat(seat, chips);
                        groupBetDict[seat] = chips;
                        chipsSelected += chips;
                    }
                    balance -= chipsSelected;
                    inPlay += chipsSelected;

                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                    // Disabled after use, so the template is placed at most once per opening of
                    // Repeat.
                    EnablePlayButton(ButtonType.REPEAT, false);
                }
                catch (Exception e)
                {
                    onError(e);
                }
            }

        }

        /// <summary>
        /// Adds curChip to a seat. Validation comes first, so a throw leaves balance, in-play and
        /// the table unchanged. Example: curChip 10 on a seat holding 20 gives 30 and lowers
        /// balance by 10.
        /// </summary>
        public void SendBetRequest(string seat, Action<Exception> onError)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                    int chip = curChip;

                    ValidateSingleBet(chip, seat);


                    inPlay += chip;
                    balance -= chip;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);

                    int totalChipsForSeat = 0;

                    if (seatBetDict.ContainsKey(seat))
                    {
                        totalChipsForSeat = seatBetDict[seat];
                    }

                    totalChipsForSeat += chip;

                    seatBetDict[seat] = totalChipsForSeat;

                    UpdateChipsOnSeat(seat, totalChipsForSeat);
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    onError(e);
                }
            }


        }

        /// <summary>
        /// Sets a seat to an absolute amount. Only the difference is validated. Example: seat at
        /// 30, currentBet 50: 20 is validated, 30 refunded and 50 charged, a net charge of 20. A
        /// lower amount, such as 10, gives a net refund of 20.
        /// </summary>
        public void SendBetRequest(string seat, int currentBet, Action<Exception> onError)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                try
                {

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
        /// The click sound plays even when betting is closed. The chip adds to groupBetDict and is
        /// shown on the object named GroupName, while the cap check in ValidateSingleBet sums with
        /// seatBetDict for that seat.
        /// </summary>
        public void SendGroupBetRequest(string seat, string GroupName, Action<Exception> onError)
        {

            PlayMusic(Music.BUTTON);
            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                    int chip = curChip;

                    ValidateSingleBet(curChip, seat, true);


                    inPlay += chip;
                    balance -= chip;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);

                    int totalChipsForSeat = 0;

                    if (groupBetDict.ContainsKey(seat))
                    {
                        totalChipsForSeat = groupBetDict[seat];
                    }

                    totalChipsForSeat += chip;

                    groupBetDict[seat] = totalChipsForSeat;

                    UpdateChipsOnSeat(GroupName, totalChipsForSeat);
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    onError(e);
                }
            }
        }


        /// <summary>
        /// Places curChip on ten seats of one row or column. ValidateMultiBet checks all ten first,
        /// so either every seat is placed or none is.
        /// </summary>
        public void SendBetArrayRequest(int section, bool row, int tab, string name, Action<Exception> onError)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                    int valChips = 0;
                    int chipsForBet = curChip;
                    string seatNo = null;

                    ValidateMultiBet(section, row, tab, name);

                    for (int i = 0; i < 10; i++)
                    {
                        seatNo = null;
                        if (row)
                        {
                            // Section 2 builds two-digit seats. Row "3" gives "30" to "39", and
                            // column "3" gives "03", "13" … "93". Section 3 adds tab × 100 with
                            // three digits, so tab 2, row "3" gives "230" to "239".
                            // ValidateMultiBet builds the same numbers and must stay in step.
                            if (section == 2)
                            {
                                seatNo = (i + (System.Convert.ToInt32(name) * 10)).ToString("D2");
                            }
                            else if (section == 3)
                            {
                                int val = tab == 0 ? 0 : tab * 100;
                                seatNo = (val + (i + (System.Convert.ToInt32(name) * 10))).ToString("D3");
                            }
                        }
                        else
                        {
                            if (section == 2)
                            {
                                seatNo = ((i * 10) + System.Convert.ToInt32(name)).ToString("D2");
                            }
                            else if (section == 3)
                            {
                                int val2 = tab == 0 ? 0 : tab * 100;
                                seatNo = (val2 + ((i * 10) + System.Convert.ToInt32(name))).ToString("D3");
                            }
                        }
                        chipsForBet = curChip;
                        if (seatBetDict.ContainsKey(seatNo))
                        {
                            chipsForBet += seatBetDict[seatNo];
                        }
                        UpdateChipsOnSeat(seatNo, chipsForBet);
                        seatBetDict[seatNo] = chipsForBet;
                        // The charge is ten times curChip. Example: a chip of 5 costs 50.
                        valChips += curChip;
                    }
                    balance -= valChips;
                    inPlay += valChips;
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
        /// The reply comes back through UpdateCurrentTimeResponse, which restarts the countdown
        /// from the server's time.
        /// </summary>
        public void SendCurrentTimeRequest()
        {
            var data = new SFSObject();
            data.PutUtfString("cmd", "current_time");
            SFSConnect.Instance.SendExtensionRequest("current_time", data);

        }

        /// <summary>
        /// Sends each seatBetDict entry as a {seat, bet} object with the game id; group bets are
        /// not included in the array. GameController.Instance.spinID must be numeric, or
        /// Int64.Parse throws before anything is sent. The command is "bet" on NORMAL devices and
        /// "PRINTER_BET" on PRINT devices.
        /// </summary>
        public void SendAllBetRequest(bool printerBet = false)
        {
            ISFSArray jarray = new SFSArray();

            foreach (var item in seatBetDict)
            {
                var data = new SFSObject();
                data.PutText("seat", item.Key);
                data.PutInt("bet", item.Value);
                jarray.AddSFSObject(data);
            }

            var jdata = new SFSObject();
            jdata.PutSFSArray("bets", jarray);
            jdata.PutUtfString("cmd", "bet");
            jdata.PutLong("game_id", Int64.Parse(GameController.Instance.spinID));

            switch (deviceType)
            {
                case GameDeviceType.NORMAL:
                case GameDeviceType.PRINT:
                    // The repeat templates are stored at submit time: a NORMAL device's table is
                    // cleared at the five-second close, before the result or reset could copy it.
                    if (seatBetDict.Count > 0)
                    {
                        EnablePlayButton(ButtonType.REPEAT, true);
                        previousBet.Clear(); foreach (var item in seatBetDict) { previousBet.Add(item.Key, item.Value); }
                    }
                    if (groupBetDict.Count > 0)
                    {
                        EnablePlayButton(ButtonType.REPEAT, true);
                        previousGroupBet.Clear(); foreach (var item in groupBetDict) { previousGroupBet.Add(item.Key, item.Value); }
                    }
                    SFSConnect.Instance.SendExtensionRequest(deviceType == GameDeviceType.NORMAL ? "bet" : "PRINTER_BET", jdata);
                    break;
            }

        }

        /// <summary>
        /// Replaces the earlier random bets. The old seats are cleared from the table and display
        /// when the new array has entries, prevRandBets is refunded, and each new bet within its
        /// length cap is set and charged. Example: 30 refunded and new bets of 10 and 20 placed
        /// gives a net change of 0.
        /// </summary>
        public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList, int reqChips, int prevBet)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                if (betArray.Count > 0)
                {
                    foreach (var m in prevBetSeatList)
                    {
                        seatBetDict.Remove(m);
                        UpdateChipsOnSeat(m, 0);
                    }
                }
                var data = new SFSObject();
                data.PutSFSArray("bets", betArray);
                data.PutInt("section", section);
                data.PutInt("tab_index", tripleBetTabIndex);
                data.PutUtfString("cmd", "randomBet");
                balance += prevRandBets;
                inPlay -= prevRandBets;
                int valChips = 0;
                bool maxLimitReached = false;
                if (betArray != null && betArray.Count > 0)
                {
                    foreach (SFSObject item in betArray)
                    {
                        bool maxLimit = false;
                        int chip = item.GetInt("bet");
                        string seatNo = item.GetText("seat");

                        switch (seatNo.Length)
                        {
                            case 1:
                                if (chip > singleBetLimit)
                                {
                                    maxLimit = true;
                                }
                                break;
                            case 2:
                                if (chip > doubleBetLimit)
                                {
                                    maxLimit = true;
                                }
                                break;

                            case 3:
                                if (chip > tripleBetLimit)
                                {
                                    maxLimit = true;
                                }
                                break;
                        }

                        if (!maxLimit)
                        {
                            seatBetDict[seatNo] = chip;
                            UpdateChipsOnSeat(seatNo, chip);
                            valChips += chip;
                        }
                        else
                        {
                            maxLimitReached = maxLimit;
                        }

                    }
                }
                balance -= valChips;
                inPlay += valChips;
                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);

                if (maxLimitReached)
                {
                    UpdateStatusMsg(Constants.MAX_LIMIT_REACHED);
                }
            }
        }

        /// <summary>
        /// Acts only in COUNTDOWN and always ends by emptying both tables and their buttons.
        /// </summary>
        public void SendClearRequest(bool betClr = false)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                switch (deviceType)
                {
                    case GameDeviceType.PRINT:
                        // A printer submit already moved the stake onto the ticket, so in-play is
                        // zeroed with no refund.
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
                    case GameDeviceType.NORMAL:

                        balance += inPlay;
                        inPlay = 0;
                        UpdateInPlayChips(inPlay);
                        UpdateBalance(balance);
                        break;
                }
                Clear();
            }
        }

        /// <summary>
        /// Two checks. The new chips must not exceed balance, and the seat's total after adding
        /// must not exceed the fixed cap of 10000. Example: a seat at 9,995 plus 10 comes to 10,005
        /// and throws MaxLimitReachedException.
        /// </summary>
        public void ValidateSingleBet(int bet, string seat, bool groupB = false)
        {
            int val = bet;
            if (val > balance)
            {
                throw new NotEnoughCoinsException();
            }
            if (seatBetDict.ContainsKey(seat))
            {
                val += seatBetDict[seat];
            }
            if (val > 10000)
            {
                throw new MaxLimitReachedException();
            }
        }

        /// <summary>
        /// Same two checks as ValidateSingleBet, summed against groupBetDict totals.
        /// </summary>
        public void ValidateGroupBet(int bet, string seat, bool groupB = false)
        {
            int val = bet;
            if (val > balance)
            {
                throw new NotEnoughCoinsException();
            }
            if (groupBetDict.ContainsKey(seat))
            {
                val += groupBetDict[seat];
            }
            if (val > 10000)
            {
                throw new MaxLimitReachedException();
            }
        }

        /// <summary>
        /// Requires five chips' worth in balance, then checks seats "0" to "9" each against the
        /// per-seat cap.
        /// </summary>
        private void ValidateOEBet(int section, bool row, int tab, string name)
        {
            int totalChipsForSeat = curChip * 5;

            if (totalChipsForSeat > balance)
            {
                throw new NotEnoughCoinsException();
            }

            List<string> seats = new List<string>();

            seats.Clear();
            for (int i = 0; i < 10; i++)
            {
                string seatNumber = null;
                if (name == "E")
                {
                    seatNumber = i.ToString();
                    seats.Add(seatNumber);
                }
                else
                {
                    seatNumber = i.ToString();
                    seats.Add(seatNumber);
                }
            }

            foreach (var seat in seats)
            {
                int chip = curChip;
                try
                {
                    ValidateSingleBet(chip, seat);
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    throw e;
                }
            }
        }

        /// <summary>
        /// Requires ten chips' worth in balance, then checks each generated seat against the 10000
        /// cap. The first failing seat stops the check, and its exception reaches the caller.
        /// </summary>
        public void ValidateMultiBet(int section, bool row, int tab, string name)
        {
            int totalChipsForSeat = curChip * 10;
            string seatNumber = null;

            if (totalChipsForSeat > balance)
            {
                throw new NotEnoughCoinsException();
            }

            for (int i = 0; i < 10; i++)
            {
                int chip = curChip;
                seatNumber = null;
                if (row)
                {
                    if (section == 2)
                    {
                        seatNumber = (i + (System.Convert.ToInt32(name) * 10)).ToString("D2");
                    }
                    else if (section == 3)
                    {
                        int val = tab == 0 ? 0 : tab * 100;
                        seatNumber = (val + (i + (System.Convert.ToInt32(name) * 10))).ToString("D3");
                    }
                }
                else
                {
                    if (section == 2)
                    {
                        seatNumber = ((i * 10) + System.Convert.ToInt32(name)).ToString("D2");
                    }
                    else if (section == 3)
                    {
                        int val2 = tab == 0 ? 0 : tab * 100;
                        seatNumber = (val2 + ((i * 10) + System.Convert.ToInt32(name))).ToString("D3");
                    }
                }
                try
                {
                    ValidateSingleBet(chip, seatNumber);
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    throw e;
                }
            }
        }

        /// <summary>
        /// An empty table, or one whose first seat already exceeds balance, throws
        /// NotEnoughCoinsException. Twice the whole table above 10000 throws
        /// MaxLimitReachedException. Example: a table of 6,000 doubles to 12,000 and is rejected.
        /// </summary>
        public void ValidateDoubleBet()
        {
            int chipsRequired = 0;
            List<string> valSeats = new List<string>();
            foreach (var item in seatBetDict)
            {
                chipsRequired += item.Value;
                if (chipsRequired <= balance) { valSeats.Add(item.Key); }
            }

            if (valSeats.Count <= 0)
            {
                throw new NotEnoughCoinsException();
            }

            if (chipsRequired * 2 > 10000)
            {
                throw new MaxLimitReachedException();
            }
        }

        /// <summary>
        /// Same two checks as ValidateDoubleBet, run over seatBetDict.
        /// </summary>
        public void ValidateTripleBet()
        {
            int chipsRequired = 0;
            List<string> valSeats = new List<string>();
            foreach (var item in seatBetDict)
            {
                chipsRequired += item.Value;
                if (chipsRequired <= balance) { valSeats.Add(item.Key); }
            }

            if (valSeats.Count <= 0)
            {
                throw new NotEnoughCoinsException();
            }

            if (chipsRequired * 2 > 10000)
            {
                throw new MaxLimitReachedException();
            }
        }

        /// <summary>
        /// Only the template total is compared with balance. Example: a template of 80 with a
        /// balance of 70 throws NotEnoughCoinsException.
        /// </summary>
        public void ValidateRebet()
        {
            int chipsFromPrevious = 0;
            foreach (var item in seatBetDict)
            {
                chipsFromPrevious += item.Value;
            }
            int repeatChipsFromPrevious = 0;
            foreach (var item in previousBet)
            {
                repeatChipsFromPrevious += item.Value;
            }
            foreach (var item in groupBetDict)
            {
                chipsFromPrevious += item.Value;
            }
            foreach (var item in previousGroupBet)
            {
                repeatChipsFromPrevious += item.Value;
            }

            if (repeatChipsFromPrevious > balance)
            {
                throw new NotEnoughCoinsException();
            }
        }

        /// <summary>
        /// Ticks once a second while time remains and the state is COUNTDOWN or STOP_BETTING.
        /// Example: starting at 7, the second tick reaches 5 and closes betting. At 3, NORMAL
        /// devices report whether the bet was saved. At 0 the state becomes STOP_COUNTDOWN and the
        /// loop ends.
        /// </summary>
        public IEnumerator StartCountdown()
        {
            while (gameTime > 0 && (gameState == GameState.COUNTDOWN || gameState == GameState.STOP_BETTING))
            {
                yield return new WaitForSeconds(1);
                UpdateGameTimer(1, false);
                UpdateTimer(gameTime);
                if (gameTime <= 5)
                {
                    // Closes betting only on the tick that lands exactly on 5, so the close
                    // happens once.
                    if (gameTime == 5)
                    {
                        ChangeState(GameState.STOP_BETTING);
                    }
                }

                if (gameTime == 3 && deviceType == GameDeviceType.NORMAL)
                {
                    if (betSaved)
                    {
                        UpdateStatusMsg(ConstantsABC_C.BET_ACCEPTED);
                    }
                    else
                    {
                        UpdateStatusMsg(ConstantsABC_C.BET_NOT_ACCEPTED);
                    }
                }

                if (gameTime <= 0)
                {
                    ChangeState(GameState.STOP_COUNTDOWN);
                }
            }
        }

        /// <summary>
        /// Subtracts under the lock and clamps at zero, so the countdown loop and WaitForGameOver
        /// never see a negative time.
        /// </summary>
        public void UpdateGameTimer(int seconds, bool hideTimer)
        {

            lock (lock_)
            {
                gameTime -= seconds;
                if (gameTime < 0)
                { gameTime = 0; }
            }


        }

        /// <summary>
        /// With a notification, UpdateMsg shows the message for the current state, which in
        /// STOP_BETTING also raises the blocker. Without one, only the blocker is shown. The
        /// close-game button, play buttons and glow are switched off in both cases.
        /// </summary>
        public void DisableUI(bool notification = true)
        {

            DisableInputFields();
            ShowBonus(false);
            if (notification)
            {
                UpdateMsg();
            }
            else
            {
                EnableBlocker(true);
            }
            UIManager.Instance.header.EnableCloseGameBtn(false);

            EnablePlayButton(ButtonType.CLEAR, false);
            EnablePlayButton(ButtonType.DOUBLE, false);
            EnablePlayButton(ButtonType.REPEAT, false);
            EnablePlayButton(ButtonType.TRIPLE, false);
            foreach (BetButtonAB button in betButtons)
            {
                button.EnableGlowAnimation(false);
            }
        }

        /// <summary>
        /// An active GameObject named exactly seatNo must exist, because GameObject.Find returns
        /// null otherwise. The chip count given is the seat's remaining total.
        /// </summary>
        public void OnUndo(string seatNo, int chip)
        {
            int gLength = seatNo.Length;
            gLength = seatNo.Length;
            if (GameObject.Find(seatNo).GetComponent<BetButtonAB>())
            {
                BetButtonAB button = GameObject.Find(seatNo).GetComponent<BetButtonAB>();
                button.OnUndo(chip);
            }
            switch (roundState)
            {
                case RoundState.ROUND1:
                    round1.UpdateChipsOnSeat(seatNo, chip, true);
                    break;
                case RoundState.ROUND2:
                    round2.UpdateChipsOnSeat(seatNo, chip, true);
                    break;
            }

        }

        /// <summary>
        /// Finds the seat's object by name and updates the BetButtonAB on it, or else its
        /// GroupButtonAB, then the current round's panel. A normal bet (initBet false) also hides
        /// any win amount still on display.
        /// </summary>
        public void UpdateChipsOnSeat(string seatNo, int chip, bool initBet = false)
        {
            int gLength = seatNo.Length;

            if (!initBet)
            {
                winTxt.text = string.Empty;
                EnableWinLabel(false);
            }
            BetButtonAB button = new BetButtonAB();
            if (GameObject.Find(seatNo).GetComponent<BetButtonAB>())
            {
                button = GameObject.Find(seatNo).GetComponent<BetButtonAB>();
                if (initBet)
                {
                    button.valueUpdates(chip, false, initBet);
                }
                else
                {
                    button.valueUpdates(chip);
                }

            }
            else if (GameObject.Find(seatNo).GetComponent<GroupButtonAB>())
            {
                var gButton = GameObject.Find(seatNo).GetComponent<GroupButtonAB>();
                if (initBet)
                {
                    gButton.valueUpdates(chip, false, initBet);
                }
                else
                {
                    gButton.valueUpdates(chip);
                }
            }

            switch (roundState)
            {
                case RoundState.ROUND1:
                    round1.UpdateChipsOnSeat(seatNo, chip);
                    break;
                case RoundState.ROUND2:
                    round2.UpdateChipsOnSeat(seatNo, chip);
                    break;
            }

        }

        /// <summary>
        /// Also resets the score card and returns curChip to the default chip.
        /// </summary>
        public void ClearGame()
        {
            scoreCard.Reset();
            Clear();
            Reset();
        }

        public void Clear()
        {
            seatBetDict.Clear();
            groupBetDict.Clear();
            ClrAction();
        }

        /// <summary>
        /// Stores the history without drawing it; Highlight calls ShowSpinHistory after the reveal,
        /// so the new result does not appear early.
        /// </summary>
        private void UpdateSpinHistory(List<SpinHistory> dt)
        {
            spinHistoryDict.Clear();
            int index = 0;
            foreach (var sh in dt)
            {
                spinHistoryDict.Add(index, sh);
                index++;
            }
        }

        public void ShowSpinHistory()
        {
            foreach (KeyValuePair<int, SpinHistory> item in spinHistoryDict)
            {
                string lucky = item.Value.luckyNo;


                scoreCard.UpdateGamePlayHistory(item.Key, lucky, item.Value.bonusSpin, item.Value.drawTime, item.Value.isBahar);
            }
        }

        /// <summary>
        /// Polls every frame until the countdown reaches zero, then sets the win text. A stored
        /// reset is applied before dealing, so the next game's timer is already running while the
        /// cards are shown.
        /// </summary>
        private IEnumerator WaitForGameOver(string lucky, float winAmount, float andarWin, float baharWin, float doubleWin, bool hasWin, bool round1)
        {
            while (gameTime > 0)
            {
                yield return null;
            }

            if (hasWin)
            {
                UpdateWonChips(winAmount.ToString());
            }
            else
            {
                UpdateWonChips(string.Empty);
            }

            if (resetData != null && resetData.hasData)
            {
                Debug.Log("Reset Data Populated");
                PopulateResetData();
                SendCurrentTimeRequest();

            }

            StartWheelRotation(lucky, winAmount, andarWin, baharWin, doubleWin, round1);
        }

        /// <summary>
        /// Reads "bet", "seatno", "balance" and "inplay" from the server object. The balance comes
        /// from an int field, and the seat total is overwritten with the server's value.
        /// </summary>
        public void UIUpdate(ISFSObject dt)
        {
            int chip = dt.GetInt("bet");
            string seatNo = dt.GetText("seatno");
            balance = dt.GetInt("balance");
            UpdateBalance(balance);
            UpdateInPlayChips(dt.GetInt("inplay"));
            seatBetDict[seatNo] = chip;
            int gLength = seatNo.Length;
            if (GameObject.Find(seatNo).GetComponent<BetButtonAB>())
            {
                var button = GameObject.Find(seatNo).GetComponent<BetButtonAB>();
                button.valueUpdates(chip, false, false);
            }

        }

        /// <summary>
        /// Deferred form of UpdateResetResponse, run from WaitForGameOver. It resets the table and
        /// repeat button, sets the new time and room id, and restarts the countdown after a
        /// time-sync request. The coroutine object is created before gameTime is set, but it reads
        /// gameTime only once it starts.
        /// </summary>
        private void PopulateResetData()
        {
            if (countdownTimerCo != null)
            {
                StopCoroutine(countdownTimerCo);
            }
            countdownTimerCo = StartCountdown();
            gameTime = resetData.gameTime;
            UpdateBalance(balance);
            houseCard = resetData.cardData;

            UIManager.Instance.header.EnableCloseGameBtn(true);

            if (previousBet.Count > 0 || previousGroupBet.Count > 0)
                EnablePlayButton(ButtonType.REPEAT, true);

            inPlay = 0;
            UpdateMsg();
            Debug.Log("reset powerSpinMode: " + powerSpinMode);
            Debug.Log("reset powerSpinValue: " + powerSpinValue);
            ShowPowerModeOnReset(powerSpinMode, powerSpinValue);

            ClrAction();
            UpdateRoomID(resetData.gameID);
            UpdateTimer(gameTime);
            GameController.Instance.lagProcessed = false;
            seatBetDict.Clear();
            UpdateInPlayChips(inPlay);
            SendCurrentTimeRequest();
            StopCoroutine(countdownTimerCo);
            StartCoroutine(countdownTimerCo);
            if (resetData != null)
            {
                resetData.hasData = false;
            }
        }

        /// <summary>
        /// Parses the lucky number. outer is the first character as text. inner1 is the second
        /// digit. inner2 is the third digit, or the third and fourth when the string has four
        /// characters. Example: "1207" gives "1", 2 and 7. At least three characters are required.
        /// </summary>
        public void StartWheelRotation(string luckyNo, float totalWon, float andarW, float baharW, float doubleW, bool round1)
        {
            string outer = luckyNo.Substring(0, 1);
            int inner1 = Int32.Parse(luckyNo.Substring(1, 1));
            int inner2 = Int32.Parse(luckyNo.Substring(2, 1));

            if (luckyNo.Length == 4)
            {
                inner2 = Int32.Parse(luckyNo.Substring(2, 2));
            }

            cardDealer.StartDealing(outer, inner1, inner2, totalWon > 0, round1);
            StartCoroutine(Highlight(outer, totalWon, andarW, baharW, doubleW));
        }

        /// <summary>
        /// Timeline after dealing starts. At 5 s, the bonus image and the win dialog, or for a loss
        /// a refund and Repeat. About 1 s later, the stop sound. About 1.6 s after that,
        /// HighlightWonNumber, which schedules EnableBettingState 3 s on. About 1 s later, a full
        /// green timer bar. About 3 s later, the repeat copy and button clears.
        /// </summary>
        private IEnumerator Highlight(string outer, float totalWon, float single, float doubleW, float triple)
        {
            yield return new WaitForSeconds(5.0f);

            if (GameController.Instance.playerBonus)
            {
                ShowBonus(true);
            }

            if (totalWon > 0)
            {
                audioManager.StopWheelSpin();
                PlayMusic(Music.WIN);
                winDialog.SetWinData(totalWon);
            }
            else
            {
                // A loss refunds whatever is still in play, but only if the state is COUNTDOWN at
                // this moment.
                SendClearRequest();
                EnablePlayButton(ButtonType.REPEAT, true);
            }

            yield return new WaitForSeconds(1.0f);

            PlayMusic(Music.WHEEL_STOP);
            ScalePowerModeOnSpin(powerSpinMode, powerSpinValue);
            yield return new WaitForSeconds(1.6f);

            PlayMusic(Music.WHEEL_STOP);
            HighlightWonNumber(outer, totalWon, single, doubleW, triple);
            ShowPowerModeAfterSpin(powerSpinMode, powerSpinValue);

            ShowSpinHistory();
            yield return new WaitForSeconds(1.0f);

            // Passing 0 to UpdateTimerBar fills the bar completely.
            timerBg.color = Color.green;
            UpdateTimerBar(0f);


            yield return new WaitForSeconds(3.0f);

            if (seatBetDict.Count > 0)
            {
                previousBet.Clear();
                foreach (var item in seatBetDict)
                {
                    previousBet.Add(item.Key, item.Value);
                }
            }

            foreach (BetButtonAB button in betButtons)
            {
                button.Clear();
            }

            round1.Clear();
            round2.Clear();
            cardDealer.EnableDealer(false);
        }



        /// <summary>
        /// Clears every bet button, group button and round panel, summing the seatBetDict amounts
        /// for their seats. With nothing placed, Clear, Double and Bet are disabled. Repeat is
        /// enabled whenever a template exists, and Info is always enabled.
        /// </summary>
        public void ClrAction()
        {
            int totalBetPlaced = 0;

            round1.Clear();
            round2.Clear();

            foreach (BetButtonAB button in betButtons)
            {
                button.Clear();
                if (seatBetDict.ContainsKey(button.seat))
                {
                    totalBetPlaced += seatBetDict[button.seat];
                }
            }

            foreach (GroupButtonAB button in grpBetButtons)
            {
                button.Clear();
                if (seatBetDict.ContainsKey(button.seat))
                {
                    totalBetPlaced += seatBetDict[button.seat];
                }
            }

            if (totalBetPlaced <= 0)
            {
                EnablePlayButton(ButtonType.CLEAR, false);
                EnablePlayButton(ButtonType.DOUBLE, false);
                EnablePlayButton(ButtonType.BET, false);
            }
            if (previousBet.Count > 0 || previousGroupBet.Count > 0)
                EnablePlayButton(ButtonType.REPEAT, true);
            EnablePlayButton(ButtonType.INFO, true);
            
        }

        public void Reset()
        {
            curChip = selectedChip[0].GetComponent<BetChipAB>().chips;
        }

        /// <summary>
        /// Stops every coroutine on this component, including the countdown, the message timer and
        /// any pending result. STOP_COUNTDOWN keeps a later StartCountdown from looping.
        /// </summary>
        public void StopGame()
        {
            StopAllCoroutines();

            audioManager.StopWheelSpin();

            ChangeState(GameState.STOP_COUNTDOWN);
        }

        /// <summary>
        /// Silent while INITIATED, so setup steps make no sound.
        /// </summary>
        public void PlayMusic(Music music)
        {
            if (gameState != GameState.INITIATED)
                audioManager.PlayMusic(music);
        }

        /// <summary>
        /// Builds the REST query for today. Local midnight minus the Unix epoch, in milliseconds
        /// with no decimals, is sent as both from and to. The current UTC time goes in the time
        /// field.
        /// </summary>
        public void LoadHistory(PrintType printType)
        {
            DateTime unixRoot = new DateTime(1970, 1, 1);
            DateTime dateFrom = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);

            TimeSpan unixTimeStampInTicks = (dateFrom) - unixRoot;

            string thirtyMindaysago = unixTimeStampInTicks.TotalMilliseconds.ToString("####");

            string tm = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);

            string url = GameController.baseURL + "printerGameResultREST/index?username=" + GameController.Instance.userName + "&game=" + gameID + "&gametype=" + UIManager.Instance.gameTimerIndex + "&fromDate=" + thirtyMindaysago + "&toDate=" + thirtyMindaysago + "&time=" + tm;

            Debug.Log(url);

            StartCoroutine(LoadData(url, printType));
        }

        /// <summary>
        /// Returns the response text once the request is done, and "not loaded" before that.
        /// </summary>
        string jsonData(WWW url)
        {
            if (url.isDone)
            {
                return url.text;
            }
            else
                return "not loaded";
        }

        /// <summary>
        /// Waits for the download, then replaces GameController's history with the tickets in the
        /// JSON "data" array. Each field must be present with the cast type, or the cast throws and
        /// the coroutine stops before the list is refilled.
        /// </summary>
        IEnumerator LoadData(string url, PrintType printType)
        {
            string data = string.Empty;
            WWW www = new WWW(url);

            while (!www.isDone)
            {
                yield return null;
            }

            data = jsonData(www);
            var jsonData1 = JsonMapper.ToObject(data);
            var jsonAttributes = jsonData1["data"];

            GameController.Instance.gameHistory.Clear();

            for (int i = 0; i < jsonAttributes.Count; i++)
            {
                int ticketID = (int)jsonAttributes[i]["ticketId"];
                int playedChips = (int)jsonAttributes[i]["playedChips"];
                int winChips = (int)jsonAttributes[i]["winChips"];
                bool claimed = (bool)jsonAttributes[i]["claimed"];
                int gameId = (int)jsonAttributes[i]["gameId"];
                var commPoints = (double)jsonAttributes[i]["stokezPoints"];
                string luckyNo = (string)jsonAttributes[i]["luckyNo"];
                int powerSpinVal = (int)jsonAttributes[i]["bonusSpinVal"];
                string drawTime = nextSpinHis;
                string ticketTime = (string)jsonAttributes[i]["ticketTime"];
                bool cancelled = (bool)jsonAttributes[i]["cancelled"];
                bool bonusSpin = (bool)jsonAttributes[i]["bonusSpin"];
                int sPoint = (int)jsonAttributes[i]["startChips"];
                int ePoint = (int)jsonAttributes[i]["endChips"];

                List<Bets> one = new List<Bets>();
                List<Bets> two = new List<Bets>();
                List<Bets> three = new List<Bets>();
                List<GroupBets> grp = new List<GroupBets>();

                // Inserts gameIDMark at the midpoint of the game id, the same way UpdateRoomID
                // does.
                string gIDS = gameId.ToString();
                int index = gIDS.Length / 2;
                string subPartOne = gIDS.Substring(0, index);
                string subPartSecond = gIDS.Substring(index, gIDS.Length - index);
                gIDS = subPartOne + gameIDMark + subPartSecond;

                for (int b = 0; b < jsonAttributes[i]["bets"].Count; b++)
                {
                    string seatNo = (string)jsonAttributes[i]["bets"][b]["seatNo"];
                    int chips = (int)jsonAttributes[i]["bets"][b]["chips"];
                    Debug.Log(jsonAttributes[i]["bets"][b]);

                    double prize = (double)jsonAttributes[i]["bets"][b]["prize"];

                    Bets bt = new Bets(seatNo, chips, prize);

                    // Bets are sorted into lists by seat-string length, 1, 2 or 3, and each list
                    // is ordered by seat string. Seats of any other length are left out.
                    if (seatNo.Length == 1)
                    {
                        one.Add(bt);
                    }
                    else if (seatNo.Length == 2)
                    {
                        two.Add(bt);
                    }
                    else if (seatNo.Length == 3)
                    {
                        three.Add(bt);
                    }

                }
                one.Sort((Bets x, Bets y) => x.seatNo.CompareTo(y.seatNo));
                two.Sort((Bets x, Bets y) => x.seatNo.CompareTo(y.seatNo));
                three.Sort((Bets x, Bets y) => x.seatNo.CompareTo(y.seatNo));

                for (int b = 0; b < jsonAttributes[i]["groupBets"].Count; b++)
                {
                    string group = (string)jsonAttributes[i]["groupBets"][b]["group"];
                    string seatNo = (string)jsonAttributes[i]["groupBets"][b]["seatNo"];
                    int chips = (int)jsonAttributes[i]["groupBets"][b]["chips"];
                    double prize = (double)jsonAttributes[i]["groupBets"][b]["prize"];

                    GroupBets gb = new GroupBets(group, seatNo, chips, prize);
                    grp.Add(gb);

                }

                GameHistory gh = new GameHistory(gIDS, playedChips, winChips, claimed, ticketID, one, two, three, luckyNo, powerSpinVal, drawTime, ticketTime, cancelled, commPoints, grp, bonusSpin, sPoint, ePoint);
                GameController.Instance.gameHistory.Add(gh);
            }

            if (UIManager.Instance.printTicket)
            {
                // BETSAVED prints the entry matching the class field ticketID. AUTO_CLAIM prints
                // this game's tickets, and ALL_CLAIM prints the ids in allClaimTickets.
                if (printType == PrintType.BETSAVED)
                {
                    foreach (var h in GameController.Instance.gameHistory)
                    {
                        if (h.ticketId.ToString() == ticketID)
                        {
                            UIManager.Instance.printJob.CreateData(h, printType);
                        }
                    }
                }
                else if (printType == PrintType.AUTO_CLAIM)
                {
                    PrintTickets(printType);
                }
                else if (printType == PrintType.ALL_CLAIM)
                {
                    PrintAllTickets(printType);
                }
            }
        }

        /// <summary>
        /// Prints each history entry whose gameId equals gameID, numbering the prints from 0.
        /// </summary>
        void PrintTickets(PrintType printType)
        {
            int printIndex = 0;
            foreach (var h in GameController.Instance.gameHistory)
            {
                if (h.gameId == gameID)
                {
                    UIManager.Instance.printJob.CreateData(h, printType, printIndex);
                    printIndex++;
                }
            }
        }

        /// <summary>
        /// Prints in allClaimTickets order with the list index as print index. An id missing from
        /// history leaves a gap in the numbering.
        /// </summary>
        void PrintAllTickets(PrintType printType)
        {
            for (int i = 0; i < allClaimTickets.Count; i++)
            {
                foreach (var h in GameController.Instance.gameHistory)
                {
                    if (h.ticketId == allClaimTickets[i])
                    {
                        UIManager.Instance.printJob.CreateData(h, printType, i);
                    }
                }
            }

        }

    }
}
