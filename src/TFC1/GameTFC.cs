/*
 * Runs one table of a timed wheel betting game in Unity: it keeps the player's stakes per seat in
 * seatBetDict, moves the balance held on GameController.Instance into and out of inPlay as chips
 * are placed, doubled, repeated or cleared, and mirrors those figures on screen. ChangeState
 * drives the round from INITIATED through COUNTDOWN, STOP_BETTING, SPINNING and SHOWING_RESULT
 * back to COUNTDOWN. The StartCountdown coroutine lowers gameTime once a second and stops betting
 * at five seconds. Server replies arrive through the Update...Response methods; a lucky-number
 * reply waits until the timer reaches zero before the wheel spins, and a reset that arrives
 * mid-spin is parked in resetData until the spin has started. InitGame starts it all and sets the
 * device type that the setup, the clears and the bet sends branch on.
 */
using System;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Aptitude;
using LitJson;
using System.Globalization;
using AudioManager_TFC = FC1.AudioManager_FC;
using Constants_TFC = STW2.Constants_STW;
using ScoreCard_TFC = STW2.ScoreCard_STW;
using Windialog_TFC = FC1.Windialog_FC;

namespace TFC1
{
    /// <summary>
    /// AudioManager_TFC is fetched with GetComponent on every audioManager access, so the attribute
    /// makes Unity add it along with this component and those lookups find it.
    /// </summary>
    [RequireComponent(typeof(AudioManager_TFC))]
    public class GameTFC : MonoBehaviour, GameUtil.GameCentre
    {
        /// <summary>
        /// Current round phase; most bet-changing methods act only while it is COUNTDOWN, and
        /// PlayMusic stays silent while it is PENDING.
        /// </summary>
        private GameUtil.GameState gameState;
        /// <summary>
        /// Set by InitGame; NORMAL or PRINT decides whether the Bet button shows, whether stakes
        /// are refunded at the stop, and which server command SendAllBetRequest uses.
        /// </summary>
        private GameUtil.GameDeviceType deviceType;
        /// <summary>
        /// SESSION while betting is open, SPINNING from a lucky-number reply until
        /// EnableBettingState runs; UpdateResetResponse defers a reset while it is SPINNING and
        /// gameTime is not zero.
        /// </summary>
        private GameUtil.GameSpinState gameSpinState;
        /// <summary>
        /// UNIQUE makes the info button and history refreshes use this game's own infoPanel; COMMON
        /// goes through the shared UIManager panel container.
        /// </summary>
        public GameUtil.InfoPanelType infoPanelType;

        [Header("Wheel Components")]
        public WheelController_TFC wheelController;

        [Header("Button Components")]
        public Button_TFC[] betButton;
        [Space]
        public GameObject chipVPrefab;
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
        public Sprite btnSprite;

        [Space]
        [Header("Bet Chips")]
        public BetChipController_TFC betChipsController;

        [Space]
        [Header("Timer Components")]
        [Range(0, 180)]
        public int gameTime;
        public int totalGameTime;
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
        public Text inplayTxt1;
        public Text winLabelTxt;
        public Text winTxt;
        public Text winTxt1;
        public Text balanceTxt;
        public Text balanceTxt1;
        public Text usernameTxt;
        public Text roomIDTxt;

        [Space]
        [Header("StatusMsg")]
        public InstructionPanel_TFC instructionPanel;
        [Space]
        public ScoreCard_TFC scoreCard;

        [Space]
        public GameObject buttonBlocker;

        [Space]
        [Header("Info Components")]
        public Transform infoLayer;
        public Windialog_TFC winDialog;
        public InfoPanel_TFC infoPanel;

        /// <summary>
        /// Guards the read-modify-write of gameTime in UpdateGameTimer.
        /// </summary>
        private readonly object lock_ = new object();
        /// <summary>
        /// Recent spins keyed by their position in the server's list, 0 first; UpdateInitResponse
        /// takes key 0 as the wheel's resting position.
        /// </summary>
        private Dictionary<int, GameUtil.SpinHistory> spinHistoryDict = new Dictionary<int, GameUtil.SpinHistory>();

        /// <summary>
        /// The list below is static, so it is shared by every GameTFC instance; INITIATED clears
        /// it, and DisableInputFields, DisablePlay and ResetBetButtons walk it.
        /// </summary>
        [Space]
        internal static List<Button_TFC> betButtons = new List<Button_TFC>();

        /// <summary>
        /// Chips placed on the table this round, already taken out of balance but not yet refunded
        /// or sent; clears and the stop on NORMAL devices add it back to balance before zeroing it.
        /// </summary>
        private int inPlay;
        /// <summary>
        /// The 24 two-character seat names that random bets draw from, filled by InitSec1BetSlots.
        /// </summary>
        public List<string> section1Slots = new List<string>();
        /// <summary>
        /// Inserted into the middle of round ids by UpdateRoomID and into ticket game ids by
        /// LoadData.
        /// </summary>
        public string gameIDMark;
        

       /// <summary>
       /// In the dictionary below, keys are seat GameObject names and values the total chips on
       /// that seat this round, not the last chip added. Group bets from SendBetArrayRequest also
       /// land there seat by seat.
       /// </summary>
       [Space]
        public Dictionary<string, int> seatBetDict = new Dictionary<string, int>(); //Holds the seat to chips mapping

        /// <summary>
        /// Filled from seatBetDict when bets are sent or a reset arrives, and laid back onto the
        /// table by SendRebetRequest, so it outlives the Clear at the start of each round.
        /// </summary>
        public Dictionary<string, int> previousBetDict = new Dictionary<string, int>(); //Holds the previous bets saved on seat

        /// <summary>
        /// Static and shared like betButtons; DisablePlay calls ClearPlay on each entry.
        /// </summary>
        public static List<GroupBtn_TFC> grpBetButtons = new List<GroupBtn_TFC>();

        /// <summary>
        /// Keyed by group button name; SendAllBetRequest sends each entry with all the seats
        /// connected to that group.
        /// </summary>
        public Dictionary<string, int> groupBetDict = new Dictionary<string, int>();
        public Dictionary<string, int> previousGroupBet = new Dictionary<string, int>();
        /// <summary>
        /// Entries are removed by UpdateDeleteResponse when the server confirms a ticket cancel.
        /// </summary>
        public LinkedList<GameUtil.MultiBet> multiBetHistory = new LinkedList<GameUtil.MultiBet>();

        internal AudioManager_TFC audioManager { get { return GetComponent<AudioManager_TFC>(); } }
        [HideInInspector]
        public string nextSpin;
        [HideInInspector]
        public string nextSpinHis;
        [HideInInspector]
        public string ticketID;
        public GameObject balanceAnim;
        public ParticleSystem coinPS;
        public bool bonusSpin;
        public int bonusValue;

        /// <summary>
        /// Seat counts for the random bet buttons, matched by index: randButton[0] bets 4 seats and
        /// randButton[3] bets 10.
        /// </summary>
        private int[] randomBetValues = new int[] { 4, 6, 8, 10 };
        /// <summary>
        /// Set by StartLuckyDraw from the lucky reply and read when SHOWING_RESULT fills the win
        /// dialog.
        /// </summary>
        private GameUtil.TotalWinAmount winTotal;
        private float totalWinAmount;
        /// <summary>
        /// Name of the winning seat; SHOWING_RESULT finds the child of betBtnContainer with this
        /// name, so it must match a button name exactly.
        /// </summary>
        private string winNumer;

        /// <summary>
        /// Per-seat caps from the init reply, chosen by seat name length: one character uses
        /// singleBetLimit, two doubleBetLimit, three tripleBetLimit. Manual single bets are capped
        /// at 10000 by ValidateSingleBet instead.
        /// </summary>
        private int singleBetLimit;
        private int doubleBetLimit;
        private int tripleBetLimit;

        public Text currentTime, currentDate, gameVersion;
        public Button[] randButton;

        [Header("Printer Components")]
        public GameObject drawTimePanel;
        public Text drawTime;

        [Space]
        public Sprite rulesPage;
        /// <summary>
        /// Ticket ids that PrintAllTickets prints in this order; each ticket's print index is its
        /// position here.
        /// </summary>
        public List<int> allClaimTickets = new List<int>();
        /// <summary>
        /// UpdateResetResponse reads this to decide whether a reset can be applied at once.
        /// </summary>
        public int gameTimeR { get { return gameTime; } set { this.gameTime = value; } }
        public string gameNameR { get { return this.gameName; } }
        /// <summary>
        /// Reads and writes go straight to GameController.Instance.playerBalance, so the balance is
        /// shared with whatever else uses the controller and no copy is kept here.
        /// </summary>
        public float balance { get { return GameController.Instance.playerBalance; } set { GameController.Instance.playerBalance = value; } }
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

        public GameObject wheelPanel;

        /// <summary>
        /// Redraws the clock every frame; "hh" with "tt" gives a 12-hour time with AM or PM.
        /// </summary>
        private void Update()
        {
            currentDate.text = DateTime.Now.ToString("dd-MM-yyyy");
            currentTime.text = DateTime.Now.ToString("hh:mm:ss tt");
        }

        public void OpenPanel( bool open)
        {
        }
        /// <summary>
        /// Sets gameState first, then runs the phase's setup. STOP_COUNTDOWN and PENDING have no
        /// case, so moving to them only changes gameState. SHOWING_RESULT calls back into this
        /// method for COUNTDOWN.
        /// </summary>
        private void ChangeState(GameUtil.GameState gameS)
        {
            gameState = gameS;

            switch (gameS)
            {
                case GameUtil.GameState.INITIATED:
                    // INITIATED rebuilds the whole table: hides overlays, clears the static button
                    // lists, wires the five buttons, creates seat chips and slot names, and zeroes
                    // the in-play and win figures.
                    gameSpinState = GameUtil.GameSpinState.SESSION;
                    gameVersion.text = "V " + Application.version;
                    UpdateUserName(GameController.Instance.userName);

                    // Only PRINT devices get a visible Bet button; NORMAL devices send their bets
                    // when the server orders the stop in UpdateStopBettingResponse.
                    switch (deviceType)
                    {
                        case GameUtil.GameDeviceType.NORMAL:
                            betBtn.gameObject.SetActive(false);
                          break;

                        case GameUtil.GameDeviceType.PRINT:
                            betBtn.gameObject.SetActive(true);
                            break;
                        default:
                            break;
                    }

                    HideInstructionPanel();
                    drawTimePanel.SetActive(true);
                    audioManager.StopWheelSpin();
                    infoPanel.EnablePanel(false);
                    betButtons.Clear();
                    grpBetButtons.Clear();
                    balanceAnim.SetActive(false);
                    coinPS.gameObject.SetActive(false);

                    // AddListener appends, so each pass through INITIATED adds one more handler
                    // per button.
                    clearBtn.onClick.AddListener(() => { OnClearBtnClick();  PlayMusic(GameUtil.Music.UNDO); });
                    doubleBtn.onClick.AddListener(() => { OnDoubleBtnClick(); PlayMusic(GameUtil.Music.CHIPS); });
                    repeatBtn.onClick.AddListener(() => { OnRepeatBtnClick(); PlayMusic(GameUtil.Music.CHIPS); });
                    infoBtn.onClick.AddListener(() => { OnInfoBtnClick(); PlayMusic(GameUtil.Music.CHIPS); });
                    betBtn.onClick.AddListener(() => { OnBetBtnClick(); PlayMusic(GameUtil.Music.CHIPS); });

                    // All action buttons start disabled; COUNTDOWN and ResetBetButtons turn INFO
                    // back on, and REPEAT comes on once previous bets exist.
                    EnableGameButtons(GameUtil.ButtonType.INFO, false);
                    EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                    EnableGameButtons(GameUtil.ButtonType.REPEAT, false);
                    EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
                    EnableGameButtons(GameUtil.ButtonType.BET, false);
                    wheelController.Reset();
                    InitButtonPanels();
                    // The blocker stays up until EnableBettingState lowers it, so no chips can be
                    // placed before the first betting phase.
                    EnableBlocker(true);
                    InitSec1BetSlots();
                    InitRandomBetButton(randButton, randomBetValues, 1);

                    scoreCard.Reset();
                    betChipsController.ResetChips();
                    // Selects chip index 0 so that curSelectedChip holds a value before the first
                    // bet.
                    betChipsController.SelectChip(0);
                    UpdateInPlayChips(0);
                    UpdateWinChips(0);
                    EnableWinLabel(false);
                    winDialog.DisablePanel();
                    UpdateBalance(balance);
                    break;

                // Entered from SHOWING_RESULT and from the init reply; resets set gameState
                // directly and do not run this case.
                case GameUtil.GameState.COUNTDOWN:
                    infoPanel.EnablePanel(false);
                    EnableGameButtons(GameUtil.ButtonType.INFO, true);
                    break;

                case GameUtil.GameState.STOP_BETTING:
                    // On PRINT devices nothing is refunded at the stop, since the Bet button
                    // already sent those chips and zeroed inPlay without a refund.
                    switch (deviceType)
                    {
                        case GameUtil.GameDeviceType.NORMAL:
                            // On a NORMAL device the stakes still held locally go back to the
                            // balance at stop time; those UpdateStopBettingResponse sent to the
                            // server are no longer held.
                            balance = balance + inPlay;
                            seatBetDict.Clear();
                            inPlay = 0;
                            UpdateInPlayChips(inPlay);
                            UpdateBalance(balance);
                            Clear();
                            break;
                    }

                    // From here until SHOWING_RESULT the game cannot be closed, the seat inputs
                    // are disabled and the blocker covers the table.
                    UIManager.Instance.header.EnableCloseGameBtn(false);
                    wheelController.ResetWheelComponents();
                    PlayMusic(GameUtil.Music.NO_MORE_BET);
                    infoPanel.EnablePanel(false);
                    UIManager.Instance.EnablePanelContainer();
                    EnableBlocker(true);
                    DisablePlay(true);
                    DisableInputFields();
                    SwitchSpritePlayWin(false);

                    EnableGameButtons(GameUtil.ButtonType.INFO, false);
                    EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                    EnableGameButtons(GameUtil.ButtonType.REPEAT, false);
                    EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
                    break;

                // Clears the previous result highlight before the wheel turns.
                case GameUtil.GameState.SPINNING:
                    wheelController.highlight.ResetResult();
                    break;

                case GameUtil.GameState.SHOWING_RESULT:
                    EnableWinLabel(true);
                    scoreCard.ShowSpinHistory(spinHistoryDict);
                    // Transform.Find returns null when no child has this name, so winNumer must be
                    // the exact name of a seat under betBtnContainer or the next call throws.
                    GameObject btnObj = betBtnContainer.transform.Find(winNumer).gameObject;
                    btnObj.GetComponent<Button_TFC>().ShowHighlight();

                    wheelController.highlight.ShowResult(GameUtil.GameResult.WIN, totalWinAmount);

                    // A win turns on the win text and the balance animation; a total of 900 or
                    // more also fires the coin burst.
                    if (totalWinAmount > 0)
                    {
                        SwitchSpritePlayWin(true);
                        PlayMusic(GameUtil.Music.WIN);                       
                        balanceAnim.SetActive(true);                       
                      
                        winDialog.SetWinData(totalWinAmount, winTotal);
                        if (totalWinAmount >= 900)
                        {
                            ThrowCoins();
                        }
                    }

                    // Redraws the current balance; the balance property itself is not changed from
                    // the result in this method.
                    UpdateBalance(balance);
                    UIManager.Instance.header.EnableCloseGameBtn(true);
                    EnableGameButtons(GameUtil.ButtonType.INFO, true);
                    // Back to COUNTDOWN at once; the table reset and the reopening of betting
                    // follow three seconds later when Invoke calls EnableBettingState by name.
                    ChangeState(GameUtil.GameState.COUNTDOWN);
                    Invoke("EnableBettingState", 3f);
                    break;
            }
        }

        /// <summary>
        /// Shows and plays the coin particle burst with its sound; SHOWING_RESULT calls it for wins
        /// of 900 or more.
        /// </summary>
        public void ThrowCoins()
        {
            coinPS.gameObject.SetActive(true);
            coinPS.Play();
            PlayMusic(GameUtil.Music.COIN_ANIMATION);
        }
        /// <summary>
        /// Builds 24 names in six rows of four: "00" to "03", "10" to "13", and so on up to "50" to
        /// "53"; the "D2" format pads 0 to "00". Entries are appended without clearing the list
        /// first.
        /// </summary>
        private void InitSec1BetSlots()
        {
            for (int i = 0; i < 4; i++)
            {
                section1Slots.Add(i.ToString("D2"));
            }
            for (int i = 10; i < 14; i++)
            {
                section1Slots.Add(i.ToString("D2"));
            }
            for (int i = 20; i < 24; i++)
            {
                section1Slots.Add(i.ToString("D2"));
            }
            for (int i = 30; i < 34; i++)
            {
                section1Slots.Add(i.ToString("D2"));
            }
            for (int i = 40; i < 44; i++)
            {
                section1Slots.Add(i.ToString("D2"));
            }
            for (int i = 50; i < 54; i++)
            {
                section1Slots.Add(i.ToString("D2"));
            }
        }
        /// <summary>
        /// Calls DisableInputField on every seat in the static betButtons list.
        /// </summary>
        internal void DisableInputFields()
        {
            foreach (var item in betButtons)
            {
                item.DisableInputField();
            }
        }

        private void EnableBlocker(bool v)//Enables or disables button blocker
        {
            buttonBlocker.SetActive(v);
        }

        /// <summary>
        /// Opens a new betting phase, three seconds after a result or straight after the init
        /// reply. inPlay is zeroed before SendClearRequest, so that clear adds nothing back to
        /// balance and only resets the table and buttons.
        /// </summary>
        private void EnableBettingState()
        {
            UpdateBalance(balance);
            UpdateStatusMsg(Constants_TFC.PLACE_YOUR_CHIPS);
            audioManager.PlayMusic(GameUtil.Music.PLACE_BETS);
            // Repeat is offered only when bets from an earlier round were saved into
            // previousBetDict.
            if(previousBetDict.Count > 0)
            {
                EnableGameButtons(GameUtil.ButtonType.REPEAT, true);
            }
            

            inPlay = 0;
            // ResetBetButtons runs before seatBetDict is cleared, so it still sees the last
            // round's seats when deciding whether to disable Clear and Double.
            ResetBetButtons();
            seatBetDict.Clear();
            UpdateInPlayChips(inPlay);
            EnableBlocker(false);
            wheelController.ShowBonusOnReset();
            gameSpinState = GameUtil.GameSpinState.SESSION;
            OpenPanel(false);
            SendClearRequest();
        }
       
        /// <summary>
        /// deviceType must be set before ChangeState, because the INITIATED case and the later
        /// clears and sends branch on it.
        /// </summary>
        public void InitGame(string gID, GameUtil.GameDeviceType gt)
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
        /// Gives each bet button a value-chip child from chipVPrefab, placed at (-1, -15) and sized
        /// 40 by 40 with its image hidden and its label set to "Play", then resets and initialises
        /// the button.
        /// </summary>
        private void InitSingleButtons()
        {
            foreach (var item in betButton)
            {
                GameObject valueChipObj = Instantiate(chipVPrefab, item.transform);
                valueChipObj.transform.localPosition = new Vector3(-1f, -15f);
                item.valueChipG = valueChipObj;
                item.DisableInputField();
                valueChipObj.GetComponent<RectTransform>().sizeDelta = new Vector2(40, 40);
                valueChipObj.GetComponent<Image>().enabled = false;
                valueChipObj.transform.GetChild(0).GetComponent<Text>().text = "Play";
                item.GetComponent<Button_TFC>().Reset();
                item.GetComponent<Button_TFC>().InitButton();
            }
        }

        /// <summary>
        /// The chip count and button are copied into locals before the lambda is built; a C# for
        /// loop shares one variable i across iterations, so capturing i would give every listener
        /// its value after the loop ends.
        /// </summary>
        private void InitRandomBetButton(Button[] randButtons, int[] secRandBetChips, int section) 
        {
            for (int i = 0; i < randButtons.Length; i++)
            {
                int randomChip = secRandBetChips[i];
                Button randButton = randButtons[i];
                randButtons[i].onClick.AddListener(() => { RandBet(section, randomChip , randButton); });
            }
        }
        /// <summary>
        /// Runs a random bet and reports a shortfall: FULL shows nothing, while PARTIAL and NONE
        /// both show NOT_ENOUGH_POINTS and an alert popup. Exceptions are reported by OnError
        /// inside GenRandomBet.
        /// </summary>
        public void RandBet(int section, int randomChip, Button button)
        {
            Debug.Log("section: " + section + ", chip: " + randomChip);
            PlayMusic(GameUtil.Music.BUTTON);
            GameUtil.RandomBet isCompleted = GenRandomBet(section, randomChip, OnError);
            bool validation = false;
            bool showErr = false;
            switch (isCompleted)
            {
                case GameUtil.RandomBet.FULL:
                    validation = true;
                    break;

                case GameUtil.RandomBet.PARTIAL:
                    validation = true; showErr = true;
                    break;

                case GameUtil.RandomBet.NONE:
                    validation = false;
                    break;
            }
            if (validation == false || showErr == true)
            {
                UpdateStatusMsg(Constants_TFC.NOT_ENOUGH_POINTS);
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, "NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT OR CONTACT ADMINISTATOR");
            }


        }

        /// <summary>
        /// Picks chip distinct seats at random from the section, stakes curSelectedChip on each
        /// seat the balance allows, and hands the array to SendRandomBetRequest, which replaces the
        /// section's existing bets. The returned value tells how many of the picked seats fitted.
        /// </summary>
        public GameUtil.RandomBet GenRandomBet(int section, int chip, Action<Exception> onError)
        {
            int chipValue = 0;
            var betArray = new SFSArray();
            int prevChips = 0;
            // Saved before SendRandomBetRequest changes balance, so the FULL, PARTIAL or NONE test
            // below compares against the balance the bet started from.
            float balanceBefore = balance;

            try
            {
                // Throws NotEnoughCoinsException when not even one chip fits, which skips the send
                // and goes to onError. It draws its own random seats, separate from the ones drawn
                // below.
                ValidateRandBet(section, chip);

                List<string> secSlots = null;
                List<string> randSlots = new List<string>();

                int secTabIndex = 0;

                if (section == 1)
                {
                    // Only section 1 has a slot list; secSlots is a copy so seats can be removed
                    // from it as they are drawn.
                    secTabIndex = section1Slots.Count;
                    secSlots = new List<string>(section1Slots);

                }

                List<string> prevBetSeats = new List<string>();
                // Chips already on this section's seats count toward what the new bet may use,
                // because SendRandomBetRequest removes and refunds them first.
                foreach (var no in secSlots)
                {
                    if (seatBetDict.ContainsKey(no))
                    {
                        prevChips += seatBetDict[no];
                        prevBetSeats.Add(no);
                    }
                }

                // Each drawn seat is removed from secSlots, so a seat is picked at most once; chip
                // must not exceed the number of slots, 24 for section 1.
                for (int i = 0; i < chip; i++)
                {
                    int idx = UnityEngine.Random.Range(0, secSlots.Count);
                    string no = secSlots[idx];
                    randSlots.Add(no);
                    secSlots.Remove(no);
                }
                
                // chipValue keeps the running total of all picked seats, kept or not, and a seat
                // is kept only while that total fits balance plus prevChips. Example: balance 25,
                // prevChips 0, chip 10, four seats: totals 10 and 20 fit, 30 and 40 do not, so two
                // seats are sent and the result is PARTIAL.
                foreach (var item in randSlots)
                {
                    chipValue = chipValue + betChipsController.curSelectedChip;
                    if (chipValue <= balance + prevChips)
                    {
                        ISFSObject obj = new SFSObject();
                        obj.PutText("seat", item);
                        obj.PutInt("bet", betChipsController.curSelectedChip);
                        betArray.AddSFSObject(obj);
                    }
                }
                // The last two arguments pass the running chip total and prevChips.
                SendRandomBetRequest(section, betArray, 1, prevChips, prevBetSeats, chipValue, prevChips);

            }
            catch (Exception ex)
            {
                // When validation throws, chipValue is still 0, so the check below yields FULL
                // whenever balanceBefore plus prevChips is not negative, and RandBet adds no
                // second message.
                onError(ex);
            }
            // FULL when every picked seat fitted, PARTIAL when the total overran but some seats
            // were sent, NONE when none fitted.
            if (chipValue <= balanceBefore + prevChips)
                return GameUtil.RandomBet.FULL;
            else if (betArray.Count > 0)
                return GameUtil.RandomBet.PARTIAL;
            else
                return GameUtil.RandomBet.NONE;
        }

        /// <summary>
        /// Finds every active GroupBtn_TFC in the scene and has each recompute its shown total
        /// after seat amounts change.
        /// </summary>
        public void UpdateTotalBalanceGroup()
        {
            GroupBtn_TFC[] grpList = FindObjectsOfType<GroupBtn_TFC>();
            foreach (var item in grpList)
            {
                item.UpdateTotalAmount();
            }
        }
        /// <summary>
        /// GameObject.Find matches by name among active objects and returns null when none match.
        /// </summary>
        public GameObject GetSeatBySeatNo(string seatNo)
        {
            return GameObject.Find(seatNo);
        }
        /// <summary>
        /// Only MaxLimitReachedException gets its own message; every other exception, whatever its
        /// cause, is shown as NOT_ENOUGH_POINTS.
        /// </summary>
        public void OnError(Exception e)
        {
            if (e is GameUtil.MaxLimitReachedException)
            {
                UpdateStatusMsg(Constants_TFC.MAX_LIMIT_REACHED);
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants_TFC.MAX_LIMIT_REACHED);
            }
            else
            {
                UpdateStatusMsg(Constants_TFC.NOT_ENOUGH_POINTS);
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants_TFC.NOT_ENOUGH_POINTS);
            }
        }
        /// <summary>
        /// Enabling Clear, Repeat, Double or Bet also restores btnSprite; disabling only changes
        /// interactable and leaves the sprite as it is. INFO never changes sprite.
        /// </summary>
        public void EnableGameButtons(GameUtil.ButtonType buttonType, bool enable)
        {
            switch (buttonType)
            {
                case GameUtil.ButtonType.CLEAR:
                    clearBtn.interactable = enable;
                    if(enable)
                    {
                        clearBtn.image.sprite = btnSprite;
                    }
                    break;

                case GameUtil.ButtonType.REPEAT:
                    repeatBtn.interactable = enable;
                    if (enable)
                    {
                        repeatBtn.image.sprite = btnSprite;
                    }
                    break;

                case GameUtil.ButtonType.DOUBLE:
                    doubleBtn.interactable = enable;
                    if (enable)
                    {
                        doubleBtn.image.sprite = btnSprite;
                    }
                    break;

                case GameUtil.ButtonType.INFO:
                    infoBtn.interactable = enable;
                    break;

                case GameUtil.ButtonType.BET:
                    betBtn.interactable = enable;
                    if (enable)
                    {
                        betBtn.image.sprite = btnSprite;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Sends all table bets, then clears with betClr true so a PRINT device drops inPlay
        /// without refunding it to balance.
        /// </summary>
        public void OnBetBtnClick()
        {
            SendAllBetRequest();
            SendClearRequest(true);
        }

        private void OnClearBtnClick()
        {
            SendClearRequest();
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
        /// UNIQUE opens this game's own panel; any other type opens the shared info panel with
        /// rulesPage.
        /// </summary>
        private void OnInfoBtnClick()
        {
            if (infoPanelType == GameUtil.InfoPanelType.UNIQUE)
            {
                infoPanel.EnablePanel(true);

            }
            else
                UIManager.Instance.EnableInfoPanel(gameID, rulesPage);
        }

        /// <summary>
        /// Writes the same figure into both in-play texts.
        /// </summary>
        private void UpdateInPlayChips(int data)
        {
            inplayTxt.text = data.ToString();
            inplayTxt1.text = data.ToString();
        }

        private void UpdateWinChips(float data)
        {
            winTxt.text = data.ToString();
            winTxt1.text = data.ToString();
        }

        private void EnableWinLabel(bool enable)
        {
            winTxt.enabled = enable;
            winTxt1.enabled = enable;
        }

        /// <summary>
        /// Only shows the win texts; passing false changes nothing.
        /// </summary>
        public void SwitchSpritePlayWin(bool b)
        {
            if(b)
            {
                winTxt.gameObject.SetActive(true);
                winTxt1.gameObject.SetActive(true);
            }
        }

        private void UpdateUserName(string data)
        {
            usernameTxt.text = data;
        }

        /// <summary>
        /// The Unity object checks skip a missing text, but UIManager always receives the figure.
        /// </summary>
        private void UpdateBalance(float data)
        {
            if (balanceTxt)
            {
                balanceTxt.text = data.ToString();
            }
            if (balanceTxt1)
            {
                balanceTxt1.text = data.ToString();
            }
            UIManager.Instance.UpdateBalance(data);
        }

        /// <summary>
        /// Puts gameIDMark in the middle of the id. Example: "123456" splits at 3 into "123" and
        /// "456", giving "123" + gameIDMark + "456"; for "12345" the split is at 2, so the longer
        /// half comes second. Ids shorter than two characters get the mark appended.
        /// </summary>
        public void UpdateRoomID(string roomid)
        {
            if(roomid.Length >= 2)
            {
                int part = roomid.Length / 2;
                string s1 = roomid.Substring(0, part);
                string s2 = roomid.Substring(part, roomid.Length - part);
                roomid = s1 + gameIDMark + s2;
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

        /// <summary>
        /// Stops the previous message coroutine first, so its pending hide cannot cut the new
        /// message short; each message then stays up for three seconds.
        /// </summary>
        public void UpdateStatusMsg(string msg)
        {
            if (messageIenum != null)
            {
                StopCoroutine(messageIenum);
            }
            instructionPanel.UpdateStatusMsg(msg);
            messageIenum = ShowInstructionPanel();
            StartCoroutine(messageIenum);
        }

        /// <summary>
        /// The running message coroutine, kept so the next message can stop it.
        /// </summary>
        IEnumerator messageIenum;

        /// <summary>
        /// Shows the panel, waits three seconds, then hides it.
        /// </summary>
        IEnumerator ShowInstructionPanel()
        {
            instructionPanel.gameObject.SetActive(true);
            yield return new WaitForSeconds(3);
            HideInstructionPanel();
        }

        internal void HideInstructionPanel()
        {
            instructionPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// Waits frame by frame until the countdown reaches zero, then shows the win or blanks the
        /// win texts, starts the wheel on the lucky number, and finally applies any reset that
        /// arrived while the spin was pending.
        /// </summary>
        IEnumerator WaitForGameOver(string lucky, float winAmount, GameUtil.TotalWinAmount totalWin, bool hasWin, float balance)
        {
            while (gameTime > 0)
            {
                yield return null;
            }

            if (hasWin)
                UpdateWinChips(winAmount);
            else
            {
                winTxt.text = string.Empty;
                winTxt1.text = string.Empty;
            }

            // Stored before the spin starts; SHOWING_RESULT looks the winning seat up by this
            // name.
            winNumer = lucky;
            StartLuckyDraw(lucky, winAmount, totalWin);

            // PopulateResetData runs after StartLuckyDraw, so a deferred reset restarts the
            // countdown right after the spin begins.
            if (resetData != null && resetData.hasData)
                PopulateResetData();

        }
        /// <summary>
        /// Kept so a newer lucky reply can stop the previous wait.
        /// </summary>
        private IEnumerator waitForGame;

        /// <summary>
        /// Stores the win figures for SHOWING_RESULT, moves to SPINNING and starts the wheel with
        /// the current bonus data.
        /// </summary>
        private void StartLuckyDraw(string winNum, float winAmount, GameUtil.TotalWinAmount totalW)
        {
            winTotal = totalW;
            totalWinAmount = winAmount;
            ChangeState(GameUtil.GameState.SPINNING);
            wheelController.StartSpin(winNum, bonusSpin, bonusValue);
        }

        /// <summary>
        /// Moves on to SHOWING_RESULT once the wheel has stopped.
        /// </summary>
        internal void SpinComplete()
        {
            ChangeState(GameUtil.GameState.SHOWING_RESULT);
        }

        /// <summary>
        /// Sounds are skipped while the state is PENDING.
        /// </summary>
        public void PlayMusic(GameUtil.Music music)
        {
            if (gameState != GameUtil.GameState.PENDING)
            {
                audioManager.PlayMusic(music);
            }
        }

        /// <summary>
        /// Applies a reset stored by UpdateResetResponse with the same steps as its immediate
        /// branch, minus the first-game EnableBettingState.
        /// </summary>
        public void PopulateResetData()
        {
            /*
			 * We populate the reset data into the UI here
			 */
            UpdateNextSpinTxt(resetData.nextSpin);
            if (countdownTimerCo != null)
            {
                StopCoroutine(countdownTimerCo);
            }
            countdownTimerCo = StartCountdown();
            // Only a non-empty table overwrites previousBetDict, so a round without bets keeps the
            // older saved bets for Repeat.
            if (seatBetDict.Count > 0)
            {
                previousBetDict.Clear();
                foreach (KeyValuePair<string, int> pair in seatBetDict)
                {
                    previousBetDict.Add(pair.Key, pair.Value);
                }
            }
            UpdateRoomID(resetData.gameID);
            gameTime = resetData.gameTime;
            UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);
            GameController.Instance.lagProcessed = false;
            // gameState must be COUNTDOWN before StartCoroutine, because a coroutine runs up to
            // its first yield at once and this loop would end immediately in any other state.
            gameState = GameUtil.GameState.COUNTDOWN;
            StopCoroutine(countdownTimerCo);
            StartCoroutine(countdownTimerCo);
            // Asks the server for the time left; UpdateCurrentTimeResponse then corrects gameTime.
            SendCurrentTimeRequest();

			/*
			 * Reset the already used data
			 */
			if (resetData != null)
            {
				resetData.hasData = false;
            }
		}
        #region UPDATE_RESPONSE
        /// <summary>
        /// Deducts an amount ordered by the server. If the balance alone is short but balance plus
        /// inPlay covers it, the table is cleared first so the stakes come back. Example on a
        /// NORMAL device in COUNTDOWN: balance 20, inPlay 50, amount 40: the clear raises balance
        /// to 70, then 40 is taken, leaving 30. If even that sum is short, nothing is deducted.
        /// </summary>
        public void UpdateAdjustPointResponse(float data)
        {
            if (balance >= data)
            {
                balance = balance - data;
            }
            else if (balance < data && balance + inPlay >= data)
            {
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, "Insufficient Balance..\nContact admin.");
                SendClearRequest();
                balance = balance - data;
            }
            UpdateBalance(balance);
            Debug.Log(data);
            UpdateStatusMsg("Rs." + data + " has been deducted from your balance.");
        }

        /// <summary>
        /// Adds a server-ordered amount to the balance.
        /// </summary>
        public void UpdateTransferPointResponse(float data)
        {
            balance = balance + data;
            UpdateBalance(balance);
            Debug.Log(data);
            UpdateStatusMsg("Rs." + data + " has been added to your balance.");
        }

        /// <summary>
        /// First full snapshot of the game. It stores limits and history, chooses STOP_BETTING when
        /// five seconds or less remain (the point where StartCountdown stops betting) and otherwise
        /// opens betting, then starts the countdown coroutine.
        /// </summary>
        public void UpdateInitResponse(float bal, int inplay, string roomID, int gTime, string rules, int singleBetL, int doubleBetL, int tripleBetL, bool powerSpinM,
            int powerSpinV, List<GameUtil.SpinHistory> spinHistory, bool gameStarted, GameUtil.PreviousSpinDetails psd,
            string spinID, string nextSpin, int totalGameT, string cardData, int roundData)
        {
            // No lucky result has arrived yet, so UpdateResetResponse opens betting itself until
            // one does.
            firstGame = true;
            totalGameTime = totalGameT; //Need to set the total game time received at init
            UpdateNextSpinTxt(nextSpin);

            singleBetLimit = singleBetL;
            doubleBetLimit = doubleBetL;
            tripleBetLimit = tripleBetL;

            gameTime = gTime;
            int i = 0;
            spinHistoryDict.Clear();
            // Spin history is stored in server order; the first entry also sets where the wheel
            // rests.
            foreach (var item in spinHistory)
            {
                string winNo = item.luckyNo;
                spinHistoryDict.Add(i, item);

                if (i == 0)
                {
                    wheelController.SetWinPos(item.luckyNo);//set winning position 
                }
                i++;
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

            if (gameTime < 3)
            {
                OpenPanel(true);
            }

            else
            {
                OpenPanel(false);
            }
            UpdateBalance(balance);
            UpdateRoomID(spinID);
            UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);
            UpdateInPlayChips(inplay);

            bonusSpin = powerSpinM;
            // Without a power spin the multiplier stays 1.
            bonusValue = bonusSpin ? powerSpinV : 1;
            UpdateBalance(balance);
            // Started after ChangeState, so gameState is already COUNTDOWN or STOP_BETTING and the
            // loop runs.
            countdownTimerCo = StartCountdown();
            StartCoroutine(countdownTimerCo);
            gameSpinState = GameUtil.GameSpinState.SESSION;
        }

        /// <summary>
        /// Server correction of the remaining seconds; the running countdown carries on from the
        /// new value.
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
        /// A lucky-number reply: stores bonus data and history, then waits for the countdown to end
        /// before the spin. A previous wait is stopped so only the latest reply drives the wheel.
        /// </summary>
        public void UpdateLuckyResponse(string luckyNumber, bool hasWin, float betAmount, float winAmount, GameUtil.TotalWinAmount totalWinValue, List<GameUtil.SpinHistory> spinHistory, float bal, string gID, bool powerSpinM, int powerSpinV)
        {
            // From here on UpdateResetResponse no longer calls EnableBettingState, since the
            // result cycle does it.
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
            // While SPINNING, UpdateResetResponse parks new resets in resetData unless gameTime is
            // already zero.
            gameSpinState = GameUtil.GameSpinState.SPINNING;
        }

        public void UpdateCheckNetworkResponse(string cmd, Sfs2X.Entities.Data.SFSObject obj)
        {
            
        }

        public void UpdateBettingResponse(ISFSObject dt, float bal, int betInplay)
        {
        }

        public void UpdateDoubleResponse(float bal, int betInplay, ISFSArray seatsChipsDoubeArr)
		{
		}

		/// <summary>
		/// Takes the server's balance and in-play figures, then wipes the local seats.
		/// </summary>
		public void UpdateClearResponse(float bal, int betInplay)
		{
			UpdateBalance(bal);
			UpdateInPlayChips(betInplay);
			Clear();
		}

		public void UpdateStopResponse(string cmd, Sfs2X.Entities.Data.SFSObject obj)
        {
           
        }

		/// <summary>
		/// Overwrites the bonus data that StartLuckyDraw passes to the wheel.
		/// </summary>
		public void UpdateBonusResponse(bool powerMode, int powerValue)
		{
			bonusSpin = powerMode;
			bonusValue = powerValue;
		}

		/// <summary>
		/// A reset held back while a spin was pending; its hasData flag marks whether it still has
		/// to be applied.
		/// </summary>
		GameUtil.ResetData resetData;
		bool firstGame;

		/// <summary>
		/// Applies a new round's timing at once when the timer is at zero or betting is open;
		/// otherwise stores it for WaitForGameOver to apply once the spin starts.
		/// </summary>
		public void UpdateResetResponse(GameUtil.ResetData rData)
		{
            if(gameTimeR == 0 || gameSpinState == GameUtil.GameSpinState.SESSION)
            {
                if (firstGame == true)
                {
                    EnableBettingState();
                }
                UpdateNextSpinTxt(rData.nextSpin);
                if (countdownTimerCo != null)
                {
                    StopCoroutine(countdownTimerCo);
                }
                countdownTimerCo = StartCountdown();
                // Saves the current table for Repeat before the next round wipes it; an empty
                // table leaves the older saved bets in place.
                if (seatBetDict.Count > 0)
                {
                    previousBetDict.Clear();
                    foreach (KeyValuePair<string, int> pair in seatBetDict)
                    {
                        previousBetDict.Add(pair.Key, pair.Value);
                    }
                }
                UpdateRoomID(rData.gameID);
                gameTime = rData.gameTime;
                UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);
                GameController.Instance.lagProcessed = false;
                // As in PopulateResetData, the state must be COUNTDOWN before the coroutine
                // starts.
                gameState = GameUtil.GameState.COUNTDOWN;
                StopCoroutine(countdownTimerCo);
                StartCoroutine(countdownTimerCo);
                SendCurrentTimeRequest();

                
                // Marks any stored reset as used, so WaitForGameOver does not apply an older one
                // again.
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
      
		public void UpdateHistoryResponse(string cmd, Sfs2X.Entities.Data.SFSObject obj)
        {
        }

		/// <summary>
		/// A ticketID of "0" means the server did not save the bet. The balance used below is the
		/// parameter, which hides the property, so only the display is updated and the stored
		/// balance is left as it was.
		/// </summary>
		public void UpdateBetSavedResponse(GameUtil.GameHistory ticketData, float balance, string ticketID, string nextSpinHis)
		{
            if(ticketID == "0")
            {
                UpdateStatusMsg(Constants_TFC.TICKET_SAVED_FAILED);
            }
            else
            {
                UpdateStatusMsg(Constants_TFC.TICKET_SAVED + ticketID);
                if (UIManager.Instance.printTicket)
                {
                    UIManager.Instance.printJob.CreateData(ticketData, PrinterComponents.PrintType.BETSAVED, 0);
                }
            }
            UpdateBalance(balance);
		}

		/// <summary>
		/// "0" means the claim was refused. Otherwise the server's balance is stored, the ticket is
		/// printed if claim printing is on, and any open history view is refreshed.
		/// </summary>
		public void UpdateClaimTicketResponse(string ticketID, float bal)
		{
            if(ticketID == "0")
            {
                UpdateStatusMsg(Constants_TFC.INVALID_CLAIM);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_TFC.INVALID_CLAIM);
            }
            else
            {
                balance = bal;
                UpdateBalance(bal);
                UpdateStatusMsg(Constants_TFC.TICKET_CLAIMED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_TFC.TICKET_CLAIMED);

                // Prints each entry in GameController.Instance.gameHistory whose ticket id
                // matches, so duplicate entries print more than once.
                if (UIManager.Instance.printTicket && UIManager.Instance.claimPrint)
                {
                    foreach (var item in GameController.Instance.gameHistory)
                    {
                        if(item.ticketId.ToString() == ticketID)
                        {
                            UIManager.Instance.printJob.CreateData(item, PrinterComponents.PrintType.CLAIM, 0);
                        }
                    }
                }
            }
            // Refreshes the history only if it is showing: this game's panel for UNIQUE, or the
            // shared printer panel on NORMAL devices for COMMON.
            switch (infoPanelType)
            {
                case GameUtil.InfoPanelType.UNIQUE:
                    if (infoPanel.gameHistoryCont.activeSelf)
                    {
                        infoPanel.OnHistoryClicked(true);
                    }
                    break;

                case GameUtil.InfoPanelType.COMMON:
                    if(deviceType == GameUtil.GameDeviceType.NORMAL)
                    {
                        if (UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
                        {
                            UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel(true);
                        }

                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only reports the new auto-claim setting.
        /// </summary>
        public void UpdateAutoClaimResponse(bool autoC)
        {
            if(autoC == true)
            {
                UpdateStatusMsg("AUTO CLAIM ENABLED");
            }
            else
            {
                UpdateStatusMsg("AUTO CLAIM DISABLED");
            }
            
        }
        /// <summary>
        /// Shows the server balance and, if claim printing is on, reloads today's tickets through
        /// LoadHistory, which then prints those listed in allClaimTickets.
        /// </summary>
        public void UpdateClaimTodayTicketResponse(float bal)
        {
            UpdateBalance(bal);
            if (UIManager.Instance.printTicket && UIManager.Instance.claimPrint)
            {
                LoadHistory(PrinterComponents.PrintType.ALL_CLAIM);
            }
            UpdateStatusMsg(Constants_TFC.ALL_TICKETS_CLAIMED);
            UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_TFC.ALL_TICKETS_CLAIMED);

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
                default:
                    break;
            }
        }

        public void UpdateNotClaimedResponse(string cmd, Sfs2X.Entities.Data.SFSObject obj)
        {
                
        }

        /// <summary>
        /// "0" means the cancel failed. As in UpdateBetSavedResponse the parameter hides the
        /// property, so this.balance is needed to store it.
        /// </summary>
        public void UpdateDeleteResponse(string tid, float balance)
        {
            if (tid == "0")
            {
                UpdateStatusMsg(Constants_TFC.TICKET_CANCEL_FAILED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_TFC.TICKET_CANCEL_FAILED);
            }
            else
            {
                this.balance = balance;
                UpdateBalance(balance);
                UpdateStatusMsg(Constants_TFC.TICKET_CANCELED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_TFC.TICKET_CANCELED);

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
                    default:
                        break;
                }

                if(UIManager.Instance.printTicket && UIManager.Instance.cancelPrint)
                {
                    List<GameUtil.GameHistory> gameHistory = GameController.Instance.gameHistory;
                    foreach (var item in gameHistory)
                    {
                        if (item.ticketId.ToString() == tid)
                        {
                            UIManager.Instance.printJob.CreateData(item, PrinterComponents.PrintType.CANCEL, 0);
                        }
                    }
                }
            }

            Debug.Log(balance);
            Debug.Log(tid + " delete ticket");
            // Removes the cancelled ticket from multiBetHistory; if several entries share the id,
            // the last one found is removed, and with no match Remove gets null and the list is
            // unchanged.
            GameUtil.MultiBet dMulti = null;
            foreach (var mbet in multiBetHistory)
            {
                if (mbet.ticketID == tid)
                {
                    dMulti = mbet;
                }

            }
            multiBetHistory.Remove(dMulti);
        }

		/// <summary>
		/// The server's seat list replaces the local amount for each seat it names; seats it does
		/// not name keep their entries.
		/// </summary>
		public void UpdateRebetResponse(ISFSArray seatsChipsArr, float bal, int betInplay)
		{
			if (seatsChipsArr != null && seatsChipsArr.Count > 0)
			{
				foreach (SFSObject item in seatsChipsArr)
				{
					string seat = item.GetText("seat");
					int betAmount = item.GetInt("bet");
					UpdateChipsOnSeat(seat, betAmount);
					seatBetDict.Remove(seat);
					seatBetDict.Add(seat, betAmount);
				}
			}

			UpdateBalance(bal);
			UpdateInPlayChips(betInplay);
		}

		public void UpdateClrSbResponse(float bal, string seatNo, int lastBet, int betInplay)
		{
		}

		/// <summary>
		/// Same replace-per-seat handling as UpdateRebetResponse, for a multi-seat bet reply.
		/// </summary>
		public void UpdateBetArrResponse(ISFSArray bets, int betInplay, float bal)
		{
			if (bets != null && bets.Count > 0)
			{

				foreach (SFSObject item in bets)
				{
					int betAmount = item.GetInt("bet");
					string seat = item.GetText("seat");
					UpdateChipsOnSeat(seat, betAmount); // UI Chips
					seatBetDict.Remove(seat); //Removing to replace it with new data
					seatBetDict.Add(seat, betAmount);// Adding new seat and amount data
					
				}
			}
		   
			UpdateBalance(bal);
			UpdateInPlayChips(betInplay);
		}

		/// <summary>
		/// Undo reply: seats the server reports at 0 are dropped from seatBetDict rather than kept
		/// at 0, so the emptiness check below can disable Clear and Double.
		/// </summary>
		public void UpdateClrMbResponse(ISFSArray undobets, float bal, int betInplay)
		{
			if (undobets != null && undobets.Count > 0)
			{
				foreach (SFSObject item in undobets)
				{
                    int betAmt = item.GetInt("bet");
					string seatNo = item.GetText("seat");
					UpdateChipsOnSeat(seatNo, betAmt); 
					seatBetDict.Remove(seatNo); 
					if(betAmt > 0)
					{
						seatBetDict.Add(seatNo, betAmt);
					}
				}
			}
			UpdateBalance(bal);
			UpdateInPlayChips(betInplay);
            if (seatBetDict.Count <= 0)
            {
                EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
            }

            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        /// <summary>
        /// Same replace-per-seat handling, for the server's random bet reply.
        /// </summary>
        public void UpdateRandomBetResponse(ISFSArray randomBets, float bal, int betInplay)
        {
            if (randomBets != null && randomBets.Count > 0)
            {
                foreach (SFSObject item in randomBets)
                {
                    int betAmt = item.GetInt("bet");
                    string seatNo = item.GetText("seat");
                    UpdateChipsOnSeat(seatNo, betAmt); // UI Chips
                    seatBetDict.Remove(seatNo); //Removing to replace it with new data
                    seatBetDict.Add(seatNo, betAmt);// Adding new seat and amount data
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }
        public void UpdatePaySlipResponse(string cmd, Sfs2X.Entities.Data.SFSObject obj)
        {
          
        }

        /// <summary>
        /// Set by UpdateBetResponse and read at three seconds on NORMAL devices to report whether
        /// the bet was accepted.
        /// </summary>
        bool betSaved;

        /// <summary>
        /// A positive in-play figure means the server kept the bet; zero clears the local table.
        /// </summary>
        public void UpdateBetResponse(float bal, int betInplay)
        {
            if(betInplay > 0)
            {
                betSaved = true;
            }
            else
            {
                betSaved = false;
                SendClearRequest();
            }
        }

        public void UpdateBetErrorResponse()
        {
            UpdateStatusMsg(Constants_TFC.BET_NOT_ACCEPTED);
        }

        /// <summary>
        /// Shows the refusal, clears the table, which in COUNTDOWN refunds inPlay on either device
        /// type, and then shows the server balance.
        /// </summary>
        public void UpdateBetNotSavedResponse(float bal)
        {
            UpdateStatusMsg(Constants_TFC.BET_NOT_ACCEPTED);
            SendClearRequest();
            UpdateBalance(bal);
        }

        /// <summary>
        /// The server's stop order. The blocker goes up at once, and on NORMAL devices the whole
        /// table is sent as one bet.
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

		#region Game Timer And Session
		public IEnumerator countdownTimerCo;

		/// <summary>
		/// Ticks once a second while time is left and the state is COUNTDOWN or STOP_BETTING. Fixed
		/// points: at 15 the last-chance sound and message, at 5 STOP_BETTING and the no-more-play
		/// message, at 3 the accepted or not-accepted message on NORMAL devices, at 2 OpenPanel,
		/// and at 0 STOP_COUNTDOWN, which also ends the loop.
		/// </summary>
		public IEnumerator StartCountdown()   //Game Timer
		{
			while (this.gameTime > 0 && (gameState == GameUtil.GameState.COUNTDOWN || gameState == GameUtil.GameState.STOP_BETTING))
			{
				yield return new WaitForSeconds(1);
				// Decrements before the checks, so each check sees the value now on screen.
				UpdateGameTimer(1, false);
				if (gameTime <= 15)
				{
					// Equality tests fire once per round; a countdown resumed below 15 by a reset
					// skips the last-chance message.
					if (gameTime == 15)
					{
						PlayMusic(GameUtil.Music.FINAL_CHANCE);
						UpdateStatusMsg(Constants_TFC.LAST_CHANCE);
					}
				}
				if (gameTime <= 5)
				{
					// STOP_BETTING comes first, so on NORMAL devices the local refund and clear
					// run before the no-more-play message.
					if (gameTime == 5)
					{
                        ChangeState(GameUtil.GameState.STOP_BETTING);
                    }
				}

				if (gameTime == 5)
				{
					UpdateStatusMsg(Constants_TFC.NO_MORE_PLAY);
				}
				// Reads betSaved as UpdateBetResponse last set it; if no reply has come this round
				// it still holds the previous round's value.
				if (gameTime == 3)
				{
					if (deviceType == GameUtil.GameDeviceType.NORMAL)
					{
						if (betSaved)
						{
							UpdateStatusMsg(Constants_TFC.BET_ACCEPTED);
						}
						else
						{
							UpdateStatusMsg(Constants_TFC.BET_NOT_ACCEPTED);

						}
					}
				}

				if (gameTime == 2)
				{
					OpenPanel(true);
				}
				// STOP_COUNTDOWN only sets gameState; WaitForGameOver is the one watching gameTime
				// reach zero.
				if (gameTime <= 0)
				{
					ChangeState(GameUtil.GameState.STOP_COUNTDOWN);
				}
			}
		}

		/// <summary>
		/// Subtracts and clamps at zero under lock_, then redraws unless hide is set.
		/// </summary>
		public void UpdateGameTimer(int seconds, bool hide)
		{
			lock (lock_)
			{
				gameTime = gameTime - seconds;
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
		/// Formats the timer and picks its colour band: above 15 normal, 6 to 15 last chance, 5 and
		/// below no-bet. Example for MIN_SEC: 75 seconds gives "01:15".
		/// </summary>
		private void UpdateTimer(float secs, GameUtil.TimeFormat timeFormat)
		{
			switch (timeFormat)
			{
				case GameUtil.TimeFormat.MIN_SEC:
					float minutes = Mathf.Floor(secs / 60);
					float seconds = secs - (minutes * 60);
					timerTxt.text = minutes.ToString("00") + ":" + seconds.ToString("00");
					break;
				case GameUtil.TimeFormat.SEC:
					timerTxt.text = secs.ToString("00");
					break;
				default:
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
			// The ring fills as time runs out: with totalGameTime 60 and 15 seconds left,
			// fillAmount is 1 - 15/60 = 0.75. totalGameTime comes from the init reply.
			timerBg.fillAmount = 1 - (secs / totalGameTime);

		}
		#endregion

		#region REQUESTS
		/// <summary>
		/// The reply arrives in UpdateCurrentTimeResponse.
		/// </summary>
		public void SendCurrentTimeRequest()
        {
            SFSObject obj = new SFSObject();
            obj.PutUtfString("cmd", "current_time");
            SFSConnect.Instance.SendExtensionRequest("current_time", obj);
        }

        /// <summary>
        /// Builds one entry per seat in seatBetDict, each marked "TFC_GRP1" with a one-seat array,
        /// then one entry per groupBetDict key with all its connected seats and "TFC_GRP" plus the
        /// seat count. spinID must be numeric, since long.Parse throws otherwise.
        /// </summary>
        public void SendAllBetRequest()
        {
            SFSArray betArray = new SFSArray(); //<- Array to be sent to the server
            foreach (var item in seatBetDict)
            {
                ISFSObject betObj = new SFSObject();

                ISFSObject betSingle = new SFSObject();
                ISFSArray seatArray = new SFSArray();

                betSingle.PutText("group_id", "TFC_GRP1");
                betObj.PutText("seat", item.Key);
                seatArray.AddSFSObject(betObj);
                betSingle.PutSFSArray("seats", seatArray);

                betSingle.PutInt("bet", item.Value);

                betArray.AddSFSObject(betSingle);
            }

            if (groupBetDict.Count > 0)
            {
                foreach (var item in groupBetDict)
                {
                    // Each groupBetDict key must name an active GroupBtn_TFC in the scene.
                    GroupBtn_TFC grp_btn = GameObject.Find(item.Key).GetComponent<GroupBtn_TFC>();
                    ISFSObject betObj = new SFSObject();
                    ISFSArray seatArray = new SFSArray();

                    betObj.PutText("group_id", "TFC_GRP" + grp_btn.ConnectButtons.Length);

                    foreach (var btn in grp_btn.ConnectButtons)
                    {
                        ISFSObject seatSingle = new SFSObject();
                        seatSingle.PutText("seat", btn);
                        seatArray.AddSFSObject(seatSingle);
                    }

                    betObj.PutSFSArray("seats", seatArray);
                    betObj.PutInt("bet", item.Value);

                    betArray.AddSFSObject(betObj);
                }
            }

            SFSObject obj = new SFSObject();
			obj.PutSFSArray("bets", betArray);
            obj.PutUtfString("cmd", "bet");
            obj.PutLong("game_id", long.Parse(GameController.Instance.spinID));
            switch (deviceType)
            {
                case GameUtil.GameDeviceType.NORMAL:
                case GameUtil.GameDeviceType.PRINT:
                    // The bet is saved as repeat data at send time, since the table is cleared
                    // before the next round (Bet on PRINT, the five-second close on NORMAL).
                    if(seatBetDict.Count > 0)
                    {
                        EnableGameButtons(GameUtil.ButtonType.REPEAT, true);
                        previousBetDict.Clear();
                        foreach (KeyValuePair<string, int> pair in seatBetDict)
                        {
                            previousBetDict.Add(pair.Key, pair.Value);
                        }
                    }

                    // NORMAL sends "bet" and PRINT sends "PRINTER_BET"; other device types send
                    // nothing.
                    SFSConnect.Instance.SendExtensionRequest(deviceType == GameUtil.GameDeviceType.NORMAL ? "bet" : "PRINTER_BET", obj);
                    break;
				default:
					break;
			}
            
        }

        /// <summary>
        /// Redraws a seat's total and hides the win text since a new bet is being placed. The seat
        /// name must match an active scene object that has Button_TFC or GroupBtn_TFC.
        /// </summary>
        private void UpdateChipsOnSeat(string seatNo, int chip)
        {
            EnableWinLabel(false);
            SwitchSpritePlayWin(false);
            if(GameObject.Find(seatNo).GetComponent<Button_TFC>())
            {
                Button_TFC seatButton = GameObject.Find(seatNo).GetComponent<Button_TFC>();
                seatButton.ValueUpdates(chip, false);
            }
            else if (GameObject.Find(seatNo).GetComponent<GroupBtn_TFC>())
            {
                GroupBtn_TFC seatButton = GameObject.Find(seatNo).GetComponent<GroupBtn_TFC>();
                seatButton.ValueUpdates(chip, false);
            }
        }

        /// <summary>
        /// Adds the selected chip to a seat. Example: seat holds 20, chip 10, balance 100:
        /// validation checks 10 against the balance and 30 against 10000, then balance becomes 90,
        /// inPlay grows by 10 and the seat shows 30. A failed check reaches onError before anything
        /// changes.
        /// </summary>
        public void SendBetRequest(string seat,  Action<Exception> onError)
        {
            if(gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
                    int betAmount = betChipsController.curSelectedChip;
                    ValidateSingleBet(betAmount, seat);
                    inPlay += betAmount;
                    balance -= betAmount;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                    int chips = 0;
                    if (seatBetDict.ContainsKey(seat))
                    {
                        chips = seatBetDict[seat];
                    }
                    chips += betAmount;
                    seatBetDict[seat] = chips;
                    UpdateChipsOnSeat(seat, chips);
                }
                catch (Exception ex)
                {
                    Debug.Log(ex.ToString());
                    onError(ex);
                }
            }
        }
        /// <summary>
        /// Sets a seat to an absolute amount. Only the difference is validated; the old amount is
        /// refunded and the new one taken. Example: seat 30, new 50, balance 100: checks 20, then
        /// balance becomes 100 + 30 - 50 = 80 and inPlay grows by 20.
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
                catch (Exception ex)
                {
                    Debug.Log(ex.ToString());
                    onError(ex);
                }
            }
        }

        /// <summary>
        /// Same steps as the seven-argument overload below.
        /// </summary>
        public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                if (betArray.Count > 0)
                {
                    foreach (string prevBetSeat in prevBetSeatList)
                    {
                        seatBetDict.Remove(prevBetSeat);
                        UpdateChipsOnSeat(prevBetSeat, 0);
                    }
                }

                SFSObject reqBetArrObj = new SFSObject();
                reqBetArrObj.PutSFSArray("bets", betArray);
                reqBetArrObj.PutInt("section", section);
                reqBetArrObj.PutInt("tab_index", tripleBetTabIndex);
                reqBetArrObj.PutUtfString("cmd", "randomBet");

                //BLOCK to deduct previous bets
                balance = balance + prevRandBets;
                inPlay = inPlay - prevRandBets;

                int betChips = 0;
                bool excessChip = false;
                if (betArray != null && betArray.Count > 0)
                {
                    foreach (SFSObject item in betArray)
                    {
                        bool exessChips = false;
                        int newBetAmt = item.GetInt("bet");
                        string seat = item.GetText("seat");
                        switch (seat.Length)
                        {
                            case 1:
                                if (newBetAmt > singleBetLimit)
                                {
                                    exessChips = true;
                                }
                                break;
                            case 2:
                                if (newBetAmt > doubleBetLimit)
                                {
                                    exessChips = true;
                                }
                                break;
                            case 3:
                                if (newBetAmt > tripleBetLimit)
                                {
                                    exessChips = true;
                                }
                                break;
                            default:
                                break;
                        }
                        if (!exessChips)
                        {
                            seatBetDict[seat] = newBetAmt;
                            UpdateChipsOnSeat(seat, newBetAmt);
                            betChips = betChips + newBetAmt;
                        }
                        else
                        {
                            excessChip = exessChips;
                        }
                    }
                }

                balance = balance - betChips;
                inPlay = inPlay + betChips;
                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);

                if (excessChip)
                {
                    UpdateStatusMsg(Constants_TFC.MAX_LIMIT_REACHED);
                }
            }
        }


        /// <summary>
        /// Replaces the section's earlier random bets with betArray. The old seats are removed and
        /// zeroed on screen only when betArray has entries, and their chips, prevRandBets, are then
        /// refunded before the new seats are charged.
        /// </summary>
        public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList, int reqChips, int prevBet)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                if (betArray.Count > 0)
                {
                    foreach (string prevBetSeat in prevBetSeatList)
                    {
                        seatBetDict.Remove(prevBetSeat);
                        UpdateChipsOnSeat(prevBetSeat, 0);
                    }
                }


                SFSObject reqBetArrObj = new SFSObject();
                reqBetArrObj.PutSFSArray("bets", betArray);
                reqBetArrObj.PutInt("section", section);
                reqBetArrObj.PutInt("tab_index", tripleBetTabIndex);
                reqBetArrObj.PutUtfString("cmd", "randomBet");

                //BLOCK to deduct previous bets
                balance = balance + prevRandBets;
                inPlay = inPlay - prevRandBets;

                int betChips = 0;
                bool excessChip = false;
                if (betArray != null && betArray.Count > 0)
                {
                    foreach (SFSObject item in betArray)
                    {
                        bool exessChips = false;
                        int newBetAmt = item.GetInt("bet");
                        string seat = item.GetText("seat");
                        // The seat name length picks the cap: one, two or three characters use the
                        // single, double or triple limit, and other lengths are not capped.
                        // Section 1 names have two characters, so doubleBetLimit applies.
                        switch (seat.Length)
                        {
                            case 1:
                                if (newBetAmt > singleBetLimit)
                                {
                                    exessChips = true;
                                }
                                break;
                            case 2:
                                if (newBetAmt > doubleBetLimit)
                                {
                                    exessChips = true;
                                }
                                break;
                            case 3:
                                if (newBetAmt > tripleBetLimit)
                                {
                                    exessChips = true;
                                }
                                break;
                            default:
                                break;
                        }
                        // A seat over its cap is left out and costs nothing; its flag only
                        // triggers the MAX_LIMIT_REACHED message.
                        if (!exessChips)
                        {
                            seatBetDict[seat] = newBetAmt;
                            UpdateChipsOnSeat(seat, newBetAmt);
                            betChips = betChips + newBetAmt;
                        }
                        else
                        {
                            excessChip = exessChips;
                        }
                    }
                }

                // Only accepted seats are charged. Example: prevRandBets 20 refunded and four
                // seats of 10 accepted: balance rises by 20 then falls by 40, a net change of -20.
                balance = balance - betChips;
                inPlay = inPlay + betChips;
                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);

                if (excessChip)
                {
                    UpdateStatusMsg(Constants_TFC.MAX_LIMIT_REACHED);
                }

            }
        }

        /// <summary>
        /// Doubles existing seats in dictionary order while the running total of their current
        /// amounts fits the balance. Example: balance 50, seats A, B, C at 20 each: totals 20, 40,
        /// 60, so A and B go to 40, 40 is taken from the balance, and NOT_ENOUGH_POINTS is shown
        /// because 60 exceeds 50.
        /// </summary>
        public void SendDoubleRequest(Action<Exception> onError)//Major request On Double
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
					// Throws when there is nothing to double or the first seat's amount already
					// exceeds the balance.
					ValidateDoubleBet();

                    int chipsRequired = 0;
                    List<string> possibleBets = new List<string>();
                    foreach (KeyValuePair<string, int> pair in seatBetDict)
                    {
                        chipsRequired += pair.Value;
                        if (chipsRequired <= balance)
                            possibleBets.Add(pair.Key);
                    }

                    Debug.Log("chipsRequired after: "+ chipsRequired);
                    int newChips = 0;

                    bool excessChip = false;
                    foreach (string seat in possibleBets)
                    {
                        bool excessChips = false;
                        int prvbetAmt = 0;
                        if (seatBetDict.ContainsKey(seat))
                        {
                            prvbetAmt = seatBetDict[seat];
                        }
                        // The extra cost of doubling a seat is its previous amount, which is what
                        // newChips collects.
                        int newBetAmt = prvbetAmt * 2;
                        switch (seat.Length)
                        {
                            case 1:
                                if (newBetAmt > singleBetLimit)
                                {
                                    excessChips = true;
                                }
                                break;
                            case 2:
                                if (newBetAmt > doubleBetLimit)
                                {
                                    excessChips = true;
                                }
                                break;
                            case 3:
                                if (newBetAmt > tripleBetLimit)
                                {
                                    excessChips = true;
                                }
                                break;
                            default:
                                break;
                        }
                        if (!excessChips)
                        {
                            UpdateChipsOnSeat(seat, newBetAmt);
                            seatBetDict[seat] = newBetAmt;
                            newChips += prvbetAmt;
                        }
                        else
                        {
                            excessChip = excessChips;
                        }
                    }

                    Debug.Log("chipsRequired: " + chipsRequired + ", balance: " + balance);
                    // The shortfall message comes first; a limit message after it restarts the
                    // panel with the limit text.
                    if (chipsRequired > balance)
                    {
                        UpdateStatusMsg(Constants_TFC.NOT_ENOUGH_POINTS);
                    }
                   

                    if (excessChip)
                    {
                        UpdateStatusMsg(Constants_TFC.MAX_LIMIT_REACHED);
                    }

                    balance = balance - newChips;
                    inPlay = inPlay + newChips;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                    UpdateTotalBalanceGroup();

                }
                catch (Exception ex)
                {
                    onError(ex);
                }
            }
        }

        /// <summary>
        /// Replaces the table with previousBetDict: current stakes are refunded, then the saved
        /// bets are laid out and charged. Example: balance 100, 30 on the table, 50 saved: balance
        /// goes to 130 then 80, and inPlay from 30 to 0 to 50. No per-seat limits are checked here.
        /// </summary>
        public void SendRebetRequest(Action<Exception> onError)//Major request On Re-bet
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
					// Compares the saved total with the balance before current stakes are
					// refunded, so that refund does not count toward it.
					ValidateRebet();

                    #region PREVIOUS_BET_REMOVAL
                    int prevBetHistory = 0;
                    int totalprevBetAmt = 0;
                    List<string> betSeats = new List<string>();

                    foreach (KeyValuePair<string, int> pair in seatBetDict)
                    {
                        prevBetHistory += pair.Value;
                        betSeats.Add(pair.Key);
                    }
                    foreach (var seat in betSeats)
                    {
                        seatBetDict[seat] = 0;
                        UpdateChipsOnSeat(seat, 0);
                    }
                    balance = balance + prevBetHistory;
                    inPlay = inPlay - prevBetHistory;

                    #endregion

                    seatBetDict.Clear();
                    foreach (KeyValuePair<string, int> pair in previousBetDict)
                    {
                        int betAmount = pair.Value;
                        string seat = pair.Key;
                        UpdateChipsOnSeat(seat, betAmount);
                        seatBetDict[seat] = betAmount;
                        totalprevBetAmt += betAmount;
                    }
                    
                    balance = balance - totalprevBetAmt;
                    inPlay = inPlay + totalprevBetAmt;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                    // Repeat stays disabled until previousBetDict is saved again.
                    EnableGameButtons(GameUtil.ButtonType.REPEAT, false);
                }
                catch (Exception ex)
                {
                    onError(ex);
                }
            }
        }

        /// <summary>
        /// Puts the selected chip on every seat connected to the named group button and charges the
        /// chip times the number of seats. Example: chip 5 and four connected seats take 20 from
        /// the balance. The seats go into seatBetDict one by one, not into groupBetDict.
        /// </summary>
        public void SendBetArrayRequest(int section, bool row, int tab, string name, Action<Exception> onError)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {

                    int chipsRequired = 0;
                    int chipValue = betChipsController.curSelectedChip;
                    ValidateMultiBet(section, row, tab, name);

                    GroupBtn_TFC grp = GameObject.Find(name).GetComponent<GroupBtn_TFC>();

                    // The group keeps a count and a list of the chip values bet through it.
                    grp.GroupbetCount++;
                    grp.chipValueHistory.Add(betChipsController.curSelectedChip);

                    foreach (string btn in grp.ConnectButtons)
                    {
                        Button_TFC butn = GameObject.Find(btn).GetComponent<Button_TFC>();
                        butn.groupBetCount++;
                        butn.parentName.Add(name);
                        butn.lastbetGroup = row;
                        // For a row bet the first character of the seat name indexes the latest
                        // parent group's childBetValue, otherwise the second; both must be digits
                        // for int.Parse.
                        if (butn.lastbetGroup == true)
                        {
                            GameObject.Find(butn.parentName[butn.parentName.Count - 1]).GetComponent<GroupBtn_TFC>().childBetValue[int.Parse(butn.name.Substring(0, 1))] += 1;
                        }
                        else
                        {
                            GameObject.Find(butn.parentName[butn.parentName.Count - 1]).GetComponent<GroupBtn_TFC>().childBetValue[int.Parse(butn.name.Substring(1, 1))] += 1;
                        }

                        chipValue = betChipsController.curSelectedChip;
                        if (seatBetDict.ContainsKey(btn))
                        {
                            chipValue = chipValue + seatBetDict[btn];
                        }

                        UpdateChipsOnSeat(btn, chipValue);
                        seatBetDict[btn] = chipValue;
                        chipsRequired = chipsRequired + betChipsController.curSelectedChip;
                    }

                    balance = balance - chipsRequired;
                    inPlay = inPlay + chipsRequired;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                    UpdateTotalBalanceGroup();
                }
                catch (Exception ex)
                {
                    Debug.Log(ex.ToString());
                    onError(ex);
                }

            }
        }

        #endregion

        #region VALIDATION
        /// <summary>
        /// Two checks: the added amount must not exceed the balance, and the seat's new total must
        /// not exceed 10000. Example: a seat at 9990 plus 20 gives 10010, so
        /// MaxLimitReachedException.
        /// </summary>
        private void ValidateSingleBet(int bet, string seat)
        {
            int betAmount = bet;
            if (betAmount > balance)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }
            if (seatBetDict.ContainsKey(seat))
            {
                betAmount += seatBetDict[seat];
            }
            if (betAmount > 10000)
            {
                throw new GameUtil.MaxLimitReachedException();
            }
        }

        /// <summary>
        /// Draws its own random seats and throws NotEnoughCoinsException when not even the first
        /// chip fits within balance plus the section's current bets. Only section 1 has slots.
        /// </summary>
        public void ValidateRandBet(int section, int randBetChip)
        {
            List<string> secSlots = null;
            List<string> randSlots = new List<string>();

            int secTabIndex = 0;

            if (section == 1)
            {
                secTabIndex = section1Slots.Count;
                secSlots = new List<string>(section1Slots);

            }

            int prevBetChip = 0;
            foreach (var no in secSlots)
            {
                if (seatBetDict.ContainsKey(no))
                {
                    prevBetChip += seatBetDict[no];
                }
            }

            for (int i = 0; i < randBetChip; i++)
            {
                int idx = UnityEngine.Random.Range(0, secSlots.Count);
                string no = secSlots[idx];
                randSlots.Add(no);
                secSlots.Remove(no);
            }

            int chipValue = 0;
            int validChips = 0;
            foreach (var item in randSlots)
            {
                chipValue = chipValue + betChipsController.curSelectedChip;
                if (chipValue <= balance + prevBetChip)
                {
                    validChips++;
                }
            }
            if (validChips <= 0)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }
        }
        /// <summary>
        /// Same running total as SendDoubleRequest; it throws when no seat qualifies, which happens
        /// when the table is empty or its first seat already exceeds the balance.
        /// </summary>
        public void ValidateDoubleBet()
        {
            int chipsRequired = 0;
            List<string> possibleBets = new List<string>();
            foreach (KeyValuePair<string, int> pair in seatBetDict)
            {
                chipsRequired += pair.Value;
                if (chipsRequired <= balance)
                    possibleBets.Add(pair.Key);
            }
            if (possibleBets.Count <= 0)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }
        }
        /// <summary>
        /// Only the saved total decides: it must not exceed the current balance.
        /// </summary>
        public void ValidateRebet()
        {
            int chipsRequired = 0;
            foreach (KeyValuePair<string, int> pair in seatBetDict)
            {
                chipsRequired += pair.Value;
            }
            int prevChipsRequired = 0;
            foreach (KeyValuePair<string, int> pair in previousBetDict)
            {
                prevChipsRequired += pair.Value;
            }

            if (prevChipsRequired > balance)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }
        }
        /// <summary>
        /// Row bets check three seats named index then tab ("0"+tab, "1"+tab, "2"+tab) against
        /// three chips; column bets check four seats named tab then index against four chips.
        /// Example: a row with tab 2 checks "02", "12" and "22". Each seat also goes through
        /// ValidateSingleBet.
        /// </summary>
        public void ValidateMultiBet(int section, bool row, int tab, string seatName)
        {
            int chipsRequired = betChipsController.curSelectedChip * 10;
            string seatNo = null;
            if (row == true)
            {
                for (int i = 0; i < 3; i++)
                {
                    chipsRequired = betChipsController.curSelectedChip * 3;
                    if (chipsRequired > balance)
                    {
                        throw new GameUtil.NotEnoughCoinsException();
                    }
                    seatNo = i + "" + tab;

                    try
                    {
                        ValidateSingleBet(betChipsController.curSelectedChip, seatNo);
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
                for (int i = 0; i < 4; i++)
                {
                    chipsRequired = betChipsController.curSelectedChip * 4;
                    if (chipsRequired > balance)
                    {
                        throw new GameUtil.NotEnoughCoinsException();
                    }
                    seatNo = tab + "" + i;
                    try
                    {
                        ValidateSingleBet(betChipsController.curSelectedChip, seatNo);
                    }
                    catch (Exception e)
                    {
                        Debug.Log(e.ToString());
                        throw e;
                    }
                }
            }
        }

        #endregion


        /// <summary>
        /// Acts only in COUNTDOWN. NORMAL refunds inPlay; PRINT refunds it unless betClr is set,
        /// which the Bet button passes after sending. Clear then wipes seats and buttons.
        /// </summary>
        public void SendClearRequest(bool betClr = false)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                switch (deviceType)
                {
                    case GameUtil.GameDeviceType.NORMAL:
                        balance = balance + inPlay;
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
                            balance = balance + inPlay;
                            inPlay = 0;
                            UpdateInPlayChips(inPlay);
                            UpdateBalance(balance);
                        }
                        break;
                }
                Clear();
            }
        }

        /// <summary>
        /// Takes back the last chip on a seat, with no state check. When lastBet is positive the
        /// seat must already be in seatBetDict.
        /// </summary>
        public void SendClearSingleBetRequest(int lastBet, string seat)
        {
            balance = balance + lastBet;
            inPlay = inPlay - lastBet;
            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);
            // The refund above runs before this check, so a lastBet of 0 changes nothing.
            if (lastBet > 0)
            {
                int totalBet = seatBetDict[seat];
                totalBet = totalBet - lastBet;
                seatBetDict[seat] = totalBet;
                OnUndo(seat, totalBet);
            }
        }

        private void OnUndo(string seat, int netChips)
        {
            if (GameObject.Find(seat).GetComponent<Button_TFC>())
            {
                Button_TFC seatButton = GameObject.Find(seat).GetComponent<Button_TFC>();
                seatButton.OnUndo(netChips);
            }
        }

        /// <summary>
        /// Undoes a group bet: each seat loses its share and the total returns to the balance.
        /// Seats that reach 0 stay in seatBetDict with 0, so the emptiness check disables Clear and
        /// Double only if the dictionary was already empty.
        /// </summary>
        public void SendUndoGroupBetRequest(Dictionary<string, int> betArray)
        {
            int chipValue;
            int lastBet = 0;
            if (betArray != null && betArray.Count > 0)
            {
                foreach (KeyValuePair<string, int> pair in betArray)
                {
                    int betAmount = pair.Value;
                    string seat = pair.Key;
                    lastBet += betAmount;
                    chipValue = seatBetDict[seat];
                    chipValue = chipValue - betAmount;
                    seatBetDict[seat] = chipValue;

                    OnUndo(seat, chipValue);
                }
            }
            balance = balance + lastBet;
            inPlay = inPlay - lastBet;
            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);
            UpdateTotalBalanceGroup();

            if (seatBetDict.Count <= 0)
            {
                EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
            }
        }

        /// <summary>
        /// Calls ClearPlay with the flag on every seat and group button in the static lists.
        /// </summary>
        public void DisablePlay(bool enable)
        {
            foreach (Button_TFC item in betButtons)
            {
                item.ClearPlay(enable);
            }
            foreach (GroupBtn_TFC item in grpBetButtons)
            {
                item.ClearPlay(enable);
            }
        }

        public void ClearGroupButtonValue()
        {
            GroupBtn_TFC[] grpList = FindObjectsOfType<GroupBtn_TFC>();
            foreach (var item in grpList)
            {
                item.clearV();
            }
        }

        /// <summary>
        /// Replaces the history with the server list, keyed from 0 upward in its order.
        /// </summary>
        private void UpdateSpinHistory(List<GameUtil.SpinHistory> dt)
        {
            spinHistoryDict.Clear();

            int i = 0;
            foreach (var item in dt)
            {
                spinHistoryDict.Add(i, item);
                i++;
            }
        }


        /// <summary>
        /// StopAllCoroutines halts every coroutine on this component, including the countdown, the
        /// lucky-result wait and the message timer; the state is set directly, skipping
        /// ChangeState.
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
        /// Clears the history, the table and the chip selection, back to chip 0.
        /// </summary>
        public void ClearGame()
        {
            ClearSpinHistory();
            Clear();
            betChipsController.ResetChips();
            betChipsController.SelectChip(0);

        }

        /// <summary>
        /// Wipes the local seat amounts only; balance and inPlay are left to the caller.
        /// </summary>
        private void Clear()
        {
            seatBetDict.Clear();
            ClearGroupButtonValue();
            ResetBetButtons();
        }

        public void ClearSpinHistory()
        {
            scoreCard.Reset();
            spinHistoryDict.Clear();
        }

        /// <summary>
        /// Clears each seat button, disables Clear and Double when the bet buttons' seats hold
        /// nothing, and enables Info. Called from Clear, the dictionary is already empty, so both
        /// are disabled there.
        /// </summary>
        public void ResetBetButtons()
        {
            int seatBetValue = 0;
            foreach (var item in betButtons)
            {
                item.Clear();
                if (seatBetDict.ContainsKey(item.seat))
                {
                    seatBetValue += seatBetDict[item.seat];
                }
            }
            
            if (seatBetValue <= 0)
            {
                EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
            }
            EnableGameButtons(GameUtil.ButtonType.INFO, true);
        }

        /// <summary>
        /// Requests today's tickets: fD is the milliseconds from the Unix epoch to local midnight
        /// today, written by "####" as a whole number and used as both from and to date, while time
        /// is the current UTC time with milliseconds.
        /// </summary>
        public void LoadHistory(PrinterComponents.PrintType printType)
        {
            DateTime startTime = new DateTime(1970, 1, 1);
            DateTime nextTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            TimeSpan nexttimeMilliseconds = nextTime - startTime;

            string fD = nexttimeMilliseconds.TotalMilliseconds.ToString("####");
            string t = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);

            string url = GameController.baseURL + "printerGameResultREST/index?username=" + GameController.Instance.userName + "&game=" + gameID + "&gametype=" +
                UIManager.Instance.gameTimerIndex + "&fromDate=" + fD + "&toDate=" + fD + "&time=" + t;

            Debug.Log(url);
            StartCoroutine(LoadData(url, printType));
        }

        /// <summary>
        /// Returns the downloaded text, or "not loaded" if the request has not finished.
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
        /// Waits for the download, then replaces GameController.Instance.gameHistory with the
        /// tickets in the reply's data array and prints according to printType. Every field read
        /// must exist with the type it is cast to.
        /// </summary>
        IEnumerator LoadData(string url, PrinterComponents.PrintType printType)
        {
            string data = "";
            WWW www = new WWW(url);
            while (!www.isDone)
            {
                yield return null ;
            }
            data = jsonData(www);

            JsonData temp = JsonMapper.ToObject(data);

            JsonData table = temp["data"];
            GameController.Instance.gameHistory.Clear();
            
            for (int i = 0; i < table.Count; i++)
            {
                int tId = (int)table[i]["ticketId"];
                int pCs = (int)table[i]["playedChips"];
                int wCs = (int)table[i]["winChips"];
                bool claimedd = (bool)table[i]["claimed"];
                int gameIdd = (int)table[i]["gameId"];
                double comm = (double)table[i]["stokezPoints"];
                string LN = (string)table[i]["luckyNo"];
                int PSV = (int)table[i]["bonusSpinVal"];
                // Every ticket gets nextSpinHis as its draw time, not a value from the reply.
                string drawTime = nextSpinHis;
                string ticketTime = (string)table[i]["ticketTime"];
                bool canceled = (bool)table[i]["cancelled"];
                bool hasBonus = (bool)table[i]["bonusSpin"];
                int sPoint = (int)table[i]["startChips"];
                int ePoint = (int)table[i]["endChips"];
                List<GameUtil.Bets> bets_1 = new List<GameUtil.Bets>();
                List<GameUtil.Bets> bets_2 = new List<GameUtil.Bets>();
                List<GameUtil.Bets> bets_3 = new List<GameUtil.Bets>();
                List<GameUtil.GroupBets> groupBets = new List<GameUtil.GroupBets>();
                // This local hides the gameID field inside the loop; PrintTickets later compares
                // entries against the field.
                string gameID = gameIdd.ToString();
                // The game id gets gameIDMark inserted the same way UpdateRoomID does it, so
                // printed ids match what is shown.
                int part = gameID.Length / 2;
                string s1 = gameID.Substring(0, part);
                string s2 = gameID.Substring(part, gameID.Length - part);
                gameID = s1 + gameIDMark + s2;

                for (int j = 0; j < table[i]["bets"].Count; j++)
                {
                    string s = (string)table[i]["bets"][j]["seatNo"];
                    int c = (int)table[i]["bets"][j]["chips"];
                    Debug.Log(table[i]["bets"][j]);
                    double p = (double)table[i]["bets"][j]["prize"];

                    GameUtil.Bets b = new GameUtil.Bets(s, c, p);
                    // Bets are split by seat name length into one, two and three character lists,
                    // and other lengths are dropped; each list is then sorted by seat name.
                    if (s.Length == 1)
                    {
                        bets_1.Add(b);
                    }
                    else if (s.Length == 2)
                    {
                        bets_2.Add(b);
                    }
                    else if (s.Length == 3)
                    {
                        bets_3.Add(b);
                    }
                }

                bets_1.Sort(delegate (GameUtil.Bets x, GameUtil.Bets y)
                {
                    return x.seatNo.CompareTo(y.seatNo);
                });

                bets_2.Sort(delegate (GameUtil.Bets x, GameUtil.Bets y)
                {
                    return x.seatNo.CompareTo(y.seatNo);
                });

                bets_3.Sort(delegate (GameUtil.Bets x, GameUtil.Bets y)
                {
                    return x.seatNo.CompareTo(y.seatNo);
                });


                for (int j = 0; j < table[i]["groupBets"].Count; j++)
                {
                    string g = (string)table[i]["groupBets"][j]["group"];
                    string s = (string)table[i]["groupBets"][j]["seatNo"];
                    int c = (int)table[i]["groupBets"][j]["chips"];
                    double p = (double)table[i]["groupBets"][j]["prize"];

                    GameUtil.GroupBets gb = new GameUtil.GroupBets(g, s, c, p);
                    groupBets.Add(gb);
                }

                GameUtil.GameHistory gameHistory = new GameUtil.GameHistory(gameID, pCs, wCs, claimedd, tId, bets_1, bets_2, bets_3, LN, PSV, drawTime, ticketTime, canceled, comm, groupBets, hasBonus, sPoint, ePoint);
                GameController.Instance.gameHistory.Add(gameHistory);
            }
            // BETSAVED prints the ticket matching ticketID, AUTO_CLAIM the tickets of this game,
            // ALL_CLAIM those listed in allClaimTickets; other types print nothing.
            if (UIManager.Instance.printTicket)
            {
                if (printType == PrinterComponents.PrintType.BETSAVED)
                {
                    List<GameUtil.GameHistory> gHistory = GameController.Instance.gameHistory;
                    foreach (var item in gHistory)
                    {
                        if(item.ticketId.ToString() == ticketID)
                        {
                            UIManager.Instance.printJob.CreateData(item, printType, 0);
                        }
                    }
                }
                else if(printType == PrinterComponents.PrintType.AUTO_CLAIM)
                {
                    PrintTickets(printType);
                }
                else if(printType == PrinterComponents.PrintType.ALL_CLAIM)
                {
                    PrintAllTickets(printType);
                }

            }
        }

        /// <summary>
        /// Prints every history entry whose gameId equals this game's gameID, numbering them from
        /// 0.
        /// </summary>
        private void PrintTickets(PrinterComponents.PrintType printType)
        {
            int printCountIndex = 0; 
            foreach (var item in GameController.Instance.gameHistory)
            {
                if(item.gameId == gameID)
                {
                    UIManager.Instance.printJob.CreateData(item, printType, printCountIndex);
                    printCountIndex++;
                }
            }
        }

        /// <summary>
        /// Prints in allClaimTickets order, passing each ticket's position in that list as its
        /// print index.
        /// </summary>
        private void PrintAllTickets(PrinterComponents.PrintType printType)
        {
            for (int i = 0; i < allClaimTickets.Count; i++)
            {
                foreach (var item in GameController.Instance.gameHistory)
                {
                    if (item.ticketId == allClaimTickets[i])
                    {
                        UIManager.Instance.printJob.CreateData(item, printType, i);
                    }
                }
            }
        }
    }
}
