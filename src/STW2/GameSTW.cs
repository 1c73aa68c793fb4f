/*
 * Runs one wheel betting table on the client. Seats "0" to "9" take chips, a per-second countdown
 * closes betting, and a number sent by the server drives the wheel spin and the payout display.
 * Server messages arrive through the Update...Response methods, which move the table through
 * ChangeState and store the result, win and bonus data that the spin and result states read later.
 * Player actions go through the Send... methods: each checks the balance and the per-seat limit,
 * then changes seatBetDict, inPlay and the balance held on GameController before refreshing seats
 * and labels. Bets reach the server in one batch from SendAllBetRequest, which the Bet button
 * calls and which, on normal devices, also runs when the server stops betting. A reset message
 * restarts the countdown at once between rounds, or waits in resetData until the drawn number has
 * been handed to the wheel.
 */
namespace STW2 {

    using Aptitude;
    using GameUtil;
    using Sfs2X.Entities.Data;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;

    // Game class to control all functions of game
    [RequireComponent(typeof(AudioManager_STW))]
    public class GameSTW : MonoBehaviour, GameUtil.GameCentre {
        /// <summary>
        /// Static, so every GameSTW shares this one list. It is emptied on each INITIATED
        /// transition, and OnCancelSpecificBetClick reads the entry for seat N at position N minus
        /// one.
        /// </summary>
        [Space]
        internal static List<Button_STW> betButtons = new List<Button_STW>();
        /// <summary>
        /// Guards the gameTime decrement in UpdateGameTimer.
        /// </summary>
        [Space]
        private readonly object lock_ = new object();
        /// <summary>
        /// Spin history keyed by each entry's position in the last list the server sent, with 0 for
        /// the first entry. It is rebuilt whole on init and on each result, never merged.
        /// </summary>
        private Dictionary<int, SpinHistory> spinHistoryDict = new Dictionary<int, SpinHistory>();
        /// <summary>
        /// Current phase. The countdown loop reads it, the bet senders act only in COUNTDOWN, and
        /// PlayMusic is silent in STOP_COUNTDOWN. Reset handling and StopGame assign it directly,
        /// which skips ChangeState's entry work.
        /// </summary>
        private GameState gameState;
        /// <summary>
        /// NORMAL or PRINT, set in InitGame. It decides whether the stake is refunded at the close,
        /// which of Bet or Repeat is shown, and which server command carries the bets.
        /// </summary>
        private GameDeviceType deviceType;
        /// <summary>
        /// SESSION from when betting opens, SPINNING from the result message onwards.
        /// UpdateResetResponse uses it to decide whether a reset is applied now or deferred.
        /// </summary>
        private GameSpinState gameSpinState;

        /// <summary>
        /// UNIQUE uses this game's own infoPanel. Any other value sends the info button to
        /// UIManager's shared panel, and only COMMON refreshes the shared printer panel after
        /// ticket changes.
        /// </summary>
        public InfoPanelType infoPanelType;

        [Header("Wheel Components")]
        public WheelController_STW wheelController;

        [Header("Button Components")]
        public GameObject singleBetPrefab;

        [Space]
        public Transform singleBtnContainer;

        [Space]
        [Header("Buttons")]
        public Button clearBtn;

        public Button repeatBtn;
        public Button doubleBtn;
        public Button evenBtn;
        public Button oddBtn;
        public Button betBtn;
        public Button CancelSpecificBet;
        public Button exitBtn;

        [Space]
        public Button[] randomButton;

        [Space]
        public Button infoBtn;

        [Space]
        public Sprite btnEnableSprite;

        public Sprite btnDiableSprite;

        [Space]
        public Sprite normalBG;

        public Sprite selectedBG;

        [Space]
        [Header("Bet Chips")]
        public BetChipController_STW betChipsController;

        /// <summary>
        /// Seconds left in the round. The countdown subtracts one per second and clamps at 0, and
        /// the init, current-time and reset messages overwrite it.
        /// </summary>
        [Space]
        [Header("Timer Components")]
        [Range(0, 180)]
        public int gameTime;

        /// <summary>
        /// Full round length from the init message. UpdateTimer divides by it to set the timer
        /// fill.
        /// </summary>
        public int totalGameTime;
        /// <summary>
        /// Indexed by seat number, so it needs at least ten entries, one for each seat 0 to 9.
        /// </summary>
        public Color[] numberColors;
        public string gameName;
        /// <summary>
        /// Set by InitGame. It goes into the history URL and is matched against history entries
        /// when auto-claim tickets are printed.
        /// </summary>
        public string gameID;

        /// <summary>
        /// Timer colour above 15 seconds. lastChanceTimeColor covers 6 to 15 and noBetTimeColor
        /// covers 5 and below, as UpdateTimer chooses.
        /// </summary>
        [Space]
        public Color normalTimeColor;

        public Color lastChanceTimeColor;
        public Color noBetTimeColor;

        [Space]
        public Text timerTxt;

        /// <summary>
        /// Its fill shows how much of the round has passed, and its Animator blinks from 15 seconds
        /// down.
        /// </summary>
        public Image timerBG;

        [Space]
        public Text inplayTxt;

        public Text winTxt;
        public Text balanceTxt;
        public Text roomIDTxt;

        /// <summary>
        /// Shown inside instructionPanel, which UpdateStatusMsg opens for three seconds per
        /// message.
        /// </summary>
        [Space]
        [Header("StatusMsg")]
        public Text statusMsgTxt;

        public InstructionPanel instructionPanel;

        [Space]
        public ScoreCard_STW scoreCard;

        /// <summary>
        /// Active while bets may not be placed: from init until betting opens, and from the close
        /// until EnableBettingState runs again.
        /// </summary>
        [Space]
        public GameObject buttonBlocker;

        [Space]
        [Header("Info Components")]
        public Transform infoLayer;

        public Windialog_STW winDialog;
        public InfoPanel_STW infoPanel;

        // Game variables

        // gameTime -> remaining game time

        // seatBetDict -> key = seatno, value = total chips placed for that seat

        // inplay -> total chip placed
        public int inPlay;

        /// <summary>
        /// Inserted in the middle of room and ticket game ids before they are shown; UpdateRoomID
        /// shows the split.
        /// </summary>
        public string gameIDMark;

        [HideInInspector]
        public string nextSpin;

        /// <summary>
        /// LoadData copies this into every history entry's draw time.
        /// </summary>
        [HideInInspector]
        public string nextSpinHis;

        /// <summary>
        /// LoadData prints the BETSAVED history entry whose ticket id equals this field.
        /// UpdateBetSavedResponse has a parameter of the same name and does not assign this field.
        /// </summary>
        [HideInInspector]
        public string ticketID;

        /// <summary>
        /// The bonus flag and value are passed to the wheel with each spin. The init, bonus and
        /// result messages set them, and init forces the value to 1 when the bonus is off.
        /// </summary>
        public bool bonusSpin;
        public int bonusValue;
        /// <summary>
        /// winTotal, totalWinAmount and winNumer are stored before the spin starts. SHOWING_RESULT
        /// reads them once the wheel reports completion.
        /// </summary>
        private TotalWinAmount winTotal;
        private float totalWinAmount;
        private string winNumer;

        // singleBetLimit -> Retruns max bet limit for single bet
        private int singleBetLimit;

        // previousBetDict -> Stores only one previous bet to be used for repeat button
        public Dictionary<string, int> previousBetDict = new Dictionary<string, int>();

        /// <summary>
        /// A ticket delete removes entries from this list by ticket id.
        /// </summary>
        public LinkedList<MultiBet> multiBetHistory = new LinkedList<MultiBet>();

        [Space]
        [Header("Printer Components")]
        public GameObject drawTimePanel;

        /// <summary>
        /// Shows the next spin time taken from the init and reset messages.
        /// </summary>
        public Text drawTime;

        [Space]
        public Sprite rulesPage;

        [Space]
        public Text currentDate;

        /// <summary>
        /// The balance animation is switched on by a win result and off at init. coinPS plays
        /// through ThrowCoins.
        /// </summary>
        public GameObject balanceAnim;
        public ParticleSystem coinPS;
        /// <summary>
        /// Local stake per seat key, "0" to "9". Bet actions change it at once, without waiting for
        /// a server reply. The server's rebet, bet-array, random and undo replies overwrite
        /// entries. It is emptied when betting reopens, on clear, and at the close on normal
        /// devices.
        /// </summary>
        public Dictionary<string, int> seatBetDict = new Dictionary<string, int>();
        /// <summary>
        /// Looked up on each access. RequireComponent on the class keeps an AudioManager_STW on the
        /// same object.
        /// </summary>
        internal AudioManager_STW audioManager { get { return GetComponent<AudioManager_STW>(); } }

        // recentBetSeat -> Stores the last seat placed, to be used in TBC
        public int recentBetSeat;

        // gameTime -> countdown timer
        public int gameTimeR { get { return this.gameTime; } set { this.gameTime = value; } }

        public string gameNameR { get { return gameName; } }

        // Balance Property
        public float balance {
            // The balance lives on the GameController singleton, so other code reading
            // playerBalance sees every change made here. Code in this class refreshes the labels
            // separately through UpdateBalance.
            get {
                return GameController.Instance.playerBalance;
            }
            set {
                GameController.Instance.playerBalance = value;
            }
        }

        public bool playerBonus { get { return GameController.Instance.playerBonus; } set { GameController.Instance.playerBonus = value; } }
        /// <summary>
        /// Handles to the running status-message, game-over and countdown coroutines. They are kept
        /// so that a restart can stop the earlier run first.
        /// </summary>
        private IEnumerator messageIenum;
        private IEnumerator waitForGame;
        /// <summary>
        /// A reset that arrived mid-round. It is held with hasData set until WaitForGameOver
        /// applies it after the spin starts.
        /// </summary>
        private ResetData resetData;
        /// <summary>
        /// True from the init message until the first result message. A reset arriving in that
        /// window also reopens betting.
        /// </summary>
        private bool firstGame;
        /// <summary>
        /// Set from the bet reply. At 3 seconds, normal devices show the accepted or not-accepted
        /// message based on it.
        /// </summary>
        private bool betSaved;
        private IEnumerator countdownTimerCo;
        /// <summary>
        /// Filled with the keys "0" to "9" by InitSecBetSlots. Random bets draw their seats from a
        /// copy of this list.
        /// </summary>
        [HideInInspector]
        private List<string> sectionSlots = new List<string>();         // For storing the available slots in a section

        // Ticket ids to print after all tickets are claimed
        public List<int> allClaimTickets = new List<int>();

        /// <summary>
        /// Rewrites the clock label every frame in a 12-hour format with an AM or PM marker.
        /// </summary>
        private void Update() {
            currentDate.text = DateTime.Now.ToString("dd-MM-yyyy") + " " + DateTime.Now.ToString("hh:mm:ss tt");
        }

        // Quit Button o
        private void Quit() {
            UIManager.Instance.CloseGameRoom();
        }

        // Change the current state to new state
        private void ChangeState(GameState gameS) {
            // Stores the new state first, then runs that state's entry work. STOP_COUNTDOWN has no
            // case, so entering it only changes the field. SHOWING_RESULT ends by entering
            // COUNTDOWN itself.
            this.gameState = gameS;
            switch (gameS) {
                case GameState.INITIATED:
                    // SESSION here lets a reset message that arrives before the first result be
                    // applied at once.
                    gameSpinState = GameSpinState.SESSION;

                    // On normal devices, SwitchBet(true) a few lines below turns Bet back on and
                    // hides Repeat, so both device types start with Bet visible.
                    switch (deviceType) {
                        case GameDeviceType.NORMAL:
                            betBtn.gameObject.SetActive(false);
                            break;

                        case GameDeviceType.PRINT:
                            betBtn.gameObject.SetActive(true);
                            break;
                    }
                    // Disable blink animation on game start
                    timerBG.GetComponent<Animator>().enabled = false;

                    // Enable the draw time panel
                    drawTimePanel.SetActive(true);

                    audioManager.StopWheelSpin();

                    // Disable the instruction panel
                    instructionPanel.EnablePanel(false);

                    // Disable the info panel
                    infoPanel.EnablePanel(false);

                    // Clear the buttons on each game start
                    betButtons.Clear();

                    // Enable Bet button and disable Repeat button
                    SwitchBet(true);

                    // Each handler plays its sound before acting, except Bet and CancelSpecific,
                    // which act first. Exit plays no sound.
                    clearBtn.onClick.AddListener(() => { PlayMusic(Music.UNDO); OnClearBtnClick(); });
                    doubleBtn.onClick.AddListener(() => { PlayMusic(Music.CHIPS); OnDoubleBtnClick(); });
                    repeatBtn.onClick.AddListener(() => { PlayMusic(Music.CHIPS); OnRepeatBtnClick(); });
                    evenBtn.onClick.AddListener(() => { PlayMusic(Music.CHIPS); OnEvenBtnClick(); });
                    oddBtn.onClick.AddListener(() => { PlayMusic(Music.CHIPS); OnOddBtnClick(); });
                    infoBtn.onClick.AddListener(() => { PlayMusic(Music.CHIPS); OnInfoBtnClick(); });
                    betBtn.onClick.AddListener(() => { OnBetBtnClick(); PlayMusic(Music.CHIPS); });
                    CancelSpecificBet.onClick.AddListener(() => { OnCancelSpecificBetClick(); PlayMusic(Music.CHIPS); });
                    exitBtn.onClick.AddListener(() => Quit());

                    // Every game button starts disabled without blinking. COUNTDOWN re-enables
                    // Even, Odd and Info, and EnableBettingState or SendAllBetRequest enable
                    // Repeat.
                    EnableGameButtons(ButtonType.INFO, false);
                    EnableGameButtons(ButtonType.CLEAR, false);
                    EnableGameButtons(ButtonType.CANCELSPECIFIC, false);
                    EnableGameButtons(ButtonType.REPEAT, false);
                    EnableGameButtons(ButtonType.DOUBLE, false);
                    EnableGameButtons(ButtonType.EVEN, false);
                    EnableGameButtons(ButtonType.ODD, false);
                    EnableGameButtons(ButtonType.BET, false);
                    balanceAnim.SetActive(false);
                    coinPS.gameObject.SetActive(false);

                    // Rebuilds the seat buttons and the random-bet pool, raises the blocker, and
                    // zeroes the chips, win and status text. The blocker stays up until
                    // EnableBettingState runs.
                    wheelController.Reset();
                    InitButtonPanels();
                    EnableBlocker(true);
                    scoreCard.Reset();
                    betChipsController.ResetChips();
                    betChipsController.SelectChip(0);
                    UpdateInPlayChips(0);
                    UpdateWinChips(0);
                    EnableWinLabel(false);
                    winDialog.DisablePanel();
                    UpdateBalance(this.balance);
                    UpdateStatusMsg("");
                    break;

                // Reached from init and from SHOWING_RESULT. Resets set the state directly and
                // skip this block. Only Even, Odd and Info are unlocked here.
                case GameState.COUNTDOWN:
                    EnableGameButtons(ButtonType.EVEN, true);
                    EnableGameButtons(ButtonType.ODD, true);
                    infoPanel.EnablePanel(false);
                    timerBG.GetComponent<Animator>().enabled = false;
                    EnableGameButtons(ButtonType.INFO, true);
                    break;

                // Entered at 5 seconds by the countdown, or at init when 5 or fewer seconds
                // remain. Every bet control and the close button stay locked until the result is
                // shown.
                case GameState.STOP_BETTING:
                    switch (deviceType) {
                        case GameDeviceType.NORMAL:
                            // On normal devices the stake still in play is refunded before the
                            // wheel spins; the bets the server received through
                            // UpdateStopBettingResponse are no longer in play.
                            this.balance += this.inPlay;
                            seatBetDict.Clear();
                            this.inPlay = 0;
                            UpdateInPlayChips(inPlay);
                            UpdateBalance(this.balance);
                            Clear();
                            break;
                    }
                    UIManager.Instance.header.EnableCloseGameBtn(false);
                    wheelController.ResetWheelComponents();
                    PlayMusic(Music.NO_MORE_BET);
                    infoPanel.EnablePanel(false);
                    this.EnableBlocker(true);
                    UIManager.Instance.EnablePanelContainer();
                    DisableInputFields();
                    EnableGameButtons(ButtonType.INFO, false);
                    EnableGameButtons(ButtonType.CLEAR, false);
                    EnableGameButtons(ButtonType.CANCELSPECIFIC, false);
                    EnableGameButtons(ButtonType.REPEAT, false);
                    EnableGameButtons(ButtonType.EVEN, false);
                    EnableGameButtons(ButtonType.ODD, false);
                    EnableGameButtons(ButtonType.DOUBLE, false);
                    break;

                // Clears the previous highlight before StartLuckyDraw starts the wheel.
                case GameState.SPINNING:
                    wheelController.highlight.ResetResult();
                    break;

                case GameState.SHOWING_RESULT:
                    EnableWinLabel(true);
                    // Redraws the score card from the history that UpdateLuckyResponse stored.
                    scoreCard.ShowSpinHistory(this.spinHistoryDict);
                    string winningSeat = winNumer;
                    // The winning seat is found by child name, which InitSingleButtons sets to the
                    // seat number. The seat's second child holds the highlight Animator.
                    GameObject seat = singleBtnContainer.transform.Find(winningSeat).gameObject;

                    // singleWin drives the seat highlight, while totalWinAmount drives the
                    // message, dialog and balance animation, so either can show without the other.
                    // Wins of 900 or more also throw coins.
                    if (winTotal.singleWin > 0) {
                        // Play the highlight animation on winning seat
                        seat.transform.GetChild(1).GetComponent<Animator>().enabled = true;
                    }

                    if (totalWinAmount > 0) {
                        UpdateStatusMsg(Constants_STW.YOU_WIN);
                        PlayMusic(Music.WIN);
                        winDialog.SetWinData(this.totalWinAmount, winTotal);
                        balanceAnim.SetActive(true);
                        if (totalWinAmount >= 900) {
                            ThrowCoins();
                        }
                    }
                    UpdateBalance(this.balance);
                    UIManager.Instance.header.EnableCloseGameBtn(true);
                    EnableGameButtons(ButtonType.INFO, true);

                    // Entering COUNTDOWN re-enables Even, Odd and Info right away.
                    // EnableBettingState runs two seconds later, clears the stake and lowers the
                    // blocker.
                    ChangeState(GameState.COUNTDOWN);

                    // Invoke finds the method by its name string, so renaming EnableBettingState
                    // breaks this call without any compile error.
                    this.Invoke("EnableBettingState", 2);
                    break;
            }
        }

        public void ThrowCoins() {
            coinPS.gameObject.SetActive(true);
            coinPS.Play();
            PlayMusic(Music.COIN_ANIMATION);
        }

        internal void DisableInputFields() {
            foreach (Button_STW button in betButtons) {
                button.DisableInputField();
            }
        }

        // Enable or Disable the blocker, which stops user player from placing bets
        private void EnableBlocker(bool v) {
            this.buttonBlocker.SetActive(v);
        }

        /// <summary>
        /// Opens a new betting round. It refreshes the balance and prompt, offers Repeat when a
        /// previous bet is stored, empties the local stake and lowers the blocker. inPlay and
        /// seatBetDict are zeroed without touching the balance.
        /// </summary>
        private void EnableBettingState() {
            UpdateBalance(balance);
            UpdateStatusMsg(Constants_STW.PLACE_YOUR_CHIPS);
            audioManager.PlayMusic(Music.PLACE_BETS);
            // Repeat replaces Bet only when earlier bets were copied into previousBetDict.
            if (this.previousBetDict.Count > 0) {
                EnableGameButtons(ButtonType.REPEAT, true);
                SwitchBet(false);
            }
            this.inPlay = 0;
            this.seatBetDict.Clear();
            UpdateInPlayChips(this.inPlay);
            ResetBetButtons();
            EnableBlocker(false);
            wheelController.ShowBonusOnReset();
            // SESSION from here on lets a reset message be applied at once instead of being
            // deferred.
            gameSpinState = GameSpinState.SESSION;
            wheelController.StopHighlightAnim();
        }

        /// <summary>
        /// Sets the device type before ChangeState, because the INITIATED entry chooses the Bet and
        /// Repeat layout from it.
        /// </summary>
        public void InitGame(string gID, GameUtil.GameDeviceType gt) {
            audioManager.Mute(UIManager.Instance.muteB);
            deviceType = gt;
            gameID = gID;
            ChangeState(GameState.INITIATED);
        }

        private void InitSecBetSlots() {
            for (int i = 0; i < 10; i++) {
                sectionSlots.Add(i.ToString());
            }
        }

        // Initialise the buttons according to game
        private void InitButtonPanels() {
            // Builds the seat buttons, wires the random-bet buttons and fills the random-seat
            // pool, in that order.
            InitSingleButtons();
            InitRandomBetUI(randomButton, 1);
            InitSecBetSlots();
        }

        // Initialise the single bet buttons
        private void InitSingleButtons() {
            // Destroy takes effect at the end of the frame, so the old seats remain children until
            // then, and the new ones are added after them. New seats are created in the order 1 to
            // 9 and then 0. Each is named and keyed by its number so that GameObject.Find and
            // transform.Find can locate it.
            for (int i = 0; i < singleBtnContainer.childCount; i++) {
                Destroy(singleBtnContainer.GetChild(i).gameObject);
            }

            for (int i = 1; i < 10; i++) {
                GameObject seat = Instantiate(singleBetPrefab, singleBtnContainer);
                // Even seats get redBtn and odd seats do not; seat 0, created below, is also red.
                if (i % 2 == 0) {
                    seat.GetComponent<Button_STW>().redBtn = true;
                } else {
                    seat.GetComponent<Button_STW>().redBtn = false;
                }

                seat.GetComponent<Image>().color = numberColors[i];

                seat.name = i.ToString();
                seat.GetComponent<Button_STW>().seat = i.ToString();
                seat.GetComponent<Button_STW>().Reset();
                seat.GetComponent<Button_STW>().InitButton();
            }
            GameObject seat0 = Instantiate(singleBetPrefab, singleBtnContainer);
            seat0.GetComponent<Button_STW>().redBtn = true;
            seat0.GetComponent<Image>().color = numberColors[0];
            seat0.name = "0";
            seat0.GetComponent<Button_STW>().seat = "0";
            seat0.GetComponent<Button_STW>().Reset();
            seat0.GetComponent<Button_STW>().InitButton();
            // Turns off every seat's highlight and restores its normal background.
            DisableButtonAnim();
        }

        /// <summary>
        /// Searches the whole scene by name, so it returns the first active object with that name.
        /// </summary>
        public GameObject GetSeatBySeatNo(string seatNo) {
            GameObject seat = GameObject.Find(seatNo);
            return seat;
        }

        /// <summary>
        /// randButton is copied into a fresh local on each pass, so each closure keeps its own
        /// button. The seat count is read from the button's RandomButton_STW at click time.
        /// </summary>
        private void InitRandomBetUI(Button[] randButtons, int section) {
            for (int i = 0; i < randButtons.Length; i++) {
                Button randButton = randButtons[i];
                randButtons[i].onClick.AddListener(() => {
                    PlayMusic(Music.BUTTON);
                    RandBet(section, randButton.GetComponent<RandomButton_STW>().totalButtons, randButton);
                });
            }
        }

        // Places a random bet and shows a message when not all chips could be placed
        public void RandBet(int section, int randomChip, Button button) {
            // NOT_ENOUGH_POINTS appears for PARTIAL and NONE. FULL sets inSufficientMsg true and
            // partial false, which skips the message.
            RandomBet flag = GenRandomBet(section, randomChip, OnError);
            bool inSufficientMsg = false;
            bool partial = false;
            switch (flag) {
                case RandomBet.FULL:
                    inSufficientMsg = true;
                    break;

                case RandomBet.PARTIAL:
                    inSufficientMsg = true;
                    partial = true;
                    break;

                case RandomBet.NONE:
                    inSufficientMsg = false;
                    break;
            }
            if (!inSufficientMsg || partial) {
                UpdateStatusMsg(Constants_STW.NOT_ENOUGH_POINTS);
            }
        }

        // Check for various conditions in random bet
        public RandomBet GenRandomBet(int section, int chip, System.Action<Exception> onError) {
            // Example: chip value 10, balance 25, no earlier bets, 5 seats drawn. The running cost
            // goes 10, 20, 30, 40, 50, so only the first two seats go into allSeatsChips, and
            // PARTIAL is returned because 50 exceeds 25.
            int chipsRequired = 0;

            ISFSArray allSeatsChips = new Sfs2X.Entities.Data.SFSArray();
            int prevRandBets = 0;
            // balanceBefore is taken because SendRandomBetRequest changes the balance before the
            // return test below runs.
            float balanceBefore = this.balance;
            try {
                ValidateRandBet(section, chip);
                List<string> randomSlots = null;
                List<string> chosenSlots = new List<string>();
                int max = 0;
                max = sectionSlots.Count;
                randomSlots = new List<string>(sectionSlots);

                // For storing total number of chips placed on specific seats for removal in case of random bet
                List<string> prevBetSeatList = new List<string>();
                // Chips already on any pool seat count as available, because the random bet
                // removes them and gives them back before charging.
                foreach (string i in randomSlots) {
                    if (seatBetDict.ContainsKey(i)) {
                        prevRandBets += seatBetDict[i];
                        prevBetSeatList.Add(i);
                    }
                }
                // Each pick removes its seat from the copy, so all drawn seats are distinct.
                for (int i = 0; i < chip; i++) {
                    int randomIndex = UnityEngine.Random.Range(0, randomSlots.Count);
                    string const_i = randomSlots[randomIndex];

                    chosenSlots.Add(const_i);
                    randomSlots.Remove(const_i);
                }

                // Once the running cost passes balance plus prevRandBets, every later seat is left
                // out, because the cost only grows.
                foreach (string i in chosenSlots) {
                    chipsRequired += betChipsController.curSelectedChip;
                    if (chipsRequired <= this.balance + prevRandBets) {
                        ISFSObject finalSeat = new Sfs2X.Entities.Data.SFSObject();
                        finalSeat.PutText("seat", i);
                        finalSeat.PutInt("bet", betChipsController.curSelectedChip);
                        allSeatsChips.AddSFSObject(finalSeat);
                    }
                }
                SendRandomBetRequest(section, allSeatsChips, 1, prevRandBets, prevBetSeatList);
            } catch (Exception e) {
                // chipsRequired is still 0 after a validation error, so the test below returns
                // FULL for any non-negative balance. RandBet then adds no message after onError's.
                onError(e);
            }
            if (chipsRequired <= (balanceBefore + prevRandBets)) {
                return RandomBet.FULL;
            } else if (allSeatsChips.Count > 0) {
                return RandomBet.PARTIAL;
            } else {
                return RandomBet.NONE;
            }
        }

        /// <summary>
        /// MaxLimitReachedException gets the limit message. Every other exception type is reported
        /// as not enough points.
        /// </summary>
        public void OnError(Exception e) {
            if (e is MaxLimitReachedException) {
                this.UpdateStatusMsg(Constants_STW.MAX_LIMIT_REACHED);
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants_STW.MAX_LIMIT_REACHED);
            } else {
                this.UpdateStatusMsg(Constants_STW.NOT_ENOUGH_POINTS);
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants_STW.NOT_ENOUGH_POINTS);
            }
        }

        // Enable/disable game buttons based on coin selector
        public void EnableGameButtons(ButtonType buttonType, bool enable) {
            // Sets interactable and starts or stops the blink on the button's first child. Info
            // has no blink.
            switch (buttonType) {
                case ButtonType.BET:
                    betBtn.interactable = enable;
                    if (enable)
                        EnableBlink(betBtn.transform);
                    else
                        DisableBlink(betBtn.transform);
                    break;

                case ButtonType.CLEAR:
                    clearBtn.interactable = enable;
                    if (enable)
                        EnableBlink(clearBtn.transform);
                    else
                        DisableBlink(clearBtn.transform);
                    break;

                case ButtonType.REPEAT:
                    repeatBtn.interactable = enable;
                    if (enable)
                        EnableBlink(repeatBtn.transform);
                    else
                        DisableBlink(repeatBtn.transform);
                    break;

                case ButtonType.DOUBLE:
                    doubleBtn.interactable = enable;
                    if (enable)
                        EnableBlink(doubleBtn.transform);
                    else
                        DisableBlink(doubleBtn.transform);
                    break;

                case ButtonType.EVEN:
                    evenBtn.interactable = enable;
                    if (enable)
                        EnableBlink(evenBtn.transform);
                    else
                        DisableBlink(evenBtn.transform);
                    break;

                case ButtonType.ODD:
                    oddBtn.interactable = enable;
                    if (enable)
                        EnableBlink(oddBtn.transform);
                    else
                        DisableBlink(oddBtn.transform);
                    break;

                case ButtonType.INFO:
                    infoBtn.interactable = enable;
                    break;

                case ButtonType.CANCELSPECIFIC:
                    CancelSpecificBet.interactable = enable;
                    if (enable)
                        EnableBlink(CancelSpecificBet.transform);
                    else
                        DisableBlink(CancelSpecificBet.transform);
                    break;
            }
        }

        /// <summary>
        /// Only normal devices swap Bet and Repeat; on print devices the call changes nothing.
        /// </summary>
        public void SwitchBet(bool enable) {
            switch (deviceType) {
                case GameDeviceType.NORMAL:
                    if (enable) {
                        betBtn.gameObject.SetActive(true);
                        repeatBtn.gameObject.SetActive(false);
                    } else {
                        betBtn.gameObject.SetActive(false);
                        repeatBtn.gameObject.SetActive(true);
                    }
                    break;
            }
        }

        /// <summary>
        /// Activates the first child and turns on its Animator.
        /// </summary>
        public void EnableBlink(Transform button) {
            button.GetChild(0).gameObject.SetActive(true);
            button.GetChild(0).GetComponent<Animator>().enabled = true;
        }

        /// <summary>
        /// Stops the Animator but leaves the child's Image on, so the child stays visible without
        /// blinking.
        /// </summary>
        public void DisableBlink(Transform button) {
            button.GetChild(0).GetComponent<Animator>().enabled = false;
            button.GetChild(0).GetComponent<Image>().enabled = true;
        }

        ///// Button Controls /////
        private void OnClearBtnClick() {
            this.SendClearRequest();
        }

        private void OnCancelSpecificBetClick() {
            // recentBetSeat holds a seat number, and betButtons is read at that number minus one,
            // so seat 3 maps to position 2.
            betButtons[this.recentBetSeat - 1].Undo();
            EnableGameButtons(ButtonType.CANCELSPECIFIC, false);
        }

        private void OnDoubleBtnClick() { this.SendDoubleRequest(OnError); }

        private void OnRepeatBtnClick() {
            // Repeat takes Bet's place before the rebet runs. A successful rebet then disables
            // Repeat.
            SwitchBet(false);
            SendRebetRequest(OnError);
        }

        /// <summary>
        /// Even and Odd pass the same section, row and tab values; only bType decides which seats
        /// get chips.
        /// </summary>
        private void OnEvenBtnClick() { this.SendBetArrayRequest(1, true, 1, ButtonType.EVEN, OnError); }

        private void OnOddBtnClick() {
            this.SendBetArrayRequest(1, true, 1, ButtonType.ODD, OnError);
        }

        public void OnBetBtnClick() {
            // Order matters: SendAllBetRequest reads seatBetDict before SendClearRequest empties
            // it. betClr true keeps the sent stake from being refunded on print devices.
            this.SendAllBetRequest();
            this.SendClearRequest(betClr: true);
        }

        private void OnInfoBtnClick() {
            if (infoPanelType == InfoPanelType.UNIQUE) {
                this.infoPanel.EnablePanel(true);
            } else {
                UIManager.Instance.EnableInfoPanel(gameID, rulesPage);
            }
        }

        // Updates the total points placed as a bet
        public void UpdateInPlayChips(int data) {
            this.inplayTxt.text = data.ToString();
        }

        // Updates the winning chips
        private void UpdateWinChips(float data) {
            this.winTxt.text = data.ToString();
        }

        private void EnableWinLabel(bool enable) {
            this.winTxt.enabled = enable;
        }

        // Updates the player's balance
        public void UpdateBalance(float data) {
            // The local label may be absent; UIManager's display is updated either way.
            if (this.balanceTxt) {
                this.balanceTxt.text = data.ToString();
            }
            UIManager.Instance.UpdateBalance(data);
        }

        // Update the roomid
        public void UpdateRoomID(string roomid) {
            // Example with gameIDMark "X": "123456" becomes "123X456", and "12345" becomes
            // "12X345" because the odd character goes to the second half. A one-character id gets
            // the mark appended.
            if (roomid.Length >= 2) {
                int splitValue = roomid.Length / 2;
                string first = roomid.Substring(0, splitValue);
                string second = roomid.Substring(splitValue, roomid.Length - splitValue);
                roomid = first + gameIDMark + second;
            } else {
                roomid = roomid + gameIDMark;
            }
            roomIDTxt.text = roomid;
        }

        /// <summary>
        /// Expects each seat's second child to carry the highlight Animator, as SHOWING_RESULT also
        /// does.
        /// </summary>
        public void DisableButtonAnim() {
            for (int i = 0; i < singleBtnContainer.transform.childCount; i++) {
                singleBtnContainer.transform.GetChild(i).transform.GetChild(1).GetComponent<Animator>().enabled = false;
                singleBtnContainer.transform.GetChild(i).GetComponent<Image>().sprite = normalBG;
            }
        }

        // Updates the NextSpin time
        private void UpdateNextSpinTxt(string data) {
            this.drawTime.text = data;
        }

        // Update the status message on the game canvas
        public void UpdateStatusMsg(string msg) {
            // Only the newest message owns the hide timer. A message at 0 s followed by one at 2 s
            // keeps the panel up until 5 s.
            if (messageIenum != null) {
                StopCoroutine(messageIenum);
            }
            statusMsgTxt.text = msg;
            messageIenum = ShowInstructionPanel();
            StartCoroutine(messageIenum);
        }

        private IEnumerator ShowInstructionPanel() {
            instructionPanel.EnablePanel(true);
            yield return new WaitForSeconds(3.0f);
            HideInstructionPanel();
        }

        private void HideInstructionPanel() {
            instructionPanel.EnablePanel(false);
        }

        // Waits for the game to complete
        private IEnumerator WaitForGameOver(string lucky, float winAmount, TotalWinAmount totalWin, bool hasWin, float balance) {
            // Polls once per frame until the countdown reaches 0, so a result that arrives early
            // waits for the timer before the spin starts.
            while (gameTime > 0) {
                yield return null;
            }

            // Show the win amount
            if (hasWin) {
                this.UpdateWinChips(winAmount);
            } else
                winTxt.text = string.Empty;

            // Stored for SHOWING_RESULT, which looks up the winning seat by this name.
            winNumer = lucky;
            this.StartLuckyDraw(lucky, winAmount, totalWin);

            // A reset held during the round is applied only after the spin has started. hasData is
            // then cleared so the reset runs once.
            if (resetData != null && resetData.hasData) {
                this.PopulateResetData();
                resetData.hasData = false;
            }
        }

        /// <summary>
        /// Stores the win data for SHOWING_RESULT, then starts the wheel. SpinComplete moves the
        /// table to SHOWING_RESULT when it is called.
        /// </summary>
        private void StartLuckyDraw(string winNum, float winAmount, TotalWinAmount totalW) {
            this.winTotal = totalW;
            this.totalWinAmount = winAmount;
            ChangeState(GameState.SPINNING);
            wheelController.StartSpin(winNum, this.bonusSpin, this.bonusValue);
        }

        internal void SpinComplete() {
            ChangeState(GameState.SHOWING_RESULT);
        }

        public void PlayMusic(Music music) {
            // Silent while the state is STOP_COUNTDOWN. That state lasts from the end of the
            // countdown until SPINNING is entered, and StopGame also sets it.
            if (gameState != GameState.STOP_COUNTDOWN) {
                audioManager.PlayMusic(music);
            }
        }

        /// <summary>
        /// Same steps as the immediate branch of UpdateResetResponse. It copies seatBetDict for
        /// Repeat when it holds bets, loads the new id and time, marks COUNTDOWN, starts a fresh
        /// countdown and asks the server for the current time.
        /// </summary>
        public void PopulateResetData() {
            UpdateNextSpinTxt(resetData.nextSpin);
            // StartCountdown only creates the iterator here. Its body runs from StartCoroutine
            // below, by which time gameTime and gameState are set, so the loop condition holds.
            if (countdownTimerCo != null) StopCoroutine(countdownTimerCo);
            countdownTimerCo = StartCountdown();
            if (this.seatBetDict.Count > 0) {
                previousBetDict.Clear();
                foreach (KeyValuePair<string, int> entry in this.seatBetDict) {
                    previousBetDict.Add(entry.Key, entry.Value);
                }
            }
            UpdateRoomID(resetData.gameID);
            this.gameTime = resetData.gameTime;
            this.UpdateTimer(this.gameTime, TimeFormat.MIN_SEC);
            GameController.Instance.lagProcessed = false;
            this.gameState = GameState.COUNTDOWN;

            StopCoroutine(countdownTimerCo);
            StartCoroutine(countdownTimerCo);
            SendCurrentTimeRequest();
        }

        // Modify the player's balance ( Admin Purpose only )
        public void UpdateAdjustPointResponse(float data) {
            // Example: balance 30, inPlay 50, data 60. The first test fails, but 30 plus 50 covers
            // 60, so the alert shows. SendClearRequest refunds the stake if the table is in
            // COUNTDOWN (balance 80), then 60 is taken, leaving 20. If balance plus inPlay is
            // short, nothing is deducted.
            if (balance >= data) {
                balance -= data;
            } else if (balance < data && balance + inPlay >= data) {
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, "Insufficient Balance..\nContact admin.");
                SendClearRequest();
                balance -= data;
            }
            UpdateBalance(this.balance);
            Debug.Log(data);
            UpdateStatusMsg("Rs." + data + " has been deducted from your balance.");
        }

        // Modify the player's balance (Admin Purpose Only)
        public void UpdateTransferPointResponse(float data) {
            // Adds the amount to the shared balance, then refreshes the labels and the status
            // text.
            balance += data;
            UpdateBalance(this.balance);
            Debug.Log(data);
            UpdateStatusMsg("Rs." + data + " has been added to your balance.");
        }

        /// <summary>
        /// Loads the round from the join message: the per-seat limit, timers, history and bonus.
        /// With 5 seconds or fewer left it goes straight to STOP_BETTING; otherwise it enters
        /// COUNTDOWN and opens betting at once. gameTime and gameState are set before the countdown
        /// coroutine starts, so its loop runs.
        /// </summary>
        public void UpdateInitResponse(float bal, int inplay, string roomID, int gTime, string rules, int singleBetL, int doubleBetL, int tripleBetL, bool powerSpinM, int powerSpinV, List<SpinHistory> spinHistory, bool gameStarted, PreviousSpinDetails psd, string spinID, string nextSpin, int totalGameT, string cardData, int roundData) {
            firstGame = true;
            this.totalGameTime = totalGameT;
            UpdateNextSpinTxt(nextSpin);
            this.singleBetLimit = singleBetL;
            this.gameTime = gTime;
            int i = 0;

            spinHistoryDict.Clear();
            // History entries are keyed 0, 1, 2 in list order. The wheel's resting position is
            // taken from entry 0.
            foreach (SpinHistory sp in spinHistory) {
                string ln = sp.luckyNo;

                spinHistoryDict.Add(i, sp);
                if (i == 0) {
                    wheelController.SetWinPos(ln);
                }
                i++;
            }
            scoreCard.ShowSpinHistory(spinHistoryDict);

            if (gameTime <= 5) {
                this.ChangeState(GameState.STOP_BETTING);
            } else {
                this.ChangeState(GameState.COUNTDOWN);

                this.EnableBettingState();
            }
            this.UpdateBalance(this.balance);
            this.UpdateRoomID(spinID);
            this.UpdateTimer(gameTime, TimeFormat.MIN_SEC);
            this.UpdateInPlayChips(inplay);
            bonusSpin = powerSpinM;
            // With the bonus off, the value is forced to 1. UpdateLuckyResponse and
            // UpdateBonusResponse store the server value as given.
            bonusValue = bonusSpin ? powerSpinV : 1;

            this.UpdateBalance(this.balance);
            countdownTimerCo = this.StartCountdown();
            StartCoroutine(countdownTimerCo);
            gameSpinState = GameSpinState.SESSION;
        }

        /// <summary>
        /// Overwrites gameTime. A jump past 15, 5 or 3 skips that second's event, because
        /// StartCountdown tests for those exact values.
        /// </summary>
        public void UpdateCurrentTimeResponse(int sec) {
            this.gameTime = sec;
            this.UpdateTimer(sec, TimeFormat.MIN_SEC);
        }

        // Not implementing due to change in stake distribution
        public void UpdateRoundTwoResponse(int sec, Dictionary<string, int> seatBet) {
        }

        // Update the payouts after the game ends
        public void UpdateLuckyResponse(string luckyNumber, bool hasWin, float betAmount, float winAmount, TotalWinAmount totalWinValue, List<SpinHistory> spinHistory, float bal, string gID, bool powerSpinM, int powerSpinV) {
            // Stores the result and restarts WaitForGameOver, which starts the spin once the timer
            // reaches 0. SPINNING makes later resets wait unless the timer is already 0.
            firstGame = false;
            bonusSpin = powerSpinM;
            bonusValue = powerSpinV;

            UpdateSpinHistory(spinHistory);
            if (waitForGame != null) {
                StopCoroutine(waitForGame);
            }
            waitForGame = WaitForGameOver(luckyNumber, winAmount, totalWinValue, hasWin, bal);
            StartCoroutine(waitForGame);
            gameSpinState = GameSpinState.SPINNING;
        }

        public void UpdateCheckNetworkResponse(string cmd, Sfs2X.Entities.Data.SFSObject obj) {
        }

        public void UpdateBettingResponse(Sfs2X.Entities.Data.ISFSObject dt, float bal, int betInplay) {
        }

        // Update the balance and the seat bet chips of DOUBLE bet
        public void UpdateDoubleResponse(float bal, int betInplay, ISFSArray seatsChipsDoubeArr) {
        }

        /// <summary>
        /// Shows the server's balance and stake without assigning the balance property or inPlay.
        /// Clear then empties seatBetDict and resets the seats.
        /// </summary>
        public void UpdateClearResponse(float bal, int betInplay) {
            this.UpdateBalance(bal);
            this.UpdateInPlayChips(betInplay);
            this.Clear();
        }

        public void UpdateStopResponse(string cmd, Sfs2X.Entities.Data.SFSObject obj) {
        }

        public void UpdateBonusResponse(bool powerMode, int powerValue) {
            bonusSpin = powerMode;
            bonusValue = powerValue;
        }

        public void UpdateResetResponse(GameUtil.ResetData rData) {
            // Applied at once when the timer is 0 or betting is open (SESSION). Otherwise it is
            // stored and applied by WaitForGameOver after the spin starts. During the first round
            // after init, betting is also reopened here.
            if (gameTimeR == 0 || gameSpinState == GameSpinState.SESSION) {
                if (firstGame) {
                    this.EnableBettingState();
                }
                UpdateNextSpinTxt(rData.nextSpin);
                // As in PopulateResetData, the new iterator runs only from StartCoroutine below,
                // after gameTime and gameState are set.
                if (countdownTimerCo != null) StopCoroutine(countdownTimerCo);
                countdownTimerCo = StartCountdown();
                // When seatBetDict is empty, as after the close on normal devices, the copy
                // SendAllBetRequest made earlier is kept for Repeat.
                if (this.seatBetDict.Count > 0) {
                    previousBetDict.Clear();
                    foreach (KeyValuePair<string, int> entry in this.seatBetDict) {
                        previousBetDict.Add(entry.Key, entry.Value);
                    }
                }
                UpdateRoomID(rData.gameID);
                this.gameTime = rData.gameTime;
                this.UpdateTimer(this.gameTime, TimeFormat.MIN_SEC);
                GameController.Instance.lagProcessed = false;
                // Set directly rather than through ChangeState, so none of COUNTDOWN's button
                // changes run here.
                this.gameState = GameState.COUNTDOWN;

                StopCoroutine(countdownTimerCo);
                StartCoroutine(countdownTimerCo);
                SendCurrentTimeRequest();
            } else {
                this.resetData = rData;
                this.resetData.hasData = true;
            }
        }

        public void UpdateHistoryResponse(string cmd, Sfs2X.Entities.Data.SFSObject obj) {
        }

        // For Print Game
        public void UpdateBetSavedResponse(GameHistory ticketData, float balance, string ticketID, string nextSpinHis) {
            // A ticket id of "0" marks a failed save. balance and ticketID are parameters that
            // hide the property and field of the same names, so neither is assigned; only the
            // labels show the new balance.
            if (ticketID == "0") {
                UpdateStatusMsg(Constants_STW.TICKET_SAVED_FAILED);
            } else {
                UpdateStatusMsg(Constants_STW.TICKET_SAVED + ticketID);
                if (UIManager.Instance.printTicket) {
                    UIManager.Instance.printJob.CreateData(ticketData, PrinterComponents.PrintType.BETSAVED, 0);
                }
            }
            UpdateBalance(balance);
        }

        // For Print Game
        public void UpdateClaimTicketResponse(string ticketID, float bal) {
            // A ticket id of "0" marks an invalid claim. On success the claimed ticket is printed
            // from the cached history, so that history must already hold it.
            if (ticketID == "0") {
                UpdateStatusMsg(Constants_STW.INVALID_CLAIM);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_STW.INVALID_CLAIM);
            } else {
                this.balance = bal;
                UpdateBalance(bal);
                UpdateStatusMsg(Constants_STW.TICKET_CLAIMED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_STW.TICKET_CLAIMED);
                if (UIManager.Instance.printTicket && UIManager.Instance.claimPrint) {
                    foreach (GameHistory g in GameController.Instance.gameHistory) {
                        if (g.ticketId.ToString() == ticketID) {
                            UIManager.Instance.printJob.CreateData(g, PrinterComponents.PrintType.CLAIM, 0);
                        }
                    }
                }
            }
            // Refreshes whichever history view is open so the change shows. The shared printer
            // panel is refreshed only on normal devices.
            switch (this.infoPanelType) {
                case InfoPanelType.UNIQUE:
                    if (this.infoPanel.gameHistoryCont.activeSelf) {
                        this.infoPanel.OnHistoryClicked(true);
                    }
                    break;

                case InfoPanelType.COMMON:
                    if (deviceType == GameDeviceType.NORMAL) {
                        if (UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf) {
                            UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel(true);
                        }
                    }
                    break;
            }
        }

        public void UpdateAutoClaimResponse(bool autoC) {
            if (autoC)
                UpdateStatusMsg("AUTO CLAIM ENABLED");
            else
                UpdateStatusMsg("AUTO CLAIM DISABLED");
        }

        // For Print Game
        public void UpdateClaimTodayTicketResponse(float bal) {
            // Shows the new balance. The tickets are then fetched again through LoadHistory and
            // printed in allClaimTickets order once the download finishes.
            UpdateBalance(bal);

            if (UIManager.Instance.printTicket && UIManager.Instance.claimPrint) {
                LoadHistory(PrinterComponents.PrintType.ALL_CLAIM);
            }

            UpdateStatusMsg(Constants_STW.ALL_TICKETS_CLAIMED);
            UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_STW.ALL_TICKETS_CLAIMED);

            switch (this.infoPanelType) {
                case InfoPanelType.UNIQUE:
                    if (this.infoPanel.gameHistoryCont.activeSelf) {
                        this.infoPanel.OnHistoryClicked(true);
                    }
                    break;

                case InfoPanelType.COMMON:
                    if (deviceType == GameDeviceType.NORMAL) {
                        if (UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf) {
                            UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel(true);
                        }
                    }
                    break;
            }
        }

        public void UpdateNotClaimedResponse(string cmd, Sfs2X.Entities.Data.SFSObject obj) {
        }

        // For Print Game
        public void UpdateDeleteResponse(string tid, float balance) {
            // A ticket id of "0" marks a failed cancel. The matching MultiBet is removed from
            // multiBetHistory whatever the outcome; with several matches, the last one is removed.
            if (tid == "0") {
                UpdateStatusMsg(Constants_STW.TICKET_CANCEL_FAILED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_STW.TICKET_CANCEL_FAILED);
            } else {
                // The balance parameter hides the property, so this.balance is needed to store the
                // value.
                this.balance = balance;
                UpdateBalance(balance);
                UpdateStatusMsg(Constants_STW.TICKET_CANCELED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_STW.TICKET_CANCELED);

                switch (this.infoPanelType) {
                    case InfoPanelType.UNIQUE:
                        if (this.infoPanel.gameHistoryCont.activeSelf) {
                            this.infoPanel.OnHistoryClicked(true);
                        }
                        break;

                    case InfoPanelType.COMMON:
                        if (deviceType == GameDeviceType.NORMAL) {
                            if (UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf) {
                                UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel(true);
                            }
                        }
                        break;
                }

                if (UIManager.Instance.printTicket && UIManager.Instance.cancelPrint) {
                    foreach (GameHistory g in GameController.Instance.gameHistory) {
                        if (g.ticketId.ToString() == tid) {
                            UIManager.Instance.printJob.CreateData(g, PrinterComponents.PrintType.CANCEL, 0);
                        }
                    }
                }
            }
            Debug.Log(balance);
            Debug.Log(tid + " delete ticket");

            MultiBet selectTicket = null;
            foreach (MultiBet multiBet in multiBetHistory) {
                if (multiBet.ticketID == tid) {
                    selectTicket = multiBet;
                }
            }
            multiBetHistory.Remove(selectTicket);
        }

        // Update the chips on all the seats during REPEAT action
        public void UpdateRebetResponse(ISFSArray seatsChipsArr, float bal, int betInplay) {
            // Server amounts replace local ones: Remove followed by Add sets each seat to exactly
            // the returned value. The labels show the server's balance and stake, but the balance
            // property and inPlay are not changed.
            if (seatsChipsArr != null && seatsChipsArr.Count > 0) {
                foreach (Sfs2X.Entities.Data.SFSObject chips in seatsChipsArr) {
                    string seatno = chips.GetText("seat");
                    int chip = chips.GetInt("bet");
                    UpdateChipsOnSeat(seatno, chip);
                    this.seatBetDict.Remove(seatno);
                    this.seatBetDict.Add(seatno, chip);
                }
            }
            this.UpdateBalance(bal);
            this.UpdateInPlayChips(betInplay);
        }

        // Not implementing due to change in stake distribution
        public void UpdateClrSbResponse(float bal, string seatNo, int lastBet, int betInplay) {
        }

        /// <summary>
        /// Replaces seat amounts the same way as UpdateRebetResponse.
        /// </summary>
        public void UpdateBetArrResponse(ISFSArray bets, int betInplay, float bal) {
            if (bets != null && bets.Count > 0) {
                foreach (Sfs2X.Entities.Data.SFSObject chips in bets) {
                    int chip = chips.GetInt("bet");
                    string seatno = chips.GetText("seat");
                    UpdateChipsOnSeat(seatno, chip);
                    this.seatBetDict.Remove(seatno);
                    this.seatBetDict.Add(seatno, chip);
                }
            }
            this.UpdateBalance(bal);
            this.UpdateInPlayChips(betInplay);
        }

        // Update chips on all seatts during UNDO action
        public void UpdateClrMbResponse(ISFSArray undobets, float bal, int betInplay) {
            // A returned amount of 0 removes the seat's key. When every seat is undone,
            // seatBetDict becomes empty, and Clear, CancelSpecific and Double are disabled.
            if (undobets != null && undobets.Count > 0) {
                foreach (Sfs2X.Entities.Data.SFSObject chips in undobets) {
                    int chip = chips.GetInt("bet");
                    string seatno = chips.GetText("seat");

                    UpdateChipsOnSeat(seatno, chip);

                    this.seatBetDict.Remove(seatno);

                    if (chip > 0) {
                        this.seatBetDict.Add(seatno, chip);
                    }
                }
            }

            this.UpdateBalance(bal);
            this.UpdateInPlayChips(betInplay);
            if (this.seatBetDict.Count <= 0) {
                EnableGameButtons(ButtonType.CLEAR, false);
                EnableGameButtons(ButtonType.CANCELSPECIFIC, false);
                EnableGameButtons(ButtonType.DOUBLE, false);
            }
            this.UpdateBalance(bal);
            this.UpdateInPlayChips(betInplay);
        }

        // Update all the seats and chips when random bet happens
        public void UpdateRandomBetResponse(ISFSArray randomBets, float bal, int betInplay) {
            // Replaces seat amounts the same way as UpdateRebetResponse.
            if (randomBets != null && randomBets.Count > 0) {
                foreach (Sfs2X.Entities.Data.SFSObject chips in randomBets) {
                    int chip = chips.GetInt("bet");
                    string seatno = chips.GetText("seat");
                    UpdateChipsOnSeat(seatno, chip);
                    this.seatBetDict.Remove(seatno);
                    this.seatBetDict.Add(seatno, chip);
                }
            }
            this.UpdateBalance(bal);
            this.UpdateInPlayChips(betInplay);
        }

        public void UpdatePaySlipResponse(string cmd, Sfs2X.Entities.Data.SFSObject obj) {
        }

        /// <summary>
        /// A positive stake marks the bet as saved for the 3-second message. A stake of zero clears
        /// the table, which takes effect only in COUNTDOWN.
        /// </summary>
        public void UpdateBetResponse(float bal, int betInplay) {
            if (betInplay > 0) {
                betSaved = true;
            } else {
                betSaved = false;
                this.SendClearRequest();
            }
        }

        public void UpdateBetErrorResponse() {
            UpdateStatusMsg(Constants_STW.BET_NOT_ACCEPTED);
        }

        public void UpdateBetNotSavedResponse(float bal) {
            UpdateStatusMsg(Constants_STW.BET_NOT_ACCEPTED);
            this.SendClearRequest();
            UpdateBalance(bal);
        }

        /// <summary>
        /// On normal devices, order with the local 5-second close matters. If the close ran first,
        /// the stake was already refunded and seatBetDict emptied, so an empty bet list is sent
        /// here.
        /// </summary>
        public void UpdateStopBettingResponse() {
            // Enable the blocker to stop all the buttons
            this.EnableBlocker(true);
            switch (deviceType) {
                case GameDeviceType.NORMAL:
                    SendAllBetRequest();
                    // The chips are sent, so the local close at five seconds gives none of them back.
                    inPlay = 0;
                    break;
            }
        }

        // Start countdown timer to show various request and state changes
        public IEnumerator StartCountdown() {
            // Ticks once per second while time remains and the table is in COUNTDOWN or
            // STOP_BETTING. Events use exact values: 15 plays the final-chance sound, 5 closes
            // betting, 3 reports the bet result on normal devices, and 0 enters STOP_COUNTDOWN.
            // Both the loop test and the state change end the loop at 0.
            while (this.gameTime > 0 && (this.gameState == GameState.COUNTDOWN || this.gameState == GameState.STOP_BETTING)) {
                yield return new WaitForSeconds(1.0f);
                this.UpdateGameTimer(1, false);
                // The background blinks from 15 seconds down, but the sound and message fire only
                // on the tick that lands exactly on 15.
                if (this.gameTime <= 15) {
                    timerBG.GetComponent<Animator>().enabled = true;
                    if (gameTime == 15) {
                        this.PlayMusic(Music.FINAL_CHANCE);
                        UpdateStatusMsg(Constants_STW.LAST_CHANCE);
                    }
                }
                // The test is true only when the time equals 5.
                if (this.gameTime <= 5 && this.gameTime == 5) {
                    UpdateStatusMsg(Constants_STW.NO_MORE_PLAY);
                    ChangeState(GameState.STOP_BETTING);
                }
                if (gameTime == 3) {
                    if (this.deviceType == GameDeviceType.NORMAL) {
                        if (betSaved) {
                            UpdateStatusMsg(Constants_STW.BET_ACCEPTED);
                        } else {
                            UpdateStatusMsg(Constants_STW.BET_NOT_ACCEPTED);
                        }
                    }
                }
                // STOP_COUNTDOWN has no entry work in ChangeState. It ends this loop and keeps
                // PlayMusic silent until SPINNING is entered.
                if (this.gameTime <= 0) {
                    this.timerBG.GetComponent<Animator>().enabled = false;
                    this.ChangeState(GameState.STOP_COUNTDOWN);
                }
            }
        }

        // Updates the game timer by decrementing the seconds by the passed parameter and show or hide while updating
        public void UpdateGameTimer(int seconds, bool hide) {
            // The decrement is clamped, so subtracting 3 from 2 leaves 0. hide skips only the
            // label refresh.
            lock (lock_) {
                this.gameTime -= seconds;
                if (this.gameTime < 0) {
                    this.gameTime = 0;
                }
                if (!hide) {
                    this.UpdateTimer(this.gameTime, TimeFormat.MIN_SEC);
                }
            }
        }

        // Get the time to be displayed on timer
        private void UpdateTimer(float secs, GameUtil.TimeFormat timeFormat) {
            // MIN_SEC example: 75 seconds gives 1 minute and 15 seconds, shown as "01:15".
            switch (timeFormat) {
                case TimeFormat.MIN_SEC:
                    float m = Mathf.Floor(secs / 60);
                    float s = secs - (m * 60);
                    this.timerTxt.text = m.ToString("00") + ":" + s.ToString("00");
                    break;

                case TimeFormat.SEC:
                    this.timerTxt.text = secs.ToString("00");
                    break;
            }

            // Colour bands: above 15 is normal, 6 to 15 is last chance with a shadow, and 5 and
            // below is no-bet.
            if (secs <= 15 && secs > 5) {
                this.timerTxt.color = lastChanceTimeColor;
                this.timerTxt.GetComponent<Shadow>().enabled = true;
            } else if (secs <= 5) {
                this.timerTxt.color = noBetTimeColor;
                this.timerTxt.GetComponent<Shadow>().enabled = false;
            } else if (secs > 15) {
                this.timerTxt.color = normalTimeColor;
                this.timerTxt.GetComponent<Shadow>().enabled = false;
            }
            // The fill grows as time runs out: 30 seconds left of 120 gives 0.75.
            this.timerBG.fillAmount = 1 - (secs / totalGameTime);
        }

        /// <summary>
        /// Sends the current_time command; the payload carries only cmd.
        /// </summary>
        public void SendCurrentTimeRequest() {
            // Create the object
            ISFSObject sfso = new Sfs2X.Entities.Data.SFSObject();
            // Specify the command
            sfso.PutUtfString("cmd", "current_time");
            // Send it as an Extension Request
            Aptitude.SFSConnect.Instance.SendExtensionRequest("current_time", sfso);
        }

        // Send all the placed bets to the server
        public void SendAllBetRequest() {
            // Create the bets

            ISFSArray bets = new Sfs2X.Entities.Data.SFSArray();

            // Create the seat and chips
            foreach (KeyValuePair<string, int> entry in this.seatBetDict) {
                // Each seat becomes one object holding the seat key and the seat's full current
                // amount.
                ISFSObject seatChips = new Sfs2X.Entities.Data.SFSObject();

                seatChips.PutText("seat", entry.Key);
                seatChips.PutInt("bet", entry.Value);
                bets.AddSFSObject(seatChips);
            }

            // Create the object
            ISFSObject sfso = new Sfs2X.Entities.Data.SFSObject();
            sfso.PutSFSArray("bets", bets);
            sfso.PutUtfString("cmd", "bet");
            // game_id is parsed from GameController's spinID, so a non-numeric id makes long.Parse
            // throw before anything is sent.
            sfso.PutLong("game_id", long.Parse(GameController.Instance.spinID));

            switch (deviceType) {
                case GameDeviceType.NORMAL:
                case GameDeviceType.PRINT:
                    // The bets are copied for Repeat when sending, because the seats are cleared
                    // before the next round (at once after a ticket is saved on a print device, at
                    // the five-second close on a normal one).
                    if (this.seatBetDict.Count > 0) {
                        EnableGameButtons(ButtonType.REPEAT, true);
                        SwitchBet(false);
                        previousBetDict.Clear();
                        foreach (KeyValuePair<string, int> entry in this.seatBetDict) {
                            previousBetDict.Add(entry.Key, entry.Value);
                        }
                    }
                    Debug.Log($"sending print bets");
                    // Normal devices send command "bet" and print devices "PRINTER_BET", with the
                    // same payload.
                    Aptitude.SFSConnect.Instance.SendExtensionRequest(deviceType == GameDeviceType.NORMAL ? "bet" : "PRINTER_BET", sfso);
                    break;
            }
        }

        private void UpdateChipsOnSeat(string seatNo, int chip) {
            // Any chip change hides the win label. The seat is found by a scene-wide name search,
            // so the names "0" to "9" need to be unique among active objects.
            EnableWinLabel(false);
            if (GameObject.Find(seatNo).GetComponent<Button_STW>()) {
                Button_STW tmp = GameObject.Find(seatNo).GetComponent<Button_STW>();
                tmp.ValueUpdates(chip, false);
            }
        }

        // Place single bet on clicked seat
        public void SendBetRequest(string seat, System.Action<Exception> onError) {
            // Example: chip 10 on seat 4, which holds 20. After validation the balance drops by
            // 10, inPlay rises by 10 and seat 4 shows 30. Nothing is sent to the server here.
            if (gameState == GameState.COUNTDOWN) {
                try {
                    int chipAmount = betChipsController.curSelectedChip;
                    ValidateSingleBet(chipAmount, seat);
                    inPlay += chipAmount;
                    this.balance -= chipAmount;
                    UpdateBalance(this.balance);
                    UpdateInPlayChips(inPlay);

                    int seatBet = 0;
                    if (this.seatBetDict.ContainsKey(seat)) {
                        seatBet = seatBetDict[seat];
                    }
                    seatBet += chipAmount;
                    seatBetDict[seat] = seatBet;
                    UpdateChipsOnSeat(seat, seatBet);
                } catch (Exception e) {
                    Debug.Log(e.ToString());
                    onError(e);
                }
            }
        }

        /// <summary>
        /// Sets a seat to an absolute amount. Example: the seat holds 20 and currentBet is 50. Only
        /// the 30 increase is checked against the balance; ValidateSingleBet adds the 20 back to
        /// test 50 against the seat limit. Then 20 is refunded and 50 charged.
        /// </summary>
        public void SendBetRequest(string seat, int currentBet, System.Action<Exception> onError) {
            if (gameState == GameState.COUNTDOWN) {
                try {
                    int chipAmount = currentBet;
                    ValidateSingleBet(chipAmount - (seatBetDict.ContainsKey(seat) ? seatBetDict[seat] : 0), seat);
                    if (seatBetDict.ContainsKey(seat)) {
                        inPlay -= seatBetDict[seat];
                        this.balance += seatBetDict[seat];
                    }
                    inPlay += chipAmount;
                    this.balance -= chipAmount;
                    UpdateBalance(this.balance);
                    UpdateInPlayChips(inPlay);

                    seatBetDict[seat] = chipAmount;
                    UpdateChipsOnSeat(seat, chipAmount);
                } catch (Exception e) {
                    Debug.Log(e.ToString());
                    onError(e);
                }
            }
        }

        // Request made on random bet action
        public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList) {
            // Earlier bets on the pool seats are cleared only when at least one new bet exists,
            // and their total is refunded before the new bets are charged. One-character seats
            // whose amount exceeds singleBetLimit are skipped and reported.
            if (gameState == GameState.COUNTDOWN) {
                if (betArray.Count > 0) {
                    foreach (string seat in prevBetSeatList) {
                        seatBetDict.Remove(seat);
                        UpdateChipsOnSeat(seat, 0);
                    }
                }
                ISFSObject sfso = new Sfs2X.Entities.Data.SFSObject();
                sfso.PutSFSArray("bets", betArray);
                sfso.PutInt("section", section);
                sfso.PutInt("tab_index", tripleBetTabIndex);
                sfso.PutUtfString("cmd", "randomBet");

                balance += prevRandBets;
                inPlay -= prevRandBets;
                int totalchips = 0;
                bool maxLimitReached = false;
                if (betArray != null && betArray.Count > 0) {
                    foreach (Sfs2X.Entities.Data.SFSObject chips in betArray) {
                        bool brk = false;
                        int chip = chips.GetInt("bet");
                        string seatno = chips.GetText("seat");
                        int seatno_len = seatno.Length;
                        switch (seatno_len) {
                            case 1:
                                if (chip > singleBetLimit) {
                                    brk = true;
                                }
                                break;
                        }
                        if (!brk) {
                            seatBetDict[seatno] = chip;
                            UpdateChipsOnSeat(seatno, chip);
                            totalchips += chip;
                        } else {
                            maxLimitReached = brk;
                        }
                    }
                }
                balance -= totalchips;
                inPlay += totalchips;
                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);
                if (maxLimitReached) {
                    UpdateStatusMsg(Constants_STW.MAX_LIMIT_REACHED);
                }
            }
        }

        // Action on double button func click
        public void SendDoubleRequest(System.Action<Exception> onError) {
            // Seats are taken in seatBetDict's enumeration order. Example: seats 1:10, 2:20, 3:40
            // and balance 35. The running totals 10 and 30 fit but 70 does not, so seats 1 and 2
            // become 20 and 40 and 30 is charged. The not-enough message follows because 70
            // exceeds 35.
            if (gameState == GameState.COUNTDOWN) {
                try {
                    ValidateDoubleBet();
                    int chipsRequired = 0;
                    List<string> seats = new List<string>();

                    foreach (KeyValuePair<string, int> entry in seatBetDict) {
                        chipsRequired += entry.Value;
                        if (chipsRequired <= balance) {
                            seats.Add(entry.Key);
                        }
                    }
                    Debug.Log("chipsRequired after: " + chipsRequired);

                    int prevSeatChipTotal = 0;
                    bool maxLimitReached = false;
                    // The keys were gathered in a separate list first, so seatBetDict is not being
                    // enumerated while its values are rewritten.
                    foreach (string seat in seats) {
                        bool brk = false;
                        int currentbet = 0;

                        if (seatBetDict.ContainsKey(seat)) {
                            currentbet = seatBetDict[seat];
                        }
                        int doubleBet = currentbet * 2;
                        int seatno_len = seat.Length;
                        switch (seatno_len) {
                            case 1:
                                if (doubleBet > singleBetLimit) {
                                    brk = true;
                                }
                                break;
                        }
                        if (!brk) {
                            UpdateChipsOnSeat(seat, doubleBet);
                            seatBetDict[seat] = doubleBet;
                            prevSeatChipTotal += currentbet;
                        } else {
                            maxLimitReached = brk;
                        }
                    }
                    Debug.Log("chipsRequired: " + chipsRequired + ", balance: " + balance);
                    if (chipsRequired > balance) {
                        UpdateStatusMsg(Constants_STW.NOT_ENOUGH_POINTS);
                    }
                    // When both apply, the limit message replaces the balance message, because
                    // each UpdateStatusMsg call overwrites the text.
                    if (maxLimitReached) {
                        UpdateStatusMsg(Constants_STW.MAX_LIMIT_REACHED);
                    }
                    this.balance -= prevSeatChipTotal;
                    inPlay += prevSeatChipTotal;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                } catch (Exception e) {
                    onError(e);
                }
            }
        }

        // Action on repeat button click
        public void SendRebetRequest(System.Action<Exception> onError) {
            // Refunds every current seat, then places previousBetDict exactly, with no per-seat
            // limit check. ValidateRebet compares the previous total with the balance before the
            // refund. Example: balance 40, current bets 30, previous total 60 fails, although 70
            // would be available after the refund.
            if (gameState == GameState.COUNTDOWN) {
                try {
                    ValidateRebet();
                    int prevSeatChipTotal = 0;
                    int chipsRequired = 0;
                    List<string> prevSeats = new List<string>();

                    foreach (KeyValuePair<string, int> entry in this.seatBetDict) {
                        prevSeatChipTotal += entry.Value;
                        prevSeats.Add(entry.Key);
                    }

                    // Remove all previous bets
                    foreach (string seat in prevSeats) {
                        seatBetDict[seat] = 0;
                        UpdateChipsOnSeat(seat, 0);
                    }
                    this.balance += prevSeatChipTotal;
                    inPlay -= prevSeatChipTotal;
                    this.seatBetDict.Clear();

                    foreach (KeyValuePair<string, int> entry in previousBetDict) {
                        int chips = entry.Value;
                        string seat = entry.Key;
                        UpdateChipsOnSeat(seat, chips);
                        this.seatBetDict[seat] = chips;
                        chipsRequired += chips;
                    }
                    this.balance -= chipsRequired;
                    inPlay += chipsRequired;
                    UpdateBalance(this.balance);
                    UpdateInPlayChips(inPlay);
                    this.EnableGameButtons(ButtonType.REPEAT, false);
                } catch (Exception e) {
                    onError(e);
                }
            }
        }

        // Request made when OE Bets is made
        public void SendBetArrayRequest(int section, bool row, int tab, ButtonType bType, System.Action<Exception> onError) {
            // Even covers seats 0, 2, 4, 6 and 8; Odd covers 1, 3, 5, 7 and 9. Each of the five
            // seats gets one selected chip added on top of what it holds, so a chip of 10 charges
            // 50 in total.
            if (gameState == GameState.COUNTDOWN) {
                try {
                    int totalChips = 0;
                    int chipAmount = betChipsController.curSelectedChip;
                    string seat = null;
                    ValidateOEBet(bType);
                    for (int i = 0; i < 10; i++) {
                        seat = null;
                        switch (bType) {
                            case ButtonType.EVEN:
                                if (i % 2 == 0) {
                                    seat = i.ToString();
                                    chipAmount = betChipsController.curSelectedChip;
                                    if (seatBetDict.ContainsKey(seat)) {
                                        chipAmount = chipAmount + seatBetDict[seat];
                                    }
                                    UpdateChipsOnSeat(seat, chipAmount);
                                    seatBetDict[seat] = chipAmount;

                                    totalChips += betChipsController.curSelectedChip;
                                }
                                break;

                            case ButtonType.ODD:
                                if (i % 2 != 0) {
                                    seat = i.ToString();
                                    chipAmount = betChipsController.curSelectedChip;
                                    if (seatBetDict.ContainsKey(seat)) {
                                        chipAmount = chipAmount + seatBetDict[seat];
                                    }
                                    UpdateChipsOnSeat(seat, chipAmount);
                                    seatBetDict[seat] = chipAmount;

                                    totalChips += betChipsController.curSelectedChip;
                                }
                                break;
                        }
                    }
                    balance -= totalChips;
                    inPlay += totalChips;
                    UpdateBalance(this.balance);
                    UpdateInPlayChips(inPlay);
                } catch (Exception e) {
                    Debug.Log(e.ToString());
                    onError(e);
                }
            }
        }

        /////////////////////////////
        // For validating all bets //
        /////////////////////////////

        // For single bet validation
        private void ValidateSingleBet(int bet, string seat) {
            // The balance test uses only the new amount, while the limit test adds what the seat
            // already holds. The limit applies only to one-character seat keys. Example: limit
            // 100, seat holds 95, chip 10; 105 exceeds 100, so MaxLimitReachedException is thrown.
            int balTotal = bet;
            if (balTotal > this.balance) {
                throw new NotEnoughCoinsException();
            }

            if (seatBetDict.ContainsKey(seat)) {
                balTotal += this.seatBetDict[seat];
            }
            int seat_len = seat.Length;
            switch (seat_len) {
                case 1:
                    if (balTotal > singleBetLimit) {
                        throw new MaxLimitReachedException();
                    }
                    break;
            }
        }

        // For Random Bet Validation
        public void ValidateRandBet(int section, int randBetChip) {
            // Draws its own random seats, separate from GenRandomBet's later draw. Every drawn
            // seat costs the same chip, so the number that fits does not depend on which seats are
            // drawn. Throws when not even the first chip fits within the balance plus the chips
            // already on pool seats.
            List<string> randomSlots = null;
            List<string> chosenSlots = new List<string>();
            int max = 0;

            max = sectionSlots.Count;
            randomSlots = new List<string>(sectionSlots);
            // For storing total number of chips placed on specific seats for removal in case of random bet
            int prevRandBets = 0;
            foreach (string i in randomSlots) {
                if (seatBetDict.ContainsKey(i)) {
                    prevRandBets += seatBetDict[i];
                }
            }
            for (int i = 0; i < randBetChip; i++) {
                int randomIndex = UnityEngine.Random.Range(0, randomSlots.Count);
                string const_i = randomSlots[randomIndex];

                chosenSlots.Add(const_i);
                randomSlots.Remove(const_i);
            }

            // Validate all bets
            int chipsRequired = 0;
            int effChips = 0;
            foreach (string i in chosenSlots) {
                chipsRequired += betChipsController.curSelectedChip;
                if (chipsRequired <= this.balance + prevRandBets) {
                    effChips++;
                }
            }
            if (effChips <= 0) {
                throw new NotEnoughCoinsException();
            }
        }

        // For double button validation
        public void ValidateDoubleBet() {
            // Throws when seatBetDict is empty or when the first seat's amount alone exceeds the
            // balance. The running total only grows for non-negative amounts, so later seats
            // cannot fit if the first does not.
            int chipsRequired = 0;
            List<string> seats = new List<string>();

            foreach (KeyValuePair<string, int> entry in seatBetDict) {
                chipsRequired += entry.Value;
                if (chipsRequired <= balance) {
                    seats.Add(entry.Key);
                }
            }
            if (seats.Count <= 0) {
                throw new NotEnoughCoinsException();
            }
        }

        // For repeat button validation
        public void ValidateRebet() {
            // Only previousBetDict's total is compared with the balance.
            int prevSeatChipTotal = 0;
            foreach (KeyValuePair<string, int> entry in seatBetDict) {
                prevSeatChipTotal += entry.Value;
            }
            int chipsRequired = 0;
            foreach (KeyValuePair<string, int> entry in previousBetDict) {
                chipsRequired += entry.Value;
            }
            if (chipsRequired > balance) {
                throw new NotEnoughCoinsException();
            }
        }

        /// <summary>
        /// Five seats get the chip, so five times the chip must fit within the balance, and each
        /// seat is then checked against the per-seat limit. Example: chip 20, balance 90; 100
        /// exceeds 90, so NotEnoughCoinsException is thrown.
        /// </summary>
        private void ValidateOEBet(ButtonType bType) {
            int lastSelectedChip = betChipsController.curSelectedChip * 5;
            if (lastSelectedChip > balance) {
                throw new NotEnoughCoinsException();
            }

            List<string> allSeats = new List<string>();
            allSeats.Clear();

            // Each case adds only the seats of its own parity, so the per-seat limit is checked
            // only on the seats that get a chip.
            for (int i = 0; i < 10; i++) {
                string seat = null;
                switch (bType) {
                    case ButtonType.EVEN:
                        seat = i.ToString();
                        if (i % 2 == 0) allSeats.Add(seat);
                        break;

                    case ButtonType.ODD:
                        seat = i.ToString();
                        if (i % 2 != 0) allSeats.Add(seat);
                        break;
                }
            }
            foreach (string seat in allSeats) {
                int chipAmount = betChipsController.curSelectedChip;
                try {
                    ValidateSingleBet(chipAmount, seat);
                } catch (Exception ex) {
                    UnityEngine.Debug.Log(ex.ToString());
                    throw ex;
                }
            }
        }

        // Send the request to undo all the bets
        public void SendClearRequest(bool betClr = false) {
            // Acts only in COUNTDOWN. The stake is refunded, except on print devices after a
            // ticket was sent (betClr), where the chips went with the ticket. The seats and
            // seatBetDict are then cleared.
            if (gameState == GameState.COUNTDOWN) {
                switch (deviceType) {
                    case GameDeviceType.NORMAL:
                        this.balance += this.inPlay;
                        inPlay = 0;
                        UpdateInPlayChips(inPlay);
                        UpdateBalance(this.balance);
                        break;

                    case GameDeviceType.PRINT:
                        if (betClr) {
                            inPlay = 0;
                            UpdateInPlayChips(inPlay);
                            UpdateBalance(this.balance);
                        } else {
                            this.balance += this.inPlay;
                            inPlay = 0;
                            UpdateInPlayChips(inPlay);
                            UpdateBalance(this.balance);
                        }
                        break;
                }
                Clear();
            }
        }

        /// <summary>
        /// Gives back lastBet and lowers the seat by the same amount; the key stays in seatBetDict
        /// even at 0. Example: seat 7 holds 30 and lastBet is 10, so the balance rises by 10,
        /// inPlay falls by 10 and the seat shows 20.
        /// </summary>
        public void SendClearSingleBetRequest(int lastBet, string seat) {
            this.balance += lastBet;
            this.inPlay -= lastBet;
            UpdateBalance(this.balance);
            UpdateInPlayChips(inPlay);

            if (lastBet > 0) {
                int netChips = seatBetDict[seat];
                netChips -= lastBet;
                seatBetDict[seat] = netChips;
                OnUndo(seat, netChips);
            }
        }

        /// <summary>
        /// Finds the seat by scene-wide name and passes the remaining amount to its button.
        /// </summary>
        private void OnUndo(string seat, int netChips) {
            if (GameObject.Find(seat).GetComponent<Button_STW>()) {
                Button_STW tmp = GameObject.Find(seat).GetComponent<Button_STW>();
                tmp.OnUndo(netChips);
            }
        }

        // Response made when a undo request is made
        public void SendUndoGroupBetRequest(Dictionary<string, int> betArray) {
            // Each seat in betArray must already be in seatBetDict, because its entry is read by
            // indexer. Seats left at 0 keep their keys, so the button test below fires only when
            // the dictionary has no keys at all.
            int seatNetChips;
            int totalLastBetChips = 0;
            if (betArray != null && betArray.Count > 0) {
                foreach (var entry in betArray) {
                    int lastBet = entry.Value;
                    string seat = entry.Key;
                    totalLastBetChips += lastBet;
                    seatNetChips = seatBetDict[seat];
                    seatNetChips -= lastBet;
                    seatBetDict[seat] = seatNetChips;
                    OnUndo(seat, seatNetChips);
                }
            }
            balance += totalLastBetChips;
            inPlay -= totalLastBetChips;
            UpdateBalance(this.balance);
            UpdateInPlayChips(inPlay);
            if (this.seatBetDict.Count <= 0) {
                EnableGameButtons(ButtonType.CLEAR, false);
                EnableGameButtons(ButtonType.CANCELSPECIFIC, false);
                EnableGameButtons(ButtonType.DOUBLE, false);
            }
        }

        // Updates spin history dict using input values
        private void UpdateSpinHistory(List<SpinHistory> dt) {
            this.spinHistoryDict.Clear();
            int i = 0;
            foreach (SpinHistory sp in dt) {
                this.spinHistoryDict.Add(i, sp);
                i++;
            }
        }

        // Stop all game activities on exit
        public void StopGame() {
            // Sets STOP_COUNTDOWN directly, which keeps PlayMusic silent and stops any countdown
            // loop from continuing. StopAllCoroutines ends the timer, message and result waits.
            this.wheelController.ResetWheelComponents();
            this.wheelController.RemoveListeners();
            StopAllCoroutines();
            audioManager.StopWheelSpin();
            this.gameState = GameState.STOP_COUNTDOWN;
        }

        // Reset all components
        public void ClearGame() {
            ClearSpinHistory();
            Clear();
            this.betChipsController.ResetChips();
            this.betChipsController.SelectChip(0);
        }

        // Reset all buttons and dictionaries
        private void Clear() {
            // Does not touch the balance or inPlay; callers that need a refund make it first.
            this.seatBetDict.Clear();
            ResetBetButtons();
        }

        // Clear only score card
        public void ClearSpinHistory() {
            scoreCard.Reset();
            this.spinHistoryDict.Clear();
        }

        // Reset the single bet buttons and chip count and animations
        public void ResetBetButtons() {
            // Clears each registered seat button while summing seatBetDict over their seats. When
            // the sum is 0, Clear, CancelSpecific and Double are disabled; Info is enabled in
            // every case.
            int totalchips = 0;
            foreach (Button_STW tmp in betButtons) {
                tmp.Clear();
                if (seatBetDict.ContainsKey(tmp.seat)) {
                    totalchips += seatBetDict[tmp.seat];
                }
            }

            if (totalchips <= 0) {
                EnableGameButtons(ButtonType.CLEAR, false);
                EnableGameButtons(ButtonType.CANCELSPECIFIC, false);
                EnableGameButtons(ButtonType.DOUBLE, false);
            }
            EnableGameButtons(ButtonType.INFO, true);
        }

        // Get history of the player
        public void LoadHistory(PrinterComponents.PrintType printType) {
            // fromDate and toDate are both the milliseconds from the Unix epoch to today's local
            // midnight, written without decimals. time is the current UTC stamp with milliseconds.
            System.DateTime baseTime = new System.DateTime(1970, 1, 1);
            System.DateTime today = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
            System.TimeSpan diff = today - baseTime;
            string time = diff.TotalMilliseconds.ToString("####");

            string second = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture);
            string url = GameController.baseURL + "printerGameResultREST/index?" + "username=" + GameController.Instance.userName + "&game=" + gameID + "&gametype=" + UIManager.Instance.gameTimerIndex + "&fromDate=" + time + "&toDate=" + time + "&time=" + second;
            Debug.Log(url);

            StartCoroutine(LoadData(url, printType));
        }

        /// <summary>
        /// Returns the response body, or the literal "not loaded" when the request has not
        /// finished. LoadData calls it only after isDone, so it gets the body.
        /// </summary>
        string jsonData(WWW url) {
            if (url.isDone) {
                return url.text;
            } else {
                return "not loaded";
            }
        }

        /// <summary>
        /// Polls each frame until the request ends, then replaces GameController's gameHistory with
        /// one GameHistory per ticket in the data array. Parsing expects every listed field to be
        /// present with the type it is cast to.
        /// </summary>
        private IEnumerator LoadData(string url, PrinterComponents.PrintType printType) {
            String data = string.Empty;
            WWW www = new WWW(url);

            // Wait for download to complete
            while (!www.isDone) {
                yield return null;
            }

            data = jsonData(www);

            LitJson.JsonData data2 = LitJson.JsonMapper.ToObject(data);
            LitJson.JsonData data1 = data2["data"];
            GameController.Instance.gameHistory.Clear();
            for (int i = 0; i < data1.Count; i++) {
                int tId = (int)data1[i]["ticketId"];
                int pCs = (int)data1[i]["playedChips"];
                int wCs = (int)data1[i]["winChips"];
                bool claimedd = (bool)data1[i]["claimed"];
                int gameIdd = (int)data1[i]["gameId"];
                double comm = (double)data1[i]["galrilixPoints"];
                string LN = (string)data1[i]["luckyNo"];
                int PSV = (int)data1[i]["bonusSpinVal"];

                // Each entry's draw time is nextSpinHis rather than a value from the response.
                string drawTime = nextSpinHis;
                string ticketTime = (string)data1[i]["ticketTime"];
                bool canceled = (bool)data1[i]["cancelled"];
                bool hasBonus = (bool)data1[i]["bonusSpin"];
                int sPoint = (int)data1[i]["startChips"];
                int ePoint = (int)data1[i]["endChips"];
                List<Bets> fillInBetGrp = new List<Bets>();
                List<Bets> doubleBetGrp = new List<Bets>();
                List<Bets> tripleBetGrp = new List<Bets>();
                List<GroupBets> gpBet = new List<GroupBets>();

                string gID = gameIdd.ToString();
                // Formats the id the same way as UpdateRoomID for lengths of 2 or more. A
                // one-digit id gets the mark in front, because the first half is empty.
                int splitValue = gID.Length / 2;
                string first = gID.Substring(0, splitValue);
                string second = gID.Substring(splitValue, gID.Length - splitValue);
                gID = first + gameIDMark + second;
                for (int j = 0; j < data1[i]["bets"].Count; j++) {
                    String seatNo = (string)data1[i]["bets"][j]["seatNo"];
                    int chips = (int)data1[i]["bets"][j]["chips"];
                    Debug.Log(data1[i]["bets"][j]);
                    double prize = (double)data1[i]["bets"][j]["prize"];
                    Bets bts = new Bets(seatNo, chips, prize);
                    // Bets are grouped by seat key length 1, 2 or 3; keys of other lengths are
                    // dropped. Each group is then sorted by string comparison of the keys.
                    if (seatNo.Length == 1) {
                        fillInBetGrp.Add(bts);
                    } else if (seatNo.Length == 2) {
                        doubleBetGrp.Add(bts);
                    } else if (seatNo.Length == 3) {
                        tripleBetGrp.Add(bts);
                    }
                }
                fillInBetGrp.Sort((x, y) => x.seatNo.CompareTo(y.seatNo));
                doubleBetGrp.Sort((x, y) => x.seatNo.CompareTo(y.seatNo));
                tripleBetGrp.Sort((x, y) => x.seatNo.CompareTo(y.seatNo));
                for (int j = 0; j < data1[i]["groupBets"].Count; j++) {
                    string group = (string)data1[i]["groupBets"][j]["group"];
                    string seatNo = (string)data1[i]["groupBets"][j]["seatNo"];
                    int chips = (int)data1[i]["groupBets"][j]["chips"];
                    double prize = (double)data1[i]["groupBets"][j]["prize"];
                    GroupBets b = new GroupBets(group, seatNo, chips, prize);
                    gpBet.Add(b);
                }
                GameHistory ev = new GameHistory(gID, pCs, wCs, claimedd, tId, fillInBetGrp, doubleBetGrp, tripleBetGrp, LN, PSV, drawTime, ticketTime, canceled, comm, gpBet, hasBonus, sPoint, ePoint);
                GameController.Instance.gameHistory.Add(ev);
            }

            // Printing starts only after the whole list is rebuilt. BETSAVED prints the entry for
            // the ticketID field, AUTO_CLAIM prints every entry of this game, and ALL_CLAIM prints
            // the ids in allClaimTickets.
            if (UIManager.Instance.printTicket) {
                switch (printType) {
                    case PrinterComponents.PrintType.BETSAVED:
                        foreach (GameHistory g in GameController.Instance.gameHistory) {
                            if (g.ticketId.ToString() == this.ticketID) {
                                UIManager.Instance.printJob.CreateData(g, printType, 0);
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
        /// index counts only the printed entries, 0, 1, 2 and so on, in history order.
        /// </summary>
        private void PrintTickets(PrinterComponents.PrintType printType) {
            int index = 0;
            foreach (GameHistory g in GameController.Instance.gameHistory) {
                if (g.gameId == this.gameID) {
                    UIManager.Instance.printJob.CreateData(g, printType, index);
                    index++;
                }
            }
        }

        /// <summary>
        /// The index passed to the printer is the ticket's position in allClaimTickets, so output
        /// follows that list's order rather than history order.
        /// </summary>
        private void PrintAllTickets(PrinterComponents.PrintType printType) {
            for (int i = 0; i < allClaimTickets.Count; i++) {
                foreach (GameHistory g in GameController.Instance.gameHistory) {
                    if (g.ticketId == allClaimTickets[i]) {
                        UIManager.Instance.printJob.CreateData(g, printType, i);
                    }
                }
            }
        }
    }
}
