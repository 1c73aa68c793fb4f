/*
 * Runs the client side of a wheel betting game in Unity. It tracks the chips placed on seats and
 * keeps the local balance and the in-play total in step with server replies. It also drives the
 * countdown, the spin and the result display. ChangeState is the hub: INITIATED wires the buttons
 * and resets the board, COUNTDOWN allows bets, STOP_BETTING locks the board, and SPINNING and
 * SHOWING_RESULT run the wheel before looping back to betting after a three-second delay. Bets are
 * held locally in seatBetDict and groupBetDict until SendAllBetRequest sends them through
 * SFSConnect, and server replies come back through the Update...Response methods. The balance
 * itself lives on the shared GameController singleton, so every debit and credit here is visible
 * to anything else that reads it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using AudioManager_20C = FC1.AudioManager_FC;
using Constants_20C = STW2.Constants_STW;
using InstructionPanel_20C = TFC1.InstructionPanel_TFC;
using ScoreCard_20C = STW2.ScoreCard_STW;
using Windialog_20C = FC1.Windialog_FC;

namespace TWC1
{
    /// <summary>
    /// The attribute makes Unity add an AudioManager alongside this component, so the audioManager
    /// property below can fetch it with GetComponent without a null check.
    /// </summary>
    [RequireComponent(typeof(AudioManager_20C))]
    public class Game20C : MonoBehaviour, GameUtil.GameCentre
    {
        /// <summary>
        /// Current phase of the round. Every Send... method that touches bets acts only while this
        /// is COUNTDOWN, and PlayMusic stays silent while it is WAITING.
        /// </summary>
        private GameUtil.GameState gameState;
        /// <summary>
        /// NORMAL and PRINT devices differ in three ways: whether bets go out automatically when
        /// betting stops, which command name SendAllBetRequest uses, and how SendClearRequest
        /// treats chips in play.
        /// </summary>
        private GameUtil.GameDeviceType deviceType;
        /// <summary>
        /// SESSION between rounds, SPINNING from a lucky-number reply until betting reopens.
        /// UpdateResetResponse reads it to decide whether a reset can be applied at once or must
        /// wait for the spin.
        /// </summary>
        private GameUtil.GameSpinState gameSpinState;
        public GameUtil.InfoPanelType infoPanelType;

        /// <summary>
        /// Looked up on every access rather than cached. The RequireComponent attribute keeps the
        /// component present.
        /// </summary>
        internal AudioManager_20C audioManager =>
            GetComponent<AudioManager_20C>();
        
        [Header("Wheel Components")] public WheelController_20C wheelController;

        /// <summary>
        /// Seat buttons that InitSingleButtons fits with a chip visual each time the game is
        /// initiated.
        /// </summary>
        [Header("Button Components")] public Button_20C[] betButton;
        [Space] public GameObject chipVPrefab;
        [Space] public Transform betBtnContainer;

        [Space] [Header("Buttons")] public UnityEngine.UI.Button clearBtn;
        public UnityEngine.UI.Button repeatBtn;
        public UnityEngine.UI.Button doubleBtn;
        public UnityEngine.UI.Button infoBtn;
        public UnityEngine.UI.Button betBtn;
        [Space] public Sprite btnSprite;
        [Space] [Header("Bet Chips")]

        public BetChipController_20C betChipsController;
        
        [Space] [Header("Timer Components")]
        [Range(0, 180)] public int gameTime;
        /// <summary>
        /// Length of a full round, used as the divisor when UpdateTimer works out how full the
        /// timer background should be.
        /// </summary>
        public int totalGameTime;
        public string gameName;
        public string gameID;
        /// <summary>
        /// Read-write wrapper over gameTime; UpdateResetResponse checks it for zero.
        /// </summary>
        public int gameTimeR
        {
            get => gameTime;
            set => gameTime = value;
        }

        public string gameNameR => gameName;
        [Space] public Color normalTimeColor;
        public Color lastChanceTimeColor;
        public Color noBetTimeColor;
        [Space] public UnityEngine.UI.Text timerTxt;
        public Image timerBg;
        [Space] public Text inplayTxt;
        public Text inplayTxt1;
        public Text winLabelTxt;
        public Text winTxt;
        public Text winTxt1;
        public Text balanceTxt;
        public Text balanceTxt1;
        /// <summary>
        /// Reads and writes playerBalance on the GameController singleton, so no copy of the
        /// balance is kept in this class.
        /// </summary>
        public float balance
        {
            get => Aptitude.GameController.Instance.playerBalance;
            set => Aptitude.GameController.Instance.playerBalance = value;
        }

        /// <summary>
        /// Same pass-through pattern for the bonus flag on the GameController singleton.
        /// </summary>
        public bool playerBonus
        {
            get => Aptitude.GameController.Instance.playerBonus;
            set => Aptitude.GameController.Instance.playerBonus = value;
        }

        public Text usernameTxt;
        public Text roomIDTxt;

        [Space] [Header("StatusMsg")] public InstructionPanel_20C instructionPanel;
        [Space] public ScoreCard_20C scoreCard;
        [Space] public GameObject buttonBlocker;

        /// <summary>
        /// Seat names that a random bet in section 1 draws from. InitSec1BetSlots appends to this
        /// list without clearing it first.
        /// </summary>
        public List<string> section1Slots = new List<string>();

        //For storing the seat chips
        public Dictionary<string, int> seatBetDict = new Dictionary<string, int>();
        //For storing the previous seat, chips placed
        public Dictionary<string, int> previousBetDict = new Dictionary<string, int>();
        //For storing the grpseat,chips placed
        public Dictionary<string, int> groupBetDict = new Dictionary<string, int>();
        //For storing previous group seat.chips
        public Dictionary<string, int> previousGroupBet = new Dictionary<string, int>();
        //For storing third tab, grpseat + seat, chips placed
        public LinkedList<GameUtil.MultiBet> multiBetHistory = new LinkedList<GameUtil.MultiBet>();

        /// <summary>
        /// Spin history keyed by position, starting at 0 for the first entry of the list the server
        /// sent. The score card renders it.
        /// </summary>
        private Dictionary<int, GameUtil.SpinHistory> spinHistoryDict = new Dictionary<int, GameUtil.SpinHistory>();
        [Space] [Header("Info Components")]
        public Transform infoLayer;

        public Windialog_20C winDialog;
        public InfoPanel_20C infoPanel;

        /// <summary>
        /// Chips the player has placed this round and not yet had returned. Each local bet path
        /// moves the same amount out of balance and into inPlay, or back again.
        /// </summary>
        private int inPlay;
        /// <summary>
        /// Text that UpdateRoomID inserts into the middle of the room ID before showing it.
        /// </summary>
        public string gameIDMark;

        [HideInInspector] public string nextSpin;
        /// <summary>
        /// Used as the draw time for every history entry LoadData builds.
        /// </summary>
        [HideInInspector] public string nextSpinHis;
        /// <summary>
        /// LoadHistory compares this with each ticket's ID to choose what to print for BETSAVED.
        /// </summary>
        [HideInInspector] public string ticketID;

        public GameObject balanceAnim;

        /// <summary>
        /// Passed to the wheel's StartSpin together with bonusValue. Set by the init, lucky-number
        /// and bonus replies.
        /// </summary>
        public bool bonusSpin;
        public int bonusValue;

        /// <summary>
        /// The three result fields below are stored by StartLuckyDraw and WaitForGameOver before
        /// the spin starts. SHOWING_RESULT reads them once the wheel has stopped.
        /// </summary>
        private GameUtil.TotalWinAmount winTotal;
        private float totalWinAmount;
        private string winNumer;
        //bet limits
        private int singleBetLimit;
        private int doubleBetLimit;
        private int tripleBetLimit;

        /// <summary>
        /// Number of seats each random-bet button fills, matched to randButton by index. The
        /// randButton array must not be longer than this one, because InitRandomBetButton indexes
        /// both with the same counter.
        /// </summary>
        private int[] randomBetValues = new[] {4, 6, 8, 10};
        public Text currentTime;
        public Text currentDate;
        public Text gameVersion;
        public Button[] randButton;

        [Header("Printer Components")]
        public GameObject drawTimePanel;
        public Text drawTime;
        /// <summary>
        /// Ticket IDs printed by PrintAllTickets in list order. The position of each ID is passed
        /// to the print job as its index.
        /// </summary>
        public List<int> allClaimTickets = new List<int>();
        [Space] public Sprite rulesPage;
        public GameObject wheelPanel;
        /// <summary>
        /// Refreshes the clock every frame from the device's local time, in 12-hour form with
        /// AM/PM.
        /// </summary>
        private void Update()
        {
            currentDate.text = DateTime.Now.ToString("dd-MM-yyyy");
            currentTime.text = DateTime.Now.ToString("hh:mm:ss tt");
        }

       
        public void OpenPanel(bool open)
        {
        }

        /// <summary>
        /// Stores the new state before running its actions, so anything called inside already sees
        /// it. SHOWING_RESULT calls this method again to move straight into COUNTDOWN.
        /// </summary>
        private void ChangeState(GameUtil.GameState gameS)
        {
            gameState = gameS;
            switch (gameS)
            {
                // AddListener appends handlers, so each extra entry into INITIATED would make
                // every click run its handler one more time.
                case GameUtil.GameState.INITIATED:
                    //initialized or game started
                    gameSpinState = GameUtil.GameSpinState.SESSION;
                    gameVersion.text = "V " + Application.version;
                    UpdateUserName(Aptitude.GameController.Instance.userName);

                    //Disable buttons
                    
                    switch (deviceType)
                    {
                        // NORMAL hides the bet button because its bets are sent automatically by
                        // UpdateStopBettingResponse. PRINT shows it so the player submits through
                        // OnBetBtnClick.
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
                    // These lists are static and shared by every instance, so they are emptied
                    // here before the board is set up again.
                    betButtons.Clear();
                    grpBetButtons.Clear();
                    balanceAnim.SetActive(false);
                    wheelController.coinPS.gameObject.SetActive(false);
                    clearBtn.onClick.AddListener(() =>
                    {
                        OnClearBtnClick();
                        PlayMusic(GameUtil.Music.UNDO);
                    });//clearBtn
                    doubleBtn.onClick.AddListener(() =>
                    {
                        OnDoubleBtnClick();
                        PlayMusic(GameUtil.Music.CHIPS);
                    });
                    repeatBtn.onClick.AddListener(() =>
                    {
                        OnRepeatBtnClick();
                        PlayMusic(GameUtil.Music.CHIPS);
                    });//repeatBtn
                    infoBtn.onClick.AddListener(() =>
                    {
                        OnInfoBtnClick();
                        PlayMusic(GameUtil.Music.CHIPS);
                    });//infoBtn
                    betBtn.onClick.AddListener(() =>
                    {
                        OnBetBtnClick();
                        PlayMusic(GameUtil.Music.CHIPS);
                    });//betBtn
                    
                    // Every action button starts disabled. INFO comes back in COUNTDOWN and REPEAT
                    // in EnableBettingState when there is a previous bet. SendAllBetRequest turns
                    // REPEAT on as well.
                    EnableGameButtons(GameUtil.ButtonType.INFO, false);
                    EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                    EnableGameButtons(GameUtil.ButtonType.REPEAT, false);
                    EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
                    EnableGameButtons(GameUtil.ButtonType.BET, false);

                    //Reset all
                    wheelController.Reset();
                    InitButtonPanels();
                    // The blocker covers the board until EnableBettingState removes it.
                    EnableBlocker(true);

                    InitSec1BetSlots();

                    // Only section 1 is wired, and it is the only section GenRandomBet and
                    // ValidateRandBet build a seat list for.
                    InitRandomBetButton(randButton, randomBetValues, 1);

                    scoreCard.Reset();

                    betChipsController.ResetChips();
                    betChipsController.SelectChip(0);
                    UpdateInPlayChips(0);
                    UpdateWinChips(0);
                    EnableWinLabel(false);
                    winDialog.DisablePanel();

                    UpdateBalance(balance);
                    UpdateStatusMsg(string.Empty);

                    break;
                // Opens only the info controls. The board is opened by EnableBettingState, which
                // runs right after this on init, or three seconds later after a result.
                case GameUtil.GameState.COUNTDOWN:
                    infoPanel.EnablePanel(false);
                    
                    //Enable Buttons
                    EnableGameButtons(GameUtil.ButtonType.INFO, true);

                    break;
                case GameUtil.GameState.STOP_BETTING:
                    switch (deviceType)
                    {
                        case GameUtil.GameDeviceType.NORMAL:
                            // On a NORMAL device, chips still in play are returned to the local
                            // balance when betting stops; those sent from UpdateStopBettingResponse
                            // are no longer in play.
                            balance += inPlay;
                            seatBetDict.Clear();
                            inPlay = 0;
                            UpdateInPlayChips(inPlay);
                            UpdateBalance(balance);
                            Clear();
                            break;
                        case GameUtil.GameDeviceType.PRINT:
                            break;
                    }
                    // The steps below run on both device types: wheel reset, close button off,
                    // blocker on, and seat and action buttons locked until betting reopens.
                    wheelController.ResetWheelComponents();
                    Aptitude.UIManager.Instance.header.EnableCloseGameBtn(false);
                    PlayMusic(GameUtil.Music.NO_MORE_BET);
                    infoPanel.EnablePanel(false);
                    Aptitude.UIManager.Instance.EnablePanelContainer();
                    EnableBlocker(true);
                    DisablePlay(true);
                    DisableInputFields();
                    SwitchSpritePlayWin(false);

                    //Disable Buttons
                    EnableGameButtons(GameUtil.ButtonType.INFO, false);
                    EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                    EnableGameButtons(GameUtil.ButtonType.REPEAT, false);
                    EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
                    break;
                // Clears the previous result's highlight before StartSpin turns the wheel.
                case GameUtil.GameState.SPINNING:
                    wheelController.highlight.ResetResult();
                    break;
                // Entered from SpinComplete once the wheel stops. winNumer must name a direct
                // child of betBtnContainer, because Find returns null otherwise and the
                // .gameObject access then throws.
                case GameUtil.GameState.SHOWING_RESULT:
                    EnableWinLabel(true);
                    scoreCard.ShowSpinHistory(spinHistoryDict);
                    Debug.Log("Win number: " + winNumer);

                    GameObject betBtnContainerChild = betBtnContainer.transform.Find(winNumer).gameObject;
                    betBtnContainerChild.GetComponent<Button_20C>().ShowHighlight();

                    wheelController.highlight.ShowResult(2, totalWinAmount);

                    if (totalWinAmount > 0)
                    {
                        SwitchSpritePlayWin(true);
                        PlayMusic(GameUtil.Music.WIN);
                        balanceAnim.SetActive(true);
                        winDialog.SetWinData(totalWinAmount, winTotal);
                        // Coins are thrown only for large wins: a total of 900 throws them, 899
                        // does not.
                        if (totalWinAmount >= 900)
                        {
                            wheelController.ThrowCoins();
                        }
                    }
                    UpdateBalance(balance);
                    Aptitude.UIManager.Instance.header.EnableCloseGameBtn(true);
                    EnableGameButtons(GameUtil.ButtonType.INFO, true);
                    // The state goes back to COUNTDOWN at once so the next round's timer can run.
                    // The board reopens three seconds later, when Invoke calls EnableBettingState.
                    ChangeState(GameUtil.GameState.COUNTDOWN);
                    Invoke(nameof(EnableBettingState), 3f);
                    break;
            }
        }

        /// <summary>
        /// Builds the 20 seat names 00–03, 10–13, 20–23, 30–33 and 40–43. The "D2" format pads to
        /// two digits, so 3 becomes "03". These names have to match the scene objects that
        /// GameObject.Find looks up.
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
        }

        /// <summary>
        /// Walks the static betButtons list, so it acts on whatever buttons are registered there.
        /// </summary>
        internal void DisableInputFields()
        {
            foreach (var item in betButtons)
            {
                item.DisableInputField();
            }
        }


        private void EnableBlocker(bool v)
        {
            buttonBlocker.SetActive(v);
        }
        
        /// <summary>
        /// Opens the board for a new round. inPlay is set to zero before SendClearRequest runs, so
        /// the clear credits nothing back and only empties the board. For example, with balance 500
        /// and inPlay 0, the balance stays at 500.
        /// </summary>
        private void EnableBettingState()
        {
            UpdateBalance(balance);
            UpdateStatusMsg(Constants_20C.PLACE_YOUR_CHIPS);
            audioManager.PlayMusic(GameUtil.Music.PLACE_BETS);
            if (previousBetDict.Count > 0)
            {
                EnableGameButtons(GameUtil.ButtonType.REPEAT, true);
            }
            inPlay = 0;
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
        /// Entry point: the device type and game ID must be set before INITIATED runs, because
        /// INITIATED branches on the device type.
        /// </summary>
        public void InitGame(string gID, GameUtil.GameDeviceType gt)
        {
            audioManager.Mute(Aptitude.UIManager.Instance.muteB);
            deviceType = gt;
            gameID = gID;
            ChangeState(GameUtil.GameState.INITIATED);
        }

        private void InitButtonPanels()
        {
            InitSingleButtons();
        }
        
        /// <summary>
        /// Gives each seat button a chip visual at local offset (-1,-31), sized 36×36, with its
        /// image hidden and the label "Play", and then resets the button.
        /// </summary>
        private void InitSingleButtons()
        {
            foreach (var button in betButton)
            {
                GameObject chipV = Instantiate(chipVPrefab, button.transform);
                chipV.transform.localPosition = new Vector3(-1, -31);
                button.valueChipG = chipV;
                button.DisableInputField();
                chipV.GetComponent<RectTransform>().sizeDelta = new Vector2(36, 36);
                chipV.GetComponent<Image>().enabled = false;
                chipV.transform.GetChild(0).GetComponent<Text>().text = "Play";
                button.GetComponent<Button_20C>().Reset();
                button.GetComponent<Button_20C>().InitButton();
            }
        }

        /// <summary>
        /// The chip count and the button are copied into locals inside the loop. Without this,
        /// every lambda would capture the shared loop variable and read its final value when
        /// clicked.
        /// </summary>
        private void InitRandomBetButton(UnityEngine.UI.Button[] randButtons, int[] secRandBetChips, int section)
        {
            for (int i = 0; i < randButtons.Length; i++)
            {
                int randomChip = secRandBetChips[i];
                Button randButton = randButtons[i];
                randButtons[i].onClick.AddListener(() => { RandBet(section, randomChip, randButton); });
            }
        }

        /// <summary>
        /// FULL shows nothing. PARTIAL and NONE both end with the not-enough-points message and the
        /// alert popup.
        /// </summary>
        public void RandBet(int section, int randomChip, UnityEngine.UI.Button button)
        {
            Debug.Log("section: " + section + ", chip: " + randomChip);
            PlayMusic(GameUtil.Music.BUTTON);
            GameUtil.RandomBet randomBet = GenRandomBet(section, randomChip, OnError);

            bool full = false;
            bool partial = false;

            switch (randomBet)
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
                UpdateStatusMsg(Constants_20C.NOT_ENOUGH_POINTS);
                Aptitude.UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT,"NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT OR CONTACT ADMINISTATOR");
            }
        }
        /// <summary>
        /// Picks `chip` distinct seats from the section, each costing the selected chip, and can
        /// afford them against the balance plus chips already on that section's seats, because
        /// SendRandomBetRequest refunds those first. Example: balance 30, 20 already on section
        /// seats, chip 10, six seats. The running costs are 10, 20 … 60 against a ceiling of 50, so
        /// five seats are added, chipsRequired ends at 60, and the result is PARTIAL.
        /// </summary>
        public GameUtil.RandomBet GenRandomBet(int section, int chip, Action<Exception> onError)
        {
            int chipsRequired=0;
            ISFSArray betArr=new SFSArray();

            // Captured before SendRandomBetRequest changes the balance, so the final
            // classification compares against the balance before the bet.
            float balanceBefore = balance;
            int previousBetChips = 0;
            try
            {
                // If this throws, onError runs with chipsRequired still 0. The checks at the end
                // then return FULL whenever the earlier balance plus previous chips is at least
                // zero, so RandBet adds no message of its own.
                ValidateRandBet(section, chip);
                List<string> slots = null;
                List<string> tempList = new List<string>();
                int total = 0;

                if (section == 1)
                {
                    total = section1Slots.Count;
                    slots = new List<string>(section1Slots);
                }
                List<string> previousBetSlot = new List<string>();
                foreach (var slot in slots)
                {
                    if (seatBetDict.ContainsKey(slot))
                    {
                        previousBetChips += seatBetDict[slot];
                        previousBetSlot.Add(slot);
                    }
                }
                // Draws without replacement by removing each picked seat. With at most 10 picks
                // from 20 section seats, the list never runs empty.
                for (int i = 0; i < chip; i++)
                {
                    int ran = UnityEngine.Random.Range(0, slots.Count);
                    string seat = slots[ran];
                    tempList.Add(seat);

                    slots.Remove(seat);
                }

                foreach (var seat in tempList)
                {
                    chipsRequired += betChipsController.curSelectedChip;

                    // The cost is cumulative, so once one seat does not fit, no later seat fits
                    // either.
                    if (chipsRequired <= balance + previousBetChips)
                    {
                        ISFSObject obj = new SFSObject();
                        obj.PutText("seat", seat);
                        obj.PutInt("bet", betChipsController.curSelectedChip);

                        betArr.AddSFSObject(obj);
                    }
                }

                // previousBetChips is passed both as the refund amount and as prevBet. The tab
                // index is fixed at 1.
                SendRandomBetRequest(section, betArr, 1, previousBetChips,previousBetSlot, chipsRequired, previousBetChips);
            }
            catch (Exception ex)
            {
                onError(ex);
            }

            if (chipsRequired <= balanceBefore + previousBetChips)
            {
                return GameUtil.RandomBet.FULL;
            }

            if (betArr.Count > 0)
            {
                return GameUtil.RandomBet.PARTIAL;
            }

            return GameUtil.RandomBet.NONE;
        }
        
       /// <summary>
       /// Searches the whole scene for group buttons on every call and asks each one to recompute
       /// its total.
       /// </summary>
       public void UpdateTotalBalanceGroup()
        {
            GroupBtn_20C[] grpBetButton = FindObjectsOfType<GroupBtn_20C>();
            foreach(GroupBtn_20C grpBtn in grpBetButton)
            {
                grpBtn.UpdateTotalAmount();
            }
        }

         public GameObject GetSeatBySeatNo(string seatNo)
        {
            return GameObject.Find(seatNo);
        }

        /// <summary>
        /// Only MaxLimitReachedException gets its own message. Any other exception, whatever its
        /// cause, is reported as not enough points.
        /// </summary>
        public void OnError(Exception e)
        {
            if (e is GameUtil.MaxLimitReachedException)
            {
                UpdateStatusMsg(Constants_20C.MAX_LIMIT_REACHED);
                Aptitude.UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT,Constants_20C.MAX_LIMIT_REACHED);
            }
            else
            {
                UpdateStatusMsg(Constants_20C.NOT_ENOUGH_POINTS);                
                Aptitude.UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT,Constants_20C.NOT_ENOUGH_POINTS);
            }
        }

        /// <summary>
        /// Enabling a button also sets its sprite to btnSprite, while disabling leaves the sprite
        /// as it was. INFO only toggles interactability.
        /// </summary>
        public void EnableGameButtons(GameUtil.ButtonType buttonType, bool enable)
        {
            switch (buttonType)
            {
                case GameUtil.ButtonType.CLEAR:
                    clearBtn.interactable = enable;
                    if (enable)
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
            }
        }

        
        /// <summary>
        /// On PRINT, the clear that follows the send returns inPlay to the local balance and
        /// empties the board. The balance from UpdateBetSavedResponse is then shown.
        /// </summary>
        public void OnBetBtnClick()
        {
            SendAllBetRequest();
            SendClearRequest();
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
        /// UNIQUE opens this game's own info panel. Any other type opens the shared panel with this
        /// game's ID and rules image.
        /// </summary>
        private void OnInfoBtnClick()
        {
            switch (infoPanelType)
            {
                case GameUtil.InfoPanelType.UNIQUE:
                    infoPanel.EnablePanel(true);
                    break;
                default:
                    Aptitude.UIManager.Instance.EnableInfoPanel(gameID,rulesPage);
                    break;
            }
        }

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
        /// Only true has an effect, turning the win texts on. False leaves them as they are.
        /// </summary>
        public void SwitchSpritePlayWin(bool b)
        {
            if (b)
            {
                winTxt.gameObject.SetActive(true);
                winTxt1.gameObject.SetActive(true);
            }
            else
            {
            }
        }

        private void UpdateUserName(string data)
        {
            usernameTxt.text = data;
        }

        /// <summary>
        /// The implicit bool test on a Unity object skips unassigned or destroyed texts. The shared
        /// UI header is always updated.
        /// </summary>
        private void UpdateBalance(float data)
        {
            if (balanceTxt) balanceTxt.text = data.ToString();
            if (balanceTxt1) balanceTxt1.text = data.ToString();
            
            Aptitude.UIManager.Instance.UpdateBalance(data);
        }

        /// <summary>
        /// Inserts gameIDMark at the midpoint. For "12345" the length 5 gives a half of 2, so the
        /// result is "12" + mark + "345". IDs shorter than two characters get the mark appended.
        /// </summary>
        public void UpdateRoomID(string roomid)
        {
            if (roomid.Length >= 2)
            {
                int len = roomid.Length / 2;
                string even = roomid.Substring(0, len);
                string odd = roomid.Substring(len, (roomid.Length - len));
                roomid = even + gameIDMark + odd;
            }
            else
            {
                roomid += gameIDMark;
            }

            if (roomIDTxt)
                roomIDTxt.text = roomid;
        }

        private void UpdateNextSpinTxt(string data)
        {
            drawTime.text = data;
        }

        /// <summary>
        /// Handles to the running status-message coroutine and the game-over waiter, kept so each
        /// can be stopped before a new one starts.
        /// </summary>
        IEnumerator messageIeunm, waitForGame;

        /// <summary>
        /// Stopping the previous coroutine means the panel hides three seconds after the latest
        /// message, not after an earlier one.
        /// </summary>
        public void UpdateStatusMsg(string msg)
        {
            if(messageIeunm != null)
                StopCoroutine(messageIeunm);
            instructionPanel.UpdateStatusMsg(msg);
            messageIeunm = ShowInstructionPanel();
            StartCoroutine(messageIeunm);
        }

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
        /// Polls every frame until the local countdown reaches zero. A lucky number that arrives
        /// early is therefore held back until the timer runs out. A reset deferred during the spin
        /// is applied right after the spin starts.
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
                winTxt1.text = string.Empty;
            }

            winNumer = lucky;
            StartLuckyDraw(lucky, winAmount, totalWin);
            if (resetData != null && resetData.hasData)
            {
                PopulateResetData();
            }
        }

        /// <summary>
        /// Stores the win data that SHOWING_RESULT reads after the wheel stops, then starts the
        /// spin with the current bonus settings.
        /// </summary>
        private void StartLuckyDraw(string winNum, float winAmount, GameUtil.TotalWinAmount totalW)
        {
            winTotal = totalW;
            totalWinAmount = winAmount;

            ChangeState(GameUtil.GameState.SPINNING);

            wheelController.StartSpin(winNum, bonusSpin, bonusValue);
        }

        /// <summary>
        /// Moves to the result display; this is the step that follows StartSpin.
        /// </summary>
        internal void SpinComplete()
        {
            ChangeState(GameUtil.GameState.SHOWING_RESULT);
        }

        public void PlayMusic(GameUtil.Music music)
        {
            if (gameState != GameUtil.GameState.WAITING)
                audioManager.PlayMusic(music);
        }

        /// <summary>
        /// A reset that arrived while the wheel was spinning. hasData marks it as pending until
        /// PopulateResetData or UpdateResetResponse consumes it.
        /// </summary>
        GameUtil.ResetData resetData;
        /// <summary>
        /// firstGame is true from init until the first lucky-number reply. betSaved holds whether
        /// the last bet reply had chips in play, and is read at three seconds on NORMAL devices.
        /// </summary>
        bool firstGame, betSaved;

        /// <summary>
        /// Runs the same steps as the immediate branch of UpdateResetResponse. It copies the
        /// current board to previousBetDict for Repeat, loads the new round's ID and time, and
        /// restarts the countdown. gameState is assigned directly, so the COUNTDOWN actions in
        /// ChangeState do not run again.
        /// </summary>
        public void PopulateResetData()
        {
            UpdateNextSpinTxt(resetData.nextSpin);
            if (countdownTimerCo != null)
                StopCoroutine(countdownTimerCo);

            countdownTimerCo = StartCountdown();
            
            if (seatBetDict.Count > 0)
            {
                previousBetDict.Clear();
                foreach (var bet in seatBetDict)
                {
                    previousBetDict.Add(bet.Key, bet.Value);
                }
            }
            UpdateRoomID(resetData.gameID);
            gameTime = resetData.gameTime;

            UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);
            Aptitude.GameController.Instance.lagProcessed = false;
            gameState = GameUtil.GameState.COUNTDOWN;
            StopCoroutine(countdownTimerCo);
            StartCoroutine(countdownTimerCo);
            SendCurrentTimeRequest();
            if (resetData != null)
            {
                resetData.hasData = false;
            }
        }
        
       /// <summary>
       /// If the balance alone covers the amount, it is deducted. Otherwise, if balance plus inPlay
       /// covers it, the board is cleared first so in-play chips come back, and then it is
       /// deducted. Example: balance 30, inPlay 50, amount 60: the clear gives 80, and the
       /// deduction leaves 20. The clear refunds only during COUNTDOWN.
       /// </summary>
       public void UpdateAdjustPointResponse(float data)
        {
            if (balance >= data){
                balance -= data;
            }
            else if (balance < data && balance+inPlay >= data)
            {
                Aptitude.UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT,"Insufficient Balance..\nContact admin.");
                SendClearRequest();
                balance -= data;
            }
            UpdateBalance(balance);
            Debug.Log(data);
            UpdateStatusMsg("Rs."+data+" has been deducted from your balance.");
        }
        
        public void UpdateTransferPointResponse(float data)
        {
            balance += data;
            UpdateBalance(balance);
            Debug.Log(data);
            UpdateStatusMsg("Rs."+data+" has been added to your balance.");
        }
        
        /// <summary>
        /// Applies the server's view on joining: bet limits, round time, history and bonus mode.
        /// The first history entry sets the wheel's resting position. The displayed balance is
        /// taken from the shared balance property.
        /// </summary>
        public void UpdateInitResponse(float bal, int inplay, string roomID, int gTime, string rules,
            int singleBetL, int doubleBetL, int tripleBetL, bool powerSpinM, int powerSpinV, List<GameUtil.SpinHistory> spinHistory,
            bool gameStarted, GameUtil.PreviousSpinDetails psd, 
            string spinID, string nextSpin, int totalGameT, string cardData, int roundData)
        {
            firstGame = true;
            totalGameTime = totalGameT;
            UpdateNextSpinTxt(nextSpin);
            singleBetLimit = singleBetL;
            doubleBetLimit = doubleBetL;
            tripleBetLimit = tripleBetL;
            gameTime = gTime;

            int ctr = 0;
            spinHistoryDict.Clear();
            foreach (var history in spinHistory)
            {
                spinHistoryDict.Add(ctr, history);
                if (ctr == 0)
                {
                    wheelController.SetWinPos(history.luckyNo);
                }

                ctr++;
            }

            scoreCard.ShowSpinHistory(spinHistoryDict);

            // With 5 seconds or fewer left, the player joins with betting closed. With 6 or more,
            // the board opens at once.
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
            // With bonus mode off, the multiplier sent to the wheel is forced to 1.
            bonusValue = bonusSpin == true ? powerSpinV : 1;
            UpdateBalance(balance);

            // Started after the state is set, because StartCountdown loops only while the state is
            // COUNTDOWN or STOP_BETTING.
            countdownTimerCo = StartCountdown();
            StartCoroutine(countdownTimerCo);
            gameSpinState = GameUtil.GameSpinState.SESSION;
        }
        
        /// <summary>
        /// Server resync of the timer; the running countdown continues from this value.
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
        /// Any waiter still pending is stopped, so only the latest lucky number is shown. The
        /// history is stored here but rendered only in SHOWING_RESULT.
        /// </summary>
        public void UpdateLuckyResponse(string luckyNumber, bool hasWin, float betAmount, float winAmount,
            GameUtil.TotalWinAmount totalWinValue,
            List<GameUtil.SpinHistory> spinHistory, float bal, string gID,
            bool powerSpinM, int powerSpinV)
        {
            firstGame = false;
            bonusSpin = powerSpinM;
            bonusValue = powerSpinV;
            UpdateSpinHistory(spinHistory);
            

            if (waitForGame != null)
                StopCoroutine(waitForGame);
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
        /// Shows the server's balance and in-play figures and empties the local board. The balance
        /// property itself is not assigned here.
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
        /// Applies the reset now if the timer is at zero or no spin is running. Otherwise it is
        /// stored, and WaitForGameOver applies it once the spin has started. EnableBettingState
        /// runs only for the first round after init.
        /// </summary>
        public void UpdateResetResponse(GameUtil.ResetData rData)
        {
            if (gameTimeR == 0 || gameSpinState == GameUtil.GameSpinState.SESSION)
            {
                if (firstGame)
                {
                    EnableBettingState();
                }

                UpdateNextSpinTxt(rData.nextSpin);
                if (countdownTimerCo != null)
                    StopCoroutine(countdownTimerCo);

                countdownTimerCo = StartCountdown();

                if (seatBetDict.Count > 0)
                {
                    previousBetDict.Clear();
                    foreach (var bet in seatBetDict)
                    {
                        previousBetDict.Add(bet.Key, bet.Value);
                    }
                }
                UpdateRoomID(rData.gameID);
                gameTime = rData.gameTime;

                UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);
                Aptitude.GameController.Instance.lagProcessed = false;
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
        /// A ticket ID of "0" means the save failed. The balance parameter hides the property of
        /// the same name, so only the display is updated.
        /// </summary>
        public void UpdateBetSavedResponse(GameUtil.GameHistory ticketData, float balance, string ticketID, string nextSpinHis)
        {
            if (ticketID == "0")
            {
                UpdateStatusMsg(Constants_20C.TICKET_SAVED_FAILED);
            }
            else
            {
                UpdateStatusMsg(Constants_20C.TICKET_SAVED + ticketID);
                if (Aptitude.UIManager.Instance.printTicket)
                {
                    Aptitude.UIManager.Instance.printJob.CreateData(ticketData, PrinterComponents.PrintType.BETSAVED,0);
                }
            }

            UpdateBalance(balance);
        }

        /// <summary>
        /// "0" marks an invalid claim. On success the shared balance is set from the server, and
        /// the claimed ticket is printed from the cached history when printing is on.
        /// </summary>
        public void UpdateClaimTicketResponse(string ticketID, float bal)
        {
            if (ticketID == "0")
            {
                UpdateStatusMsg(Constants_20C.INVALID_CLAIM);
                Aptitude.UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_20C.INVALID_CLAIM);
            }
            else
            {
                balance = bal;
                UpdateBalance(bal);
                UpdateStatusMsg(Constants_20C.TICKET_CLAIMED);
                Aptitude.UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_20C.TICKET_CLAIMED);
                if (Aptitude.UIManager.Instance.printTicket  && Aptitude.UIManager.Instance.claimPrint)
                {
                    foreach (var game in Aptitude.GameController.Instance.gameHistory)
                    {
                        if(game.ticketId.ToString() == ticketID)
                            Aptitude.UIManager.Instance.printJob.CreateData(game, PrinterComponents.PrintType.CLAIM,0);
                    }
                }
            }
            // The info panels are refreshed only while they are open: the history view for UNIQUE,
            // or the printer panel on a NORMAL device for COMMON.
            switch (infoPanelType)
            {
                case GameUtil.InfoPanelType.UNIQUE:
                    if(infoPanel.gameHistoryCont.activeSelf) infoPanel.OnHistoryClicked(true);
                    break;
                case GameUtil.InfoPanelType.COMMON:
                    if(deviceType == GameUtil.GameDeviceType.NORMAL && Aptitude.UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
                        Aptitude.UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel(true);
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
        /// LoadHistory reloads today's tickets from the server before printing the IDs in
        /// allClaimTickets.
        /// </summary>
        public void UpdateClaimTodayTicketResponse(float bal)
        {
            UpdateBalance(bal);
            if (Aptitude.UIManager.Instance.printTicket && Aptitude.UIManager.Instance.claimPrint)
            {
                LoadHistory(PrinterComponents.PrintType.ALL_CLAIM);
            }
            UpdateStatusMsg(Constants_20C.ALL_TICKETS_CLAIMED);
            Aptitude.UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_20C.ALL_TICKETS_CLAIMED);
            switch (infoPanelType)
            {
                case GameUtil.InfoPanelType.UNIQUE:
                    if(infoPanel.gameHistoryCont.activeSelf) infoPanel.OnHistoryClicked(true);
                    break;
                case GameUtil.InfoPanelType.COMMON:
                    if(deviceType == GameUtil.GameDeviceType.NORMAL && Aptitude.UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
                        Aptitude.UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel(true);
                    break;
            }
        }

        public void UpdateNotClaimedResponse(string cmd, SFSObject obj)
        {
        }

        /// <summary>
        /// "0" marks a failed cancel. On success the balance is set from the server and the panels
        /// and prints are refreshed. After either outcome, the matching multi-bet entry is dropped;
        /// with several matches, the last one is removed.
        /// </summary>
        public void UpdateDeleteResponse(string tid, float balance)
        {
            if (tid == "0")
            {
                UpdateStatusMsg(Constants_20C.TICKET_CANCEL_FAILED);
                Aptitude.UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_20C.TICKET_CANCEL_FAILED);
            }
            else
            {
                this.balance = balance;
                UpdateBalance(balance);
                UpdateStatusMsg(Constants_20C.TICKET_CANCELED);
                Aptitude.UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_20C.TICKET_CANCELED);

                switch (infoPanelType)
                {
                    case GameUtil.InfoPanelType.UNIQUE:
                        if(infoPanel.gameHistoryCont.activeSelf) infoPanel.OnHistoryClicked(true);
                        break;
                    case GameUtil.InfoPanelType.COMMON:
                        if(deviceType == GameUtil.GameDeviceType.NORMAL && Aptitude.UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
                            Aptitude.UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel(true);
                        break;
                }

                if (Aptitude.UIManager.Instance.printTicket && Aptitude.UIManager.Instance.cancelPrint)
                {
                    foreach (var game in Aptitude.GameController.Instance.gameHistory)
                    {
                        if(game.ticketId.ToString() == tid)
                            Aptitude.UIManager.Instance.printJob.CreateData(game, PrinterComponents.PrintType.CANCEL,0);
                    }
                }
            }


            Debug.Log(balance);

            Debug.Log(tid + " delete ticket");
            GameUtil.MultiBet mobj = null;
            foreach (var item in multiBetHistory)
            {
                if (item.ticketID == tid)
                {
                    mobj = item;
                }
            }

            multiBetHistory.Remove(mobj);
        }

        /// <summary>
        /// Remove followed by Add overwrites the seat's amount with the server's. Seats not in the
        /// reply keep their local value.
        /// </summary>
        public void UpdateRebetResponse(ISFSArray seatsChipsArr, float bal, int betInplay)
        {
            if (seatsChipsArr != null && seatsChipsArr.Count > 0)
            {
                foreach (SFSObject obj in seatsChipsArr)
                {
                    string seat = obj.GetText("seat");
                    int chip = obj.GetInt("bet");
                    UpdateChipsOnSeat(seat, chip);
                    seatBetDict.Remove(seat);
                    seatBetDict.Add(seat, chip);
                }
            }

            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        public void UpdateClrSbResponse(float bal, string seatNo, int lastBet, int betInplay)
        {
        }

        /// <summary>
        /// Same overwrite pattern as the rebet reply, for bets the server accepted as an array.
        /// </summary>
        public void UpdateBetArrResponse(ISFSArray bets, int betInplay, float bal)
        {
            if (bets != null && bets.Count > 0)
            {
                foreach (SFSObject obj in bets)
                {
                    int chip = obj.GetInt("bet");
                    string seatNo = obj.GetText("seat");
                    UpdateChipsOnSeat(seatNo, chip);
                    seatBetDict.Remove(seatNo);
                    seatBetDict.Add(seatNo, chip);
                }
            }

            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        /// <summary>
        /// A seat whose chips drop to 0 is removed from seatBetDict. The Count check therefore
        /// means "no seat has chips", and Clear and Double are then disabled.
        /// </summary>
        public void UpdateClrMbResponse(ISFSArray undobets,float bal, int betInplay)
        {
            if (undobets != null && undobets.Count > 0)
            {
                foreach (SFSObject obj in undobets)
                {
                    int chip = obj.GetInt("bet");
                    string seatNo = obj.GetText("seat");
                    UpdateChipsOnSeat(seatNo, chip);
                    seatBetDict.Remove(seatNo);
                    if (chip > 0)
                    {
                        seatBetDict.Add(seatNo, chip);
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
        /// Same overwrite pattern, for seats the server filled by random bet.
        /// </summary>
        public void UpdateRandomBetResponse(ISFSArray randomBets, float bal, int betInplay)
        {
            if (randomBets != null && randomBets.Count > 0)
            {
                foreach (SFSObject obj in randomBets)
                {
                    int chip = obj.GetInt("bet");
                    string seatNo = obj.GetText("seat");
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
        /// betSaved is true only when the server reports chips in play. A reply with none clears
        /// the local board.
        /// </summary>
        public void UpdateBetResponse(float bal, int betInplay)
        {
            if (betInplay > 0)
            {
                betSaved = true;
            }
            else{
                betSaved = false;
                SendClearRequest();
            }
        }

        public void UpdateBetErrorResponse()
        {
            UpdateStatusMsg(Constants_20C.BET_NOT_ACCEPTED);
        }

        /// <summary>
        /// The server's balance is shown after the board is cleared.
        /// </summary>
        public void UpdateBetNotSavedResponse(float bal)
        {
            UpdateStatusMsg(Constants_20C.BET_NOT_ACCEPTED);
            SendClearRequest();
            UpdateBalance(bal);
        }

        /// <summary>
        /// The blocker goes up first, so no further bet can be placed while the send is in
        /// progress.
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
                case GameUtil.GameDeviceType.PRINT:
                    break;
            }
        }

        /// <summary>
        /// The running countdown. Reset handling replaces it with a fresh enumerator each round.
        /// </summary>
        IEnumerator countdownTimerCo;

        /// <summary>
        /// Ticks once per second while the state is COUNTDOWN or STOP_BETTING. From 20 seconds: at
        /// 15, last-chance message; at 5, betting stops; at 3, the bet status shows on NORMAL; at
        /// 2, OpenPanel. At 0 the state becomes STOP_COUNTDOWN, which has no case in ChangeState
        /// and ends the loop.
        /// </summary>
        public IEnumerator StartCountdown()
        {
            while (gameTime > 0 && (gameState == GameUtil.GameState.COUNTDOWN ||
                                    gameState == GameUtil.GameState.STOP_BETTING))
            {
                yield return new WaitForSeconds(1);
                UpdateGameTimer(1, false);
                // Fires only on the tick that lands exactly on 15, so the message is not repeated
                // below it.
                if (gameTime <= 15 && gameTime == 15)
                {
                    PlayMusic(GameUtil.Music.FINAL_CHANCE);
                    UpdateStatusMsg(Constants_20C.LAST_CHANCE);
                }

                // STOP_BETTING is entered once, on the tick that reaches 5. On a NORMAL device the
                // bet itself is sent when UpdateStopBettingResponse runs.
                if (gameTime <= 5 && gameTime == 5)
                {
                    UpdateStatusMsg(Constants_20C.NO_MORE_PLAY);
                    ChangeState(GameUtil.GameState.STOP_BETTING);
                }

                // By three seconds, the bet reply for the chips sent at stop-betting has normally
                // set betSaved.
                if (gameTime == 3&&deviceType == GameUtil.GameDeviceType.NORMAL)
                {
                    if (betSaved)
                    {
                        UpdateStatusMsg(Constants_20C.BET_ACCEPTED);
                    }
                    else{
                        UpdateStatusMsg(Constants_20C.BET_NOT_ACCEPTED);
                    }
                }

                if (gameTime == 2)
                {
                    OpenPanel(true);
                }

                if (gameTime <= 0)
                {
                    ChangeState(GameUtil.GameState.STOP_COUNTDOWN);
                }
            }
        }

        /// <summary>
        /// UpdateGameTimer holds this lock while it changes gameTime.
        /// </summary>
        [Space]
        private readonly object lock_ = new object();

        /// <summary>
        /// Clamps at zero, so a step larger than the time left leaves 0. When hide is true, only
        /// the value changes and the display does not.
        /// </summary>
        public void UpdateGameTimer(int seconds,bool hide)
        {
            lock (lock_)
            {
                gameTime = gameTime - seconds;
                if (gameTime < 0) gameTime = 0;

                if (!hide)
                    UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);
            }
        }
        
        /// <summary>
        /// MIN_SEC shows 75 as "01:15", and SEC shows two digits. Colours: above 15 normal, 6–15
        /// last chance, 5 or less no-bet. Fill is 1 − secs/total, so 30 left of 60 gives 0.5.
        /// </summary>
        private void UpdateTimer(float secs, GameUtil.TimeFormat timeFormat)
        {
            switch (timeFormat)
            {
                    case GameUtil.TimeFormat.MIN_SEC:
                        float minsM = Mathf.Floor(secs / 60);
                        float secsM = (secs - (minsM * 60));

                        timerTxt.text = minsM.ToString("00") + ":" + secsM.ToString("00");
                        break;
                    case GameUtil.TimeFormat.SEC:
                        timerTxt.text = secs.ToString("00");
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
            else if (secs> 15)
            {
                timerTxt.color = normalTimeColor;
            }

            timerBg.fillAmount = 1 - (secs / totalGameTime);
        }

        public void SendCurrentTimeRequest()
        {
            SFSObject data = new SFSObject();
            data.PutUtfString("cmd", "current_time");
            Aptitude.SFSConnect.Instance.SendExtensionRequest("current_time", data);
        }

        /// <summary>
        /// Each single seat becomes one entry in group "TWC_GRP1" holding that seat. Each group bet
        /// becomes an entry named "TWC_GRP" plus the number of seats it joins, so a four-seat group
        /// gives "TWC_GRP4". long.Parse throws a FormatException if spinID is not numeric.
        /// </summary>
        public void SendAllBetRequest()
        {
            ISFSArray betsArray = new SFSArray();
            foreach (var entry in seatBetDict)
            {
                ISFSObject bObj = new SFSObject();
                ISFSObject dt = new SFSObject();
                ISFSArray seats = new SFSArray();

                dt.PutText("group_id", "TWC_GRP1");
                bObj.PutText("seat", entry.Key);
                seats.AddSFSObject(bObj);
                dt.PutSFSArray("seats", seats);
                dt.PutInt("bet", entry.Value);
                
                betsArray.AddSFSObject(dt);
            }

            if (groupBetDict.Count > 0)
            {
                foreach (var item in groupBetDict)
                {
                    // The group key must be the name of a scene object with a GroupBtn_20C; Find
                    // returns null for any other name.
                    GroupBtn_20C grpBtn = GameObject.Find(item.Key).GetComponent<GroupBtn_20C>();
                    ISFSObject obj1 = new SFSObject();
                    ISFSArray seats1 = new SFSArray();

                    obj1.PutText("group_id", "TWC_GRP" + grpBtn.ConnectButtons.Length);

                    foreach (var seatName in grpBtn.ConnectButtons)
                    {
                        ISFSObject bObj = new SFSObject();
                        bObj.PutText("seat", seatName);
                        seats1.AddSFSObject(bObj);
                    }

                    obj1.PutSFSArray("seats", seats1);
                    obj1.PutInt("bet", item.Value);
                    betsArray.AddSFSObject(obj1);
                }
            }

            ISFSObject data = new SFSObject();
            data.PutSFSArray("bets", betsArray);
            data.PutUtfString("cmd", "bet");
            data.PutLong("game_id", long.Parse(Aptitude.GameController.Instance.spinID));
            
            switch (deviceType)
            {
                case GameUtil.GameDeviceType.NORMAL:
                case GameUtil.GameDeviceType.PRINT:
                    // The board is copied to previousBetDict at submit time so Repeat can
                    // restore it on the next round.
                    if (seatBetDict.Count > 0)
                    {
                        EnableGameButtons(GameUtil.ButtonType.REPEAT, true);
                        previousBetDict.Clear();
                        foreach (var bet in seatBetDict)
                        {
                            previousBetDict.Add(bet.Key, bet.Value);
                        }
                    }
                    Aptitude.SFSConnect.Instance.SendExtensionRequest(deviceType == GameUtil.GameDeviceType.NORMAL ? "bet" : "PRINTER_BET", data);
                    break;
            }
        }

        /// <summary>
        /// Seats are resolved by scene object name: first as a seat button, then as a group button.
        /// If no object has the name, Find returns null and the call throws. Any chip change also
        /// hides the win label.
        /// </summary>
        private void UpdateChipsOnSeat(string seatNo, int chip)
        {
            EnableWinLabel(false);
            SwitchSpritePlayWin(false);

            if (GameObject.Find(seatNo).GetComponent<Button_20C>())
            {
                var obj = GameObject.Find(seatNo).GetComponent<Button_20C>();
                obj.ValueUpdates(chip, false);
            }
            else if (GameObject.Find(seatNo).GetComponent<GroupBtn_20C>())
            {
                var obj = GameObject.Find(seatNo).GetComponent<GroupBtn_20C>();
                obj.ValueUpdates(chip, false);
            }
        }

        /// <summary>
        /// Changes only local state. The chips reach the server later through SendAllBetRequest.
        /// Example: a seat holding 20 with a 10 chip selected ends at 30, inPlay rises by 10 and
        /// balance falls by 10.
        /// </summary>
        public void SendBetRequest(string seat, Action<Exception> onError)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
                    int currentBet = betChipsController.curSelectedChip;
                    ValidateSingleBet(currentBet, seat);

                    inPlay += currentBet;
                    balance -= currentBet;
                    
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);

                    int netChips = 0;
                    
                    if (seatBetDict.ContainsKey(seat))
                    {
                        netChips = seatBetDict[seat];
                    }

                    netChips += currentBet;

                    seatBetDict[seat] = netChips;
                    
                    UpdateChipsOnSeat(seat, netChips);
                    
                    
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    onError(e);
                }
            }
        }


        /// <summary>
        /// Sets a seat to an exact amount. The seat's old amount is refunded first, and then the
        /// new amount is charged.
        /// </summary>
        public void SendBetRequest(string seat, int currentBet, Action<Exception> onError)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
                    // Validation adds the current seat amount, so it is handed the difference: replacing
                    // e.g. 9000 with 2000 is checked as 2000 against the 10000 cap.
                    ValidateSingleBet(currentBet - (seatBetDict.ContainsKey(seat) ? seatBetDict[seat] : 0),seat);
                    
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
        /// The seats picked before in this section are wiped and refunded, then each new entry
        /// within its seat limit is applied. Section seat names have two characters, so
        /// doubleBetLimit applies: with a limit of 50, a 60-chip entry is skipped and reported as
        /// the max limit.
        /// </summary>
        public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                if (betArray.Count > 0)
                {
                    foreach (var seat in prevBetSeatList)
                    {
                        seatBetDict.Remove(seat);
                        UpdateChipsOnSeat(seat, 0);
                    }
                }

                ISFSObject data = new SFSObject();
                data.PutSFSArray("bets", betArray);
                data.PutInt("section", section);
                data.PutInt("tab_index", tripleBetTabIndex);
                data.PutUtfString("cmd", "randomBet");

                // Chips from the wiped seats return to the balance before the new ones are
                // charged.
                balance += prevRandBets;

                inPlay -= prevRandBets;
                int randChips = 0;
                bool maxLimitReached = false;
                if (betArray!=null && betArray.Count > 0)
                {
                    foreach (SFSObject obj in betArray)
                    {
                        bool maxReached = false;
                        int chip = obj.GetInt("bet");
                        string seatNo = obj.GetText("seat");
                        switch (seatNo.Length)
                        {
                            case 1:
                                if (chip > singleBetLimit)
                                {
                                    maxReached = true;
                                }
                                break;
                            case 2:
                                if (chip > doubleBetLimit)
                                {
                                    maxReached = true;
                                }
                                break;
                            case 3:
                                if (chip > tripleBetLimit)
                                {
                                    maxReached = true;
                                }
                                break;
                        }

                        if (!maxReached)
                        {
                            seatBetDict[seatNo] = chip;
                            UpdateChipsOnSeat(seatNo, chip);   
                            randChips += chip;
                        }
                        else
                        {
                            maxLimitReached = maxReached;
                        }
                    }
                }

                balance -= randChips;
                inPlay += randChips;
                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);

                if (maxLimitReached)
                {
                    UpdateStatusMsg(Constants_20C.MAX_LIMIT_REACHED);
                }
            }
        }

        /// <summary>
        /// Same steps as the five-argument overload; this is the one GenRandomBet calls.
        /// </summary>
        public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList, int reqChips, int prevBet)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                
                // The old seats are wiped only when there is at least one new entry to place.
                if (betArray.Count > 0)
                {
                    foreach (var seat in prevBetSeatList)
                    {
                        seatBetDict.Remove(seat);
                        UpdateChipsOnSeat(seat, 0);
                    }
                }

                ISFSObject data = new SFSObject();
                data.PutSFSArray("bets", betArray);
                data.PutInt("section", section);
                data.PutInt("tab_index", tripleBetTabIndex);
                data.PutUtfString("cmd", "randomBet");

                balance += prevRandBets;

                inPlay -= prevRandBets;
                int randChips = 0;
                bool maxLimitReached = false;
                if (betArray!=null && betArray.Count > 0)
                {
                    foreach (SFSObject obj in betArray)
                    {
                        bool maxReached = false;
                        int chip = obj.GetInt("bet");
                        string seatNo = obj.GetText("seat");
                        switch (seatNo.Length)
                        {
                            case 1:
                                if (chip > singleBetLimit)
                                {
                                    maxReached = true;
                                }
                                break;
                            case 2:
                                if (chip > doubleBetLimit)
                                {
                                    maxReached = true;
                                }
                                break;
                            case 3:
                                if (chip > tripleBetLimit)
                                {
                                    maxReached = true;
                                }
                                break;
                        }

                        if (!maxReached)
                        {
                            seatBetDict[seatNo] = chip;
                            UpdateChipsOnSeat(seatNo, chip);   
                            randChips += chip;
                        }
                        else
                        {
                            maxLimitReached = maxReached;
                        }
                    }
                }

                balance -= randChips;
                inPlay += randChips;
                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);

                if (maxLimitReached)
                {
                    UpdateStatusMsg(Constants_20C.MAX_LIMIT_REACHED);
                }
            }
        }

        /// <summary>
        /// Doubles seats, in dictionary order, while the running total of their amounts still fits
        /// the balance. Example: balance 50 and three seats of 20 give running totals 20, 40, 60,
        /// so two seats double, 40 is charged, and the not-enough message also shows. Seats that
        /// would go over their length-based limit keep their amount.
        /// </summary>
        public void SendDoubleRequest(Action<Exception> onError)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
                    ValidateDoubleBet();

                    int chipsRequired = 0;
                    List<string> tempList = new List<string>();

                    foreach (var entry in seatBetDict)
                    {
                        chipsRequired += entry.Value;
                        if (chipsRequired <= balance)
                        {
                            tempList.Add(entry.Key);
                        }
                    }

                    Debug.Log("chipsRequired after: " + chipsRequired);


                    int chipBetAmount = 0;
                    bool maxBetForSeatReached = false;

                    foreach (string seat in tempList)
                    {
                        bool maxReached = false;
                        int currentBet = 0;
                        if (seatBetDict.ContainsKey(seat))
                        {
                            currentBet = seatBetDict[seat];
                        }

                        // The seat's current amount is the extra charge, because doubling adds
                        // that much again.
                        int netChips = currentBet * 2;
                        switch (seat.Length)
                        {
                            case 1:
                                if (netChips > singleBetLimit)
                                {
                                    maxReached = true;
                                }
                                break;
                            case 2:
                                if (netChips > doubleBetLimit)
                                {
                                    maxReached = true;
                                }
                                break;
                            case 3:
                                if (netChips > tripleBetLimit)
                                {
                                    maxReached = true;
                                }
                                break;
                        }

                        if (!maxReached)
                        {
                            UpdateChipsOnSeat(seat, netChips);
                            seatBetDict[seat] = netChips;
                            chipBetAmount += currentBet;
                        }
                        else
                        {
                            maxBetForSeatReached = maxReached;
                        }
                    }

                    Debug.Log("chipsRequired: " + chipsRequired + ", balance: " + balance);

                    if (chipsRequired > balance)
                    {
                        UpdateStatusMsg(Constants_20C.NOT_ENOUGH_POINTS);
                    }

                    if (maxBetForSeatReached)
                    {
                        UpdateStatusMsg(Constants_20C.MAX_LIMIT_REACHED);
                    }

                    balance -= chipBetAmount;
                    inPlay += chipBetAmount;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                    UpdateTotalBalanceGroup();
                }
                catch (Exception e)
                {
                    onError(e);
                }
            }
        }

        /// <summary>
        /// Returns every chip on the board to the balance, then places previousBetDict in full.
        /// Example: a board of 30 and a previous bet of 50 on balance 100 give 130, then 80, with
        /// inPlay 50. REPEAT is disabled so the same rebet cannot be applied twice.
        /// </summary>
        public void SendRebetRequest(Action<Exception> onError)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
                    ValidateRebet();

                    int netChips = 0;

                    int netBetsChips = 0;

                    List<string> tempSeatsList = new List<string>();
                    foreach (var obj in seatBetDict)
                    {
                        netChips += obj.Value;
                        tempSeatsList.Add(obj.Key);
                    }

                    foreach (string obj in tempSeatsList)
                    {
                        seatBetDict[obj] = 0;
                        UpdateChipsOnSeat(obj, 0);
                    }

                    balance += netChips;
                    inPlay -= netChips;
                    seatBetDict.Clear();

                    foreach (var bet in previousBetDict)
                    {
                        int chip = bet.Value;
                        string seatNo = bet.Key;
                        UpdateChipsOnSeat(seatNo, chip);
                        seatBetDict[seatNo] = chip;
                        netBetsChips += chip;
                    }

                    balance -= netBetsChips;
                    inPlay += netBetsChips;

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
        /// Adds the selected chip to every seat joined to the named group, so the charge is chip ×
        /// seats: three seats at 10 cost 30. Each seat records the group as its latest parent. The
        /// parent's childBetValue is counted by the seat name's first digit when row is true and
        /// its second digit otherwise, so seat "21" counts at index 2 or index 1.
        /// </summary>
        public void SendBetArrayRequest(int section, bool row,int tab,string name, Action<Exception> onError)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
                    int netChips1 = 0;
                    int currentBet = betChipsController.curSelectedChip;

                    ValidateMultiBet(section, row, tab,name);
                    
                    GroupBtn_20C GpBtn = GameObject.Find(name).GetComponent<GroupBtn_20C>();
                    GpBtn.GroupbetCount++;
                    GpBtn.chipValueHistory.Add(betChipsController.curSelectedChip);
                    foreach (var seatName in GpBtn.ConnectButtons)
                    {
                        Button_20C Btn = GameObject.Find(seatName).GetComponent<Button_20C>();
                        Btn.groupBetCount++;
                        Btn.parentName.Add(name);
                        Btn.lastbetGroup = row;

                        if (Btn.lastbetGroup == true)
                        {
                            GameObject.Find(Btn.parentName[Btn.parentName.Count - 1]).GetComponent<GroupBtn_20C>()
                                .childBetValue[int.Parse(Btn.name.Substring(0, 1))]++;
                        }
                        else
                        {
                            GameObject.Find(Btn.parentName[Btn.parentName.Count - 1]).GetComponent<GroupBtn_20C>()
                                .childBetValue[int.Parse(Btn.name.Substring(1, 1))]++;
                        }

                        currentBet = betChipsController.curSelectedChip;
                        if (seatBetDict.ContainsKey(seatName))
                        {
                            currentBet += seatBetDict[seatName];
                        }
                        UpdateChipsOnSeat(seatName, currentBet);
                        
                        seatBetDict[seatName] = currentBet;
                        
                        netChips1 += betChipsController.curSelectedChip;
                    }

                    balance -= netChips1;
                    inPlay += netChips1;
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

        /// <summary>
        /// First checks the new chips alone against the balance, then checks them plus what the
        /// seat already holds against the 10000 cap. Example: 9500 on the seat plus 1000 gives
        /// 10500, which throws MaxLimitReachedException.
        /// </summary>
        private void ValidateSingleBet(int bet, string seat)
        {
            int netChips = bet;

            if (netChips > balance)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }

            if (seatBetDict.ContainsKey(seat))
            {
                netChips += seatBetDict[seat];
            }

            if (netChips > 10000)
            {
                throw new GameUtil.MaxLimitReachedException();
            }
        }

        /// <summary>
        /// Every drawn seat costs the same chip, and previous chips are summed over all section
        /// seats, so the random draw does not change the result. This throws only when one selected
        /// chip exceeds the balance plus the chips already in the section.
        /// </summary>
        public void ValidateRandBet(int section, int randBetChip)
        {
            List<string> slots = null;
            List<string> tempList = new List<string>();
            int total = 0;

            if (section == 1)
            {
                total = section1Slots.Count;
                slots = new List<string>(section1Slots);
            }

            int previousBetChips = 0;
            foreach (var slot in slots)
            {
                if (seatBetDict.ContainsKey(slot))
                {
                    previousBetChips += seatBetDict[slot];
                }
            }

            for (int i = 0; i < randBetChip; i++)
            {
                int ran = UnityEngine.Random.Range(0, slots.Count);
                string seat = slots[ran];
                tempList.Add(seat);

                slots.Remove(seat);
            }


            int chipEnough = 0;
            int chipsRequired = 0;
            foreach (var seat in tempList)
            {
                chipsRequired += betChipsController.curSelectedChip;

                if (chipsRequired <= balance + previousBetChips)
                {
                    chipEnough++;
                }
            }

            if (chipEnough <= 0)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }
        }

        /// <summary>
        /// Throws when the first seat's amount already exceeds the balance. It also throws on an
        /// empty board, because no seat is then added to the list.
        /// </summary>
        public void ValidateDoubleBet()
        {
            int chipsRequired = 0;
            List<string> tempList = new List<string>();
            
            foreach (var entry in seatBetDict)
            {
                chipsRequired += entry.Value;
                if (chipsRequired <= balance)
                {
                    tempList.Add(entry.Key);
                }
            }
            
            if (tempList.Count <= 0)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }
        }
        
        /// <summary>
        /// Throws when the previous round's total is larger than the current balance alone.
        /// </summary>
        public void ValidateRebet()
        {
            int netChips = 0;
            foreach (var obj in seatBetDict)
            {
                netChips += obj.Value;
            }
            
            int netBetsChips = 0;
            foreach (var obj in previousBetDict)
            {
                netBetsChips += obj.Value;
            }
            
            if (netBetsChips > balance)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }
        }

            /// <summary>
            /// Row bets cover three seats named digit + tab, so tab 2 gives "02", "12" and "22",
            /// and need chip × 3 in balance. Column bets cover four seats named tab + digit, so tab
            /// 1 gives "10" to "13", and need chip × 4. Each seat must also pass the single-bet
            /// cap.
            /// </summary>
            public void ValidateMultiBet(int section, bool row, int tab, string seatName)
        {
            int netChips = betChipsController.curSelectedChip * 10;

            string seat = null;
            if (row == true)
            {
                for (int i = 0; i < 3; i++)
                {
                    netChips = betChipsController.curSelectedChip * 3;

                    if (netChips > balance)
                    {
                        throw new GameUtil.NotEnoughCoinsException();
                    }

                    seat = i + "" + tab;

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
                for (int i = 0; i < 4; i++)
                {
                    netChips = betChipsController.curSelectedChip * 4;
                    if (netChips > balance)
                    {
                        throw new GameUtil.NotEnoughCoinsException();
                    }

                    seat = tab + "" + i;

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
        /// Does nothing outside COUNTDOWN. NORMAL always returns inPlay to the balance. PRINT does
        /// the same unless betClr is true, in which case inPlay is zeroed without any credit. The
        /// board is emptied in every case.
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
                Clear();
            }
        }

        /// <summary>
        /// Not limited to COUNTDOWN. The seat must already be in seatBetDict when lastBet is
        /// positive, or the lookup throws. Example: a seat at 30 with lastBet 10 ends at 20, and 10
        /// returns to the balance.
        /// </summary>
        public void SendClearSingleBetRequest(int lastBet, string seat)
        {
            balance += lastBet;
            inPlay -= lastBet;

            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);
            if (lastBet > 0)
            {
                int netChips = seatBetDict[seat];
                netChips -= lastBet;
                seatBetDict[seat] = netChips;

                OnUndo(seat, netChips);
            }
        }

        /// <summary>
        /// Only seat buttons are told about an undo; group buttons are left unchanged.
        /// </summary>
        private void OnUndo(string seat, int netChips)
        {
            if (GameObject.Find(seat).GetComponent<Button_20C>())
            {
                var obj = GameObject.Find(seat).GetComponent<Button_20C>();
                obj.OnUndo(netChips);
            }
        }

        /// <summary>
        /// Seats reduced to 0 stay in seatBetDict. Clear and Double are therefore disabled only
        /// when the dictionary has no keys at all.
        /// </summary>
        public void SendUndoGroupBetRequest(Dictionary<string, int> betArray)
        {
            int netChips;
            int netChips1 = 0;
            if (betArray != null && betArray.Count > 0)
            {
                foreach (var obj in betArray)
                {
                    int chip = obj.Value;
                    string seatName = obj.Key;
                    netChips1 += chip;

                    netChips = seatBetDict[seatName];
                    netChips -= chip;
                    seatBetDict[seatName] = netChips;
                    OnUndo(seatName, netChips);
                }
            }

            balance += netChips1;
            inPlay -= netChips1;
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
        /// Passes the same flag to every registered seat and group button.
        /// </summary>
        public void DisablePlay(bool enable)
        {
            foreach (Button_20C obj in betButtons)
            {
                obj.ClearPlay(enable);
            }

            foreach (GroupBtn_20C obj in grpBetButtons)
            {
                obj.ClearPlay(enable);
            }
        }

        public void ClearGroupButtonValue()
        {
            GroupBtn_20C[] grpBetButton = FindObjectsOfType<GroupBtn_20C>();
            foreach(GroupBtn_20C grpBtn in grpBetButton)
            {
                grpBtn.clearV();
            }
        }
        /// <summary>
        /// Rebuilds the keys from 0 in list order. The score card is redrawn later, in
        /// SHOWING_RESULT.
        /// </summary>
        private void UpdateSpinHistory(List<GameUtil.SpinHistory> dt)
        {
            spinHistoryDict.Clear();
            int ctr = 0;
            foreach (var history in dt)
            {
                spinHistoryDict.Add(ctr, history);
                ctr++;
            }
        }

        /// <summary>
        /// Stops every coroutine on this component, including the countdown, the game-over waiter
        /// and the status timer. The STOP_COUNTDOWN state makes the Send... methods ignore input
        /// afterwards.
        /// </summary>
        public void StopGame()
        {
            wheelController.ResetWheelComponents();
            wheelController.RemoveListeners();
            StopAllCoroutines();
            audioManager.StopWheelSpin();
            gameState = GameUtil.GameState.STOP_COUNTDOWN;
        }

        public void ClearGame()
        {
            ClearSpinHistory();
            Clear();
            betChipsController.ResetChips();
            betChipsController.SelectChip(0);
        }

        /// <summary>
        /// Resets only the board and its buttons. Callers that need chips returned change balance
        /// and inPlay themselves.
        /// </summary>
        private void Clear()
        {
            seatBetDict.Clear();
            ClearGroupButtonValue();
            ResetBetButtons();
        }
        
        [Space]
        internal static List<Button_20C> betButtons = new List<Button_20C>();
        public static List<GroupBtn_20C> grpBetButtons = new List<GroupBtn_20C>();      
        public void ClearSpinHistory()
        {
            scoreCard.Reset();
            spinHistoryDict.Clear();
        }

        /// <summary>
        /// Clears every seat button's display and totals the chips on seats that have a button.
        /// When that total is zero, Clear and Double are disabled. INFO is always re-enabled.
        /// </summary>
        public void ResetBetButtons()
        {
            int netChips = 0;
            foreach (Button_20C obj in betButtons)
            {
                obj.Clear();
                if (seatBetDict.ContainsKey(obj.seat))
                {
                    netChips += seatBetDict[obj.seat];
                }
            }

            if (netChips <= 0)
            {
                EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
            }

            EnableGameButtons(GameUtil.ButtonType.INFO, true);
        }

        /// <summary>
        /// Asks the history service for today's tickets. Local midnight is converted to whole
        /// milliseconds since the Unix epoch and sent as both the start and the end of the range,
        /// along with the current UTC time.
        /// </summary>
        public void LoadHistory(PrinterComponents.PrintType printType)
        {
            DateTime epochStart = new System.DateTime(1970, 1, 1);
            DateTime d = new DateTime(System.DateTime.Now.Year,System.DateTime.Now.Month,System.DateTime.Now.Day);
            TimeSpan ts = d - epochStart;
            string ms = ts.TotalMilliseconds.ToString("####");
            string time = System.DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff",
                System.Globalization.CultureInfo.InvariantCulture);
            string fileName = Aptitude.GameController.baseURL+"printerGameResultREST/index?username="+Aptitude.GameController.Instance.userName+"&game="+ gameID+"&gametype="+Aptitude.UIManager.Instance.gameTimerIndex+"&fromDate="+ms+"&toDate="+ms+"&time="+time;
            Debug.Log(fileName);
                StartCoroutine(LoadData(fileName, printType));
        }

        /// <summary>
        /// Returns the downloaded text once the request is done, and a fixed placeholder before
        /// that.
        /// </summary>
        string jsonData(WWW url)
        {
            if(url.isDone){
              return url.text;
            }else{
                return "not loaded";
            }
        }
        /// <summary>
        /// Waits for the download, parses it with LitJson, and replaces the shared gameHistory with
        /// the entries. Bets are split by seat-name length into one-, two- and three-character
        /// lists and each list is sorted by seat name. Names of any other length are left out.
        /// </summary>
        IEnumerator LoadData(string url, PrinterComponents.PrintType printType)
        {
            string data = string.Empty;
            // Start a download of the given URL
            WWW www = new WWW(url);

            // Wait for download to complete
            while (!www.isDone)
            {
                yield return null;
            }


            data = jsonData(www);
            var t = LitJson.JsonMapper.ToObject(data);
            var d = t["data"];
            Aptitude.GameController.Instance.gameHistory.Clear();
           
            for (int i = 0; i < d.Count; i++)
            {
                int tId = (int) d[i]["ticketId"];
                int pCs = (int) d[i]["playedChips"];
                int wCs = (int) d[i]["winChips"];
                bool claimedd = (bool) d[i]["claimed"];
                
                int gameIdd = (int) d[i]["gameId"];
                double comm = (double) d[i]["stokezPoints"];
                string LN = (string) d[i]["luckyNo"];
                
                int PSV = (int) d[i]["bonusSpinVal"];
                // Every entry gets the same draw time, taken from nextSpinHis.
                string drawTime = nextSpinHis;
                string ticketTime = (string) d[i]["ticketTime"];
                bool canceled = (bool) d[i]["cancelled"];
                bool hasBonus = (bool) d[i]["bonusSpin"];
                int sPoint = (int) d[i]["startChips"];
                int ePoint = (int) d[i]["endChips"];
                List<GameUtil.Bets> oddBets = new List<GameUtil.Bets>();
                List<GameUtil.Bets> evenBets = new List<GameUtil.Bets>();
                List<GameUtil.Bets> specialBets = new List<GameUtil.Bets>();
                List<GameUtil.GroupBets> groupBets = new List<GameUtil.GroupBets>();
                for (int j = 0; j < d[i]["bets"].Count; j++)
                {
                    string seatNo = (string) d[i]["bets"][j]["seatNo"];
                    int chips = (int) d[i]["bets"][j]["chips"];
                    Debug.Log(d[i]["bets"][j]);
                    double prize = (double) d[i]["bets"][j]["prize"];
                    GameUtil.Bets obj = new GameUtil.Bets(seatNo, chips, prize);
                    if (seatNo.Length == 1)
                    {
                        oddBets.Add(obj);
                    }
                    else if (seatNo.Length == 2)
                    {
                        evenBets.Add(obj);
                    }
                    else if (seatNo.Length == 3)
                    {
                        specialBets.Add(obj);
                    }
                }

                oddBets.Sort(delegate(GameUtil.Bets x, GameUtil.Bets y)
                {
                    return x.seatNo.CompareTo(y.seatNo);
                });
                evenBets.Sort(delegate(GameUtil.Bets x, GameUtil.Bets y)
                {
                    return x.seatNo.CompareTo(y.seatNo);
                });
                specialBets.Sort(delegate(GameUtil.Bets x, GameUtil.Bets y)
                {
                    return x.seatNo.CompareTo(y.seatNo);
                });

                for (int h = 0; h < d[i]["groupBets"].Count; h++)
                {
                    string group = (string) d[i]["groupBets"][h]["group"];
                    string seatNo = (string) d[i]["groupBets"][h]["seatNo"];
                    int chips = (int) d[i]["groupBets"][h]["chips"];
                    double prize = (double) d[i]["groupBets"][h]["prize"];
                    GameUtil.GroupBets obj = new GameUtil.GroupBets(group, seatNo, chips, prize);
                    groupBets.Add(obj);
                }

                // Formats the game ID the same way as UpdateRoomID, but inserts gameID instead of
                // gameIDMark: 1234 becomes "12" + gameID + "34".
                string gId = gameIdd.ToString();
                int len = gId.Length / 2;
                string even = gId.Substring(0, len);
                string odd = gId.Substring(len, (gId.Length - len));
                gId = even + gameID + odd;
                GameUtil.GameHistory g = new GameUtil.GameHistory(gId, pCs, wCs, claimedd, tId,
                    oddBets, evenBets, specialBets, LN,PSV,drawTime,ticketTime,canceled,comm,groupBets,hasBonus,sPoint,ePoint);
                Aptitude.GameController.Instance.gameHistory.Add(g);
            }

            // Printing happens only when the UI's print option is on. BETSAVED prints the saved
            // ticket, AUTO_CLAIM every ticket of this game, and ALL_CLAIM the listed IDs.
            if (Aptitude.UIManager.Instance.printTicket)
            {
                switch (printType)
                {
                    case PrinterComponents.PrintType.BETSAVED:
                        foreach (var game in Aptitude.GameController.Instance.gameHistory)
                        {
                            if(game.ticketId.ToString() == ticketID)
                                Aptitude.UIManager.Instance.printJob.CreateData(game, printType,0);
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
        /// The index passed to the print job counts only the tickets that match, starting at 0.
        /// </summary>
        private void PrintTickets(PrinterComponents.PrintType printType)
        {
            int t = 0;
            foreach (var game in Aptitude.GameController.Instance.gameHistory)
            {
                if (game.gameId == gameID )
                {
                    Aptitude.UIManager.Instance.printJob.CreateData(game, printType,t);
                    t += 1;
                }
            }
        }
        /// <summary>
        /// Follows the order of allClaimTickets and passes each ID's position as the print index. A
        /// ticket ID found twice in the history prints twice with the same index.
        /// </summary>
        private void PrintAllTickets(PrinterComponents.PrintType printType)
        {
            for (int i = 0; i < allClaimTickets.Count; i++)
            {
                foreach (var game in Aptitude.GameController.Instance.gameHistory)
                {
                    if (game.ticketId == allClaimTickets[i])
                    {
                        Aptitude.UIManager.Instance.printJob.CreateData(game, printType,i);
                    }
                }
            }
        }

    }
}
