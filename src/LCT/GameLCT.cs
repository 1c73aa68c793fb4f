/*
 * Runs the client side of one betting round on ten numbered seats. Each bet button moves chips
 * from the shared balance into the inPlay counter and adds them to a per-seat or per-group total
 * in dictionaries, and SendAllBetRequest sends the seat totals to the server in one array. A
 * coroutine counts gameTime down once a second and closes betting at five seconds. When a lucky
 * response arrives, WaitForGameOver waits for zero, spins the wheel, highlights the winner and
 * reopens betting a few seconds later. InitGame must run first, because entering INITIATED creates
 * the dictionaries and wires the buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Aptitude;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using AudioManager_LCT = STW2.AudioManager_STW;
using InstructionPanel_LCT = RT3.GameAlertPopup_RT3;
using ScoreCard_LCT = STW2.ScoreCard_STW;
using WinDialog_LCT = RT3.Windialog_RT3;

namespace LCT
{
    /// <summary>
    /// The Update*Response methods apply the results the server sends back. The Send*Request
    /// methods edit the local bet dictionaries, and the inherited MonoBehaviour runs the countdown,
    /// spin and history-loading coroutines.
    /// </summary>
    public class GameLCT : MonoBehaviour, GameUtil.GameCentre
    {
        /// <summary>
        /// Calls GetComponent on every access with no cached copy, so the audio manager must sit on
        /// the same GameObject as this component.
        /// </summary>
        internal AudioManager_LCT audioManager { get { return GetComponent<AudioManager_LCT>(); } }

        /// <summary>
        /// COUNTDOWN is the only state in which the single, group, array, random, rebet, double and
        /// clear requests act. INITIATED mutes PlayMusic. STOP_COUNTDOWN ends the StartCountdown
        /// loop. The state is written by ChangeState, StartCountdown, PopulateResetData,
        /// UpdateResetResponse and StopGame.
        /// </summary>
        private GameUtil.GameState gameState;
        /// <summary>
        /// NORMAL and PRINT differ in four places: whether the Bet button is shown, whether chips
        /// in play are refunded at stop-betting, which extension command carries the bets, and
        /// whether a clear after betting gives chips back.
        /// </summary>
        private GameUtil.GameDeviceType deviceType;
        /// <summary>
        /// SESSION while bets are open and SPINNING after a lucky response. UpdateResetResponse
        /// applies a reset at once only in SESSION or when gameTime is zero, and res() clears bets
        /// after a spin only outside SESSION.
        /// </summary>
        private GameUtil.GameSpinState gameSpinState;
        public GameUtil.InfoPanelType infoPanelType;


        /// <summary>
        /// Keyed by each entry's position in the server list, starting at 0. UpdateInitResponse
        /// shows entry 0 as the current result.
        /// </summary>
        private Dictionary<int, GameUtil.SpinHistory> spinHistoryDict = new Dictionary<int, GameUtil.SpinHistory>();
        /// <summary>
        /// Held by UpdateGameTimer so that the read, decrement and clamp of gameTime happen as one
        /// step.
        /// </summary>
        private readonly object lock_ = new object();

        /// <summary>
        /// Keeps the running StartCountdown so a reset can stop it before starting a fresh one. Two
        /// live countdowns would each take a second off gameTime per tick.
        /// </summary>
        private IEnumerator countdownTimerCo;
        /// <summary>
        /// Keeps the pending WaitForGameOver, so a second lucky response replaces the first one
        /// instead of running alongside it.
        /// </summary>
        private IEnumerator waitForGame;

        /// <summary>
        /// Inserted into the middle of the round id by UpdateRoomID and into each ticket's game id
        /// in LoadData.
        /// </summary>
        public string gameIDMark;

        [HideInInspector]
        public string nextSpin;

        /// <summary>
        /// LoadData gives every history entry this same value as its draw time.
        /// </summary>
        [HideInInspector]
        public string nextSpinHis;

        /// <summary>
        /// With PrintType.BETSAVED, LoadData prints only the history entry whose ticketId, as a
        /// string, equals this value.
        /// </summary>
        [HideInInspector]
        public string ticketID;

        /// <summary>
        /// Holds a reset that arrived while a spin was running. WaitForGameOver applies it through
        /// PopulateResetData once hasData is true.
        /// </summary>
        private GameUtil.ResetData resetData;

        /// <summary>
        /// Set true by UpdateInitResponse and false by UpdateLuckyResponse. While it is true, a
        /// reset also calls EnableBettingState. This is a separate field from the public FirstGame.
        /// </summary>
        private bool firstGame;

        /// <summary>
        /// Records at the stop-betting response whether any seat held chips. At three seconds,
        /// StartCountdown reports BET_ACCEPTED or BET_NOT_ACCEPTED from it.
        /// </summary>
        private bool betSaved;

        /// <summary>
        /// Seconds left in the round. The coroutine lowers it by one per tick and clamps it at 0,
        /// and the init, reset and current_time responses overwrite it.
        /// </summary>
        private int gameTime;
        public int totalGameTime;

        /// <summary>
        /// Chips taken from balance for bets not yet settled. Each bet step subtracts from balance
        /// and adds here, and clears and undos reverse that, so local edits keep balance plus
        /// inPlay unchanged.
        /// </summary>
        public int inPlay { get; set; }

        public string gameName;
        public string gameID;

        public GameObject betSlotInfoLayer;
        public Button clearBtn, rebetBtn, infoBtn, doubleUpBtn;

        public Button evenButton, oddButton, blackButton, redButton;
        /// <summary>
        /// The five seats covered by the Red and Black buttons. One press adds the selected chip to
        /// each of the five seats.
        /// </summary>
        internal string[] redButtonKeys = { "1", "2", "5", "6", "9" };
        internal string[] blackButtonKeys = { "3", "4", "7", "8", "10" };

        /// <summary>
        /// Filled with "1" to "10" by InitSec2BetSlots when INITIATED is entered. ValidateRandBet
        /// and GenRandomBet draw random seats from this pool.
        /// </summary>
        [HideInInspector]
        private List<string> section2Slots = new List<string>();
        /// <summary>
        /// Seat keys in index order. SendBetArrayRequest chooses Even and Odd seats by index
        /// parity, so index 1 maps to seat "2" and index 0 to seat "1".
        /// </summary>
        internal string[] betButtonKeys = { "1", "2", "3", "4", "5", "6", "7", "8", "9", "10" };
        internal string[] betButtonKeyValues = { "1", "2", "3", "4", "5", "6", "7", "8", "9", "10" };

        public Button betButton;

        private Animator infoAnimator;
        public Text txtInPlay, winTxt, txtTimer, txtMsg, txtRoomID;

        public Image ButtonBlocker;

        public Image buttonBlocker2;

        public Image ResultNumber, ResultLogo;

        public ScoreCard_LCT scoreCard;

        public Sprite[] numberIcons;

        public Sprite[] numbersSprite;
        public Sprite[] powerValSprite;
        public Image powerSpinImage;

        /// <summary>
        /// ResetBetButtons sets normalSprite, SwitchBetButtonSprite sets betSprite, and the winning
        /// button gets winSprite in HighlightWonNumber and Highlight.
        /// </summary>
        public Sprite normalSprite, betSprite, winSprite;

        public InstructionPanel_LCT instructionPanel;

        public GameObject wheelSpinpanel;

        /// <summary>
        /// SpinTo gets false as its third argument from UpdateResult and true from StartLCSpin,
        /// which also starts the wheel sound.
        /// </summary>
        public Slot_LCT slot;

        public Button[] betButtons;

        public Transform[] wheelButtons;

        public Text Balance;

        public BetChipController_LCT betChipsController;

        /// <summary>
        /// Matched by index to sec2RandBetChips {2, 4, 6, 8}. The button at index i places that
        /// many random seat bets, so this array may hold at most four buttons.
        /// </summary>
        public Button[] secLeftRandom;

        public bool FirstGame;

        public Transform rowButtonPanel, columnButtonPanel, betButtonContainer;

        public LCT.InfoPanel_LCT infoPanel;

        /// <summary>
        /// Static, so every GameLCT instance shares these lists. ResetBetButtons, DisablePlay and
        /// ClearGroupButtonValue iterate them.
        /// </summary>
        public static List<ButtonLCT> betBtn = new List<ButtonLCT>();
        public static List<GroupBtnLCT> groupBtn = new List<GroupBtnLCT>();

        public GameObject betChipPrefab;

        public Text currentDate, currentTime;

        public WinDialog_LCT winDialog;

        public Text gameVersion;

        [Header("Printer Components")]
        public GameObject drawTimePanel;
        public Text drawTime;

        [Space]
        public Sprite rulesPage;

        public GameObject balanceAnim;
        public ParticleSystem coinPS;

        private void UpdateGameVersion()
        {
            Debug.Log("update version");
            gameVersion.text = "V " + Application.version;
        }
        /// <summary>
        /// Redraws the date and clock text from the local clock every frame. "hh" and "tt" give a
        /// 12-hour time with an AM/PM marker.
        /// </summary>
        void Update() {

            currentDate.text = DateTime.Now.ToString("dd-MM-yyyy");
            currentTime.text = DateTime.Now.ToString("hh:mm:ss tt");

        }
        /// <summary>
        /// Reads and writes GameController.Instance.playerBalance directly, so every change made
        /// here is immediately visible to the rest of the game.
        /// </summary>
        public float balance
        {
            get { return GameController.Instance.playerBalance; }
            set { GameController.Instance.playerBalance = value; }
        }

        public int gameTimeR { get { return gameTime; } set { gameTime = value; } }

        public string gameNameR { get { return gameName; } }

        public bool powerSpinMode { get; set; }

        public int powerSpinValue { get; set; }

        /// <summary>
        /// Seat key mapped to that seat's total chips this round. It is null until INITIATED runs,
        /// and SendAllBetRequest sends it as it stands.
        /// </summary>
        public Dictionary<string, int> seatBetDict { get; set; }

        /// <summary>
        /// Totals for group-button bets, kept apart from the seat totals. Clear, ResetBetButtons,
        /// doubling and rebet validation read it.
        /// </summary>
        public Dictionary<string, int> groupBetDict { get; set; }

        /// <summary>
        /// Copy of seatBetDict taken when bets are sent or a reset arrives. SendRebetRequest lays
        /// it back onto the seats.
        /// </summary>
        public Dictionary<string, int> previousBet { get; set; }

        public Dictionary<string, int> previousGroupBet { get; set; }

        public int singleBetWinChips { get; set; }

        public int doubleBetWinChips { get; set; }

        public int totalBetWinChips { get; set; }

        /// <summary>
        /// Stores the new state, then runs that state's entry work. INITIATED does the one-time
        /// setup, STOP_BETTING closes the table, and COUNTDOWN only records the state.
        /// </summary>
        private void ChangeState(GameUtil.GameState gameState)
        {

            this.gameState = gameState;
            switch (gameState)
            {
                case GameUtil.GameState.INITIATED:
                    // The spin state starts in SESSION, so the first reset is applied immediately
                    // rather than being deferred.
                    gameSpinState = GameUtil.GameSpinState.SESSION;
                    switch (deviceType)
                    {
                        case GameUtil.GameDeviceType.NORMAL:
                            betButton.gameObject.SetActive(false);
                            break;
                        case GameUtil.GameDeviceType.PRINT:
                            betButton.gameObject.SetActive(true);
                            break;
                    }
                    // The four bet dictionaries are created here, so any bet path that runs before
                    // InitGame meets null dictionaries.
                    drawTimePanel.SetActive(true);
                    seatBetDict = new Dictionary<string, int>();
                    groupBetDict = new Dictionary<string, int>();
                    previousBet = new Dictionary<string, int>();
                    previousGroupBet = new Dictionary<string, int>();
                    gameVersion.gameObject.SetActive(false);
                    UpdateGameVersion();
                    FirstGame = true;
                    infoPanel.gameObject.SetActive(false);
                    // AddListener appends a handler, so each entry into INITIATED adds one more
                    // handler to each of these buttons.
                    clearBtn.onClick.AddListener(() => {
                        this.PlayMusic(GameUtil.Music.UNDO);
                        ClearBtnPressed();
                    });
                    rebetBtn.onClick.AddListener(() =>
                    {
                        this.PlayMusic(GameUtil.Music.CHIPS);
                        RepeatBtnPressed();
                    });
                    doubleUpBtn.onClick.AddListener(() =>
                    {
                        this.PlayMusic(GameUtil.Music.CHIPS);
                        DoubleBtnPressed();
                    });
                    infoBtn.onClick.AddListener(() =>
                    {
                        this.PlayMusic(GameUtil.Music.CHIPS);
                        InfoBtnPressed();
                    });

                    evenButton.onClick.AddListener(() =>
                    {
                        this.PlayMusic(GameUtil.Music.CHIPS);
                        EvenBtnPressed();
                    });
                    oddButton.onClick.AddListener(() =>
                    {
                        this.PlayMusic(GameUtil.Music.CHIPS);
                        OddBtnPressed();
                    });
                    blackButton.onClick.AddListener(() =>
                    {
                        this.PlayMusic(GameUtil.Music.CHIPS);
                        BlackBtnPressed();
                    });
                    redButton.onClick.AddListener(() =>
                    {
                        this.PlayMusic(GameUtil.Music.CHIPS);
                        RedBtnPressed();
                    });



                    // The sound plays after the send. While gameState is still INITIATED,
                    // PlayMusic makes no sound.
                    betButton.onClick.AddListener(() =>
                    {

                        OnBetBtnClick();
                        this.PlayMusic(GameUtil.Music.CHIPS);


                    });

                    // All play buttons start disabled. Bets, responses and EnableBettingState turn
                    // them back on as chips appear.
                    EnablePlayButton(GameUtil.ButtonType.CLEAR, false);
                    EnablePlayButton(GameUtil.ButtonType.DOUBLE, false);
                    EnablePlayButton(GameUtil.ButtonType.REPEAT, false);
                    EnablePlayButton(GameUtil.ButtonType.BET,false);
                    infoAnimator = infoBtn.GetComponent<Animator>();

                    // The chip at index 0 is selected. Every bet path reads its amount from
                    // betChipsController.curSelectedChip.
                    betChipsController.SelectChip(0);
                    // Wires the random-bet buttons for section 2. This is the only section for
                    // which ValidateRandBet and GenRandomBet build a seat list.
                    initRandomBetUI(secLeftRandom, sec2RandBetChips, 2);
                    InitSec2BetSlots();
                    foreach (var item in betButtons)
                    {
 
                            // Relies on each bet button's hierarchy: child 1, then its child 0,
                            // must carry the Text that shows the chip total.
                            item.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = string.Empty;
                    }
                    balanceAnim.SetActive(false);
                    coinPS.gameObject.SetActive(false);
                    winDialog.DisablePanel();
                    wheelSpinpanel.SetActive(false);
                    break;
                // Reached from StartCountdown at five seconds through DisableUI, and from
                // UpdateInitResponse when the game is joined with five or fewer seconds left.
                case GameUtil.GameState.STOP_BETTING:
                    switch (deviceType)
                    {
                        case GameUtil.GameDeviceType.NORMAL:
                            // Chips still in play go back to the balance locally at stop-betting.
                            // Those sent from UpdateStopBettingResponse are no longer in play.
                            balance += inPlay;
                            seatBetDict.Clear();
                            inPlay = 0;
                            UpdateInPlayChips(inPlay);
                            UpdateBalance(balance);
                            // Empties both bet dictionaries and resets the buttons, so the table
                            // shows no chips once betting stops.
                            Clear();
                            break;
                        case GameUtil.GameDeviceType.PRINT:
                            break;
                    }
                    UIManager.Instance.header.EnableCloseGameBtn(false);
                    PlayMusic(GameUtil.Music.NO_MORE_BET);
                    // The blocker image covers the betting buttons until EnableBettingState
                    // removes it.
                    EnableBlocker(true);
                    break;
                case GameUtil.GameState.COUNTDOWN:
                    break;
            }

        }

        /// <summary>
        /// Reopens the table three seconds after Highlight and on init or reset. inPlay is set to 0
        /// without crediting balance, because in NORMAL mode the stop-betting step has already sent
        /// or refunded those chips. It is called by name through Invoke, so renaming it stops those
        /// calls without a compile error.
        /// </summary>
        private void EnableBettingState()
        {
            inPlay = 0;
            UpdateBalance(balance);
            UpdateStatusMsg(Constants_LCT.PLACE_YOUR_CHIPS);
            audioManager.PlayMusic(GameUtil.Music.PLACE_BETS);
            // Repeat is offered only when a previous round's snapshot exists.
            if (previousBet.Count > 0)
            {
                EnablePlayButton(GameUtil.ButtonType.REPEAT, true);
            }
            // Runs before seatBetDict.Clear, so any chips still recorded keep Clear and Double
            // enabled.
            ResetBetButtons();
            seatBetDict.Clear();
            UpdateInPlayChips(inPlay);
            EnableBlocker(false);
            gameSpinState = GameUtil.GameSpinState.SESSION;
        }

        /// <summary>
        /// Entry point. It sets the mute state, device type and game id before ChangeState needs
        /// the device type.
        /// </summary>
        public void InitGame(string gID, GameUtil.GameDeviceType gt)
        {
            audioManager.Mute(UIManager.Instance.muteB);
            this.deviceType = gt;
            this.gameID = gID;

            ChangeState(GameUtil.GameState.INITIATED);
        }
        /// <summary>
        /// Shows a result on the slot by passing false as SpinTo's third argument, where
        /// StartLCSpin passes true.
        /// </summary>
        public void UpdateResult(string number, int powerSpin)
        {
            slot.SpinTo(number,  powerSpin,false);
        }
        /// <summary>
        /// Seat counts for the random-bet buttons, not chip amounts. The amount per seat is
        /// curSelectedChip.
        /// </summary>
        private int[] sec2RandBetChips = { 2, 4, 6, 8 };

        public void ClearGroupButtonValue()
        {
            foreach (var item in groupBtn)
            {
                item.clearV();
            }
        }
        public void UpdateTotalBalanceGroup()
        {

            foreach (var item in groupBtn)
            {
                item.UpdateTotalAmount();
            }
        }
        /// <summary>
        /// Float overload. Calls that pass the balance property pick this one, and the int overload
        /// below differs only in the order it updates the two displays.
        /// </summary>
        public void UpdateBalance(float data)
        {
            Balance.text = data.ToString();
            UIManager.Instance.UpdateBalance(data);
        }
        /// <summary>
        /// randomChip is copied inside the loop body so each lambda captures its own value.
        /// Capturing i would leave every listener reading the final loop index.
        /// </summary>
        private void initRandomBetUI(Button[] randButtons, int[] secRandBetChips, int section)
        {
            for (int i = 0; i < randButtons.Length; i++)
            {
                int randomChip = secRandBetChips[i];

                randButtons[i].onClick.AddListener(() => RandBet(section, randomChip));
            }
        }

        /// <summary>
        /// Turns GenRandomBet's result into a status message. PARTIAL sets both flags and NONE sets
        /// neither, so only FULL runs without the not-enough-points popup.
        /// </summary>
        public void RandBet(int section, int randomChip)
        {
            PlayMusic(GameUtil.Music.BUTTON);
            GameUtil.RandomBet randBet = GenRandomBet(section, randomChip, OnError);
            bool full = false;
            bool partial = false;
            switch (randBet)
            {
                case GameUtil.RandomBet.FULL:
                    full = true;
                    break;
                case GameUtil.RandomBet.PARTIAL:
                    full = true;
                    partial = true;
                    break;
                case GameUtil.RandomBet.NONE:
                    full = false;
                    break;
            }

            if (!full || partial)
            {
                UpdateStatusMsg(Constants_LCT.NOT_ENOUGH_POINTS);
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, "NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT OR CONTACT ADMINISTATOR");
            }

        }

        /// <summary>
        /// MaxLimitReachedException gets its own message. Any other exception, including a
        /// NullReferenceException from a missing GameObject, is reported as not enough points.
        /// </summary>
        public void OnError(Exception e)
        {
            if (e is GameUtil.MaxLimitReachedException)
            {
                UpdateStatusMsg(Constants_LCT.MAX_LIMIT_REACHED);
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants_LCT.MAX_LIMIT_REACHED);
            }
            else
            {
                UpdateStatusMsg(Constants_LCT.NOT_ENOUGH_POINTS);
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, "NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT OR CONTACT ADMINISTATOR");
            }
        }

        /// <summary>
        /// Puts every bet button on betSprite, then spins the slot to luckyNo with the given power
        /// value and starts the wheel sound.
        /// </summary>
        public void StartLCSpin(string luckyNo, float totalWon, int psv)
        {
         
            SwitchBetButtonSprite();

            slot.SpinTo(luckyNo, psv, true);
            audioManager.StartWheelSpin();
        }

        /// <summary>
        /// Finds the bet button named after the winning number. It turns off the grid layout so the
        /// button can move, jumps it to winButton's position and tweens it back to its old local
        /// position over one second. The result then decides the win message, and betting reopens
        /// three seconds later.
        /// </summary>
        public void HighlightWonNumber(string number, int totalWin, GameObject winButton, int powerSpin)
        {
            Debug.Log(totalWin + " totalWin amount");
            foreach (var item in betButtons)
            {
                if (item.name == number)
                {
                    wheelSpinpanel.GetComponent<Image>().enabled = false;
                    var initPos = item.transform.localPosition;

                    winButton.SetActive(false);
                    betButtonContainer.GetComponent<GridLayoutGroup>().enabled = false;
                    int i = item.transform.GetSiblingIndex();
                    // SetParent keeps world position by default. Zeroing the local position under
                    // winButton puts the button on top of winButton, and returning it to the
                    // container keeps that world spot as the tween's start.
                    item.transform.SetParent(winButton.transform);
                    item.transform.localPosition = new Vector3(0, 0, 0);
                    item.transform.SetParent(betButtonContainer);
                    // Restoring the sibling index keeps the grid order unchanged once the layout
                    // is turned back on.
                    item.transform.SetSiblingIndex(i);
                    item.GetComponent<Image>().sprite = winSprite;
                    wheelSpinpanel.SetActive(false);
                    LeanTween.moveLocal(item.gameObject, initPos, 1).setOnComplete(() =>
                        {
                            betButtonContainer.GetComponent<GridLayoutGroup>().enabled = true;
                           
                        });
                    
                }

            }

            if (totalWin > 0)
            {
                UpdateStatusMsg(Constants_LCT.YOU_WIN);

                SwitchSpritePlayWin(true);
                PlayMusic(GameUtil.Music.WIN);
            }
            else
            {
                winTxt.text = string.Empty;
            }
            buttonBlocker2.gameObject.SetActive(false);
            EnablePlayButton(GameUtil.ButtonType.INFO, true);
            UIManager.Instance.header.EnableCloseGameBtn(true);
            // Entering COUNTDOWN lets bet requests act again, while the blocker stays until
            // EnableBettingState runs.
            ChangeState(GameUtil.GameState.COUNTDOWN);
            Invoke("EnableBettingState", 3f);
        }

        public void SwitchSpritePlayWin(bool b)
        {

        }

        /// <summary>
        /// Sets every bet button to betSprite. UpdateChipsOnSeat calls it on each chip change, so a
        /// win highlight is dropped as soon as new chips go down.
        /// </summary>
        public void SwitchBetButtonSprite()
        {

            foreach (Button btn in betButtons)
            {
                btn.GetComponent<Image>().sprite = betSprite;

            }

        }

        /// <summary>
        /// Maps each ButtonType to one button's interactable flag. A type with no case changes
        /// nothing.
        /// </summary>
        public void EnablePlayButton(GameUtil.ButtonType bttonType, bool enable)
        {
            switch (bttonType)
            {
                case GameUtil.ButtonType.BET:
                    betButton.interactable = enable;
                    break;
                case GameUtil.ButtonType.CLEAR:
                    this.clearBtn.interactable = enable;
                    break;
                case GameUtil.ButtonType.DOUBLE:
                    this.doubleUpBtn.interactable = enable;
                    break;
                case GameUtil.ButtonType.INFO:
                    this.infoBtn.interactable = enable;
                    break;
                case GameUtil.ButtonType.REPEAT:
                    this.rebetBtn.interactable = enable;
                    break;
            }
        }

        public void EnableWinLabel(bool enable)
        {
            winTxt.gameObject.SetActive(enable);
        }

        public void UpdateInPlayChips(int chips)
        {
            txtInPlay.text = chips.ToString();
        }

        public void UpdateWonChips(string chips)
        {
            winTxt.text = chips;
        }

        public void ClearBtnPressed()
        {
            SendClearRequest();
        }

        public void RepeatBtnPressed()
        {
            SendRebetRequest(OnError);
        }

        public void InfoBtnPressed()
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
        /// The section, row and tab arguments do not affect the R, B, E or O paths. Repeat is
        /// turned off once a new bet is placed by hand.
        /// </summary>
        private void RedBtnPressed()
        {
            SendBetArrayRequest(1, true, 1, "R", OnError);
            EnablePlayButton(GameUtil.ButtonType.REPEAT, false);
        }

        /// <summary>
        /// Must send before clearing, because SendClearRequest empties seatBetDict. betClr true
        /// makes the PRINT branch drop inPlay without refunding it.
        /// </summary>
        public void OnBetBtnClick() {

            SendAllBetRequest();
            SendClearRequest(true);
        }


        private void BlackBtnPressed()
        {
            SendBetArrayRequest(1, true, 1, "B", OnError);
            EnablePlayButton(GameUtil.ButtonType.REPEAT, false);
        }

        public void OddBtnPressed()
        {
            SendBetArrayRequest(1, true, 1, "O", OnError);
            EnablePlayButton(GameUtil.ButtonType.REPEAT, false);
        }

        public void EvenBtnPressed()
        {
            SendBetArrayRequest(1, true, 1, "E", OnError);
            EnablePlayButton(GameUtil.ButtonType.REPEAT, false);
        }

        public void DoubleBtnPressed()
        {
            SendDoubleRequest(OnError);
        }

        void UpdateNextSpinTxt(string data)
        {
            drawTime.text = data;
        }

        public void UpdateStatusMsg(string msg)
        {
            txtMsg.text = msg;
        }

        /// <summary>
        /// Hides the panel three seconds later through an Invoke by method name.
        /// </summary>
        public void ShowInstructionpanel()
        {
            instructionPanel.gameObject.SetActive(true);
            Invoke("hideInstruction", 3f);
        }

        void hideInstruction()
        {
            instructionPanel.gameObject.SetActive(false);
        }

        void hideMsg()
        {
            txtMsg.text = string.Empty;
        }

        /// <summary>
        /// Passes the flag unchanged to every ButtonLCT in the static list.
        /// </summary>
        public void DisablePlay(bool enable)
        {
            foreach (ButtonLCT item in betBtn)
            {
                item.clearPlay(enable);
            }
        }

        public void UpdateBalance(int bal)
        {
            UIManager.Instance.UpdateBalance(bal);
            this.Balance.text = bal.ToString();
        }

        /// <summary>
        /// Splits the id in half and inserts gameIDMark between the halves. "123456" gives "123" +
        /// mark + "456", and "12345" gives "12" + mark + "345". Ids shorter than two characters get
        /// the mark appended, and a null id throws.
        /// </summary>
        public void UpdateRoomID(string roomid)
        {
            if (roomid.Length >= 2)
            {
                int halfLength = roomid.Length / 2;
                string leftHalf = roomid.Substring(0, halfLength);
                string rightHalf = roomid.Substring(halfLength, roomid.Length - halfLength);
                roomid = leftHalf + gameIDMark + rightHalf;

            }
            else
            {
                roomid = roomid + gameIDMark;

            }

            txtRoomID.text = roomid;
        }

        /// <summary>
        /// Three colour bands: above 15 seconds, 6 to 15 seconds, and 5 seconds or less in red.
        /// </summary>
        public void UpdateTimer(int sec)
        {
            txtTimer.text = sec.ToString();
            if (sec <= 15 && sec > 5)
            {
                txtTimer.color = new UnityEngine.Color(255, 237, 0, 255);

            }
            else if (sec <= 5)
            {
                txtTimer.color = UnityEngine.Color.red;

            }
            else
            {
                txtTimer.color = new UnityEngine.Color(0, 255, 255, 255);
            }

        }

        /// <summary>
        /// buttonBlocker2 is optional. Unity's object truth test skips it when it is unassigned or
        /// destroyed.
        /// </summary>
        public void EnableBlocker(bool enabled)
        {
            ButtonBlocker.gameObject.SetActive(enabled);
            if (buttonBlocker2)
            {
                buttonBlocker2.gameObject.SetActive(enabled);
            }

        }

        /// <summary>
        /// No sound plays while INITIATED, so wiring and setup stay silent.
        /// </summary>
        public void PlayMusic(GameUtil.Music music)
        {
            if (gameState != GameUtil.GameState.INITIATED)
            {
                this.audioManager.PlayMusic(music);
            }
        }

        /// <summary>
        /// Applies a reset that was stored while the wheel spun. It is called only from
        /// WaitForGameOver after resetData is checked to be non-null, since the first line reads
        /// resetData.nextSpin.
        /// </summary>
        public void PopulateResetData()
        {
            UpdateNextSpinTxt(resetData.nextSpin);
            if (countdownTimerCo != null)
            {
                StopCoroutine(countdownTimerCo);
            }
            // A fresh enumerator is needed because a finished or stopped one cannot be restarted.
            countdownTimerCo = StartCountdown();
            if (FirstGame)
            {
                FirstGame = false;
            }
            // The bets of the round that just ended become the repeat snapshot. An empty round
            // leaves the older snapshot in place.
            if (seatBetDict.Count > 0)
            {
                previousBet.Clear();
                foreach (var item in seatBetDict)
                {
                    previousBet.Add(item.Key, item.Value);
                }
            }
            UpdateRoomID(resetData.gameID);
            gameTime = resetData.gameTime;


            if (gameTime > 0)
            {

            }
            UpdateTimer(gameTime);

            GameController.Instance.lagProcessed = false;
            // Must be set before StartCoroutine. The previous countdown left STOP_COUNTDOWN at
            // zero, and StartCountdown exits at once in that state.
            gameState = GameUtil.GameState.COUNTDOWN;
            StopCoroutine(countdownTimerCo);
            StartCoroutine(countdownTimerCo);
            // Asks the server for the current seconds, and UpdateCurrentTimeResponse then
            // overwrites the local estimate.
            SendCurrentTimeRequest();
            if (resetData != null)
            {
                resetData.hasData = false;
            }
        }

        /// <summary>
        /// If the balance covers the deduction, it is taken directly. If only balance plus inPlay
        /// covers it, the bets are cleared first, which refunds inPlay during COUNTDOWN, and then
        /// the amount is taken. For example, balance 50, inPlay 40 and data 80 gives 90 after the
        /// clear and 10 after the deduction.
        /// </summary>
        public void UpdateAdjustPointResponse(float data)
        {
            if (balance >= data)
            {
                balance -= data;
            }
            else if (balance<data&& balance+inPlay >= data)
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
        /// Adds the transferred amount to the shared balance and reports it in the status line.
        /// </summary>
        public void UpdateTransferPointResponse(float data)
        {
            balance += data;
            UpdateBalance(balance);

            Debug.Log(data);

            UpdateStatusMsg("Rs." + data + " has been added to your balance.");
        }
        /// <summary>
        /// Rebuilds state on joining. It replaces the spin history and shows entry 0 as the last
        /// result, picks STOP_BETTING or open betting from the seconds left, refreshes the displays
        /// and starts the countdown coroutine.
        /// </summary>
        public void UpdateInitResponse(
          float bal, int inplay, string roomID, int gTime, string rules, int singleBetL, int doubleBetL,int tripleBetL, bool powerSpinM, int powerSpinV, List<GameUtil.SpinHistory>
              spinHistory, bool gameStarted, GameUtil.PreviousSpinDetails psd, string spinID, string nextSpin,int totalGameT, string cardData, int roundData)
        {



            firstGame = true;
            totalGameTime = totalGameT;

            this.UpdateNextSpinTxt(nextSpin);

            gameTime = gTime;
            int i = 0;
            this.spinHistoryDict.Clear();
            foreach (GameUtil.SpinHistory item in spinHistory)
            {
                string luckyNo = item.luckyNo;

                this.spinHistoryDict.Add(i, item);
                if (i == 0)
                {
                    this.UpdateResult(luckyNo, item.bonusSpin);
                }
                i++;
            }

            this.scoreCard.ShowSpinHistory(spinHistoryDict);

            // With five or fewer seconds left, betting is not opened and the table goes straight
            // to the stop-betting state.
            if (this.gameTime <= 5)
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
            UpdateTimer(this.gameTime);
            this.UpdateInPlayChips(inplay);
            this.powerSpinMode = powerSpinM;
            // Outside power-spin mode the value is 1. For example, powerSpinM false with
            // powerSpinV 3 stores 1.
            this.powerSpinValue = powerSpinMode == true ? powerSpinV : 1;
            this.UpdateBalance(balance);
            countdownTimerCo = StartCountdown();
            StartCoroutine(countdownTimerCo);
            gameSpinState = GameUtil.GameSpinState.SESSION;
            
        }

        /// <summary>
        /// Server time replaces the locally ticked value, which corrects drift from the one-second
        /// waits.
        /// </summary>
        public void UpdateCurrentTimeResponse(int sec)
        {
            gameTime = sec;
            this.UpdateTimer(sec);
        }

        public void UpdateRoundTwoResponse(int sec, Dictionary<string, int> seatBet)
        {
          
        }

        /// <summary>
        /// Stores the power-spin values and the new history, then restarts WaitForGameOver. That
        /// coroutine spins only once gameTime reaches zero. SPINNING makes later resets wait,
        /// unless gameTime is already zero.
        /// </summary>
        public void UpdateLuckyResponse(string luckyNumber, bool hasWin, float betAmount, float winAmount, GameUtil.TotalWinAmount totalWinValue, List<GameUtil.SpinHistory> spinHistory, float bal, string gID, bool powerSpinM, int powerSpinV)
        {
            this.firstGame = false;
            this.powerSpinMode = powerSpinM;
            this.powerSpinValue = powerSpinV;

            this.UpdateSpinHistory(spinHistory);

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
        /// Server totals overwrite the local displays, and then the local bets and buttons are
        /// cleared.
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
            this.powerSpinMode = powerMode;
            this.powerSpinValue = powerValue;
        }

        /// <summary>
        /// Applies the reset now when the countdown has run out or no spin is in progress.
        /// Otherwise it stores the data for WaitForGameOver to apply after the wheel starts.
        /// </summary>
        public void UpdateResetResponse(GameUtil.ResetData rData)
        {
            if (gameTimeR == 0 || gameSpinState == GameUtil.GameSpinState.SESSION)
            {
                // While firstGame is true no lucky response has come since init, so Highlight's
                // delayed EnableBettingState has not run for this round and betting is reopened
                // here.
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
                if (FirstGame)
                {
                    FirstGame = false;
                }
                if (seatBetDict.Count > 0)
                {
                    previousBet.Clear();
                    foreach (var item in seatBetDict)
                    {
                        previousBet.Add(item.Key, item.Value);
                    }
                }
                UpdateRoomID(rData.gameID);
                gameTime = rData.gameTime;


                if (gameTime > 0)
                {

                }
                UpdateTimer(gameTime);

                GameController.Instance.lagProcessed = false;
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
                resetData = rData;
                resetData.hasData = true;
            }
        }

        public void UpdateHistoryResponse(string cmd, SFSObject obj)
        {

        }

        /// <summary>
        /// A ticket id of "0" means the save failed. The balance parameter hides the property, so
        /// the display shows the server value while playerBalance is left unchanged here.
        /// </summary>
        public void UpdateBetSavedResponse(GameUtil.GameHistory ticketData, float balance, string ticketID, string nextSpinHis)
        {
            if (ticketID == "0")
            {
                UpdateStatusMsg(Constants_LCT.TICKET_SAVED_FAILED);
            }
            else
            {
                UpdateStatusMsg(Constants_LCT.TICKET_SAVED + ticketID);
                if (UIManager.Instance.printTicket)
                {
                    UIManager.Instance.printJob.CreateData(ticketData, PrinterComponents.PrintType.BETSAVED,0);
                }
            }

            UpdateBalance(balance);

        }

        /// <summary>
        /// "0" marks an invalid claim. On success the history is searched by the ticket id as a
        /// string, and the matching entry is printed when both print flags are on.
        /// </summary>
        public void UpdateClaimTicketResponse(string ticketID, float bal)
        {

            if (ticketID == "0")
            {
                UpdateStatusMsg(Constants_LCT.INVALID_CLAIM);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_LCT.INVALID_CLAIM);
            }
            else
            {
                balance = bal;
                UpdateBalance(bal);
                UpdateStatusMsg(Constants_LCT.TICKET_CLAIMED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_LCT.TICKET_CLAIMED);
                if (UIManager.Instance.printTicket && UIManager.Instance.claimPrint)
                {
                    foreach (GameUtil.GameHistory item in GameController.Instance.gameHistory)
                    {
                        if (item.ticketId.ToString() == ticketID)
                        {
                            UIManager.Instance.printJob.CreateData(item,PrinterComponents.PrintType.CLAIM,0);
                        }
                    }
                }
            }
            // Refreshes whichever history view is open. UNIQUE uses this game's own panel, and
            // COMMON uses the shared printer panel, only on NORMAL devices.
            switch (infoPanelType)
            {
                case GameUtil.InfoPanelType.UNIQUE:
                    if (infoPanel.gameHistoryCont.activeSelf)
                    {
                        infoPanel.OnHistoryClicked(true);
                    }
                    break;
                case GameUtil.InfoPanelType.COMMON:
                    if (deviceType == GameUtil.GameDeviceType.NORMAL && UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf) {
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
        /// With both print flags on, LoadHistory fetches today's tickets again and prints those
        /// listed in allClaimTickets.
        /// </summary>
        public void UpdateClaimTodayTicketResponse(float bal)
        {
            
            UpdateBalance(bal);
            if (UIManager.Instance.printTicket && UIManager.Instance.claimPrint)
            {
                LoadHistory(PrinterComponents.PrintType.ALL_CLAIM);
            }

            UpdateStatusMsg(Constants_LCT.ALL_TICKETS_CLAIMED);
            UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_LCT.ALL_TICKETS_CLAIMED);
            switch (infoPanelType)
            {
                case GameUtil.InfoPanelType.UNIQUE:
                    if (infoPanel.gameHistoryCont.activeSelf)
                    {
                        infoPanel.OnHistoryClicked(true);
                    }
                    break;
                case GameUtil.InfoPanelType.COMMON:
                    if (deviceType == GameUtil.GameDeviceType.NORMAL && UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf) {
                        UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel(true);
                    }
                    break;
            }
        }

        public void UpdateNotClaimedResponse(string cmd, SFSObject obj)
        {

        }

        /// <summary>
        /// "0" marks a failed cancel. On success the balance is replaced and the history view
        /// refreshed, and the matching ticket is printed when both print flags are on.
        /// </summary>
        public void UpdateDeleteResponse(string tid, float bal)
        {

            if (tid == "0")
            {
                UpdateStatusMsg(Constants_LCT.TICKET_CANCEL_FAILED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_LCT.TICKET_CANCEL_FAILED);
            }
            else
            {
                balance = bal;
                UpdateBalance(balance);
                UpdateStatusMsg(Constants_LCT.TICKET_CANCELED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_LCT.TICKET_CANCELED);
                switch (infoPanelType)
                {
                    case GameUtil.InfoPanelType.UNIQUE:
                        if (infoPanel.gameHistoryCont.activeSelf)
                        {
                            infoPanel.OnHistoryClicked(true);
                        }
                        break;
                    case GameUtil.InfoPanelType.COMMON:
                        if (deviceType == GameUtil.GameDeviceType.NORMAL && UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf) {
                            UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel(true);
                        }
                        break;
                }

                if (UIManager.Instance.printTicket && UIManager.Instance.cancelPrint)
                {
                    foreach (GameUtil.GameHistory item in GameController.Instance.gameHistory)
                    {
                        if (item.ticketId.ToString() == tid)
                        {
                            UIManager.Instance.printJob.CreateData(item,PrinterComponents.PrintType.CANCEL,0);
                        }
                    }
                }
            }
            Debug.Log(balance);
            Debug.Log(tid + " delete ticket");
            // When several entries share the id, the last one found is removed. When none match,
            // Remove(null) finds nothing and returns false.
            GameUtil.MultiBet removeMb = null;
            foreach (var item in multiBetHistory)
            {
                if (item.ticketID == tid)
                {
                    removeMb = item;
                }
            }
            multiBetHistory.Remove(removeMb);
        }

        public LinkedList<GameUtil.MultiBet> multiBetHistory = new LinkedList<GameUtil.MultiBet>();

        /// <summary>
        /// PrintAllTickets prints these ids in list order and uses each position as the print
        /// index.
        /// </summary>
        public List<int> allClaimTickets = new List<int>();

        /// <summary>
        /// The seat totals from the server overwrite the local ones. Remove followed by Add has the
        /// same effect as assigning, even when the seat is new.
        /// </summary>
        public void UpdateRebetResponse(ISFSArray seatsChipsArr, float bal, int betInplay)
        {
            if (seatsChipsArr != null && seatsChipsArr.Count > 0)
            {
                foreach (ISFSObject dtt in seatsChipsArr)
                {
                    string seat = dtt.GetText("seat");
                    int chips = dtt.GetInt("bet");

                    UpdateChipsOnSeat(seat, chips);
                    seatBetDict.Remove(seat);
                    seatBetDict.Add(seat, chips);
                }
            }
            

            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);

        }

        public void UpdateClrSbResponse(float bal, string seatNo, int lastBet, int betInplay)
        {

        }

        public void UpdateBetArrResponse(ISFSArray bets, int betInplay, float bal)
        {
            if (bets != null && bets.Count > 0)
            {
                foreach (ISFSObject dtt in bets)
                {
                    int chips = dtt.GetInt("bet");
                    string seat = dtt.GetText("seat");
                    UpdateChipsOnSeat(seat, chips);
                    seatBetDict.Remove(seat);
                    seatBetDict.Add(seat, chips);
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        /// <summary>
        /// A seat whose undo leaves zero chips is dropped from the dictionary rather than kept at
        /// 0, so the count check below reflects only seats that still hold chips.
        /// </summary>
        public void UpdateClrMbResponse(ISFSArray undobets, float bal, int betInplay)
        {
            if (undobets != null && undobets.Count > 0)
            {
                foreach (ISFSObject dtt in undobets)
                {
                    int chips = dtt.GetInt("bet");
                    string seat = dtt.GetText("seat");
                    UpdateChipsOnSeat(seat, chips);
                    seatBetDict.Remove(seat);                    
                    if (chips > 0)
                    {
                        seatBetDict.Add(seat, chips);
                    }
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
            if (seatBetDict.Count <= 0)
            {
                EnablePlayButton(GameUtil.ButtonType.CLEAR, false);
                EnablePlayButton(GameUtil.ButtonType.DOUBLE, false);
            }

            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        public void UpdateRandomBetResponse(ISFSArray randomBets, float bal, int betInplay)
        {
            if (randomBets != null && randomBets.Count > 0)
            {
                foreach (ISFSObject dtt in randomBets)
                {
                    int chips = dtt.GetInt("bet");
                    string seat = dtt.GetText("seat");
                    UpdateChipsOnSeat(seat, chips);
                    seatBetDict.Remove(seat);
                    seatBetDict.Add(seat, chips);
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }


        public void UpdatePaySlipResponse(string cmd, SFSObject obj)
        {
        }

        /// <summary>
        /// Zero chips in play on the server side means nothing was accepted, so the local bets are
        /// cleared.
        /// </summary>
        public void UpdateBetResponse(float bal, int betInplay)
        {
            if (betInplay > 0)
            {
                
            }
            else
            {
                SendClearRequest();
            }
        }
        
        public void UpdateBetErrorResponse()
        {
        }

        /// <summary>
        /// The clear returns inPlay to balance during COUNTDOWN, and the server's balance then
        /// replaces the display.
        /// </summary>
        public void UpdateBetNotSavedResponse(float bal)
        {
            UpdateStatusMsg(Constants_LCT.BET_NOT_ACCEPTED);
            SendClearRequest();
            UpdateBalance(bal);
        }

        /// <summary>
        /// The blocker goes up at once. In NORMAL mode the seat bets are sent and betSaved is
        /// recorded first for the three-second message. In PRINT mode the bets go out only through
        /// the Bet button.
        /// </summary>
        public void UpdateStopBettingResponse()
        {
            EnableBlocker(true);
            switch (deviceType)
            {
                case GameUtil.GameDeviceType.NORMAL:
                    if (seatBetDict.Count > 0)
                    {
                        betSaved = true;
                    }
                    else
                    {
                        betSaved = false;
                    }

                    SendAllBetRequest();
                    // The chips are sent, so the local close at five seconds gives none of them back.
                    inPlay = 0;
                    break;
                case GameUtil.GameDeviceType.PRINT:
                    break;

            }
        }

        /// <summary>
        /// Ticks once a second. Starting from 16 it shows 15 and plays the final-chance sound, at 5
        /// it closes betting through DisableUI, at 3 on NORMAL it shows whether the bet was saved,
        /// and at 0 it sets STOP_COUNTDOWN and the loop ends. If gameTime starts at 0, the loop
        /// never runs.
        /// </summary>
        public IEnumerator StartCountdown()
        {
            while (gameTime > 0 && gameState != GameUtil.GameState.STOP_COUNTDOWN)
            {
                yield return new WaitForSeconds(1f);
                this.UpdateGameTimer(1, false);
                this.UpdateTimer(gameTime);
                if (gameTime == 15)
                {
                    PlayMusic(GameUtil.Music.FINAL_CHANCE);
                    UpdateStatusMsg(Constants_LCT.LAST_CHANCE);
                }
                if (gameTime <= 5 )
                {

                    if (gameTime == 5)
                    {
                        // gameState is set directly, and DisableUI's ChangeState then sets it
                        // again and runs the STOP_BETTING entry work.
                        gameState = GameUtil.GameState.STOP_BETTING;
                        UpdateStatusMsg(Constants_LCT.NO_MORE_PLAY);
                        DisableUI();
                    }
                }
                if (gameTime == 3 && deviceType == GameUtil.GameDeviceType.NORMAL)
                {
                    if (betSaved)
                    {
                        UpdateStatusMsg(Constants_LCT.BET_ACCEPTED);
                    }
                    else
                    {
                        UpdateStatusMsg(Constants_LCT.BET_NOT_ACCEPTED);
                    }
                }
                if (gameTime <= 0)
                {
                    gameState = GameUtil.GameState.STOP_COUNTDOWN;

                } 
            }
        }

        /// <summary>
        /// Subtracts and clamps at 0. For example, 2 minus 3 gives 0, not -1. hide leaves the timer
        /// text unchanged.
        /// </summary>
        public void UpdateGameTimer(int seconds, bool hide)
        {

            lock (lock_)
            {
                this.gameTime -= seconds;
                if (gameTime < 0)
                {
                    gameTime = 0;
                }
                if (!hide)
                {
                    this.UpdateTimer(gameTime);
                }

            }

        }

        /// <summary>
        /// The new chip alone must fit in the balance, and the seat's total after adding it must
        /// stay within 10000. For example, a seat holding 9950 plus a chip of 100 gives 10050 and
        /// throws MaxLimitReachedException. Existing chips on the seat do not count against the
        /// balance check.
        /// </summary>
        public void ValidateSingleBet(int bet, string seat,bool groupB = false)
        {
            int chipsRequired = bet;

            if (chipsRequired > this.balance)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }
            if (seatBetDict.ContainsKey(seat))
            {
                chipsRequired += seatBetDict[seat];
            }
            if (chipsRequired > 10000)
            {
                throw new GameUtil.MaxLimitReachedException();
            }
        }

        /// <summary>
        /// The balance must cover five of the selected chip, one per seat. Each listed key's total
        /// plus the chip is then checked against the seat cap. For E the loop yields "0", "2", ...,
        /// "10", and for O it yields "1", "3", ..., "11".
        /// </summary>
        private void ValidateOEBet(int section, bool row, int tab, string name) {

            int chipsRequired = (betChipsController.curSelectedChip) * 5 ;
            if (chipsRequired > this.balance)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }
            List<string> ButtonKeys = new List<string>();
            ButtonKeys.Clear();
            string key = null;

            switch (name)
            {
                case "E":
                    for (int i = 0; i < 12; i++)
                    {
                        if (i%2==0)
                        {
                            key = i.ToString();
                            ButtonKeys.Add(key);
                        }
                    }
                    break;
                case "O":
                    for (int i = 0; i < 12; i++)
                    {
                        if (i%2!=0)
                        {
                            key = i.ToString();
                            ButtonKeys.Add(key);
                        }
                    }
                    break;
                case "R" :
                    for (int i = 0; i < redButtonKeys.Length; i++)
                    {
                        key = redButtonKeys[i];
                        ButtonKeys.Add(key);
                    }
                    break;
                case "B":
                    for (int i = 0; i < blackButtonKeys.Length; i++)
                    {
                        key = blackButtonKeys[i];
                        ButtonKeys.Add(key);
                    }
                    break;
            }
            foreach (string i in ButtonKeys.ToList())
            {
                int chip = betChipsController.curSelectedChip;

                try
                {
                    ValidateSingleBet(chip, i);

                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    // Rethrows to SendBetArrayRequest's catch, which passes the exception to
                    // onError before anything has been charged.
                    throw e;
                }
            }
        }

        /// <summary>
        /// Used for the R1 to R3 groups. Each connected seat must pass the single-seat checks, and
        /// row groups need three chips' worth of balance while column groups need four.
        /// GameObject.Find needs an active object with exactly that name; if none is found, OnError
        /// shows not enough points.
        /// </summary>
        public void ValidateMultiBet(int section, bool row, int tab, string name)
        {

            int chipsRequired = (betChipsController.curSelectedChip) * 10;
            string key = null;
            if (row)
            {
                foreach (var item in GameObject.Find(name).GetComponent<GroupBtnLCT>().ConnectButtons)
                {


                    chipsRequired = (betChipsController.curSelectedChip) * 3;
                    if (chipsRequired > balance)
                    {
                        throw new GameUtil.NotEnoughCoinsException();
                    }
                    key = item;
                    try
                    {
                        ValidateSingleBet(betChipsController.curSelectedChip, key);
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

                foreach (var item in GameObject.Find(name).GetComponent<GroupBtnLCT>().ConnectButtons)
                {


                    chipsRequired = (betChipsController.curSelectedChip) * 4;
                    if (chipsRequired > balance)
                    {
                        throw new GameUtil.NotEnoughCoinsException();
                    }
                    key = item;
                    try
                    {
                        ValidateSingleBet(betChipsController.curSelectedChip, key);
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
        /// Only section 2 builds a seat list; any other section leaves it null and the foreach
        /// throws. Existing section bets count as available because GenRandomBet refunds them. The
        /// seats drawn here are used only for counting, and GenRandomBet draws its own. randBetChip
        /// must not exceed the ten slots.
        /// </summary>
        public void ValidateRandBet(int section, int randBetChip)
        {

            List<string> section2LeftList = null;

            if (section == 2)
            {
                section2LeftList = new List<string>(section2Slots);

            }
            int prevBetSection = 0;
            foreach (string s in section2LeftList)
            {
                if (seatBetDict.ContainsKey(s))
                {
                    prevBetSection += seatBetDict[s];
                }
            }
            List<string> selectedSeats = new List<string>();
            for (int i = 0; i < randBetChip; i++)
            {
                int randIndex = UnityEngine.Random.Range(0, section2LeftList.Count);
                string buttonKey = section2LeftList[randIndex];


                selectedSeats.Add(buttonKey);
                section2LeftList.Remove(buttonKey);

            }

            int reqChips = 0;
            int chipsAvailable = 0;
            foreach (string seatNo in selectedSeats)
            {
                reqChips += betChipsController.curSelectedChip;
                // Counts how many cumulative costs fit. For example, with chip 10, balance 25 and
                // no earlier bets, four seats cost 10, 20, 30 and 40, so two fit and nothing is
                // thrown.
                if (reqChips <= (this.balance + prevBetSection))
                {
                    chipsAvailable += 1;
                }

            }

            if (chipsAvailable <= 0)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }


        }

        

        /// <summary>
        /// Adds seat totals and then group totals to a running sum, listing each key whose sum
        /// still fits the balance. With balance 100 and bets of 60 and 50, only the first fits (60,
        /// then 110). The sum only grows, so once one key fails no later key can pass. It throws
        /// when no key fits.
        /// </summary>
        public void ValidateDoubleBet()
        {
            int reqChips = 0;
            List<string> seatsAvl = new List<string>();
            foreach (var item in seatBetDict)
            {
                reqChips += item.Value;
                if (reqChips <= balance)
                {
                    seatsAvl.Add(item.Key);
                }
            }
            foreach (var item in groupBetDict)
            {
                reqChips += item.Value;
                if (reqChips <= balance)
                {
                    seatsAvl.Add(item.Key);
                }
            }
            if (seatsAvl.Count <= 0)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }
        }

        /// <summary>
        /// Throws when the previous round's seat and group totals together exceed the current
        /// balance, which at that point does not yet include the chips still on the table.
        /// </summary>
        public void ValidateRebet()
        {
            int prevBetSinlge = 0;
            foreach (var item in seatBetDict)
            {
                prevBetSinlge += item.Value;

            }

            int prevBetSingle = 0;
            foreach (var item in previousBet)
            {
                prevBetSingle += item.Value;
            }

            foreach (var item in groupBetDict)
            {
                prevBetSinlge += item.Value;

            }
            foreach (var item in previousGroupBet)
            {
                prevBetSingle += item.Value;
            }

            if (prevBetSingle > this.balance)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }


        }

        
        /// <summary>
        /// Returns every current seat bet to balance and zeroes its display, then lays previousBet
        /// back onto the seats and charges its total. For example, balance 100 with 20 on "3" and
        /// previousBet {"5":30, "7":10} goes to 120, then 80 with inPlay 40. Group bets are left as
        /// they are.
        /// </summary>
        public void SendRebetRequest(Action<Exception> onError)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
                    int reqChipsOld = 0;
                    List<string> seatsAvl = new List<string>();
                    int reqChips = 0;


                    ValidateRebet();

                    foreach (var item in seatBetDict)
                    {
                        reqChipsOld += item.Value;

                        seatsAvl.Add(item.Key);

                    }


                    foreach (var item in seatsAvl)
                    {

                        seatBetDict[item] = 0;
                        UpdateChipsOnSeat(item, 0);
                    }

                    balance += reqChipsOld;
                    inPlay -= reqChipsOld;
                    seatBetDict.Clear();

                    foreach (var item in previousBet)
                    {
                        int chip = item.Value;
                        string seat = item.Key;
                        UpdateChipsOnSeat(seat, chip);
                        seatBetDict[seat] = chip;
                        reqChips += chip;

                    }
                    balance -= reqChips;
                    inPlay += reqChips;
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
        /// Refunds lastBet, then lowers the seat's or group's total by it and passes the remainder
        /// to that button's OnUndo. The refund applies for any lastBet, but the total changes only
        /// when lastBet is positive, and the key must already be in the chosen dictionary.
        /// </summary>
        public void SendClearSingleBetRequest(int lastBet, string seat, bool Group = false)
        {
            SFSObject dt = new SFSObject();

            dt.PutText("seatno", seat);
            dt.PutInt("lastbet", lastBet);
            dt.PutUtfString("cmd", "clrsb");
        
            balance += lastBet;
            inPlay -= lastBet;

            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);

            if (lastBet > 0)
            {
                if (Group)
                {
                    var Value = groupBetDict[seat];
                    Debug.Log(Value + " netCHip" + seat + " " + groupBetDict[seat]);
                    Value -= lastBet;
                    groupBetDict[seat] = Value;
                    OnUndo(seat, Value);
                }
                else
                {
                    var Value = seatBetDict[seat];
                    Value -= lastBet;
                    seatBetDict[seat] = Value;
                    OnUndo(seat, Value);
                }
            }
        }

        /// <summary>
        /// Each array entry's chips are taken off that seat and the button shows the remainder. The
        /// summed amount goes back to balance. Every seat in the array must already be a key in
        /// seatBetDict.
        /// </summary>
        public void SendUndoGroupBetRequest(ISFSArray betArray)
        {
            SFSObject dt = new SFSObject();
            dt.PutSFSArray("undobets", betArray);
            dt.PutUtfString("cmd", "clrmb");
            int Value;
            int netChip = 0;
            if (betArray != null && betArray.Count > 0)
            {
                foreach (ISFSObject dtt in betArray)
                {
                    int lastBet = dtt.GetInt("bet");
                    string seat = dtt.GetText("seat");
                    netChip += lastBet;
                 
                    Value = seatBetDict[seat];
                    Value -= lastBet;
                    seatBetDict[seat] = Value;
                    OnUndo(seat,Value);
                }
            }

            balance += netChip;
            inPlay -= netChip;

            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);
            if (seatBetDict.Count <= 0)
            {
                EnablePlayButton(GameUtil.ButtonType.CLEAR, false);
                EnablePlayButton(GameUtil.ButtonType.DOUBLE, false);
            }

        }

        /// <summary>
        /// Doubles each seat and group whose cumulative total fits the balance, chosen the same way
        /// as in ValidateDoubleBet. Only the pre-double amounts are charged. For example, a seat
        /// holding 60 with balance 100 becomes 120, balance drops to 40 and inPlay rises by 60.
        /// </summary>
        public void SendDoubleRequest(Action<Exception> onError)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {


                try
                {
                    ValidateDoubleBet();
                    SFSObject dt = new SFSObject();
                    dt.PutUtfString("cmd", "double");
                    int reqChips = 0;
                    List<string> seatsAvl = new List<string>();
                    foreach (var item in seatBetDict)
                    {
                        reqChips += item.Value;
                        if (reqChips <= balance)
                        {
                            seatsAvl.Add(item.Key);
                        }
                    }
                    foreach (var item in groupBetDict)
                    {
                        reqChips += item.Value;
                        if (reqChips <= balance)
                        {
                            seatsAvl.Add(item.Key);
                        }
                    }
                    Debug.Log("chipsRequired after: " + reqChips);
                    int prevBetSinlge = 0;
                    bool maxLimit = false;
                    // Any one seat going over the cap after doubling throws, before any seat is
                    // doubled.
                    foreach (string item in seatsAvl)
                    {
                        int current = seatBetDict.ContainsKey(item) ? seatBetDict[item] : groupBetDict[item];
                        if (current * 2 > 10000)
                        {
                            throw new GameUtil.MaxLimitReachedException();
                        }
                    }
                    foreach (string item in seatsAvl)
                    {
                        bool full = false;


                        int chip = 0;

                        if (seatBetDict.ContainsKey(item))
                        {
                            chip = seatBetDict[item];
                        }
                        else
                        {
                            chip = groupBetDict[item];
                        }
                       
                        int totalChip = chip * 2;

                        if (!full)
                        {
                            UpdateChipsOnSeat(item, totalChip);
                            // The new total is written to the dictionary chosen by isGroupKey,
                            // while the read above chooses by whichever dictionary holds the key.
                            if (isGroupKey(item))
                            {
                                groupBetDict[item] = totalChip;
                            }
                            else
                            {
                                seatBetDict[item] = totalChip;
                            }
                            prevBetSinlge += chip;


                        }
                        else
                        {
                            maxLimit = full;
                        }

                    }
                    


                    Debug.Log("chipsRequired: " + reqChips + ", balance: " + balance);
                    if (reqChips > balance)
                    {
                        UpdateStatusMsg(Constants_LCT.NOT_ENOUGH_POINTS);
                    }

                    if (maxLimit)
                    {
                        UpdateStatusMsg(Constants_LCT.MAX_LIMIT_REACHED);
                    }

                    balance -= prevBetSinlge;
                    inPlay += prevBetSinlge;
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
        /// Returns true only for the seven fixed two-letter keys listed here.
        /// </summary>
        private bool isGroupKey(string key) {
            bool group = false;
            if (
                key == "AK" ||
                key == "AQ" ||
                key == "AJ" ||
                key == "AH" ||
                key == "AD" ||
                key == "AC" ||
                key == "AS") {
                group = true;
            }else {
                group = false;
            }
            return group;
        }

        /// <summary>
        /// Validates, moves the selected chip from balance to inPlay and adds it to the seat's
        /// total. For example, chip 10 on seat "4", which holds 20, makes 30 and moves balance from
        /// 100 to 90.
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

                    int seatChips = 0;
                    if (seatBetDict.ContainsKey(seat))
                    {
                        seatChips = seatBetDict[seat];
                    }
                    seatChips += chip;
                    seatBetDict[seat] = seatChips;

                    UpdateChipsOnSeat(seat, seatChips);


                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    onError(e);
                }
            }
        }

        /// <summary>
        /// Same flow as a single bet, but the running total is kept in groupBetDict under seat
        /// while the chip count is drawn on the object named GroupName.
        /// </summary>
        public void SendGroupBetRequest(string seat, string GroupName, Action<Exception> onError)
        {
            PlayMusic(GameUtil.Music.BUTTON);
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {


                try
                {
                    int chip = betChipsController.curSelectedChip;
                    ValidateSingleBet(betChipsController.curSelectedChip, seat,true);

                    inPlay += chip;
                    balance -= chip;

                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);

                    int seatChips = 0;
                    if (groupBetDict.ContainsKey(seat))
                    {
                        seatChips = groupBetDict[seat];
                    }
                    seatChips += chip;
                    groupBetDict[seat] = seatChips;

                    UpdateChipsOnSeat(GroupName, seatChips);


                }
                catch (Exception e)
                {
                    Debug.Log("single Bet request" + e.ToString());
                    onError(e);
                }
            }
        }

        /// <summary>
        /// Adds the selected chip to every seat the named button covers, then charges the sum once
        /// at the end. R and B use their five-key arrays. E takes betButtonKeys at odd indexes
        /// ("2", "4", ..., "10") and O takes them at even indexes ("1", "3", ..., "9"). An unknown
        /// name changes no seat and charges nothing.
        /// </summary>
        public void SendBetArrayRequest(int section, bool row, int tab, string name, Action<Exception> onError)
        {
            
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {

                    int netRedChip = 0;

                    int addChips = betChipsController.curSelectedChip;
                    string key = null;
                    switch (name)
                    {
                        case "R":
                            ValidateOEBet(section, row, tab, name);
                            for (int i = 0; i < redButtonKeys.Length; i++)
                            {
                                key = redButtonKeys[i];
                                addChips = betChipsController.curSelectedChip;
                                if (seatBetDict.ContainsKey(key))
                                {
                                    addChips += seatBetDict[key];
                                }
                                UpdateChipsOnSeat(key, addChips);
                                seatBetDict[key] = addChips;

                                netRedChip += betChipsController.curSelectedChip;
                            }
                            break;
                        case "B":
                            ValidateOEBet(section, row, tab, name);
                            for (int i = 0; i < blackButtonKeys.Length; i++)
                            {
                                key = blackButtonKeys[i];
                                addChips = betChipsController.curSelectedChip;
                                if (seatBetDict.ContainsKey(key))
                                {
                                    addChips += seatBetDict[key];
                                }
                                UpdateChipsOnSeat(key, addChips);
                                seatBetDict[key] = addChips;
                                
                                netRedChip += betChipsController.curSelectedChip;
                            }
                            break;
                        case "E":
                            ValidateOEBet(section, row, tab, name);
                            for (int i = 0; i < betButtonKeys.Length; i++)
                            {
                                if (i % 2 != 0) {
                                    key = betButtonKeys[i];
                                    addChips = betChipsController.curSelectedChip;
                                    if (seatBetDict.ContainsKey(key))
                                    {
                                        addChips += seatBetDict[key];
                                    }
                                    UpdateChipsOnSeat(key, addChips);
                                    seatBetDict[key] = addChips;

                                    netRedChip += betChipsController.curSelectedChip;
                                }
                                
                            }
                            break;
                        case "O":
                            ValidateOEBet(section, row, tab, name);
                            for (int i = 0; i < betButtonKeys.Length; i++)
                            {
                                if (i % 2 == 0)
                                {
                                    key = betButtonKeys[i];
                                    addChips = betChipsController.curSelectedChip;
                                    if (seatBetDict.ContainsKey(key))
                                    {
                                        addChips += seatBetDict[key];
                                    }
                                    UpdateChipsOnSeat(key, addChips);
                                    seatBetDict[key] = addChips;

                                    netRedChip += betChipsController.curSelectedChip;
                                }

                            }
                            break;
                        case "R1":
                        case "R2":
                        case "R3":
                            ValidateMultiBet(section, row, tab, name);
                            key = null;
                            GroupBtnLCT BtnLCT = GameObject.Find(name).GetComponent<GroupBtnLCT>();
                            // Group bookkeeping: the group's bet count and chip history grow by
                            // one, and each connected seat records the group as its latest parent.
                            BtnLCT.GroupbetCount++;
                            BtnLCT.chipValueHistory.Add(betChipsController.curSelectedChip);
                            foreach (var item in BtnLCT.ConnectButtons)
                            {
                                ButtonLCT ButtonLCT = GameObject.Find(item).GetComponent<ButtonLCT>();
                                ButtonLCT.groupBetCount++;
                                ButtonLCT.parentName.Add(name);
                                ButtonLCT.lastbetGroup = row;
                                if (ButtonLCT.lastbetGroup)
                                {
                                    // Row groups index childBetValue by the seat name's first
                                    // digit mod 4. Seat "7" gives 3 and seat "10" gives 1 % 4 = 1.
                                    GameObject.Find(ButtonLCT.parentName[ButtonLCT.parentName.Count - 1]).GetComponent<GroupBtnLCT>().childBetValue[int.Parse(ButtonLCT.name.Substring(0, 1)) % 4]++;
                                }
                                else
                                {
                                    // Column groups use (seat number − 1) mod 4. Seat "10" gives 9
                                    // % 4 = 1.
                                    GameObject.Find(ButtonLCT.parentName[ButtonLCT.parentName.Count - 1]).GetComponent<GroupBtnLCT>().childBetValue[(int.Parse(ButtonLCT.name) - 1) % 4]++;
                                }

                                key = item;
                                addChips = betChipsController.curSelectedChip;
                                if (seatBetDict.ContainsKey(key))
                                {
                                    addChips += seatBetDict[key];
                                }
                                UpdateChipsOnSeat(key, addChips);
                                seatBetDict[key] = addChips;

                                netRedChip += betChipsController.curSelectedChip;
                            }
                            break;

                        default:
                          break;

                    }

                    balance -= netRedChip;
                    inPlay += netRedChip;

                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                    UpdateTotalBalanceGroup();

                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    onError(e);
                }
            }
        }



        public void SendCurrentTimeRequest()
        {
            SFSObject dt = new SFSObject();
            dt.PutUtfString("cmd", "current_time");
            SFSConnect.Instance.SendExtensionRequest("current_time", dt);
        }

        /// <summary>
        /// Copies the seat totals into previousBet and enables Repeat, then sends one array of
        /// {seat, bet} objects tagged with the round id. long.Parse throws if GameController's
        /// spinID is not a whole number.
        /// </summary>
        public void SendAllBetRequest()
        {

            Debug.Log("send all bet");
            ISFSArray betArr = new SFSArray();


            if (seatBetDict.Count > 0)
            {
                EnablePlayButton(GameUtil.ButtonType.REPEAT, true);
                EnablePlayButton(GameUtil.ButtonType.BET, false);
                previousBet.Clear();
                foreach (var item in seatBetDict)
                {
                    previousBet.Add(item.Key, item.Value);
                   
                }
            }

            


            foreach (var item in seatBetDict)
            {

                SFSObject dt = new SFSObject();
                dt.PutText("seat", item.Key);
                dt.PutInt("bet", item.Value);

                betArr.AddSFSObject(dt);
            }

            SFSObject dt0 = new SFSObject();
            dt0.PutSFSArray("bets", betArr);
            dt0.PutUtfString("cmd", "bet");

            dt0.PutLong("game_id", long.Parse(GameController.Instance.spinID));
            switch (deviceType)
            {
                case GameUtil.GameDeviceType.NORMAL:
                    // NORMAL and PRINT devices send the same payload under different extension
                    // commands.
                    SFSConnect.Instance.SendExtensionRequest("bet", dt0);
                    break;
                case GameUtil.GameDeviceType.PRINT:
                    SFSConnect.Instance.SendExtensionRequest("PRINTER_BET", dt0);
                    break;
            }



        }

        /// <summary>
        /// When the new array is not empty, the section's earlier seat bets are removed and their
        /// displays zeroed. prevRandBets goes back to balance and each new entry of at most 5000 is
        /// placed and charged. Entries above 5000 are skipped and produce the max-limit message.
        /// </summary>
        public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList, int reqChips, int prevBet)
        {

            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                
                if (betArray.Count > 0)
                {
                    foreach (var item in prevBetSeatList)
                    {
                        seatBetDict.Remove(item);
                        UpdateChipsOnSeat(item, 0);
                    }
                }

                ISFSObject dt = new SFSObject();
                dt.PutSFSArray("bets", betArray);
                dt.PutInt("section", section);
                dt.PutInt("tab_index", tripleBetTabIndex);
                dt.PutUtfString("cmd", "randomBet");

                balance += prevRandBets;
                inPlay -= prevRandBets;

                int reqChipsNew = 0;
                bool maxLimit = false;
                if (betArray != null &&betArray.Count > 0)
                {
                    foreach (ISFSObject dtt in betArray)
                    {

                        bool full = false;
                        int chip = dtt.GetInt("bet");
                        string seat = dtt.GetText("seat");
                        
                        if (chip > 5000)
                        {
                            full = true;
                        }

                        if (!full)
                        {
                            seatBetDict[seat] = chip;
                            UpdateChipsOnSeat(seat, chip);
                            reqChipsNew += chip;
                        }
                        else
                        {
                            maxLimit = full;
                        }

                    }
                }

                balance -= reqChipsNew;
                inPlay += reqChipsNew;
                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);


                if (maxLimit)
                {
                    UpdateStatusMsg(Constants_LCT.MAX_LIMIT_REACHED);
                }
            }

        }

        /// <summary>
        /// Acts only during COUNTDOWN. NORMAL returns inPlay to balance. PRINT with betClr true
        /// drops inPlay without a refund, because those chips were just sent with the bet. Either
        /// way the group counters, dictionaries and buttons are then reset.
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
                        if (betClr == true)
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


                ClearGroupButtonValue();
                Clear();
            }
        }

        /// <summary>
        /// notification defaults to true, so the blocker is not raised here; the STOP_BETTING entry
        /// work has already raised it.
        /// </summary>
        private void DisableUI(bool notification = true)
        {
            ChangeState(GameUtil.GameState.STOP_BETTING);
            if (!notification)
            {
                EnableBlocker(true);
            }
            infoPanel.EnablePanel(false);
            UIManager.Instance.EnablePanelContainer();
            EnablePlayButton(GameUtil.ButtonType.CLEAR, false);
            EnablePlayButton(GameUtil.ButtonType.DOUBLE, false);
            EnablePlayButton(GameUtil.ButtonType.INFO, false);
            EnablePlayButton(GameUtil.ButtonType.REPEAT, false);
            UIManager.Instance.header.EnableCloseGameBtn(false);
            DisablePlay(true);
            SwitchSpritePlayWin(false);
            EnableWinLabel(false);
        }

        public void Clear()
        {
            seatBetDict.Clear();
            groupBetDict.Clear();
            ResetBetButtons();
        }
        /// <summary>
        /// Empties the score card and history, clears the bets and resets the chip selector.
        /// </summary>
        public void ClearGame()
        {
            ClearHistory();
            Clear();

            Reset();
        }
        /// <summary>
        /// Polls every frame until the countdown reaches zero. It then shows the win amount,
        /// displays the server balance passed in (the parameter hides the property), starts the
        /// wheel and applies any reset that was stored during the spin, so the next countdown runs
        /// while Highlight plays.
        /// </summary>
        private IEnumerator WaitForGameOver(string lucky, float winAmount, GameUtil.TotalWinAmount totalWin, bool hasWin, float balance)
        {
            while (gameTime > 0)
            {
                yield return null;
            }
            if (hasWin)
            {
                this.UpdateWonChips(winAmount.ToString());
            }
            else
            {
                this.UpdateWonChips(string.Empty);
            }

            this.UpdateBalance(balance);
            StartWheelRotation(lucky, winAmount, totalWin);

            if (resetData != null && resetData.hasData)
            {
                PopulateResetData();
            }
        }


        /// <summary>
        /// chip is the number of seats to bet on, and each bet uses curSelectedChip as its amount.
        /// The result is judged against the balance taken before the request, because
        /// SendRandomBetRequest changes it. Balance 25, chip amount 10 and four seats give reqChips
        /// 40 with two entries, so the result is PARTIAL.
        /// </summary>
        public GameUtil.RandomBet GenRandomBet(int section, int chip, Action<Exception> onError)
        {

            
            int reqChips = 0;
            ISFSArray betArray = new SFSArray();
            int prevGameBet = 0;
            float balanceBefore = this.balance;
            try
            {
                ValidateRandBet(section, chip);





                List<string> section2RandomList = null;

                List<string> section2LeftList = null;

                int section2LeftCount = 0;

                if (section == 2)
                {

                    section2LeftList = new List<string>(section2Slots);
                    section2LeftCount = section2Slots.Count;
                    section2RandomList = new List<string>(section2Slots);

                }


                List<string> prevBetSeatList = new List<string>();
                foreach (string s in section2LeftList)
                {
                    if (seatBetDict.ContainsKey(s))
                    {
                        prevGameBet += seatBetDict[s];
                        prevBetSeatList.Add(s);
                    }
                }

                List<string> selectedSeats = new List<string>();
                for (int i = 0; i < chip; i++)
                {
                    int randIndex = UnityEngine.Random.Range(0, section2RandomList.Count);
                    string buttonKey = section2RandomList[randIndex];


                    selectedSeats.Add(buttonKey);
                    section2RandomList.Remove(buttonKey);

                }

                foreach (string seat in selectedSeats)
                {
                    reqChips += betChipsController.curSelectedChip;
                    // Earlier bets in the section count as available because SendRandomBetRequest
                    // refunds them before charging the new ones.
                    if (reqChips <= (this.balance + prevGameBet))
                    {

                        ISFSObject dt = new SFSObject();
                        dt.PutText("seat", seat);
                        dt.PutInt("bet", betChipsController.curSelectedChip);
                        betArray.AddSFSObject(dt);
                    }


                }

                SendRandomBetRequest(section, betArray, 0, prevGameBet, prevBetSeatList, reqChips, prevGameBet);


            }
            catch (Exception e)
            {
                // When validation throws, reqChips is still 0 and the result below is FULL, so
                // RandBet shows no second popup after OnError's.
                onError(e);
            }
            if (reqChips <= (balanceBefore + prevGameBet))
            {
                return GameUtil.RandomBet.FULL;
            }
            else
            {
                if (betArray.Count > 0)
                {
                    return GameUtil.RandomBet.PARTIAL;
                }
                else
                {
                    return GameUtil.RandomBet.NONE;
                }
            }
        }
       

        /// <summary>
        /// Adds "1" to "10", matching the ten seat keys.
        /// </summary>
        private void InitSec2BetSlots()
        {
            for (int i = 1; i < 11; i++)
            {
                section2Slots.Add(i.ToString());
            }
        }

        /// <summary>
        /// Looks up the GameObject named after the seat key, so each seat's object must be active
        /// and named exactly as its key.
        /// </summary>
        private void OnUndo(string seatNo,int chip)
        {
           
            var BtnLCT = GameObject.Find(seatNo).GetComponent<ButtonLCT>();

            BtnLCT.OnUndo(chip);
            
        }
        
        /// <summary>
        /// Passes the seat's new total, not the increment, to valueUpdates. Each change also hides
        /// the win label and puts every button back on betSprite.
        /// </summary>
        private void UpdateChipsOnSeat(string seatNo, int chip)
        {
            EnableWinLabel(false);
            SwitchBetButtonSprite();

            ButtonLCT buttonLCT;
            
            buttonLCT = GameObject.Find(seatNo).GetComponent<ButtonLCT>();
            
            buttonLCT.valueUpdates(chip,false);
           
        }

        /// <summary>
        /// Replaces the history without redrawing it. Highlight calls ShowSpinHistory later, after
        /// the result has been revealed.
        /// </summary>
        private void UpdateSpinHistory(List<GameUtil.SpinHistory> objArray)
        {
            this.spinHistoryDict.Clear();
            int i = 0;
            foreach (GameUtil.SpinHistory item in objArray)
            {

                this.spinHistoryDict.Add(i, item);
                i++;
            }
        }

        public void ShowSpinHistory()
        {
            this.scoreCard.ShowSpinHistory(spinHistoryDict);
        }

        /// <summary>
        /// Starts the spin and the reveal together. mid and inner are passed empty, so only the
        /// outer number is revealed and highlighted.
        /// </summary>
        public void StartWheelRotation(string luckyNo, float totalWon, GameUtil.TotalWinAmount twa)
        {
            this.StartLCSpin(luckyNo, totalWon, powerSpinValue);
            StartCoroutine(Highlight(luckyNo, string.Empty, string.Empty, totalWon, twa.singleWin, twa.doubleWin, twa.tripleWin, powerSpinValue));
        }
        /// <summary>
        /// Timeline from spin start: result text at 5 seconds, win label, winning sprite and win
        /// dialog at 8 seconds, betting reopened at 11 seconds. Coins are thrown when totalWon is
        /// 900 or more.
        /// </summary>
        IEnumerator Highlight(string outer, string mid, string inner, float totalWon, float single, float doubleW, float triple, int psv)
        {
           
            yield return new WaitForSeconds(5f);
            showResultTxt(outer + mid, psv);
            yield return new WaitForSeconds(3f);

            EnableWinLabel(true);





            foreach (Button item in betButtons)
            {
                if(item.name == outer)
                {
                    item.GetComponent<Image>().sprite = winSprite;
                }


            }
                    

            if (totalWon > 0f)
            {
                winDialog.SetWinData(totalWon);
                balanceAnim.SetActive(true);
                if (totalWon >= 900f)
                {
                    ThrowCoins();
                }
            }
            this.UpdateBalance(balance);
            ShowSpinHistory();
            Invoke("EnableBettingState", 3f);

        }

        public void ThrowCoins() {
            coinPS.gameObject.SetActive(true);
            coinPS.Play();
            PlayMusic(GameUtil.Music.COIN_ANIMATION);
        }

        void showResultTxt(string number,int powerS)
        {
            UpdateResult(number, powerS);
            StartCoroutine(res(number));
        }

        /// <summary>
        /// Waits 8 real-time seconds after the reveal, so this runs about 13 seconds after spin
        /// start. It clears bets only if the spin state has not gone back to SESSION, then stops
        /// the wheel sound and refreshes both counters.
        /// </summary>
        IEnumerator res(string number)
        {
            
            yield return new WaitForSecondsRealtime(8f);

            if (gameSpinState != GameUtil.GameSpinState.SESSION) ClearBtnPressed();
            audioManager.wheelSpinSound.Stop();

            this.UpdateBalance(balance);
            this.UpdateInPlayChips(inPlay);
        }

        public void ClearHistory()
        {
            this.scoreCard.Reset();
            this.spinHistoryDict.Clear();
        }

        /// <summary>
        /// Resets every seat and group button to its plain look and adds up the chips still
        /// recorded for them. Clear and Double are disabled only when that sum is zero. Info is
        /// turned back on in every case.
        /// </summary>
        public void ResetBetButtons()
        {
            int inPlayChips = 0;
            foreach (ButtonLCT btn in betBtn)
            {
                btn.Clear();
                btn.GetComponent<Image>().sprite = normalSprite;
                if (seatBetDict.ContainsKey(btn.seat))
                {
                    inPlayChips += seatBetDict[btn.seat];

                }
            }

            foreach (GroupBtnLCT GroupBtnLCT in groupBtn)
            {
                GroupBtnLCT.Clear();
                if (groupBetDict.ContainsKey(GroupBtnLCT.seat))
                {
                    inPlayChips += groupBetDict[GroupBtnLCT.seat];

                }
            }
            if (inPlayChips <= 0)
            {
                EnablePlayButton(GameUtil.ButtonType.CLEAR, false);
                EnablePlayButton(GameUtil.ButtonType.DOUBLE, false);
            }

            EnablePlayButton(GameUtil.ButtonType.INFO, true);

            
        }

        public void Reset()
        {
            betChipsController.ResetChips();
        }

        /// <summary>
        /// Stops every coroutine (countdown, game-over wait and reveal), mutes audio and leaves
        /// STOP_COUNTDOWN so no new tick runs. Calls scheduled with Invoke are not coroutines and
        /// are not cancelled here.
        /// </summary>
        public void StopGame()
        {
            slot.ResetReals();
            StopAllCoroutines();
            audioManager.StopWheelSpin();
            this.audioManager.Mute(true);
            this.gameState = GameUtil.GameState.STOP_COUNTDOWN;
        }

        public void LoadHistory(PrinterComponents.PrintType printType)
        {

            // fromDate and toDate are the same value: milliseconds from the Unix epoch to local
            // midnight today, formatted with no decimals. The time parameter uses UTC and
            // invariant formatting.
            DateTime startOfTimeStamp = new DateTime(1970, 1, 1);
            DateTime today = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
            TimeSpan diff = today - startOfTimeStamp;
            string timeStamp = diff.TotalMilliseconds.ToString("####");

            string timeNow = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture);

            string url = GameController.baseURL + "printerGameResultREST/index?username=" + GameController.Instance.userName + "&game=" + this.gameID + "&gametype=" + UIManager.Instance.gameTimerIndex + "&fromDate=" + timeStamp + "&toDate=" + timeStamp + "&time=" + timeNow;

            Debug.Log(url);
            StartCoroutine(LoadData(url, printType));

        }

        /// <summary>
        /// Returns the response body once the request is done, or the fixed text "not loaded"
        /// otherwise.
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
        /// Waits for the request, parses the JSON and rebuilds GameController's shared history from
        /// scratch. The explicit LitJson casts throw if a field has a different JSON type. It then
        /// prints by type: BETSAVED matches ticketID, AUTO_CLAIM prints this game's tickets, and
        /// ALL_CLAIM prints allClaimTickets.
        /// </summary>
        IEnumerator LoadData(string url, PrinterComponents.PrintType printType)
        {
            string data = String.Empty;
            WWW www = new WWW(url);
            while (!www.isDone)
            {

                yield return null;

            }
            data = jsonData(www);

            LitJson.JsonData jData = LitJson.JsonMapper.ToObject(data);

            LitJson.JsonData dataResults = jData["data"];

            GameController.Instance.gameHistory.Clear();



            for (int i = 0; i < dataResults.Count; i++)
            {
                int tId = (int)dataResults[i]["ticketId"];
                int pCs = (int)dataResults[i]["playedChips"];
                int wCs = (int)dataResults[i]["winChips"];
                bool claimedd = (bool)dataResults[i]["claimed"];
                int gameIdd = (int)dataResults[i]["gameId"];
                double comm = (double)dataResults[i]["galrilixPoints"];
                string LN = (string)dataResults[i]["luckyNo"];
                int PSV = (int)dataResults[i]["bonusSpinVal"];
                string drawTime = this.nextSpinHis;
                string ticketTime = (string)dataResults[i]["ticketTime"];
                bool canceled = (bool)dataResults[i]["cancelled"];
                bool hasBonus = (bool)dataResults[i]["bonusSpin"];
                int sPoint = (int)dataResults[i]["startChips"];
                int ePoint = (int)dataResults[i]["endChips"];

                List<GameUtil.Bets> betL = new List<GameUtil.Bets>();
                List<GameUtil.Bets> betM = new List<GameUtil.Bets>();
                List<GameUtil.Bets> betH = new List<GameUtil.Bets>();

                List<GameUtil.GroupBets> groupBetPrint = new List<GameUtil.GroupBets>();

                // Inserts the mark into the game id the same way UpdateRoomID does. For example,
                // 98765 becomes "98" + mark + "765".
                string ganeSId = gameIdd.ToString();
                int halfLength = ganeSId.Length / 2;
                string leftHalf = ganeSId.Substring(0, halfLength);
                string rightHalf = ganeSId.Substring(halfLength, ganeSId.Length - halfLength);
                ganeSId = leftHalf + gameIDMark + rightHalf;
                for (int j = 0; j < dataResults[i]["bets"].Count; j++)
                {
                    string sN = (string)dataResults[i]["bets"][j]["seatNo"];
                    int cH = (int)dataResults[i]["bets"][j]["chips"];
                    Debug.Log(dataResults[i]["bets"][j]);
                    double pR = (double)dataResults[i]["bets"][j]["prize"];
                    GameUtil.Bets bets = new GameUtil.Bets(sN, cH, pR);
                    // Bets are grouped by seat-number length. Seats "3", "10" and "1" give a
                    // one-character list ["1", "3"] and a two-character list ["10"]. Longer seat
                    // numbers are left out.
                    if (sN.Length == 1)
                    {
                        betL.Add(bets);
                    }
                    else if (sN.Length == 2)
                    {
                        betM.Add(bets);
                    }
                    else if (sN.Length == 3)
                    {
                        betH.Add(bets);
                    }

                }

                // String comparison orders the seats, which keeps numeric order within each list
                // because all entries in a list have the same length.
                betL.Sort(delegate (GameUtil.Bets x, GameUtil.Bets y)
                {

                    return x.seatNo.CompareTo(y.seatNo);

                });
                betM.Sort(delegate (GameUtil.Bets x, GameUtil.Bets y)
                {

                    return x.seatNo.CompareTo(y.seatNo);

                });
                betH.Sort(delegate (GameUtil.Bets x, GameUtil.Bets y)
                {

                    return x.seatNo.CompareTo(y.seatNo);

                });

                for (int j = 0; j < dataResults[i]["groupBets"].Count; j++)
                {
                    string groupL = (string)dataResults[i]["groupBets"][j]["group"];
                    string sNL = (string)dataResults[i]["groupBets"][j]["seatNo"];
                    int cHL = (int)dataResults[i]["groupBets"][j]["chips"];
                    double pRL = (double)dataResults[i]["groupBets"][j]["prize"];
                    GameUtil.GroupBets groupBets = new GameUtil.GroupBets(groupL, sNL, cHL, pRL);
                    groupBetPrint.Add(groupBets);

                }


                GameUtil.GameHistory gameHistory = new GameUtil.GameHistory(ganeSId, pCs, wCs, claimedd, tId, betL, betM, betH, LN, PSV, drawTime, ticketTime, canceled, comm, groupBetPrint, hasBonus, sPoint, ePoint);

                GameController.Instance.gameHistory.Add(gameHistory);

            }

            if (UIManager.Instance.printTicket) {
                switch (printType)
                {
                    case PrinterComponents.PrintType.BETSAVED:
                        foreach (GameUtil.GameHistory item in GameController.Instance.gameHistory)
                        {
                            if (item.ticketId.ToString() == ticketID)
                            {
                                UIManager.Instance.printJob.CreateData(item, printType, 0);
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
        /// index counts only the tickets that match this game, so the print indexes run 0, 1, 2
        /// without gaps.
        /// </summary>
        void PrintTickets(PrinterComponents.PrintType printType)
        {
            int index = 0;
            foreach (GameUtil.GameHistory item in GameController.Instance.gameHistory)
            {
                if (item.gameId == this.gameID)
                {
                    UIManager.Instance.printJob.CreateData(item, printType, index);
                    index++;
                }
            }
        }
        /// <summary>
        /// The print index is the ticket's position in allClaimTickets, so a ticket with no history
        /// entry leaves a gap in the indexes.
        /// </summary>
        void PrintAllTickets(PrinterComponents.PrintType printType) {
            for (int i = 0; i < allClaimTickets.Count; i++)
            {
                foreach (GameUtil.GameHistory item in GameController.Instance.gameHistory)
                {
                    if (item.ticketId == allClaimTickets[i])
                    {
                        UIManager.Instance.printJob.CreateData(item,printType,i);                            
                    }
                }
            }
        }
    }
}
