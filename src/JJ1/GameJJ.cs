/*
 * Runs one round-based betting table as a Unity component. It keeps the player's stake per seat in
 * seatBetDict and moves chips between the shared balance on GameController and a local in-play
 * counter as bets are placed, doubled, repeated, randomised or cleared. It sends the bet set to
 * the server through SFSConnect. Public Update...Response methods take server results: they set
 * the timer, spin history, balance and limits, and start the wheel. ChangeState gates buttons and
 * actions by round phase, and the StartCountdown coroutine ticks gameTime once a second to drive
 * those phases. The device type (NORMAL or PRINT) changes how bets are committed and cleared, and
 * the print path loads ticket history over HTTP for the print job.
 */
using Aptitude;
using GameUtil;
using LitJson;
using Sfs2X.Entities.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AudioManager_JJ = FC1.AudioManager_FC;
using Constants_JJ = STW2.Constants_STW;
using InfoPanel_JJ = FC1.InfoPanel_FC;
using Windialog_JJ = STW2.Windialog_STW;

namespace JJ1
{
    /// <summary>
    /// The audioManager property calls GetComponent on every access, so this attribute is what
    /// guarantees the component exists when it is added in the editor.
    /// </summary>
    [RequireComponent(typeof(AudioManager_JJ))]
    public class GameJJ : MonoBehaviour, GameCentre
    {
        [Header("Wheel Components")]
        public WheelController_JJ wheelController;
        [Space]
        internal static List<Button_JJ> betButtons = new List<Button_JJ>();
        /// <summary>
        /// This static list is shared the same way and is cleared together with betButtons.
        /// DisablePlay and ClearGroupButtonValue walk it.
        /// </summary>
        public static List<GroupBtn_JJ> grpBetButtons = new List<GroupBtn_JJ>();
        [Header("Button Components")]
        public Button_JJ[] betButton;
        public GroupBtn_JJ[] rowButton;
        public GroupBtn_JJ[] columnButton;

        [Space]
        public GameObject chipVPrefab;
        [Space]
        public Transform betBtnContainer;
        [Space]
        public Sprite normalSprite;
        public Sprite betSprite;
        public Sprite winSprite;
        public Sprite betGlowSprite;

        [Space]
        [Header("Buttons")]
        public Button clearBtn;
        public Button repeatBtn;
        public Button doubleBtn;
        public Button infoBtn;
        public Button betBtn;

        [Space]
        [Header("Bet Chips")]
        public BetChipController_JJ betChipsController;
        [Space]
        [Header("Timer Components")]
        [Range(0, 180)]
        public int gameTime;
        /// <summary>
        /// Is the full round length from the init response. UpdateTimer divides by it to fill
        /// timerBg, so it must be set before the timer is drawn.
        /// </summary>
        public int totalGameTime;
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
        public Text currentTime;
        public Text currentDate;

        [Header("StatusMsg")]
        public Text statusMsgTxt;
        [Space]
        public ScoreCard_JJ scoreCard;

        private GameState gameState;
        private GameDeviceType deviceType;
        /// <summary>
        /// Is SESSION while a round is open for betting and SPINNING from the lucky response until
        /// betting reopens. UpdateResetResponse reads it to decide whether a reset is applied at
        /// once or deferred.
        /// </summary>
        private GameSpinState gameSpinState;

        [Space]
        public GameObject buttonBlocker;

        [Space]
        [Header("Info Components")]
        public Transform infoLayer;
        public Windialog_JJ winDialog;
        public InfoPanel_JJ infoPanel;
        public InfoPanelType infoPanelType;

        /// <summary>
        /// Counts the chips staked locally this round. Every bet method that takes chips from
        /// balance adds them here, and clear paths give them back to balance or drop them once the
        /// bets have been sent.
        /// </summary>
        private int inPlay;
        /// <summary>
        /// Is inserted into the middle of room IDs by UpdateRoomID and of ticket game IDs in
        /// LoadData.
        /// </summary>
        public string gameIDMark;
        [HideInInspector]
        public string nextSpin;
        [HideInInspector]
        public string nextSpinHis;
        [HideInInspector]
        public string ticketID;
        /// <summary>
        /// bonusSpin and bonusValue are handed to the wheel in StartLuckyDraw. They are set by the
        /// init, lucky and bonus responses.
        /// </summary>
        public bool bonusSpin;
        public int bonusValue;
        [Space]
        private readonly object lock_ = new object();
        /// <summary>
        /// Is keyed by position 0..n-1 in the order the server lists spins. UpdateInitResponse uses
        /// entry 0 to set the wheel's resting position.
        /// </summary>
        private Dictionary<int, SpinHistory> spinHistoryDict = new Dictionary<int, SpinHistory>();
        /// <summary>
        /// Maps a seat name to the total chips on that seat this round. SendAllBetRequest builds
        /// the outgoing bets from it, and Repeat and Double read it.
        /// </summary>
        public Dictionary<string, int> seatBetDict = new Dictionary<string, int>();
        /// <summary>
        /// Holds a copy of the last bet set that was committed. Repeat restores it, and its being
        /// non-empty is what enables the Repeat button.
        /// </summary>
        public Dictionary<string, int> previousBetDict = new Dictionary<string, int>();
        /// <summary>
        /// Maps a group button name to its chips. SendAllBetRequest expands each entry to every
        /// seat in that group's ConnectButtons.
        /// </summary>
        public Dictionary<string, int> groupBetDict = new Dictionary<string, int>();
        public Dictionary<string, int> previousGroupBet = new Dictionary<string, int>();
        /// <summary>
        /// UpdateDeleteResponse removes the entry whose ticketID matches a cancelled ticket.
        /// </summary>
        public LinkedList<MultiBet> multiBetHistory = new LinkedList<MultiBet>();
        private TotalWinAmount winTotal;
        private float totalWinAmount;
        /// <summary>
        /// Holds the lucky seat name. SHOWING_RESULT looks up the child of betBtnContainer with
        /// exactly this name to play its win animation.
        /// </summary>
        private string winNumer;
        /// <summary>
        /// The three limits cap a seat by the length of its name: one character uses
        /// singleBetLimit, two use doubleBetLimit and three use tripleBetLimit. UpdateInitResponse
        /// sets them.
        /// </summary>
        private int singleBetLimit;
        private int doubleBetLimit;
        private int tripleBetLimit;
        /// <summary>
        /// The i-th random button picks randomBetValues[i] seats. InitRandomBetButton indexes this
        /// array by button index, so it needs at least as many values as randButton has buttons.
        /// </summary>
        private int[] randomBetValues = { 2, 4, 6, 8 };
        public List<String> section1Slots = new List<String>();

        public Button[] randButton;
        /// <summary>
        /// PrintAllTickets prints these ticket IDs in list order. A ticket's position in the list
        /// becomes its print index.
        /// </summary>
        public List<int> allClaimTickets = new List<int>();

        [Header("Printer Components")]
        public GameObject drawTimePanel;
        public Text drawTime;
        [Space]
        public Sprite rulesPage;
        public GameObject balanceAnim;

        /// <summary>
        /// Holds the coroutine that waits for the countdown to reach zero before spinning. Each
        /// lucky response stops and replaces it.
        /// </summary>
        private IEnumerator waitForGame;
        /// <summary>
        /// Holds a reset that arrived mid-spin. hasData marks it as pending until WaitForGameOver
        /// applies it.
        /// </summary>
        private ResetData resetData;
        /// <summary>
        /// Is true from the init response until the first lucky response. While it is set, the
        /// reset handlers reopen betting through EnableBettingState.
        /// </summary>
        private bool firstGame;
        /// <summary>
        /// Is set by UpdateBetResponse and reported in the status line when the countdown reaches 3
        /// seconds on NORMAL devices.
        /// </summary>
        private bool betSaved;
        private IEnumerator countdownTimerCo;
        internal AudioManager_JJ audioManager { get { return GetComponent<AudioManager_JJ>(); } }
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
        /// Reads and writes GameController.Instance.playerBalance, so every change made here is
        /// seen by the rest of the app.
        /// </summary>
        public float balance
        {
            get
            {
                return GameController.Instance.playerBalance;
            }
            set
            {
                GameController.Instance.playerBalance = value;
            }
        }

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

        /// <summary>
        /// Refreshes the clock every frame. The "hh ... tt" format gives 12-hour time with an AM/PM
        /// marker.
        /// </summary>
        void Update()
        {
            currentDate.text = DateTime.Now.ToString("dd-MM-yyyy");
            currentTime.text = DateTime.Now.ToString("hh:mm:ss tt");
        }

        /// <summary>
        /// Stores the new state and runs that state's entry actions. STOP_COUNTDOWN has no case, so
        /// entering it only changes gameState. SHOWING_RESULT calls ChangeState again to enter
        /// COUNTDOWN within the same call.
        /// </summary>
        private void ChangeState(GameState gameS)
        {
            gameState = gameS;

            switch (gameState)
            {
                case GameState.INITIATED:
                    gameSpinState = GameSpinState.SESSION;
                    switch (deviceType)
                    {
                        case GameDeviceType.NORMAL:
                            betBtn.gameObject.SetActive(false);
                            break;
                        case GameDeviceType.PRINT:
                            betBtn.gameObject.SetActive(true);
                            break;
                        default:
                            break;
                    }

                    drawTimePanel.SetActive(true);

                    audioManager.StopWheelSpin();
                    infoPanel.EnablePanel(false);
                    betButtons.Clear();
                    grpBetButtons.Clear();

                    // Runtime listeners are removed and added again on every INITIATED entry, so
                    // each button keeps a single handler.
                    clearBtn.onClick.RemoveAllListeners();
                    doubleBtn.onClick.RemoveAllListeners();
                    repeatBtn.onClick.RemoveAllListeners();
                    infoBtn.onClick.RemoveAllListeners();
                    betBtn.onClick.RemoveAllListeners();
                    clearBtn.onClick.AddListener(() => { OnClearBtnClick(); PlayMusic(Music.UNDO); });
                    doubleBtn.onClick.AddListener(() => { OnDoubleBtnClick(); PlayMusic(Music.CHIPS); });
                    repeatBtn.onClick.AddListener(() => { OnRepeatBtnClick(); PlayMusic(Music.CHIPS); });
                    infoBtn.onClick.AddListener(() => { OnInfoBtnClick(); PlayMusic(Music.CHIPS); });
                    betBtn.onClick.AddListener(() => { OnBetBtnClick(); PlayMusic(Music.CHIPS); });

                    // All action buttons start disabled. COUNTDOWN re-enables Info, and the
                    // betting and clear paths enable Repeat, Clear and Double as bets appear.
                    EnableGameButtons(ButtonType.INFO, false);
                    EnableGameButtons(ButtonType.CLEAR, false);
                    EnableGameButtons(ButtonType.REPEAT, false);
                    EnableGameButtons(ButtonType.DOUBLE, false);
                    EnableGameButtons(ButtonType.BET, false);
                    // On NORMAL devices a new session shows Double in the shared slot. Once a bet
                    // set exists, SendAllBetRequest and SendClearRequest switch the slot to
                    // Repeat.
                    SwitchDoubleBtn(true);
                    balanceAnim.SetActive(false);
                    wheelController.Reset();
                    InitButtonPanels();
                    EnableBlocker(true);
                    // section1Slots is cleared and refilled. Each INITIATED entry sets the
                    // twelve seats 00–03, 10–13 and 20–23.
                    InitSec1BetSlots();
                    InitRandomBetButton(randButton, randomBetValues, 1);
                    scoreCard.Reset();
                    betChipsController.ResetChips();
                    // Each new session starts with the first chip selected. curSelectedChip is the
                    // amount every single, group and random bet uses.
                    betChipsController.SelectChip(0);
                    UpdateInPlayChips(0);
                    UpdateWinChips(0);
                    EnableWinLabel(false);
                    winDialog.DisablePanel();
                    UpdateBalance(balance);
                    UpdateStatusMsg(string.Empty);
                    break;
                // Entering COUNTDOWN hides the info panel and enables Info. The caller decides
                // whether betting reopens now or after a delay.
                case GameState.COUNTDOWN:
                    infoPanel.EnablePanel(false);
                    EnableGameButtons(ButtonType.INFO, true);
                    break;
                case GameState.STOP_BETTING:
                    // This branch refunds whatever is still in play. For example, balance 60 with
                    // inPlay 40 becomes balance 100 and inPlay 0, and the seat dictionary and
                    // button visuals are wiped.
                    if (deviceType == GameDeviceType.NORMAL)
                    {
                        balance += inPlay;
                        seatBetDict.Clear();
                        inPlay = 0;
                        UpdateInPlayChips(inPlay);
                        UpdateBalance(balance);
                        Clear();
                    }
                    UIManager.Instance.header.EnableCloseGameBtn(false);
                    wheelController.ResetWheelComponents();
                    PlayMusic(Music.NO_MORE_BET);
                    infoPanel.EnablePanel(false);
                    UIManager.Instance.EnablePanelContainer();
                    EnableBlocker(true);
                    // Bet and group buttons are told to stop accepting play until the next round.
                    DisablePlay(true);
                    DisableInputFields();
                    SwitchSpritePlayWin(false);

                    EnableGameButtons(ButtonType.INFO, false);
                    EnableGameButtons(ButtonType.CLEAR, false);
                    EnableGameButtons(ButtonType.REPEAT, false);
                    EnableGameButtons(ButtonType.DOUBLE, false);
                    break;
                case GameState.SPINNING:
                    wheelController.highlight.ResetResult();
                    break;
                // Transform.Find returns null when no child has this name, so winNumer must match
                // a child of betBtnContainer or the .gameObject access throws.
                case GameState.SHOWING_RESULT:
                    EnableWinLabel(true);
                    scoreCard.ShowSpinHistory(spinHistoryDict);
                    GameObject winPosBtn = betBtnContainer.transform.Find(winNumer).gameObject;
                    // The BtnSpriteChange_JJ that plays the win animation sits on child index 1 of
                    // the winning seat button.
                    winPosBtn.transform.GetChild(1).GetComponent<BtnSpriteChange_JJ>().PlayAnimation();

                    if (totalWinAmount > 0)
                    {
                        UpdateStatusMsg(Constants_JJ.YOU_WIN);
                        SwitchSpritePlayWin(true);
                        PlayMusic(Music.WIN);
                        balanceAnim.SetActive(true);
                        // Wins of 900 or more also trigger the wheel's coin effect on top of the
                        // normal win display.
                        if (totalWinAmount >= 900)
                        {
                            wheelController.ThrowCoins();
                        }
                        winDialog.SetWinData(totalWinAmount, winTotal);
                        wheelController.highlight.HighLightBG.SetActive(true);
                        scoreCard.EnableScoreAnim();
                    }

                    UpdateBalance(balance);
                    UIManager.Instance.header.EnableCloseGameBtn(true);
                    EnableGameButtons(ButtonType.INFO, true);
                    // The state moves to COUNTDOWN at once, but EnableBettingState runs one second
                    // later. Invoke calls it by name, so renaming that method breaks the call
                    // without a compile error.
                    ChangeState(GameState.COUNTDOWN);
                    Invoke("EnableBettingState", 1);
                    break;
            }
        }
        /// <summary>
        /// The "D2" format zero-pads to two digits, so 0 gives "00" and 13 gives "13". These
        /// strings must match the seat names used as seatBetDict keys.
        /// </summary>
        private void InitSec1BetSlots()
        {
            section1Slots.Clear();
            for (int i = 0; i < 4; i++)
                section1Slots.Add(i.ToString("D2"));
            for (int i = 10; i < 14; i++)
                section1Slots.Add(i.ToString("D2"));
            for (int i = 20; i < 24; i++)
                section1Slots.Add(i.ToString("D2"));
        }

        internal void DisableInputFields()
        {
            foreach (Button_JJ betbtn in betButtons)
            {
                betbtn.DisableInputField();
            }
        }

        void EnableBlocker(bool v)
        {
            buttonBlocker.SetActive(v);
        }

        /// <summary>
        /// Reopens betting for a new round. It zeroes inPlay without adding it back to balance,
        /// because the previous round's stake was already sent or refunded. It then wipes seat
        /// buttons and bets and lifts the button blocker.
        /// </summary>
        void EnableBettingState()
        {
            UpdateBalance(balance);
            UpdateStatusMsg(Constants_JJ.PLACE_YOUR_CHIPS);

            audioManager.PlayMusic(Music.PLACE_BETS);

            // Repeat becomes available only after at least one bet set has been committed into
            // previousBetDict.
            if (previousBetDict.Count > 0)
                EnableGameButtons(ButtonType.REPEAT, true);

            inPlay = 0;
            ResetBetButtons();
            seatBetDict.Clear();
            UpdateInPlayChips(inPlay);

            EnableBlocker(false);

            wheelController.ShowBonusOnReset();
            // SendClearRequest acts only in COUNTDOWN. Here that state is already set, so it runs
            // with inPlay at 0: balance is unchanged, buttons are cleared again, and Repeat is
            // shown when a previous set exists.
            SendClearRequest();
            gameSpinState = GameSpinState.SESSION;

        }

        /// <summary>
        /// deviceType must be stored before ChangeState, because the INITIATED entry shows or hides
        /// the Bet button and the Double slot based on it.
        /// </summary>
        public void InitGame(string gID, GameDeviceType gt)
        {
            audioManager.Mute(UIManager.Instance.muteB);
            deviceType = gt;
            gameID = gID;
            ChangeState(GameState.INITIATED);
        }

        void InitButtonPanels()
        {
            InitSingleButtons();
        }

        /// <summary>
        /// Each row, column and seat button gets its own value chip at a kind-specific local
        /// offset. The chip's image is hidden, text child 0 is blanked and child 1 reads "Play".
        /// Seat buttons are reset and initialised before the chip is linked to them.
        /// </summary>
        void InitSingleButtons()
        {
            foreach (GroupBtn_JJ grpbtn in rowButton)
            {
                GameObject valueChip = Instantiate(chipVPrefab, grpbtn.transform) as GameObject;
                valueChip.transform.localPosition = new Vector3(28f, -10f);
                grpbtn.valueChipG = valueChip;
                valueChip.GetComponent<Image>().enabled = false;
                valueChip.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
                valueChip.transform.GetChild(1).GetComponent<Text>().text = "Play";
            }

            foreach (GroupBtn_JJ grpbtn in columnButton)
            {
                GameObject valueChip = Instantiate(chipVPrefab, grpbtn.transform) as GameObject;
                grpbtn.valueChipG = valueChip;
                valueChip.transform.localPosition = new Vector3(25f, -10f);
                valueChip.GetComponent<Image>().enabled = false;
                valueChip.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
                valueChip.transform.GetChild(1).GetComponent<Text>().text = "Play";
            }

            foreach (Button_JJ btn in betButton)
            {
                GameObject valueChip = Instantiate(chipVPrefab, btn.transform) as GameObject;
                valueChip.transform.localPosition = new Vector3(-4f, -24f);
                valueChip.GetComponent<Image>().enabled = false;
                valueChip.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
                valueChip.transform.GetChild(1).GetComponent<Text>().text = "Play";
                btn.GetComponent<Button_JJ>().Reset();
                btn.GetComponent<Button_JJ>().InitButton();
                btn.valueChipG = valueChip;
                btn.DisableInputField();
            }
        }

        /// <summary>
        /// The chip count and button are copied into locals inside the loop so each lambda captures
        /// its own values. A lambda capturing i would read the loop's final value when clicked.
        /// </summary>
        void InitRandomBetButton(Button[] randButtons, int[] secRandBetChips, int section)
        {
            for (int i = 0; i < randButtons.Length; i++)
            {
                int randomChip = secRandBetChips[i];
                Button randButton = randButtons[i];
                randButtons[i].onClick.RemoveAllListeners();
                randButtons[i].onClick.AddListener(() => { RandBet(section, randomChip, randButton); });
            }
        }

        /// <summary>
        /// Maps the outcome to feedback. FULL stays silent, while PARTIAL and NONE both report not
        /// enough points. If validation throws, chipsRequired stays 0, the result comes back FULL,
        /// and OnError has already shown its message.
        /// </summary>
        public void RandBet(int section, int randomChip, Button button)
        {
            PlayMusic(Music.BUTTON);
            RandomBet res = GenRandomBet(section, randomChip, OnError);
            bool enable = false;
            bool partialEnable = false;
            switch (res)
            {
                case RandomBet.FULL:
                    enable = true;
                    break;
                case RandomBet.PARTIAL:
                    enable = true;
                    partialEnable = true;
                    break;
                case RandomBet.NONE:
                    enable = false;
                    break;
                default:
                    break;
            }

            if (!enable || partialEnable)
            {
                UpdateStatusMsg(Constants_JJ.NOT_ENOUGH_POINTS);
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, "NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT OR CONTACT ADMINISTATOR");
            }
        }

        /// <summary>
        /// Worked example with chip count 4, selected chip 10, balance 25 and 10 already on seat
        /// "01": prevRandBets is 10, four distinct seats are drawn, and the running cost 10, 20,
        /// 30, 40 is compared with 35. Three bets go into betArray, so the result is PARTIAL.
        /// balanceBefore is taken first because SendRandomBetRequest changes balance before the
        /// result is computed.
        /// </summary>
        public RandomBet GenRandomBet(int section, int chip, System.Action<Exception> onError)
        {
            int chipsRequired = 0;
            ISFSArray betArray = new SFSArray();
            int prevRandBets = 0;
            float balanceBefore = balance;

            try
            {
                // Throws NotEnoughCoinsException when not even one chip can be afforded. It draws
                // its own seats, but every chip costs the same, so only the count affects the
                // outcome.
                ValidateRandBet(section, chip);

                List<string> sectionSlots = null;
                List<string> sectionChosenSlots = new List<string>();

                // Only section 1 has a slot list. For any other section the list stays null,
                // ValidateRandBet throws on it, and the exception reaches onError.
                if (section == 1)
                {
                    sectionSlots = new List<string>(section1Slots);
                }

                List<string> prevSelectedSeats = new List<string>();
                foreach (string seat in sectionSlots)
                {
                    if (seatBetDict.ContainsKey(seat))
                    {
                        prevRandBets += seatBetDict[seat];
                        prevSelectedSeats.Add(seat);
                    }
                }

                for (int i = 0; i < chip; i++)
                {
                    // The integer overload of Random.Range excludes its maximum, so the index is
                    // always valid for the current list. Removing each pick keeps the seats
                    // distinct, so chip must not exceed the twelve section slots.
                    int index = UnityEngine.Random.Range(0, sectionSlots.Count);
                    string v = sectionSlots[index];
                    sectionChosenSlots.Add(v);
                    sectionSlots.Remove(v);
                }


                foreach (string seat in sectionChosenSlots)
                {
                    chipsRequired += betChipsController.curSelectedChip;

                    // Stakes already on this section count as available because
                    // SendRandomBetRequest removes and refunds them before charging the new picks.
                    if (chipsRequired <= balance + prevRandBets)
                    {
                        ISFSObject sfsObject = new SFSObject();
                        sfsObject.PutText("seat", seat);
                        sfsObject.PutInt("bet", betChipsController.curSelectedChip);
                        betArray.AddSFSObject(sfsObject);
                    }
                }

                // Calls the seven-argument overload, with the previous stake passed both as
                // prevRandBets and prevBet.
                SendRandomBetRequest(section, betArray, 1, prevRandBets, prevSelectedSeats, chipsRequired, prevRandBets);
            }
            catch (Exception e)
            {

                onError.Invoke(e);
            }

            // Compares against the balance from before the call, so the answer reflects what the
            // player could afford when they clicked.
            if (chipsRequired <= balanceBefore + prevRandBets)
                return RandomBet.FULL;

            if (betArray.Count > 0)
                return RandomBet.PARTIAL;

            return RandomBet.NONE;


        }

        /// <summary>
        /// FindObjectsOfType returns only active GroupBtn_JJ objects in the scene, so hidden group
        /// buttons are not recalculated.
        /// </summary>
        public void UpdateTotalBalanceGroup()
        {
            GroupBtn_JJ[] groupBtnArray = GameObject.FindObjectsOfType<GroupBtn_JJ>();
            foreach (var grpBtn in groupBtnArray)
            {
                grpBtn.UpdateTotalAmount();
            }
        }

        /// <summary>
        /// GameObject.Find matches active objects by name, so seat numbers must equal button object
        /// names.
        /// </summary>
        public GameObject GetSeatBySeatNo(string seatNo)
        {
            return GameObject.Find(seatNo);
        }

        /// <summary>
        /// Any exception that is not MaxLimitReachedException is reported as not enough points,
        /// including ones raised by unrelated failures inside the bet methods.
        /// </summary>
        public void OnError(Exception e)
        {
            if (e is MaxLimitReachedException)
            {
                UpdateStatusMsg(Constants_JJ.MAX_LIMIT_REACHED);
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants_JJ.MAX_LIMIT_REACHED);
            }
            else
            {
                UpdateStatusMsg(Constants_JJ.NOT_ENOUGH_POINTS);
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants_JJ.NOT_ENOUGH_POINTS);
            }
        }

        /// <summary>
        /// On NORMAL devices Double and Repeat share one slot and exactly one is visible. Other
        /// device types leave both buttons as they are.
        /// </summary>
        public void SwitchDoubleBtn(bool enable)
        {
            switch (deviceType)
            {
                case GameDeviceType.NORMAL:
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
                default:
                    break;
            }
        }

        public void EnableGameButtons(ButtonType buttonType, bool enable)
        {
            switch (buttonType)
            {
                case ButtonType.BET:
                    betBtn.interactable = enable;
                    break;
                case ButtonType.CLEAR:
                    clearBtn.interactable = enable;
                    break;
                case ButtonType.REPEAT:
                    repeatBtn.interactable = enable;
                    break;
                case ButtonType.DOUBLE:
                    doubleBtn.interactable = enable;
                    break;
                case ButtonType.INFO:
                    infoBtn.interactable = enable;
                    break;
            }
        }

        /// <summary>
        /// On PRINT devices the bets are sent first and then cleared with betClr set, so inPlay is
        /// dropped instead of returned. The chips stay spent because they went out with the bet.
        /// </summary>
        public void OnBetBtnClick()
        {
            SendAllBetRequest();
            SendClearRequest(true);
        }

        void OnClearBtnClick()
        {
            SendClearRequest();
        }

        void OnDoubleBtnClick()
        {
            SendDoubleRequest(OnError);
        }

        void OnRepeatBtnClick()
        {
            SendRebetRequest(OnError);
        }

        /// <summary>
        /// A UNIQUE panel type opens this game's own info panel. Any other type opens the shared
        /// UIManager panel with gameID and the rules sprite.
        /// </summary>
        void OnInfoBtnClick()
        {
            if (infoPanelType == InfoPanelType.UNIQUE)
                infoPanel.EnablePanel(true);
            else
                UIManager.Instance.EnableInfoPanel(gameID, rulesPage);
        }

        void UpdateInPlayChips(int data)
        {
            inplayTxt.text = data.ToString();

        }

        void UpdateWinChips(float data)
        {
            winTxt.text = data.ToString();
        }

        void EnableWinLabel(bool enable)
        {
            winTxt.enabled = enable;
        }

        /// <summary>
        /// Passing false does nothing, so the win text is hidden only through EnableWinLabel.
        /// </summary>
        public void SwitchSpritePlayWin(bool b)
        {
            if (b == true)
            {
                winTxt.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Unity's overloaded bool check skips the local label when it is unassigned, but the
        /// UIManager balance is updated either way.
        /// </summary>
        void UpdateBalance(float data)
        {
            if (balanceTxt)
                balanceTxt.text = data.ToString();
            UIManager.Instance.UpdateBalance(data);
        }

        /// <summary>
        /// Splits the ID at half its length and inserts gameIDMark there. "123456" becomes "123" +
        /// mark + "456", and "12345" becomes "12" + mark + "345". IDs shorter than two characters
        /// get the mark appended.
        /// </summary>
        public void UpdateRoomID(string roomid)
        {
            if (roomid.Length >= 2)
            {
                int len = roomid.Length / 2;

                string part1 = roomid.Substring(0, len);
                string part2 = roomid.Substring(len, roomid.Length - len);
                roomid = part1 + gameIDMark + part2;
            }
            else
            {
                roomid = roomid + gameIDMark;
            }

            if (roomIDTxt)
                roomIDTxt.text = roomid;
        }

        void UpdateNextSpinTxt(string data)
        {
            drawTime.text = data;
        }

        public void UpdateStatusMsg(string msg)
        {
            statusMsgTxt.text = msg;
        }

        /// <summary>
        /// Holds an early lucky result until the local countdown reaches zero, then starts the
        /// spin. A reset that arrived during the wait is applied afterwards, with hasData cleared
        /// first so it runs once.
        /// </summary>
        IEnumerator WaitForGameOver(string lucky, float winAmount, TotalWinAmount totalWin, bool hasWin, float balance)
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
            {
                resetData.hasData = false;
                PopulateResetData();
            }
        }

        /// <summary>
        /// The win values are stored before the spin starts because SHOWING_RESULT reads winTotal
        /// and totalWinAmount after SpinComplete.
        /// </summary>
        void StartLuckyDraw(string winNum, float winAmount, TotalWinAmount totalW)
        {
            winTotal = totalW;
            totalWinAmount = winAmount;
            ChangeState(GameState.SPINNING);
            wheelController.StartSpin(winNum, bonusSpin, bonusValue);
        }

        /// <summary>
        /// Entering SHOWING_RESULT also carries the game straight on into COUNTDOWN and schedules
        /// EnableBettingState.
        /// </summary>
        internal void SpinComplete()
        {
            ChangeState(GameState.SHOWING_RESULT);
        }

        /// <summary>
        /// Sounds are suppressed while the state is INITIATED, so nothing plays during setup.
        /// </summary>
        public void PlayMusic(Music music)
        {
            if (gameState != GameState.INITIATED)
                audioManager.PlayMusic(music);
        }

        /// <summary>
        /// Applies reset data that was deferred by UpdateResetResponse. The steps mirror the
        /// immediate path there; the caller clears hasData.
        /// </summary>
        public void PopulateResetData()
        {

            UnityEngine.Debug.Log("Populating reset data");

            // Only while firstGame is set does the reset reopen betting here; otherwise
            // EnableBettingState is reached through SHOWING_RESULT.
            if (firstGame)
                EnableBettingState();

            UpdateNextSpinTxt(resetData.nextSpin);

            if (countdownTimerCo != null)
                StopCoroutine(countdownTimerCo);

            countdownTimerCo = StartCountdown();

            // The seat bets at reset time become the Repeat set for the next round. An empty
            // dictionary leaves the old Repeat set in place.
            if (seatBetDict.Count > 0)
            {
                previousBetDict.Clear();
                foreach (KeyValuePair<string, int> data in seatBetDict)
                {
                    previousBetDict.Add(data.Key, data.Value);
                }
            }

            UpdateRoomID(resetData.gameID);
            gameTime = resetData.gameTime;

            UpdateTimer(gameTime, TimeFormat.SEC);
            GameController.Instance.lagProcessed = false;
            // gameState is assigned directly instead of through ChangeState, which skips the
            // COUNTDOWN entry actions. StartCountdown only needs the state value for its loop
            // condition.
            gameState = GameState.COUNTDOWN;
            // The iterator has not been started yet, so stopping it first has no effect before it
            // is started once.
            StopCoroutine(countdownTimerCo);
            StartCoroutine(countdownTimerCo);
            // The current_time reply lands in UpdateCurrentTimeResponse and overwrites gameTime
            // with the server's count.
            SendCurrentTimeRequest();
        }

        /// <summary>
        /// Deducts data when balance covers it. If only balance plus inPlay covers it, the bets are
        /// cleared first and then data is taken: balance 30, inPlay 50 and data 60 give 80 after
        /// the clear and 20 after the deduction. The refund inside SendClearRequest happens only in
        /// COUNTDOWN.
        /// </summary>
        public void UpdateAdjustPointResponse(float data)
        {
            if (balance >= data)
            {
                balance -= data;

            }
            else if (balance < data && balance + inPlay >= data)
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
        /// Credits a server-side transfer to the shared balance and reports the amount in the
        /// status line.
        /// </summary>
        public void UpdateTransferPointResponse(float data)
        {
            balance += data;
            UpdateBalance(balance);
            Debug.Log(data);
            UpdateStatusMsg("Rs." + data + " has been added to your balance.");
        }

        /// <summary>
        /// Sets up a joined round from the server: limits, timer, history, bonus state and room ID.
        /// The remaining time picks the phase, with 5 seconds or less going straight to
        /// STOP_BETTING and anything more opening betting. The countdown starts last so its loop
        /// sees the chosen state.
        /// </summary>
        public void UpdateInitResponse(float bal, int inplay, string roomID, int gTime, string rules, int singleBetL, int doubleBetL, int tripleBetL, bool powerSpinM, int powerSpinV, List<SpinHistory> spinHistory,
            bool gameStarted, PreviousSpinDetails psd, string spinID, string nextSpin, int totalGameT, string cardData, int roundData)
        {

            firstGame = true;

            totalGameTime = totalGameT;

            UpdateNextSpinTxt(nextSpin);
            singleBetLimit = singleBetL;
            doubleBetLimit = doubleBetL;
            tripleBetLimit = tripleBetL;

            gameTime = gTime;
            int his = 0;
            spinHistoryDict.Clear();
            // The first history entry sets where the wheel rests before any spin in this session.
            foreach (var item in spinHistory)
            {
                string tempID = item.luckyNo;
                spinHistoryDict.Add(his, item);
                if (his == 0)
                    wheelController.SetWinPos(tempID);

                his++;
            }
            scoreCard.ShowSpinHistory(spinHistoryDict);
            // The 5-second threshold is the same point at which StartCountdown stops betting.
            if (gameTime <= 5)
            {
                ChangeState(GameState.STOP_BETTING);
            }
            else
            {
                ChangeState(GameState.COUNTDOWN);
                EnableBettingState();
            }

            UpdateBalance(balance);

            UpdateRoomID(spinID);
            UpdateTimer(gameTime, TimeFormat.SEC);
            UpdateInPlayChips(inplay);
            bonusSpin = powerSpinM;
            // Without a bonus spin the multiplier passed to the wheel is 1.
            bonusValue = bonusSpin ? powerSpinV : 1;

            UpdateBalance(balance);

            countdownTimerCo = StartCountdown();
            StartCoroutine(countdownTimerCo);

            gameSpinState = GameSpinState.SESSION;
        }

        public void UpdateCurrentTimeResponse(int sec)
        {
            gameTime = sec;

            UpdateTimer(sec, TimeFormat.SEC);
        }

        public void UpdateRoundTwoResponse(int sec, Dictionary<string, int> seatBet)
        {
        }

        /// <summary>
        /// Marks that this is no longer the first game and that a spin is pending, which defers any
        /// reset. The actual spin waits in WaitForGameOver until the countdown reaches zero, and a
        /// second lucky response replaces the first wait.
        /// </summary>
        public void UpdateLuckyResponse(string luckyNumber, bool hasWin, float betAmount, float winAmount, TotalWinAmount totalWinValue, List<SpinHistory> spinHistory,
            float bal, string gID, bool powerSpinM, int powerSpinV)
        {

            firstGame = false;
            bonusSpin = powerSpinM;
            bonusValue = powerSpinV;

            UpdateSpinHistory(spinHistory);

            if (waitForGame != null)
                StopCoroutine(waitForGame);

            waitForGame = WaitForGameOver(luckyNumber, winAmount, totalWinValue, hasWin, bal);
            StartCoroutine(waitForGame);

            gameSpinState = GameSpinState.SPINNING;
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
        /// Shows the server's balance and in-play figures, then wipes the local seat bets and
        /// buttons.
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
        /// A reset is applied at once when the timer is at zero or the round is still in SESSION.
        /// It is deferred only when a lucky result arrived while time was still running. For
        /// example, gameTime 4 with gameSpinState SPINNING stores the reset for WaitForGameOver.
        /// </summary>
        public void UpdateResetResponse(ResetData rData)
        {
            if (gameTimeR == 0 || gameSpinState == GameSpinState.SESSION)
            {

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
                    previousBetDict.Clear();
                    foreach (KeyValuePair<string, int> data in seatBetDict)
                    {
                        previousBetDict.Add(data.Key, data.Value);
                    }
                }

                UpdateRoomID(rData.gameID);
                gameTime = rData.gameTime;

                UpdateTimer(gameTime, TimeFormat.SEC);
                GameController.Instance.lagProcessed = false;

                gameState = GameState.COUNTDOWN;
                StopCoroutine(countdownTimerCo);
                StartCoroutine(countdownTimerCo);
                SendCurrentTimeRequest();

                // Any earlier deferred reset is dropped, so it is not applied again after the next
                // spin.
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
        /// A ticket ID of "0" means the save failed. The parameter named balance shadows the
        /// property, so the value shown comes from the server and the shared balance is not written
        /// here.
        /// </summary>
        public void UpdateBetSavedResponse(GameHistory ticketData, float balance, string ticketID, string nextSpinHis)
        {
            if (ticketID == "0")
            {
                UpdateStatusMsg(Constants_JJ.TICKET_SAVED_FAILED);
            }

            else
            {
                UpdateStatusMsg(Constants_JJ.TICKET_SAVED + ticketID);

                if (UIManager.Instance.printTicket)
                {
                    UIManager.Instance.printJob.CreateData(ticketData, PrinterComponents.PrintType.BETSAVED, 0);

                }
            }

            UpdateBalance(balance);


        }

        /// <summary>
        /// A ticket ID of "0" means the claim was rejected. On success, each history entry with a
        /// matching ticket ID is printed when printing and claim printing are both on. The history
        /// view is then refreshed in whichever panel style is open.
        /// </summary>
        public void UpdateClaimTicketResponse(string ticketID, float bal)
        {
            if (ticketID == "0")
            {
                UpdateStatusMsg(Constants_JJ.INVALID_CLAIM);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_JJ.INVALID_CLAIM);

            }
            else
            {
                balance = bal;
                UpdateBalance(bal);
                UpdateStatusMsg(Constants_JJ.TICKET_CLAIMED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_JJ.TICKET_CLAIMED);
                if (UIManager.Instance.printTicket && UIManager.Instance.claimPrint)
                {
                    foreach (GameHistory Gdata in GameController.Instance.gameHistory)
                    {
                        if (Gdata.ticketId.ToString() == ticketID)
                        {
                            UIManager.Instance.printJob.CreateData(Gdata, PrinterComponents.PrintType.CLAIM, 0);
                        }
                    }
                }
            }
            switch (infoPanelType)
            {
                case InfoPanelType.UNIQUE:
                    if (infoPanel.gameHistoryCont.activeSelf)
                    {
                        infoPanel.OnHistoryClicked(true);
                    }
                    break;
                case InfoPanelType.COMMON:
                    if (deviceType == GameDeviceType.NORMAL && UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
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
        /// Printing runs after LoadHistory's download finishes in LoadData, so the status message
        /// appears before the tickets print.
        /// </summary>
        public void UpdateClaimTodayTicketResponse(float bal)
        {
            UpdateBalance(bal);
            if (UIManager.Instance.printTicket && UIManager.Instance.claimPrint)
            {
                LoadHistory(PrinterComponents.PrintType.ALL_CLAIM);
            }
            UpdateStatusMsg(Constants_JJ.ALL_TICKETS_CLAIMED);
            UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_JJ.ALL_TICKETS_CLAIMED);

            switch (infoPanelType)
            {
                case InfoPanelType.UNIQUE:
                    if (infoPanel.gameHistoryCont.activeSelf)
                    {
                        infoPanel.OnHistoryClicked(true);
                    }
                    break;
                case InfoPanelType.COMMON:
                    if (deviceType == GameDeviceType.NORMAL && UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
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
        /// If several history entries share the ID the last one is removed. If none match, null is
        /// passed, and LinkedList.Remove returns false without removing anything.
        /// </summary>
        public void UpdateDeleteResponse(string tid, float bal)
        {
            if (tid == "0")
            {
                UpdateStatusMsg(Constants_JJ.TICKET_CANCEL_FAILED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_JJ.TICKET_CANCEL_FAILED);
            }
            else
            {
                balance = bal;
                UpdateBalance(balance);
                UpdateStatusMsg(Constants_JJ.TICKET_CANCELED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_JJ.TICKET_CANCELED);

                switch (infoPanelType)
                {
                    case InfoPanelType.UNIQUE:
                        if (infoPanel.gameHistoryCont.activeSelf)
                        {
                            infoPanel.OnHistoryClicked(true);
                        }
                        break;
                    case InfoPanelType.COMMON:
                        if (deviceType == GameDeviceType.NORMAL && UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
                        {
                            UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel(true);
                        }
                        break;
                }
                if (UIManager.Instance.printTicket && UIManager.Instance.cancelPrint)
                {
                    foreach (GameHistory Gdata in GameController.Instance.gameHistory)
                    {
                        if (Gdata.ticketId.ToString() == tid)
                        {
                            UIManager.Instance.printJob.CreateData(Gdata, PrinterComponents.PrintType.CANCEL, 0);
                        }
                    }
                }
            }
            Debug.Log(balance);
            Debug.Log(tid + " delete ticket");

            MultiBet deletedTicket = null;
            foreach (var item in multiBetHistory)
            {


                if (item.ticketID == tid)
                {
                    deletedTicket = item;
                }
            }

            multiBetHistory.Remove(deletedTicket);

        }

        /// <summary>
        /// Each seat from the server replaces the local entry: the Remove then Add pair overwrites
        /// an existing key instead of throwing on a duplicate.
        /// </summary>
        public void UpdateRebetResponse(ISFSArray seatsChipsArr, float bal, int betInplay)
        {
            if ((object)seatsChipsArr != null && seatsChipsArr.Count > 0)
            {
                foreach (SFSObject obj in seatsChipsArr)
                {
                    String seatNo = obj.GetText("seat");
                    int chips = obj.GetInt("bet");
                    UpdateChipsOnSeat(seatNo, chips);
                    seatBetDict.Remove(seatNo);
                    seatBetDict.Add(seatNo, chips);
                }
            }

            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        public void UpdateClrSbResponse(float bal, string seatNo, int lastBet, int betInplay)
        {
        }

        //Multi bet function 

        public void UpdateBetArrResponse(ISFSArray bets, int betInplay, float bal)
        {
            // Server amounts replace the local seat totals, using the same Remove and Add pattern
            // as the rebet response.
            if ((object)bets != null && bets.Count > 0)
            {
                foreach (SFSObject obj in bets)
                {
                    int chips = obj.GetInt("bet");
                    String seatNo = obj.GetText("seat");

                    UpdateChipsOnSeat(seatNo, chips);
                    seatBetDict.Remove(seatNo);
                    seatBetDict.Add(seatNo, chips);
                }
            }

            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        //Clear multibets
        public void UpdateClrMbResponse(ISFSArray undobets, float bal, int betInplay)
        {
            // A seat returned with 0 chips is left out of the dictionary, so a full undo can empty
            // it and disable Clear and Double.
            if ((object)undobets != null && undobets.Count > 0)
            {
                foreach (SFSObject obj in undobets)
                {
                    int chips = obj.GetInt("bet");
                    String seatNo = obj.GetText("seat");

                    UpdateChipsOnSeat(seatNo, chips);
                    seatBetDict.Remove(seatNo);
                    if (chips > 0)
                        seatBetDict.Add(seatNo, chips);
                }
            }

            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);

            if (seatBetDict.Count <= 0)
            {
                EnableGameButtons(ButtonType.CLEAR, false);
                EnableGameButtons(ButtonType.DOUBLE, false);
            }

            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);

        }

        //Random bets
        public void UpdateRandomBetResponse(ISFSArray randomBets, float bal, int betInplay)
        {
            // The server's random-bet seats replace the local entries one by one, with the same
            // overwrite pattern.
            if ((object)randomBets != null && randomBets.Count > 0)
            {
                foreach (SFSObject obj in randomBets)
                {
                    int chips = obj.GetInt("bet");
                    String seatNo = obj.GetText("seat");

                    UpdateChipsOnSeat(seatNo, chips);
                    seatBetDict.Remove(seatNo);
                    seatBetDict.Add(seatNo, chips);
                }
            }

            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        public void UpdatePaySlipResponse(string cmd, SFSObject obj)
        {

        }

        /// <summary>
        /// A positive in-play value confirms the bet was stored. Zero clears the local bets, and
        /// StartCountdown later reports the result at the 3-second mark.
        /// </summary>
        public void UpdateBetResponse(float bal, int betInplay)
        {
            if (betInplay > 0)
                betSaved = true;
            else
            {
                betSaved = false;
                SendClearRequest();
            }
        }

        public void UpdateBetErrorResponse()
        {
        }

        public void UpdateBetNotSavedResponse(float bal)
        {
            UpdateStatusMsg(Constants_JJ.BET_NOT_ACCEPTED);
            SendClearRequest();
            UpdateBalance(bal);
        }


        public void UpdateStopBettingResponse()
        {
            // Input is blocked before the bets go out, so no chips can change while the stop is
            // handled.
            EnableBlocker(true);
            switch (deviceType)
            {
                case GameDeviceType.NORMAL:
                    SendAllBetRequest();
                    // The chips are sent, so the local close at five seconds gives none of them back.
                    inPlay = 0;
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Each pass waits one second and then takes one second off. The 15, 5 and 3 second events
        /// use equality checks, so each fires once per round; a server time update that jumps past
        /// one of them skips it. The loop ends when gameTime reaches 0 or the state leaves
        /// COUNTDOWN and STOP_BETTING.
        /// </summary>
        public IEnumerator StartCountdown()
        {
            while (gameTime > 0 && (gameState == GameState.COUNTDOWN || gameState == GameState.STOP_BETTING))
            {
                yield return new WaitForSeconds(1);
                UpdateGameTimer(1, false);

                if (gameTime <= 15)
                {
                    if (gameTime == 15)
                    {
                        PlayMusic(Music.FINAL_CHANCE);
                        UpdateStatusMsg(Constants_JJ.LAST_CHANCE);
                    }
                }
                if (gameTime <= 5)
                {
                    if (gameTime == 5)
                    {
                        UpdateStatusMsg(Constants_JJ.NO_MORE_PLAY);
                        ChangeState(GameState.STOP_BETTING);
                    }
                }

                if (gameTime == 3 && deviceType == GameDeviceType.NORMAL)
                {
                    if (betSaved)
                    {
                        UpdateStatusMsg(Constants_JJ.BET_ACCEPTED);
                    }
                    else
                    {
                        UpdateStatusMsg(Constants_JJ.BET_NOT_ACCEPTED);
                    }
                }

                if (gameTime <= 0)
                {
                    ChangeState(GameState.STOP_COUNTDOWN);
                }
            }
        }

        /// <summary>
        /// The result is clamped at zero, so a large seconds value cannot push gameTime negative.
        /// The hide flag skips the on-screen update.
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
                    UpdateTimer(gameTime, TimeFormat.SEC);
            }
        }

        /// <summary>
        /// MIN_SEC turns 75 into "01:15", and SEC shows the whole count with at least two digits.
        /// With totalGameTime 60 and 15 seconds left, the fill is 1 - 15/60 = 0.75.
        /// </summary>
        void UpdateTimer(float secs, TimeFormat timeFormat)
        {
            switch (timeFormat)
            {
                case TimeFormat.MIN_SEC:
                    float mins = Mathf.Floor(secs / 60);
                    float rSec = secs - (mins * 60.0f);

                    timerTxt.text = mins.ToString("00") + ":" + rSec.ToString("00");
                    break;
                case TimeFormat.SEC:
                    timerTxt.text = secs.ToString("00");
                    break;
            }

            if ((secs <= 15) && (secs > 5))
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

            timerBg.fillAmount = 1 - (secs / totalGameTime);
        }

        public void SendCurrentTimeRequest()
        {
            SFSObject obj = new SFSObject();

            obj.PutUtfString("cmd", "current_time");

            SFSConnect.Instance.SendExtensionRequest("current_time", obj);
        }

        /**********
         * SERVER *
         **********/ 
        public void SendAllBetRequest()
        {
            // Each single seat goes out as a "GRP1" group holding that one seat. A group button
            // goes out as "GRP" plus its seat count, so three connected seats give "GRP3". spinID
            // is parsed as a long, so a non-numeric ID throws FormatException.
            ISFSArray betArray = new SFSArray();

            foreach (KeyValuePair<string, int> data in seatBetDict)
            {
                ISFSObject bet = new SFSObject();
                ISFSObject bet2 = new SFSObject();
                ISFSArray seat = new SFSArray();
                bet2.PutText("group_id", "GRP1");
                bet.PutText("seat", data.Key);
                seat.AddSFSObject(bet);
                bet2.PutSFSArray("seats", seat);
                bet2.PutInt("bet", data.Value);

                betArray.AddSFSObject(bet2);

            }

            if (groupBetDict.Count > 0)
            {
                foreach (KeyValuePair<string, int> data in groupBetDict)
                {
                    GroupBtn_JJ grpBtn = GameObject.Find(data.Key).GetComponent<GroupBtn_JJ>();
                    ISFSObject bet = new SFSObject();
                    ISFSArray seat = new SFSArray();

                    bet.PutText("group_id", "GRP" + grpBtn.ConnectButtons.Length);
                    foreach (var item in grpBtn.ConnectButtons)
                    {
                        ISFSObject bet2 = new SFSObject();
                        bet2.PutText("seat", item);

                        seat.AddSFSObject(bet2);
                    }
                    bet.PutSFSArray("seats", seat);
                    bet.PutInt("bet", data.Value);

                    betArray.AddSFSObject(bet);
                }
            }
            SFSObject obj = new SFSObject();
            obj.PutSFSArray("bets", betArray);
            obj.PutUtfString("cmd", "bet");
            obj.PutLong("game_id", Int64.Parse(GameController.Instance.spinID));
            switch (deviceType)
            {
                case GameDeviceType.NORMAL:
                case GameDeviceType.PRINT:
                    // Sending the bets (Bet on a print device, the server's stop on a normal one)
                    // stores this round for Repeat and shows Repeat instead of Double.
                    if (seatBetDict.Count > 0)
                    {
                        SwitchDoubleBtn(false);
                        EnableGameButtons(ButtonType.REPEAT, true);
                        previousBetDict.Clear();
                        foreach (KeyValuePair<string, int> data in seatBetDict)
                        {
                            previousBetDict.Add(data.Key, data.Value);
                        }
                    }
                    // NORMAL devices use the "bet" command and PRINT devices use "PRINTER_BET",
                    // both with the same payload.
                    SFSConnect.Instance.SendExtensionRequest(deviceType == GameDeviceType.NORMAL ? "bet" : "PRINTER_BET", obj);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The seat name can belong to a Button_JJ or a GroupBtn_JJ. GameObject.Find returns null
        /// for an unknown or inactive name, which makes the GetComponent call throw.
        /// </summary>
        void UpdateChipsOnSeat(String seatNo, int chip)
        {
            EnableWinLabel(false);
            SwitchSpritePlayWin(false);
            Button_JJ button = GameObject.Find(seatNo).GetComponent<Button_JJ>();
            if (button)
            {
                button = GameObject.Find(seatNo).GetComponent<Button_JJ>();
                button.ValueUpdates(chip, false);
            }
            else if (GameObject.Find(seatNo).GetComponent<GroupBtn_JJ>())
            {
                GroupBtn_JJ grpButton = GameObject.Find(seatNo).GetComponent<GroupBtn_JJ>();
                grpButton.ValueUpdates(chip, false);
            }
        }

        /// <summary>
        /// Adds the selected chip to the seat. With seat "12" holding 20, chip 10 and balance 100,
        /// balance becomes 90 and the seat 30. Outside COUNTDOWN the call is ignored without
        /// feedback.
        /// </summary>
        public void SendBetRequest(string seat, System.Action<Exception> onError)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                    int currentBet = betChipsController.curSelectedChip;

                    // Validation runs before any field changes, so a rejected bet leaves balance,
                    // inPlay and the seat untouched.
                    ValidateSingleBet(currentBet, seat);

                    inPlay += currentBet;
                    balance -= currentBet;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);

                    int totalBet = 0;
                    if (seatBetDict.ContainsKey(seat))
                    {
                        totalBet = seatBetDict[seat];
                    }

                    totalBet += currentBet;

                    seatBetDict[seat] = totalBet;

                    UpdateChipsOnSeat(seat, totalBet);
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    onError.Invoke(e);
                }
            }
        }

        /// <summary>
        /// Sets the seat to an exact amount instead of adding to it. The old stake is refunded
        /// before the new one is charged. Validation runs first on the difference, so the 10000
        /// cap sees the new amount.
        /// </summary>
        public void SendBetRequest(string seat, int currentBet, System.Action<Exception> onError)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                    // Raising a seat from 30 to 50 checks 20 against balance, and the 10000 cap
                    // then sees 20 + 30 = 50. Lowering passes a negative increment, which never
                    // fails the balance test.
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
                    onError.Invoke(e);
                }
            }
        }

        /// <summary>
        /// Swaps the section's earlier stakes for new random ones. Earlier seats are wiped only
        /// when there is something new to place. The earlier stake is refunded, then each pick
        /// within its length-based limit is charged. With limits of 100, 10 refunded and three
        /// picks of 10, balance ends 20 lower.
        /// </summary>
        public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                if (betArray.Count > 0)
                {
                    foreach (string ss in prevBetSeatList)
                    {
                        seatBetDict.Remove(ss);
                        UpdateChipsOnSeat(ss, 0);
                    }
                }
                SFSObject obj = new SFSObject();
                obj.PutSFSArray("bets", betArray);
                obj.PutInt("section", section);
                obj.PutInt("tab_index", tripleBetTabIndex);
                obj.PutUtfString("cmd", "randomBet");

                balance += prevRandBets;
                inPlay -= prevRandBets;

                int totalBet = 0;
                bool hasError = false;
                if ((object)betArray != null && betArray.Count > 0)
                {
                    foreach (SFSObject data in betArray)
                    {
                        bool singleEr = false;
                        int chips = data.GetInt("bet");
                        String seatNo = data.GetText("seat");

                        switch (seatNo.Length)
                        {
                            case 1:
                                if (chips > singleBetLimit)
                                {
                                    singleEr = true;
                                }
                                break;
                            case 2:
                                if (chips > doubleBetLimit)
                                {
                                    singleEr = true;
                                }
                                break;
                            case 3:
                                if (chips > tripleBetLimit)
                                {
                                    singleEr = true;
                                }
                                break;
                            default:
                                break;
                        }

                        if (!singleEr)
                        {
                            // An over-limit pick is skipped alone; the other picks are still
                            // placed, and MAX_LIMIT_REACHED is shown at the end.
                            seatBetDict[seatNo] = chips;
                            UpdateChipsOnSeat(seatNo, chips);
                            totalBet += chips;
                        }
                        else
                        {
                            hasError = singleEr;
                        }
                    }
                }
                balance -= totalBet;
                inPlay += totalBet;
                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);

                if (hasError)
                {
                    UpdateStatusMsg(Constants_JJ.MAX_LIMIT_REACHED);
                }

            }
        }

        /// <summary>
        /// Runs the same steps as the five-argument overload, and is the version GenRandomBet
        /// calls.
        /// </summary>
        public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList, int reqChips, int prevBet)
        {
            if (gameState == GameState.COUNTDOWN)
            {

                if (betArray.Count > 0)
                {
                    foreach (string ss in prevBetSeatList)
                    {
                        seatBetDict.Remove(ss);
                        UpdateChipsOnSeat(ss, 0);
                    }
                }
                SFSObject obj = new SFSObject();
                obj.PutSFSArray("bets", betArray);
                obj.PutInt("section", section);
                obj.PutInt("tab_index", tripleBetTabIndex);
                obj.PutUtfString("cmd", "randomBet");

                balance += prevRandBets;
                inPlay -= prevRandBets;

                int totalBet = 0;
                bool hasError = false;
                if ((object)betArray != null && betArray.Count > 0)
                {
                    foreach (SFSObject data in betArray)
                    {
                        bool singleEr = false;
                        int chips = data.GetInt("bet");
                        String seatNo = data.GetText("seat");
                        switch (seatNo.Length)
                        {
                            case 1:
                                if (chips > singleBetLimit)
                                {
                                    singleEr = true;
                                }
                                break;
                            case 2:
                                if (chips > doubleBetLimit)
                                {
                                    singleEr = true;
                                }
                                break;
                            case 3:
                                if (chips > tripleBetLimit)
                                {
                                    singleEr = true;
                                }
                                break;
                            default:
                                break;
                        }

                        if (!singleEr)
                        {
                            seatBetDict[seatNo] = chips;
                            UpdateChipsOnSeat(seatNo, chips);
                            totalBet += chips;
                        }
                        else
                        {
                            hasError = singleEr;
                        }
                    }
                }
                balance -= totalBet;
                inPlay += totalBet;
                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);

                if (hasError)
                {
                    UpdateStatusMsg(Constants_JJ.MAX_LIMIT_REACHED);
                }

            }
        }

        /// <summary>
        /// Doubles seats in dictionary order while the running total of their stakes fits balance.
        /// With A 20, B 30, C 50 and balance 60, the totals 20, 50 and 100 double A and B, charge
        /// 50, and report not enough points. A seat whose doubled stake breaks its limit keeps its
        /// old stake.
        /// </summary>
        public void SendDoubleRequest(System.Action<Exception> onError)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                    ValidateDoubleBet();

                    int chipsRequired = 0;
                    List<string> seatChipsDouble = new List<string>();
                    foreach (KeyValuePair<string, int> data in seatBetDict)
                    {
                        chipsRequired += data.Value;

                        if (chipsRequired <= balance)
                        {
                            seatChipsDouble.Add(data.Key);
                        }
                    }
                    UnityEngine.Debug.Log("chipsRequired after: " + chipsRequired);
                    int totalBet = 0;
                    bool hasErr = false;
                    foreach (String ss in seatChipsDouble)
                    {

                        // Fetch chip
                        bool hasError = false;
                        int currentChip = 0;

                        if (seatBetDict.ContainsKey(ss))
                        {
                            currentChip = seatBetDict[ss];
                        }
                        int doubledChips = currentChip * 2;
                        UnityEngine.Debug.Log("doubledChips: " + doubledChips + ",tripleBetLimit: " + tripleBetLimit);

                        switch (ss.Length)
                        {
                            case 1:
                                if (doubledChips > singleBetLimit)
                                {
                                    hasError = true;
                                }
                                break;
                            case 2:
                                if (doubledChips > doubleBetLimit)
                                {
                                    hasError = true;
                                }
                                break;
                            case 3:
                                if (doubledChips > tripleBetLimit)
                                {
                                    hasError = true;
                                }
                                break;
                            default:
                                break;
                        }

                        if (!hasError)
                        {
                            UpdateChipsOnSeat(ss, doubledChips);
                            seatBetDict[ss] = doubledChips;
                            // Doubling charges the seat's current stake once more, so totalBet
                            // adds currentChip and not doubledChips.
                            totalBet += currentChip;
                        }
                        else
                        {
                            hasErr = hasError;
                        }
                    }


                    UnityEngine.Debug.Log("chipsRequired: " + chipsRequired + ", balance: " + balance);
                    if (chipsRequired > balance)
                    {
                        UpdateStatusMsg(Constants_JJ.NOT_ENOUGH_POINTS);
                    }

                    if (hasErr)
                    {
                        UpdateStatusMsg(Constants_JJ.MAX_LIMIT_REACHED);
                    }

                    balance -= totalBet;
                    inPlay += totalBet;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);

                    // Group buttons recompute their totals after the seat amounts change.
                    UpdateTotalBalanceGroup();
                }
                catch (Exception e)
                {
                    onError.Invoke(e);
                }



            }
        }

        /// <summary>
        /// Refunds the current seat stakes, then restores the previous round's set. With 30 on the
        /// table, 50 in the previous set and balance 70, balance goes to 100 and then to 50.
        /// ValidateRebet compares the previous total with balance alone, without crediting the
        /// current stake first.
        /// </summary>
        public void SendRebetRequest(System.Action<Exception> onError)
        {
            if (gameState == GameState.COUNTDOWN)
            {

                try
                {

                    ValidateRebet();

                    int totalBet = 0;
                    int totalBetThisTime = 0;

                    List<string> seats = new List<string>();
                    foreach (KeyValuePair<string, int> data in seatBetDict)
                    {
                        totalBet += data.Value;
                        seats.Add(data.Key);
                    }

                    foreach (string ss in seats)
                    {
                        seatBetDict[ss] = 0;
                        UpdateChipsOnSeat(ss, 0);
                    }
                    balance += totalBet;
                    inPlay -= totalBet;
                    seatBetDict.Clear();

                    foreach (KeyValuePair<string, int> data in previousBetDict)
                    {

                        int chips = data.Value;
                        String seatNo = data.Key;
                        UpdateChipsOnSeat(seatNo, chips);
                        seatBetDict[seatNo] = chips;
                        totalBetThisTime += chips;

                    }

                    balance -= totalBetThisTime;
                    inPlay += totalBetThisTime;

                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);

                    // Repeat can be used once per round; the next committed bet set or clear with
                    // history enables it again.
                    EnableGameButtons(ButtonType.REPEAT, false);
                }
                catch (Exception e)
                {
                    onError.Invoke(e);
                }
            }
        }


        //multi bet seat
        public void SendBetArrayRequest(int section, bool row, int tab, string name, System.Action<Exception> onError)
        {
            // Puts the selected chip on every seat of the named group button, so the cost is chip
            // times seat count. The group and each of its seats record the bet for undo and
            // totals.
            if (gameState == GameState.COUNTDOWN)
            {

                try
                {
                    int totalBet = 0;
                    int currentBet = betChipsController.curSelectedChip;

                    ValidateMultiBet(section, row, tab, name);

                    GroupBtn_JJ grpBtn = GameObject.Find(name).GetComponent<GroupBtn_JJ>();

                    grpBtn.GroupbetCount++;
                    grpBtn.chipValueHistory.Add(betChipsController.curSelectedChip);
                    foreach (String ss in grpBtn.ConnectButtons)
                    {
                        Button_JJ btn = GameObject.Find(ss).GetComponent<Button_JJ>();
                        btn.groupBetCount++;
                        btn.parentName.Add(name);
                        btn.lastbetGroup = row;
                        if (btn.lastbetGroup)
                        {
                            // A row group indexes childBetValue by the seat name's first character
                            // and a column group by its second, so seat "12" uses index 1 under a
                            // row and 2 under a column. The last parentName entry is this group,
                            // just added above.
                            GameObject.Find(btn.parentName[btn.parentName.Count - 1]).GetComponent<GroupBtn_JJ>().childBetValue[int.Parse((btn.name).Substring(0, 1))]++;
                        }
                        else
                        {
                            GameObject.Find(btn.parentName[btn.parentName.Count - 1]).GetComponent<GroupBtn_JJ>().childBetValue[int.Parse((btn.name).Substring(1, 1))]++;
                        }




                        currentBet = betChipsController.curSelectedChip;
                        if (seatBetDict.ContainsKey(ss))
                        {
                            currentBet += seatBetDict[ss];
                        }

                        UpdateChipsOnSeat(ss, currentBet);

                        seatBetDict[ss] = currentBet;

                        totalBet += betChipsController.curSelectedChip;
                    }

                    balance -= totalBet;
                    inPlay += totalBet;

                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);

                    UpdateTotalBalanceGroup();
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    onError.Invoke(e);
                }
            }

        }

        /// <summary>
        /// Checks affordability of the increment first, then the seat's new total against a flat
        /// 10000 cap. Balance 50 with bet 60 throws NotEnoughCoins, and a seat at 9995 with a bet
        /// of 10 throws MaxLimitReached.
        /// </summary>
        void ValidateSingleBet(int bet, String seat)
        {
            int chipsRequired = bet;

            if (chipsRequired > balance)
            {

                throw new NotEnoughCoinsException();
            }

            if (seatBetDict.ContainsKey(seat))
            {
                chipsRequired += seatBetDict[seat];
            }

            if (chipsRequired > 10000)
            {
                throw new MaxLimitReachedException();
            }
        }

        public void ValidateRandBet(int section, int randBetChip)
        {
            List<String> sectionSlots = null;
            List<String> sectionChosenSlots = new List<String>();
            int maxBetLimit = 0;
            int totalChips = 0;

            if (section == 1)
            {
                maxBetLimit = section1Slots.Count;
                sectionSlots = new List<String>(section1Slots);
            }

            foreach (string seat in sectionSlots)
            {
                if (seatBetDict.ContainsKey(seat))
                {
                    totalChips += seatBetDict[seat];
                }
            }

            for (int i = 0; i < randBetChip; i++)
            {
                int index = UnityEngine.Random.Range(0, sectionSlots.Count);
                String v = sectionSlots[index];
                sectionChosenSlots.Add(v);
                sectionSlots.Remove(v);
            }

            int requiredChips = 0;
            int requiredBets = 0;
            foreach (string item in sectionChosenSlots)
            {
                requiredChips += betChipsController.curSelectedChip;
                if (requiredChips <= balance + totalChips)
                {
                    requiredBets++;
                }
            }

            if (requiredBets <= 0)
            {
                throw new NotEnoughCoinsException();
            }
        }

        /// <summary>
        /// Throws only when no seat fits, which happens when the dictionary is empty or the first
        /// seat's stake already exceeds balance.
        /// </summary>
        public void ValidateDoubleBet()
        {
            int chipsRequired = 0;

            List<String> seatChipsDouble = new List<String>();
            foreach (KeyValuePair<string, int> data in seatBetDict)
            {
                chipsRequired += data.Value;

                if (chipsRequired <= balance)
                {
                    seatChipsDouble.Add(data.Key);
                }
            }

            if (seatChipsDouble.Count <= 0)
            {
                throw new NotEnoughCoinsException();
            }
        }

        /// <summary>
        /// Only the previous round's total is compared with balance. A previous set of 80 against
        /// balance 70 throws, even if current stakes would be refunded first.
        /// </summary>
        public void ValidateRebet()
        {
            int totalBet = 0;
            foreach (KeyValuePair<string, int> data in seatBetDict)
            {
                totalBet += data.Value;
            }

            int totalBetThisTime = 0;
            foreach (KeyValuePair<string, int> data in previousBetDict)
            {
                totalBetThisTime += data.Value;
            }

            if (totalBetThisTime > balance)
            {
                throw new NotEnoughCoinsException();
            }
        }

        /// <summary>
        /// Row bets check seats i + tab for i 0..2, so tab 2 checks "02", "12" and "22". Column
        /// bets check tab + i for i 0..3, so tab 1 checks "10" to "13". Each pass also checks chip
        /// times seat count against balance and then each seat's single-bet rules.
        /// </summary>
        public void ValidateMultiBet(int section, bool row, int tab, string seatName)
        {
            int chipsRequired = betChipsController.curSelectedChip * 10;
            String seat = null;
            if (row)
            {
                for (int i = 0; i < 3; i++)
                {
                    chipsRequired = betChipsController.curSelectedChip * 3;
                    if (chipsRequired > balance)
                    {
                        throw new NotEnoughCoinsException();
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
                    chipsRequired = betChipsController.curSelectedChip * 4;
                    if (chipsRequired > balance)
                    {
                        throw new NotEnoughCoinsException();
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
        /// Acts only in COUNTDOWN. NORMAL devices and PRINT clears without betClr return inPlay to
        /// balance. A PRINT clear after sending, with betClr set, drops inPlay because those chips
        /// went out with the bet. Repeat is then offered when a previous set exists.
        /// </summary>
        public void SendClearRequest(bool betClr = false)
        {

            if (gameState == GameState.COUNTDOWN)
            {

                switch (deviceType)
                {
                    case GameDeviceType.NORMAL:
                        balance += inPlay;
                        inPlay = 0;
                        UpdateInPlayChips(inPlay);
                        UpdateBalance(balance);
                        break;
                    case GameDeviceType.PRINT:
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
                    default:
                        break;
                }

                Clear();

                if (previousBetDict.Count > 0)
                {
                    EnableGameButtons(ButtonType.REPEAT, true);
                    SwitchDoubleBtn(false);
                }
            }
        }

        /// <summary>
        /// Refunds one bet step from a seat. It does not check the game state. When lastBet is
        /// positive the seat must already be in seatBetDict, or the lookup throws
        /// KeyNotFoundException.
        /// </summary>
        public void SendClearSingleBetRequest(int lastBet, string seat)
        {
            balance += lastBet;
            inPlay -= lastBet;

            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);

            Debug.Log(seat);
            if (lastBet > 0)
            {
                int seatBet = seatBetDict[seat];
                seatBet -= lastBet;
                seatBetDict[seat] = seatBet;
                OnUndo(seat, seatBet);
            }
        }

        /// <summary>
        /// Only single-seat buttons are updated here; a name that resolves to a group button is
        /// left as it is.
        /// </summary>
        void OnUndo(string seat, int netChips)
        {
            if (GameObject.Find(seat).GetComponent<Button_JJ>())
            {
                Button_JJ groupBtn = GameObject.Find(seat).GetComponent<Button_JJ>();
                groupBtn.OnUndo(netChips);
            }
        }

        /// <summary>
        /// Subtracts each seat's share of a group bet and refunds the sum. Seats that fall to 0
        /// stay in the dictionary with value 0, so Clear and Double are disabled only when no
        /// entries remain at all.
        /// </summary>
        public void SendUndoGroupBetRequest(Dictionary<string, int> betArray)
        {
            int totalBet = 0;
            int grpBetTemp = 0;
            if ((object)betArray != null && betArray.Count > 0)
            {
                foreach (KeyValuePair<string, int> data in betArray)
                {
                    int chips = data.Value;
                    String seatNo = data.Key;
                    totalBet += chips;
                    grpBetTemp = seatBetDict[seatNo];
                    grpBetTemp -= chips;
                    seatBetDict[seatNo] = grpBetTemp;
                    OnUndo(seatNo, grpBetTemp);
                }
            }
            balance += totalBet;
            inPlay -= totalBet;

            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);
            UpdateTotalBalanceGroup();

            if (seatBetDict.Count <= 0)
            {
                EnableGameButtons(ButtonType.CLEAR, false);
                EnableGameButtons(ButtonType.DOUBLE, false);
            }
        }

        public void DisablePlay(bool enable)
        {
            foreach (Button_JJ btn in betButtons)
            {
                btn.ClearPlay(enable);
            }
            foreach (GroupBtn_JJ grpbtn in grpBetButtons)
            {
                grpbtn.ClearPlay(enable);
            }
        }

        public void ClearGroupButtonValue()
        {
            foreach (GroupBtn_JJ grpbtn in grpBetButtons)
            {
                grpbtn.clearV();
            }
        }

        void UpdateSpinHistory(List<SpinHistory> dt)
        {
            spinHistoryDict.Clear();

            int counter = 0;
            foreach (var item in dt)
            {
                spinHistoryDict.Add(counter, item);
                counter++;
            }
        }

        /// <summary>
        /// Stopping all coroutines also ends the countdown and any pending WaitForGameOver. The
        /// state is set directly so no entry actions run.
        /// </summary>
        public void StopGame()
        {
            wheelController.ResetWheelComponents();
            wheelController.RemoveListeners();
            StopAllCoroutines();
            audioManager.StopWheelSpin();
            gameState = GameState.STOP_COUNTDOWN;
        }

        public void ClearGame()
        {
            ClearSpinHistory();
            Clear();
            betChipsController.ResetChips();
            betChipsController.SelectChip(0);
        }

        /// <summary>
        /// Clears bets and visuals only; callers are responsible for moving balance and inPlay.
        /// </summary>
        void Clear()
        {
            seatBetDict.Clear();
            ResetBetButtons();
            ClearGroupButtonValue();
        }

        public void ClearSpinHistory()
        {
            scoreCard.Reset();
            spinHistoryDict.Clear();
        }

        /// <summary>
        /// Buttons are cleared before the totals are read, and Clear empties seatBetDict before
        /// calling this, so the total is usually 0 and Clear and Double end up disabled. Info is
        /// enabled in every case.
        /// </summary>
        public void ResetBetButtons()
        {
            int totalChips = 0;
            foreach (Button_JJ button in betButtons)
            {
                button.Clear();
                if (seatBetDict.ContainsKey(button.seat))
                {
                    totalChips += seatBetDict[button.seat];
                }

            }

            if (totalChips <= 0)
            {
                EnableGameButtons(ButtonType.CLEAR, false);
                EnableGameButtons(ButtonType.DOUBLE, false);
            }

            EnableGameButtons(ButtonType.INFO, true);
        }

        /// <summary>
        /// Both dates are today's local midnight as milliseconds since 1970, computed without
        /// time-zone conversion. The "####" format prints that whole number without separators. The
        /// extra time parameter is the current UTC time in a fixed invariant format.
        /// </summary>
        public void LoadHistory(PrinterComponents.PrintType printType)
        {
            DateTime zuluTime = new DateTime(1970, 01, 01);
            DateTime lastCliamTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            TimeSpan ts = lastCliamTime - zuluTime;
            String time = ts.TotalMilliseconds.ToString("####");
            string time1 = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture);

            String url = GameController.baseURL + "printerGameResultREST/index?username=" + GameController.Instance.userName + "&game=" + gameID + "&gametype=" + UIManager.Instance.gameTimerIndex +
            "&fromDate=" + time + "&toDate=" + time + "&time=" + time1;
            Debug.Log(url);
            StartCoroutine(LoadData(url, printType));
        }

        /// <summary>
        /// The loop body returns on its first pass, so this acts as an if: the download's text when
        /// finished, otherwise the literal "not loaded".
        /// </summary>
        string jsonData(WWW url)
        {
            while (url.isDone)
            {
                return url.text;
            }
            return "not loaded";
        }

        /// <summary>
        /// Waits a frame at a time for the download, reads the "data" array and rebuilds
        /// GameController's history from scratch. Each ticket's bets are split by seat name length
        /// 1, 2 or 3 and sorted by seat name. The requested kind of print runs afterwards.
        /// </summary>
        IEnumerator LoadData(String url, PrinterComponents.PrintType printType)
        {
            string data = string.Empty;
            WWW download = new WWW(url);

            while (!download.isDone)
            {
                yield return null;
            }
            data = jsonData(download);
            LitJson.JsonData items = JsonMapper.ToObject(data);
            LitJson.JsonData itemData = items["data"];
            GameController.Instance.gameHistory.Clear();
            for (int i = 0; i < itemData.Count; i++)
            {
                int tId = (int)itemData[i]["ticketId"];
                int pCs = (int)itemData[i]["playedChips"];
                int wCs = (int)itemData[i]["winChips"];
                bool claimedd = (bool)itemData[i]["claimed"];
                int gameIdd = (int)itemData[i]["gameId"];
                double comm = (double)itemData[i]["stokezPoints"];
                string LN = (string)itemData[i]["luckyNo"];
                int PSV = (int)itemData[i]["bonusSpinVal"];
                // Every rebuilt ticket takes the same draw time from nextSpinHis instead of a
                // per-ticket value from the response.
                string drawTime = nextSpinHis;
                string ticketTime = (string)itemData[i]["ticketTime"];
                bool canceled = (bool)itemData[i]["cancelled"];
                bool hasBonus = (bool)itemData[i]["bonusSpin"];
                int sPoint = (int)itemData[i]["startChips"];
                int ePoint = (int)itemData[i]["endChips"];
                List<Bets> bet1 = new List<Bets>();
                List<Bets> bet2 = new List<Bets>();
                List<Bets> bet3 = new List<Bets>();
                List<GroupBets> grpBet = new List<GroupBets>();
                string gameID = gameIdd.ToString();
                // The mark goes into the middle as in UpdateRoomID, so game ID 123456 becomes
                // "123" + mark + "456".
                int len = gameID.Length / 2;

                string part1 = gameID.Substring(0, len);
                string part2 = gameID.Substring(len, gameID.Length - len);
                gameID = part1 + gameIDMark + part2;

                for (int x = 0; x < itemData[i]["bets"].Count; x++)
                {
                    String seatNo = (string)itemData[i]["bets"][x]["seatNo"];
                    int chips = (int)itemData[i]["bets"][x]["chips"];
                    Debug.Log(itemData[i]["bets"][x]);
                    double prize = (double)itemData[i]["bets"][x]["prize"];

                    Bets bets = new Bets(seatNo, chips, prize);
                    if (seatNo.Length == 1)
                        bet1.Add(bets);
                    else if (seatNo.Length == 2)
                        bet2.Add(bets);
                    else if (seatNo.Length == 3)
                        bet3.Add(bets);
                }

                /// sorting single bets
                bet1.Sort((x, y) => x.seatNo.CompareTo(y.seatNo));
                bet2.Sort((x, y) => x.seatNo.CompareTo(y.seatNo));
                bet3.Sort((x, y) => x.seatNo.CompareTo(y.seatNo));

                for (int y = 0; y < itemData[i]["groupBets"].Count; y++)
                {
                    String group = (string)itemData[i]["groupBets"][y]["group"];
                    String seatNo = (string)itemData[i]["groupBets"][y]["seatNo"];
                    int chips = (int)itemData[i]["groupBets"][y]["chips"];
                    double prize = (double)itemData[i]["groupBets"][y]["prize"];

                    GroupBets gBet = new GroupBets(group, seatNo, chips, prize);
                    grpBet.Add(gBet);
                }

                GameHistory tData = new GameHistory(gameID, pCs, wCs, claimedd, tId, bet1, bet2, bet3, LN, PSV, drawTime, ticketTime, canceled, comm, grpBet, hasBonus, sPoint, ePoint);
                GameController.Instance.gameHistory.Add(tData);
            }

           
            // BETSAVED prints the entry matching the stored ticketID, AUTO_CLAIM prints this
            // game's entries, and ALL_CLAIM prints the IDs listed in allClaimTickets.
            if (UIManager.Instance.printTicket)
            {
                if (printType == PrinterComponents.PrintType.BETSAVED)
                {
                    foreach (GameHistory Gdata in GameController.Instance.gameHistory)
                    {
                        if (Gdata.ticketId.ToString() == ticketID)
                        {
                            UIManager.Instance.printJob.CreateData(Gdata, printType, 0);
                        }
                    }

                }

                else if (printType == PrinterComponents.PrintType.AUTO_CLAIM)
                {
                    PrintTickets(printType);
                }

                else if (printType == PrinterComponents.PrintType.ALL_CLAIM)
                {
                    PrintAllTickets(printType);
                }
            }
        }

        /// <summary>
        /// Prints each history entry whose gameId equals this game's gameID, numbering the print
        /// jobs 0, 1, 2 in history order.
        /// </summary>
        void PrintTickets(PrinterComponents.PrintType printType)
        {
            int printIndex = 0;
            foreach (GameHistory Gdata in GameController.Instance.gameHistory)
            {
                if (Gdata.gameId == gameID)
                {

                    UIManager.Instance.printJob.CreateData(Gdata, printType, printIndex);
                    printIndex++;
                }
            }
        }

        /// <summary>
        /// The print index is the ticket's position in allClaimTickets, so a ticket absent from the
        /// history leaves a gap in the indices.
        /// </summary>
        void PrintAllTickets(PrinterComponents.PrintType printType)
        {
            for (var i = 0; i < allClaimTickets.Count; i++)
            {

                foreach (GameHistory Gdata in GameController.Instance.gameHistory)
                {
                    if (Gdata.ticketId == allClaimTickets[i])
                    {

                        UIManager.Instance.printJob.CreateData(Gdata, printType, i);
                    }
                }

            }
        }
    }
}
