/*
 * Runs a wheel betting game in repeating rounds. It books the player's stake on each seat in
 * seatBetDict. It moves chips between the shared balance and the local inPlay count as seats are
 * bet, doubled, repeated, randomised, undone or cleared, and it sends the booked bets to the
 * server as an extension request. The Update...Response methods take server results and set the
 * timer, history, bonus, tickets and balance. A countdown coroutine lowers gameTime each second
 * and steps ChangeState from COUNTDOWN to STOP_BETTING and then STOP_COUNTDOWN. A lucky result
 * waits in WaitForGameOver until gameTime reaches 0 and then spins the wheel; SpinComplete leads
 * to SHOWING_RESULT, which loops back to COUNTDOWN and reopens betting a second later, while
 * ticket history is fetched over HTTP as JSON into the shared game history for printing.
 */
using Sfs2X.Entities.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Aptitude;
using LitJson;
using AudioManager_RK = STW2.AudioManager_STW;
using Constants_RK = STW2.Constants_STW;
using InfoPanel_STW = STW2.InfoPanel_STW;
using RandomButton_RK = STW2.RandomButton_STW;
using ScoreCard_RK = STW2.ScoreCard_STW;
using Windialog_RK = STW2.Windialog_STW;

namespace RK1
{
    /// <summary>
    /// The audioManager property fetches AudioManager_RK with GetComponent on every use. This
    /// attribute keeps one on the same GameObject, so sound calls and the mute in InitGame have a
    /// component to reach.
    /// </summary>
    [RequireComponent(typeof(AudioManager_RK))]
    public class GameRK : MonoBehaviour, GameUtil.GameCentre
    {
        #region variables
        /// <summary>
        /// Current phase of the round. SendBetRequest, SendRandomBetRequest, SendDoubleRequest,
        /// SendRebetRequest, SendBetArrayRequest and SendClearRequest act only in COUNTDOWN. The
        /// countdown loop runs only in COUNTDOWN or STOP_BETTING, and PlayMusic stays silent while
        /// the state is NULL. PopulateResetData and UpdateResetResponse assign it directly, which
        /// skips the button changes made in ChangeState.
        /// </summary>
        GameUtil.GameState gameState;
        /// <summary>
        /// InitGame sets this before the INITIATED state reads it. NORMAL or PRINT decides whether
        /// the bet button is shown, whether stakes are refunded at stop betting, how a clear treats
        /// inPlay, and which server command carries the bets.
        /// </summary>
        GameUtil.GameDeviceType deviceType;
        /// <summary>
        /// UNIQUE opens this game's own infoPanel, and any other value opens the shared UIManager
        /// info panel. The same choice picks which history view is refreshed after claim, claim-all
        /// and cancel responses.
        /// </summary>
        public GameUtil.InfoPanelType infoPanelType;

        /// <summary>
        /// Serialises the read-modify-write of gameTime in UpdateGameTimer.
        /// </summary>
        [Space] private readonly object lock_ = new object();

        #region UI
        [Header("Wheel Components")]
        public WheelController_RK wheelController;
        /// <summary>
        /// Spin history keyed by position in the server's list, starting at 0. UpdateSpinHistory
        /// and UpdateInitResponse rebuild it from scratch, and the score card draws from it. In
        /// UpdateInitResponse, entry 0 also sets where the wheel rests.
        /// </summary>
        Dictionary<int, GameUtil.SpinHistory> spinHistoryDict = new Dictionary<int, GameUtil.SpinHistory>();

        [Header("Button Components")]
        public GameObject singleBetPrefab;
        /// <summary>
        /// Seat buttons in inspector order. InitSingleButtons gives them the seat strings "1", "2"
        /// and so on in that order.
        /// </summary>
        public Button[] betButtonsList;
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
        [Space]
        public Button[] randomButton;
        [Space]
        public Button infoBtn;
        [Space]
        public Sprite btnEnableSprite;
        public Sprite btnDiableSprite;
        /// <summary>
        /// Static, so one list serves every GameRK instance. It is emptied on INITIATED, and
        /// DisableInputFields and ResetBetButtons walk it to reach each seat button.
        /// </summary>
        internal static List<Button_RK> betButtons = new List<Button_RK>();
        /// <summary>
        /// sectionSlots holds the seats "0" to "9", filled by InitSecBetSlots. Random bets copy
        /// this list and draw distinct seats from the copy.
        /// </summary>
        [HideInInspector]
        List<string> sectionSlots = new List<string>();

        /// <summary>
        /// seatBetDict: contains the seat value and bet chip value for that seat
        /// previousBetDict: store the previous seat value and bet value
        /// multiBetHistory: contains historical bets got from server.
        /// </summary>
        public Dictionary<string, int> seatBetDict = new Dictionary<string, int>();
        /// <summary>
        /// Replaced with a copy of seatBetDict whenever a non-empty book is submitted, or a round
        /// reset arrives while bets are booked. SendRebetRequest lays it back down, and
        /// EnableBettingState enables REPEAT only when it holds entries.
        /// </summary>
        public Dictionary<string, int> previousBetDict = new Dictionary<string, int>();
        /// <summary>
        /// UpdateDeleteResponse removes the entry whose ticketID matches a cancelled ticket.
        /// </summary>
        public LinkedList<GameUtil.MultiBet> multiBetHistory = new LinkedList<GameUtil.MultiBet>();

        /// <summary>
        /// Looked up afresh on each access rather than cached. RequireComponent on the class keeps
        /// the lookup from coming back empty.
        /// </summary>
        internal AudioManager_RK audioManager
        {
            get
            {
                return GetComponent<AudioManager_RK>();
            }
        }
        [Space]
        [Header("Bet Chips")]
        public BetChipController_RK betChipsController;

        /// <summary>
        /// gameTime below holds the seconds left in the round. Init, reset and current-time
        /// responses overwrite it. UpdateGameTimer lowers it by one per countdown tick and never
        /// below 0, and WaitForGameOver holds the spin until it reaches 0.
        /// </summary>
        [Space]
        [Header("Timer Components")]
        [Range(0, 180)]
        public int gameTime;//intial game time.
        /// <summary>
        /// Full round length from the init response. UpdateTimer divides by it to fill timerBG.
        /// </summary>
        public int totalGameTime;//Game time based on diff. elements.
        public int gameTimeR { get { return gameTime; } set { gameTime = value; } }

        public string gameName;
        public string gameNameR { get { return gameName; } }
        public string gameID;

        [Space]
        public Color normalTimeColor;
        public Color lastChanceTimeColor;
        public Color noBetTimeColor;

        [Space]
        public Text timerTxt;
        public Image timerBG;

        [Space]
        public Text inplayTxt;
        public Text winTxt;
        public Text balanceTxt;
        public Text roomIDTxt;

        [Space]
        [Header("StatusMsg")]
        public Text statusMsgTxt;
        public GameObject instructionPanel;

        [Space]
        public ScoreCard_RK scoreCard;
        /// <summary>
        /// Text spliced into the middle of room IDs by UpdateRoomID and of history game IDs by
        /// LoadData.
        /// </summary>
        public string gameIDMark;

        [Space]
        public GameObject buttonBlocker;
        #endregion

        #region Info components

        [Space]
        [Header("Info Components")]
        public Transform infoLayer;
        public Windialog_RK winDialog;
        public InfoPanel_STW infoPanel;


        #endregion

        [HideInInspector]
        public string nextSpin;
        [HideInInspector]
        public string nextSpinHis;
        [HideInInspector]
        public string ticketID;

        /// <summary>
        /// Both are handed to the wheel when a spin starts. UpdateInitResponse sets bonusValue to 1
        /// when there is no bonus. UpdateLuckyResponse and UpdateBonusResponse store the server
        /// value as given.
        /// </summary>
        public bool bonusSpin;
        public int bonusValue;

        /// <summary>
        /// Chips taken out of balance by local bets this round and not yet given back. Every local
        /// bet lowers balance and raises this by the same net amount, and undo and clear move it
        /// back. The PRINT clear after a submitted ticket, UpdateStopBettingResponse and
        /// EnableBettingState zero it without a refund.
        /// </summary>
        int inPlay = 0;
        /// <summary>
        /// StartLuckyDraw saves this win data, and SHOWING_RESULT reads it to build the win dialog.
        /// winNumer keeps the last lucky number.
        /// </summary>
        GameUtil.TotalWinAmount winTotal;
        float totalWinAmount;
        string winNumer;

        /// <summary>
        /// Largest total that one single-character seat may carry. It comes from the init response
        /// and is checked by single, random, double and odd/even bets.
        /// </summary>
        private int singleBetLimit;

        [Header("Printer Components")]
        public GameObject drawTimePanel;
        public Text drawTime;
        [Space]
        public Sprite rulesPage;
        [Space]
        public Text currentDate;
        public GameObject balanceAnim;
        public ParticleSystem coinPS;
        #endregion

        /// <summary>
        /// Reads and writes the shared GameController's playerBalance, so every change made here is
        /// visible outside this game. UpdateBalance only redraws labels and does not set this.
        /// </summary>
        public float balance
        {
            get { return Aptitude.GameController.Instance.playerBalance; }
            set { Aptitude.GameController.Instance.playerBalance = value; }
        }

        /// <summary>
        /// Mirrors the shared GameController's playerBonus flag in both directions.
        /// </summary>
        public bool playerBonus
        {
            get { return Aptitude.GameController.Instance.playerBonus; }
            set { Aptitude.GameController.Instance.playerBonus = value; }
        }

        /// <summary>
        /// Refreshes the on-screen date and clock every frame, using a 12-hour clock with an AM/PM
        /// marker.
        /// </summary>
        private void Update()
        {
            currentDate.text = DateTime.Now.ToString("dd-MM-yyyy") + " " + DateTime.Now.ToString("hh:mm:ss tt");

        }
        /// <summary>
        /// Handles kept so that a new status message or a new lucky result can stop the running
        /// coroutine before its replacement starts.
        /// </summary>
        IEnumerator messageIenum;
        IEnumerator waitForGame;

        /// <summary>
        /// Central state machine. gameState is assigned before the switch, so code inside a branch
        /// already sees the new state. SHOWING_RESULT calls back into this method for COUNTDOWN and
        /// schedules EnableBettingState one second later, which is how a round loops back to
        /// betting. STOP_COUNTDOWN and any state without a case only update gameState.
        /// </summary>
        private void ChangeState(GameUtil.GameState gameS)
        {
            gameState = gameS;
            switch (gameS)
            {
                case GameUtil.GameState.INITIATED:

                    // PRINT devices submit bets with the bet button. On NORMAL devices
                    // UpdateStopBettingResponse sends the bets, so the button is hidden.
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
                    instructionPanel.SetActive(false);
                    infoPanel.EnablePanel(false);
                    betButtons.Clear();

                    // Each button plays its sound and then runs its handler. The bet button below
                    // runs its handler first and plays the sound after.
                    clearBtn.onClick.AddListener(() =>
                    {
                        PlayMusic(GameUtil.Music.UNDO);
                        OnClearBtnClick();
                    });

                    doubleBtn.onClick.AddListener(() =>
                    {
                        PlayMusic(GameUtil.Music.CHIPS);
                        OnDoubleBtnClick();
                    });

                    repeatBtn.onClick.AddListener(() =>
                    {
                        PlayMusic(GameUtil.Music.CHIPS);
                        OnRepeatBtnClick();
                    });
                    evenBtn.onClick.AddListener(() =>
                    {
                        PlayMusic(GameUtil.Music.CHIPS);
                        OnEvenBtnClick();
                    });

                    oddBtn.onClick.AddListener(() =>
                    {
                        PlayMusic(GameUtil.Music.CHIPS);
                        OnOddBtnClick();
                    });

                    infoBtn.onClick.AddListener(() =>
                    {
                        PlayMusic(GameUtil.Music.CHIPS);
                        OnInfoBtnClick();
                    });

                    betBtn.onClick.AddListener(() =>
                    {
                        OnBetBtnClick();
                        PlayMusic(GameUtil.Music.CHIPS);
                    });

                    // Every action button starts disabled. COUNTDOWN turns on EVEN, ODD and INFO,
                    // and EnableBettingState turns on REPEAT when a saved book exists.
                    EnableGameButtons(GameUtil.ButtonType.INFO, false);
                    EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                    EnableGameButtons(GameUtil.ButtonType.REPEAT, false);
                    EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
                    EnableGameButtons(GameUtil.ButtonType.EVEN, false);
                    EnableGameButtons(GameUtil.ButtonType.ODD, false);
                    EnableGameButtons(GameUtil.ButtonType.BET, false);

                    balanceAnim.SetActive(false);
                    coinPS.gameObject.SetActive(false);
                    wheelController.Reset();
                    InitButtonPanels();
                    EnableBlocker(true);
                    scoreCard.Reset();
                    betChipsController.ResetChips();
                    betChipsController.SelectChip(0);
                    UpdateInPlayChips(0);
                    UpdateWinChips(0f);
                    EnableWinLabel(false);
                    winDialog.DisablePanel();
                    UpdateBalance(balance);
                    UpdateStatusMsg(string.Empty);
                    break;
                // Opens the odd/even and info buttons. SHOWING_RESULT also enters here, and the
                // blocker stays up until the delayed EnableBettingState lowers it.
                case GameUtil.GameState.COUNTDOWN:
                    
                    EnableGameButtons(GameUtil.ButtonType.EVEN, true);
                    EnableGameButtons(GameUtil.ButtonType.ODD, true);
                    infoPanel.EnablePanel(false);
                    EnableGameButtons(GameUtil.ButtonType.INFO, true);
                    break;
                // On NORMAL devices the stake still in play is refunded and cleared here. The
                // server-side bet was already sent and is no longer in play.
                case GameUtil.GameState.STOP_BETTING:
                    switch (deviceType)
                    {
                        case GameUtil.GameDeviceType.NORMAL:
                            balance += inPlay;
                            seatBetDict.Clear();
                            inPlay = 0;
                            UpdateInPlayChips(inPlay);
                            UpdateBalance(balance);
                            Clear();
                            break;
                    }

                    // Closing the game stays disabled from here until SHOWING_RESULT enables it
                    // again.
                    Aptitude.UIManager.Instance.header.EnableCloseGameBtn(false);

                    wheelController.ResetWheelComponents();

                    PlayMusic(GameUtil.Music.NO_MORE_BET);
                    infoPanel.EnablePanel(false);
                    EnableBlocker(true);
                    Aptitude.UIManager.Instance.EnablePanelContainer();
                    DisableInputFields();

                    // These disables run after the Clear call above. On NORMAL devices its
                    // ResetBetButtons re-enables INFO, so running them first would leave INFO
                    // clickable during stop betting.
                    EnableGameButtons(GameUtil.ButtonType.INFO, false);
                    EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                    EnableGameButtons(GameUtil.ButtonType.REPEAT, false);
                    EnableGameButtons(GameUtil.ButtonType.EVEN, false);
                    EnableGameButtons(GameUtil.ButtonType.ODD, false);
                    EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
                    break;
                // Clears the previous result highlight before the wheel turns.
                case GameUtil.GameState.SPINNING:
                    wheelController.highlight.ResetResult();
                    break;
                case GameUtil.GameState.SHOWING_RESULT:

                    EnableWinLabel(true);
                    scoreCard.ShowSpinHistory(spinHistoryDict);

                    // A positive win shows the dialog, the balance animation and the highlight. A
                    // win of 900 or more also starts the coin burst. With no win, only the history
                    // and balance refresh.
                    if (totalWinAmount > 0)
                    {
                        UpdateStatusMsg(Constants_RK.YOU_WIN);
                        PlayMusic(GameUtil.Music.WIN);
                        winDialog.SetWinData(totalWinAmount, winTotal);
                        balanceAnim.SetActive(true);
                        wheelController.highlight.highlightBG.SetActive(true);
                        if (totalWinAmount >= 900)
                            ThrowCoins();

                    }

                    UpdateBalance(balance);
                    Aptitude.UIManager.Instance.header.EnableCloseGameBtn(true);
                    EnableGameButtons(GameUtil.ButtonType.INFO, true);
                    // The round returns to COUNTDOWN at once, while the blocker raised at stop
                    // betting stays up until EnableBettingState runs. Invoke finds that method by
                    // its name string, so the string must follow any rename.
                    ChangeState(GameUtil.GameState.COUNTDOWN);
                    Invoke("EnableBettingState", 1f);
                    break;

            }

        }

        /// <summary>
        /// The particle object is switched on before Play, because a particle system on an inactive
        /// GameObject does not emit.
        /// </summary>
        public void ThrowCoins()
        {
            coinPS.gameObject.SetActive(true);
            coinPS.Play();
            PlayMusic(GameUtil.Music.COIN_ANIMATION);
        }

        /// <summary>
        /// disable the inputfield for the mobile before bet
        /// </summary>
        internal void DisableInputFields()
        {
            // Stops typed input on every seat button once betting closes.
            foreach (Button_RK b in betButtons)
            {
                b.DisableInputField();
            }
        }

        /// <summary>
        /// Enable or disable blocker while motors are running.
        /// </summary>
        void EnableBlocker(bool v)
        {
            // The blocker is raised at INITIATED and at stop betting, and only EnableBettingState
            // lowers it.
            buttonBlocker.SetActive(v);
        }

        /// <summary>
        /// Reopens betting for a new round. It redraws the balance and shows the place-bets prompt.
        /// It also wipes last round's book and in-play count without changing balance, then
        /// re-enables the seat displays and lowers the blocker.
        /// </summary>
        void EnableBettingState()
        {
            UpdateBalance(balance);
            PlayMusic(GameUtil.Music.PLACE_BETS);
            UpdateStatusMsg(Constants_RK.PLACE_YOUR_CHIPS);
            audioManager.PlayMusic(GameUtil.Music.PLACE_BETS);

            // REPEAT comes on only when there is a saved book to lay down again.
            if (previousBetDict.Count > 0)
            {
                EnableGameButtons(GameUtil.ButtonType.REPEAT, true);
            }
            inPlay = 0;
            seatBetDict.Clear();

            UpdateInPlayChips(inPlay);
            ResetBetButtons();
            EnableBlocker(false);
            wheelController.ShowBonusOnReset();
        }

        /// <summary>
        /// Entry point for a session. Mute, device type and game ID are set before ChangeState,
        /// because the INITIATED branch reads deviceType to show or hide the bet button.
        /// </summary>
        public void InitGame(string gID, GameUtil.GameDeviceType gt)
        {
            audioManager.Mute(UIManager.Instance.muteB);
            deviceType = gt;
            gameID = gID;
            ChangeState(GameUtil.GameState.INITIATED);
        }

        void InitSecBetSlots()
        {
            // Seat names "0" to "9" as strings, which form the pool for random bets.
            for (int i = 0; i < 10; i++)
            {
                sectionSlots.Add(i.ToString());
            }
        }

        void InitButtonPanels()
        {
            InitSingleButtons();
            InitRandomBetUI(randomButton, 1);
            InitSecBetSlots();
        }

        void InitSingleButtons()
        {
            // Seats are numbered from 1 in betButtonsList order. UpdateChipsOnSeat and OnUndo find
            // buttons with GameObject.Find, which matches GameObject names, not this seat field.
            int i = 1;
            foreach (Button b in betButtonsList)
            {
                Button_RK bet = b.GetComponent<Button_RK>();
                bet.Reset();
                bet.InitButton();
                b.GetComponent<Button_RK>().seat = i.ToString();
                i++;
            }
        }

        public GameObject GetSeatBySeatNo(string seatNo)
        {
            // GameObject.Find searches active objects by name and returns null when none matches.
            return GameObject.Find(seatNo);
        }

        void InitRandomBetUI(Button[] randButtons, int section)
        {
            // randButton is copied inside the loop so each listener keeps its own button.
            // totalButtons is read when the button is clicked, not when the listener is added.
            for (int i = 0; i < randButtons.Length; i++)
            {
                Button randButton = randButtons[i];
                randButtons[i].onClick.AddListener(() =>
                {
                    PlayMusic(GameUtil.Music.BUTTON);
                    RandBet(section, randButton.GetComponent<RandomButton_RK>().totalButtons, randButton);
                });
            }
        }

        public void RandBet(int section, int randomChip, Button button)
        {
            // A FULL placement shows nothing, while PARTIAL and NONE both show the
            // not-enough-points message.
            GameUtil.RandomBet randBt = GenRandomBet(section, randomChip, OnError);
            bool hasPlaced = false;
            bool hasPartialPlaced = false;
            switch (randBt)
            {
                case GameUtil.RandomBet.FULL:
                    hasPlaced = true;
                    break;
                case GameUtil.RandomBet.PARTIAL:
                    hasPlaced = true;
                    hasPartialPlaced = true;
                    break;
                case GameUtil.RandomBet.NONE:
                    hasPlaced = false;
                    break;
            }

            if (!hasPlaced)
            {
                UpdateStatusMsg(Constants_RK.NOT_ENOUGH_POINTS);
            }
            else if (hasPartialPlaced)
            {
                UpdateStatusMsg(Constants_RK.NOT_ENOUGH_POINTS);
            }
        }

        /// <summary>
        /// Based on the bets placed for the selected button that can be placed is determined and created a array list 
        /// with the bet placed for the button is been selected.
        /// </summary>
        /// <param name="section"></param>
        /// <param name="chip"></param>
        /// <param name="onError"></param>
        /// <returns></returns>
        public GameUtil.RandomBet GenRandomBet(int section, int chip, Action<Exception> onError)
        {
            // Places up to chip random bets of the selected chip on distinct seats among "0" to
            // "9". Stakes already on those seats count as spendable, because SendRandomBetRequest
            // refunds them first. balanceBefore is kept because that call changes balance.
            // Example: balance 30, 10 already on seat "3", selected chip 10 and five picks. The
            // budget is 40; running costs 10, 20, 30 and 40 fit but 50 does not. Four seats are
            // sent, and 50 > 40 returns PARTIAL.
            int totalRandbets = 0;

            ISFSArray randomSeats = new SFSArray();
            int currentPickedChips = 0;
            float balanceBefore = balance;
            try
            {
                // Throws NotEnoughCoinsException when not even one pick fits, so nothing below
                // runs and onError reports the failure.
                ValidateRandBet(section, chip);

                List<string> alwaysAvailableSlots = null;
                List<string> slotsToBePlaced = new List<string>();
                int numberOfAvailableSlots = 0;

                numberOfAvailableSlots = sectionSlots.Count;
                alwaysAvailableSlots = new List<string>(sectionSlots);

                List<string> previousRandSeatList = new List<string>();
                // Book entries inside the pool are summed and listed so that SendRandomBetRequest
                // can refund and wipe them.
                foreach (string thisSeat in alwaysAvailableSlots)
                {
                    if (seatBetDict.ContainsKey(thisSeat))
                    {
                        currentPickedChips += seatBetDict[thisSeat];
                        previousRandSeatList.Add(thisSeat);
                    }
                }
                // Each pick is removed from the copy, so the chosen seats are distinct.
                for (int j = 0; j < chip; j++)
                {
                    int randomIndex = UnityEngine.Random.Range(0, alwaysAvailableSlots.Count);
                    string seat = alwaysAvailableSlots[randomIndex];
                    slotsToBePlaced.Add(seat);
                    alwaysAvailableSlots.Remove(seat);
                }
                foreach (string sectionSlot in slotsToBePlaced)
                {
                    totalRandbets += betChipsController.curSelectedChip;
                    // A running total is compared on each pick, so picks stop fitting from the
                    // first one that overshoots. Every pick costs the same chip, so which seats
                    // were drawn does not change how many fit.
                    if (totalRandbets <= balance + currentPickedChips)
                    {
                        ISFSObject seats = new SFSObject();
                        seats.PutText("seat", sectionSlot);
                        seats.PutInt("bet", betChipsController.curSelectedChip);
                        randomSeats.AddSFSObject(seats);
                    }
                }
                SendRandomBetRequest(section, randomSeats, 1, currentPickedChips, previousRandSeatList);
            }
            catch (Exception e)
            {
                onError(e);
            }
            if (totalRandbets <= balanceBefore + currentPickedChips) return GameUtil.RandomBet.FULL;
            else if (randomSeats.Count > 0) return GameUtil.RandomBet.PARTIAL;
            else return GameUtil.RandomBet.NONE;
        }
        public void OnError(Exception e)
        {
            // MaxLimitReachedException gets the max-limit message and popup. Every other exception
            // type is reported as not enough points.
            if (e is GameUtil.MaxLimitReachedException)
            {
                UpdateStatusMsg(Constants_RK.MAX_LIMIT_REACHED);
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants_RK.MAX_LIMIT_REACHED);
            }
            else
            {
                UpdateStatusMsg(Constants_RK.NOT_ENOUGH_POINTS);
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants_RK.NOT_ENOUGH_POINTS);
            }
        }

        public void EnableGameButtons(GameUtil.ButtonType buttonType, bool enable)
        {
            // Each case sets interactable and swaps between the enabled and disabled sprites. INFO
            // keeps its sprite.
            switch (buttonType)
            {
                case GameUtil.ButtonType.BET:
                    betBtn.interactable = enable;
                    betBtn.image.sprite = enable ? btnEnableSprite : btnDiableSprite;
                    break;
                case GameUtil.ButtonType.CLEAR:
                    clearBtn.interactable = enable;
                    clearBtn.image.sprite = enable ? btnEnableSprite : btnDiableSprite;
                    break;
                case GameUtil.ButtonType.REPEAT:
                    repeatBtn.interactable = enable;
                    repeatBtn.image.sprite = enable ? btnEnableSprite : btnDiableSprite;
                    break;
                case GameUtil.ButtonType.DOUBLE:
                    doubleBtn.interactable = enable;
                    doubleBtn.image.sprite = enable ? btnEnableSprite : btnDiableSprite;
                    break;
                case GameUtil.ButtonType.EVEN:
                    evenBtn.interactable = enable;
                    evenBtn.image.sprite = enable ? btnEnableSprite : btnDiableSprite;
                    break;
                case GameUtil.ButtonType.ODD:
                    oddBtn.interactable = enable;
                    oddBtn.image.sprite = enable ? btnEnableSprite : btnDiableSprite;
                    break;
                case GameUtil.ButtonType.INFO:
                    infoBtn.interactable = enable;
                    break;
            }
        }

        void OnClearBtnClick()
        {
            SendClearRequest(false);
        }
        void OnDoubleBtnClick()
        {
            SendDoubleRequest(OnError);
        }
        void OnRepeatBtnClick()
        {
            SendRebetRequest(OnError);
        }
        void OnEvenBtnClick()
        {
            SendBetArrayRequest(1, true, 1, GameUtil.ButtonType.EVEN, OnError);
        }
        void OnOddBtnClick()
        {
            SendBetArrayRequest(1, true, 1, GameUtil.ButtonType.ODD, OnError);
        }
        public void OnBetBtnClick()
        {
            // Submits the book, then clears with betClr true. On PRINT that zeroes inPlay without
            // a refund, so the chips just submitted stay deducted from balance. The clear only
            // acts in COUNTDOWN.
            SendAllBetRequest();
            SendClearRequest(true);         
        }
        void OnInfoBtnClick()
        {
            // UNIQUE panels open locally. Otherwise the shared panel opens with this gameID and
            // the rules page sprite.
            if (infoPanelType == GameUtil.InfoPanelType.UNIQUE)
            {
                infoPanel.EnablePanel(true);
            }
            else
            {
                Aptitude.UIManager.Instance.EnableInfoPanel(gameID, rulesPage);
            }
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

        void UpdateBalance(float data)
        {
               // The local label is optional, and Unity's null check skips a missing reference.
               // The shared UIManager balance is always updated.
               if (balanceTxt)
               {
                   balanceTxt.text = data.ToString();
               }
               UIManager.Instance.UpdateBalance(data);
        }

        public void UpdateRoomID(string roomid)
        {
            // Splits the ID in half and inserts gameIDMark between the halves; an odd length puts
            // the extra character in the second half. With a mark of "-", "123456" gives
            // "123-456", "12345" gives "12-345" and "7" gives "7-".
            if (roomid.Length >= 2)
            {
                int half = roomid.Length / 2;
                string first = roomid.Substring(0, half);
                string second = roomid.Substring(half, roomid.Length - half);
                roomid = first + gameIDMark + second;
            }
            else
            {
                roomid = roomid + gameIDMark;
            }
            roomIDTxt.text = roomid;
        }

        void UpdateNextSpinTxt(string data)
        {
            drawTime.text = data;
        }

        public void UpdateStatusMsg(string msg)
        {
            // Stops the running timer before starting a new one. A newer message then gets a full
            // three seconds, and the older timer cannot hide it early.
            if (messageIenum != null)
                StopCoroutine(messageIenum);
            statusMsgTxt.text = msg;
            messageIenum = ShowInstructionPanel();
            StartCoroutine(messageIenum);
        }

        IEnumerator ShowInstructionPanel()
        {
            instructionPanel.SetActive(true);
            yield return new WaitForSeconds(3f);
            HideInstructionPanel();
        }

        void HideInstructionPanel()
        {
            instructionPanel.SetActive(false);
        }

        IEnumerator WaitForGameOver(string lucky, float winAmount, GameUtil.TotalWinAmount totalWin, bool hasWin, float balance)
        {
            // Polls once per frame until the countdown hits 0. A lucky result that arrives early
            // therefore waits for the round to end before the wheel spins.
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
            winNumer = lucky;
            StartLuckyDraw(lucky, winAmount, totalWin);

            // A reset that arrived while the timer was running is applied now, after the spin has
            // started. Its flag is cleared so it runs only once.
            if (resetData != null && resetData.hasData)
            {
                PopulateResetData();
                resetData.hasData = false;
            }
        }

        void StartLuckyDraw(string winNum, float winAmount, GameUtil.TotalWinAmount totalW)
        {
            // Win data is stored before the state change, because SHOWING_RESULT, reached after
            // the spin, reads it.
            winTotal = totalW;
            totalWinAmount = winAmount;
            ChangeState(GameUtil.GameState.SPINNING);
            wheelController.StartSpin(winNum, bonusSpin, bonusValue);
        }

        internal void SpinComplete()
        {
            ChangeState(GameUtil.GameState.SHOWING_RESULT);
        }

        public void PlayMusic(GameUtil.Music music)
        {
            // Sounds are dropped only in the NULL state.
            if (gameState != GameUtil.GameState.NULL)
            {
                audioManager.PlayMusic(music);
            }
        }

        /// <summary>
        /// Reset held back by UpdateResetResponse while gameTime was above 0. Its hasData flag
        /// marks it as waiting.
        /// </summary>
        GameUtil.ResetData resetData;

        public void PopulateResetData()
        {
            // Applies the next round's reset with the same steps as the immediate branch of
            // UpdateResetResponse, minus its first-game EnableBettingState.
            UpdateNextSpinTxt(resetData.nextSpin);

            if (countdownTimerCo != null)
                StopCoroutine(countdownTimerCo);

            // The countdown enumerator is created here, but its body runs only once it is started
            // below. The loop condition therefore sees the gameTime and gameState set in between.
            countdownTimerCo = StartCountdown();
            // The book from the round just closed becomes the repeat set, but only if it holds
            // bets.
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
            UpdateTimer(gameTime, GameUtil.TimeFormat.MIN_SEC);
            Aptitude.GameController.Instance.lagProcessed = false;
            // Set directly rather than through ChangeState, so no buttons change here. Betting
            // reopens through SHOWING_RESULT's delayed EnableBettingState.
            gameState = GameUtil.GameState.COUNTDOWN;
            StopCoroutine(countdownTimerCo);
            StartCoroutine(countdownTimerCo);
            // Asks the server for the current second so that UpdateCurrentTimeResponse can correct
            // the local count.
            SendCurrentTimeRequest();
        }

        public void UpdateAdjustPointResponse(float data)
        {
            // Deducts a server adjustment. If balance covers it, it is subtracted directly. If
            // only balance plus inPlay covers it, an alert is shown and the current bets are
            // cleared first, which refunds inPlay in COUNTDOWN. Example in COUNTDOWN: balance 50,
            // inPlay 30, deduction 70. The clear lifts balance to 80, and taking 70 leaves 10.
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

        public void UpdateTransferPointResponse(float data)
        {
            // Adds a server transfer to the shared balance and announces it.
            balance += data;
            UpdateBalance(balance);
            Debug.Log(data);
            UpdateStatusMsg("Rs." + data + " has been added to your balance.");
        }

        /// <summary>
        /// True from the init response until the first lucky result arrives. UpdateResetResponse
        /// uses it to open betting itself when no spin of this session will do so.
        /// </summary>
        bool firstGame;
        /// <summary>
        /// Sets up the session from the server's init data: round lengths, draw time, single-seat
        /// limit, history, bonus, room ID and the running countdown. The countdown coroutine is
        /// started last, after the state is set, because its loop only runs in COUNTDOWN or
        /// STOP_BETTING.
        /// </summary>
        public void UpdateInitResponse(float bal, int inplay, string roomID, int gTime, string rules, int singleBetL,
            int doubleBetL, int tripleBetL, bool powerSpinM, int powerSpinV, List<GameUtil.SpinHistory> spinHistory,
            bool gameStarted, GameUtil.PreviousSpinDetails psd, string spinID, string nextSpin, int totalGameT, string cardData, int roundData)
        {
            firstGame = true;

            totalGameTime = totalGameT;
            UpdateNextSpinTxt(nextSpin);
            singleBetLimit = singleBetL;
            gameTime = gTime;
            int i = 0;
            spinHistoryDict.Clear();
            // The first history entry sets where the wheel rests.
            foreach (GameUtil.SpinHistory sp in spinHistory)
            {
                string lucky = sp.luckyNo;
                spinHistoryDict.Add(i, sp);
                if (i == 0)
                {
                    wheelController.SetWinPos(lucky);
                }
                i++;
            }
            scoreCard.ShowSpinHistory(spinHistoryDict);

            // Joining with 5 seconds or fewer left goes straight to STOP_BETTING, the same cutoff
            // the countdown applies. Otherwise betting opens at once.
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
            UpdateTimer(gameTime, GameUtil.TimeFormat.MIN_SEC);
            UpdateInPlayChips(inplay);
            this.bonusSpin = powerSpinM;
            // Without a bonus, the wheel gets a value of 1.
            this.bonusValue = bonusSpin ? powerSpinV : 1;
            UpdateBalance(balance);
            countdownTimerCo = StartCountdown();
            StartCoroutine(countdownTimerCo);
        }

        public void UpdateCurrentTimeResponse(int sec)
        {
            // The server time replaces the local count, and the countdown keeps ticking from the
            // new value.
            gameTime = sec;
            UpdateTimer(sec, GameUtil.TimeFormat.MIN_SEC);
        }
        public void UpdateRoundTwoResponse(int sec, Dictionary<string, int> seatBet)
        {
        }

        public void UpdateLuckyResponse(string luckyNumber, bool hasWin, float betAmount, float winAmount, GameUtil.TotalWinAmount totalWinValue,
                List<GameUtil.SpinHistory> spinHistory, float bal, string gID, bool powerSpinM, int powerSpinV)
        {
            // From now on, resets no longer call EnableBettingState themselves; SHOWING_RESULT
            // reopens betting instead.
            firstGame = false;
            bonusSpin = powerSpinM;
            bonusValue = powerSpinV;
            UpdateSpinHistory(spinHistory);
            // Only one wait runs, so a newer result replaces a pending one.
            if (waitForGame != null)
                StopCoroutine(waitForGame);

            waitForGame = WaitForGameOver(luckyNumber, winAmount, totalWinValue, hasWin, bal);
            StartCoroutine(waitForGame);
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
        public void UpdateClearResponse(float bal, int betInplay)
        {

            // The labels take the server's balance and in-play figures. The stored balance and
            // inPlay are not changed here, and Clear empties the local book.
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
            Clear();
        }

        public void UpdateStopResponse(string cmd, SFSObject obj)
        {
        }
        public void UpdateBonusResponse(bool powerMode, int powerValue)
        {
            // Stored for the next spin, which reads both values in StartLuckyDraw.
            this.bonusSpin = powerMode;
            this.bonusValue = powerValue;
        }

        public void UpdateResetResponse(GameUtil.ResetData rData)
        {
            // A reset that arrives while the timer is at 0 is applied at once. Otherwise it is
            // kept for WaitForGameOver to apply once the spin begins.
            if (gameTimeR == 0)
            {
                // When no lucky result has arrived yet this session, no spin will reach
                // SHOWING_RESULT, so betting is opened here.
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
                    foreach (KeyValuePair<string, int> pair in seatBetDict)
                    {
                        previousBetDict.Add(pair.Key, pair.Value);
                    }
                }
                UpdateRoomID(rData.gameID);
                gameTime = rData.gameTime;
                UpdateTimer(gameTime, GameUtil.TimeFormat.MIN_SEC);

                Aptitude.GameController.Instance.lagProcessed = false;
                gameState = GameUtil.GameState.COUNTDOWN;
                StopCoroutine(countdownTimerCo);
                StartCoroutine(countdownTimerCo);
                SendCurrentTimeRequest();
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

        public void UpdateBetSavedResponse(GameUtil.GameHistory ticketData, float balance, string ticketID, string nextSpinHis)
        {
            // A ticket ID of "0" means the save failed. The balance and ticketID parameters hide
            // the members of the same names. UpdateBalance below therefore shows the server's
            // figure without storing it in the shared balance.
            if (ticketID == "0")
            {
                UpdateStatusMsg(Constants_RK.TICKET_SAVED_FAILED);
            }
            else
            {
                UpdateStatusMsg(Constants_RK.TICKET_SAVED + ticketID);

                if (UIManager.Instance.printTicket)
                {
                    UIManager.Instance.printJob.CreateData(ticketData, PrinterComponents.PrintType.BETSAVED, 0);
                }
            }
            UpdateBalance(balance);
        }

        public void UpdateClaimTicketResponse(string ticketID, float bal)
        {

            if (ticketID == "0")
            {
                UpdateStatusMsg(Constants_RK.INVALID_CLAIM);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_RK.INVALID_CLAIM);
            }
            else
            {
                balance = bal;
                UpdateBalance(bal);
                UpdateStatusMsg(Constants_RK.TICKET_CLAIMED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_RK.TICKET_CLAIMED);
                // Printing needs both the print and claim-print switches. Every history entry with
                // the claimed ticket ID is printed.
                if (UIManager.Instance.printTicket && UIManager.Instance.claimPrint)
                {
                    foreach (GameUtil.GameHistory gh in Aptitude.GameController.Instance.gameHistory)
                    {
                        if (gh.ticketId.ToString() == ticketID)
                        {
                            UIManager.Instance.printJob.CreateData(gh, PrinterComponents.PrintType.CLAIM, 0);
                        }
                    }
                }
            }
            // Refreshes whichever history view is open so it shows the new state. COMMON panels
            // are refreshed only on NORMAL devices.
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
        public void UpdateClaimTodayTicketResponse(float bal)
        {
            UpdateBalance(bal);
            // LoadHistory fetches asynchronously, so the tickets print when LoadData finishes,
            // after the messages below are shown.
            if (UIManager.Instance.printTicket && UIManager.Instance.claimPrint)
            {
                LoadHistory(PrinterComponents.PrintType.ALL_CLAIM);
            }
            UpdateStatusMsg(Constants_RK.ALL_TICKETS_CLAIMED);
            UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_RK.ALL_TICKETS_CLAIMED);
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
                            UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel(true);
                    }
                    break;
            }
        }

        public void UpdateNotClaimedResponse(string cmd, SFSObject obj)
        {
        }

        public void UpdateDeleteResponse(string tid, float balance)
        {
            // A tid of "0" means the cancel failed. The balance parameter hides the property, so
            // this.balance is needed to store the server's figure.
            if (tid == "0")
            {
                UpdateStatusMsg(Constants_RK.TICKET_CANCEL_FAILED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_RK.TICKET_CANCEL_FAILED);
            }
            else
            {
                this.balance = balance;
                UpdateBalance(balance);
                UpdateStatusMsg(Constants_RK.TICKET_CANCELED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_RK.TICKET_CANCELED);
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
                                UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel(true);
                        }
                        break;
                }

                if (UIManager.Instance.printTicket && UIManager.Instance.cancelPrint)
                {
                    foreach (GameUtil.GameHistory gh in Aptitude.GameController.Instance.gameHistory)
                    {
                        if (gh.ticketId.ToString() == tid)
                        {
                            UIManager.Instance.printJob.CreateData(gh, PrinterComponents.PrintType.CANCEL, 0);
                        }
                    }
                }
            }
            Debug.Log(balance);
            Debug.Log(tid + " delete ticket");
            // If several entries match, the last one found is the one removed.
            GameUtil.MultiBet mb = null;
            foreach (var m in multiBetHistory)
            {
                if (m.ticketID == tid)
                {
                    mb = m;
                }
            }
            multiBetHistory.Remove(mb);
        }

        public void UpdateRebetResponse(ISFSArray seatsChipsArr, float bal, int betInplay)
        {
            // Server-confirmed stakes overwrite each seat's book entry and its chip display.
            if (seatsChipsArr != null && seatsChipsArr.Count > 0)
            {
                foreach (SFSObject chip in seatsChipsArr)
                {
                    string seat = chip.GetText("seat");
                    int lastBet = chip.GetInt("bet");
                    UpdateChipsOnSeat(seat, lastBet);
                    // Remove followed by Add has the same effect as assigning the key, and it also
                    // works when the seat is new.
                    seatBetDict.Remove(seat);
                    seatBetDict.Add(seat, lastBet);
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
                foreach (SFSObject chip in bets)
                {
                    int lastBet = chip.GetInt("bet");
                    string seat = chip.GetText("seat");
                    UpdateChipsOnSeat(seat, lastBet);
                    seatBetDict.Remove(seat);
                    seatBetDict.Add(seat, lastBet);
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }
        public void UpdateClrMbResponse(ISFSArray undobets, float bal, int betInplay)
        {
            // Seats whose returned stake is 0 or less are dropped from the book instead of being
            // stored.
            if (undobets != null && undobets.Count > 0)
            {
                foreach (SFSObject chip in undobets)
                {
                    int lastBet = chip.GetInt("bet");
                    string seat = chip.GetText("seat");
                    UpdateChipsOnSeat(seat, lastBet);
                    seatBetDict.Remove(seat);
                    if (lastBet > 0)
                    {
                        seatBetDict.Add(seat, lastBet);
                    }
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
            // With the book empty there is nothing to clear or double.
            if (seatBetDict.Count <= 0)
            {
                EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        public void UpdateRandomBetResponse(ISFSArray randomBets, float bal, int betInplay)
        {
            if (randomBets != null && randomBets.Count > 0)
            {
                foreach (SFSObject chip in randomBets)
                {
                    int lastBet = chip.GetInt("bet");
                    string seat = chip.GetText("seat");
                    UpdateChipsOnSeat(seat, lastBet);
                    seatBetDict.Remove(seat);
                    seatBetDict.Add(seat, lastBet);
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }
        public void UpdatePaySlipResponse(string cmd, SFSObject obj)
        {

        }
        /// <summary>
        /// Set from the server's in-play figure after a bet. The countdown reads it at 3 seconds to
        /// say whether the bet was accepted.
        /// </summary>
        bool betSaved;
        public void UpdateBetResponse(float bal, int betInplay)
        {
            // A non-positive in-play figure means the server kept no stake. The local book is
            // cleared, and inPlay is refunded while still in COUNTDOWN.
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

        public void UpdateBetErrorResponse()
        {
            UpdateStatusMsg(Constants_RK.BET_NOT_ACCEPTED);
        }
        public void UpdateBetNotSavedResponse(float bal)
        {
            // A rejected save clears the local book, with a refund in COUNTDOWN, and then shows
            // the server's balance figure.
            UpdateStatusMsg(Constants_RK.BET_NOT_ACCEPTED);
            SendClearRequest();
            UpdateBalance(bal);
        }
        public void UpdateStopBettingResponse()
        {
            // Raises the blocker as soon as the server closes betting. NORMAL devices then submit
            // whatever is booked.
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

        /// <summary>
        /// Handle to the running countdown, so that a reset can stop it before starting a fresh
        /// one.
        /// </summary>
        IEnumerator countdownTimerCo;

        /// <summary>
        /// Ticks once a second while time remains and the round is in COUNTDOWN or STOP_BETTING.
        /// The 15, 5 and 3 stages fire only on those exact values right after a tick, so a server
        /// resync that jumps past one of them skips that stage. Reaching 0 sets STOP_COUNTDOWN,
        /// which ends the loop.
        /// </summary>
        public IEnumerator StartCountdown()
        {
            while (gameTime > 0 && (gameState == GameUtil.GameState.COUNTDOWN || gameState == GameUtil.GameState.STOP_BETTING))
            {
                yield return new WaitForSeconds(1);
                UpdateGameTimer(1, false);
                if (gameTime <= 15)
                {
                    if (gameTime == 15)
                    {
                        PlayMusic(GameUtil.Music.FINAL_CHANCE);
                        UpdateStatusMsg(Constants_RK.LAST_CHANCE);
                    }
                }
                if (gameTime <= 5)
                {
                    if (gameTime == 5)
                    {
                        UpdateStatusMsg(Constants_RK.NO_MORE_PLAY);

                        ChangeState(GameUtil.GameState.STOP_BETTING);
                    }
                    // At 3 seconds, NORMAL devices report the result of the bets sent at stop
                    // betting, judged by betSaved.
                    if (gameTime == 3)
                    {
                        if (deviceType == GameUtil.GameDeviceType.NORMAL)
                        {
                            if (betSaved)
                            {

                                UpdateStatusMsg(Constants_RK.BET_ACCEPTED);
                            }
                            else
                            {
                                UpdateStatusMsg(Constants_RK.BET_NOT_ACCEPTED);
                            }
                        }
                    }
                }
                if (gameTime <= 0)
                {
                    ChangeState(GameUtil.GameState.STOP_COUNTDOWN);
                }
            }
        }

        public void UpdateGameTimer(int seconds, bool hide)
        {
            // Clamped at 0 so a larger step cannot make the time negative; for example, 2 left
            // minus 3 gives 0. With hide true, the count changes without redrawing the label.
            lock (lock_)
            {
                gameTime -= seconds;
                if (gameTime < 0)
                {
                    gameTime = 0;
                }
                if (hide == false)
                {
                    UpdateTimer(gameTime, GameUtil.TimeFormat.MIN_SEC);
                }
            }
        }

        void UpdateTimer(float secs, GameUtil.TimeFormat timeFormat)
        {
            // In MIN_SEC, 125 seconds gives minutes 2 and seconds 5, shown as "02:05". In SEC, the
            // raw count is shown with at least two digits.
            switch (timeFormat)
            {
                case GameUtil.TimeFormat.MIN_SEC:
                    float minutes = Mathf.Floor(secs / 60f);
                    float seconds = secs - minutes * 60f;
                    timerTxt.text = minutes.ToString("00") + ":" + seconds.ToString("00");
                    break;
                case GameUtil.TimeFormat.SEC:
                    timerTxt.text = secs.ToString("00");
                    break;
            }
            // Colours: above 15 is normal, above 5 up to 15 is last chance, and 5 or fewer is
            // no-bet, matching the countdown's stages.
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
            // The ring fills as time runs out. With totalGameTime 60 and 45 seconds left,
            // fillAmount is 1 - 0.75 = 0.25.
            timerBG.fillAmount = 1 - (secs / totalGameTime);
        }

        public void SendCurrentTimeRequest()
        {
            SFSObject dt = new SFSObject();
            dt.PutUtfString("cmd", "current_time");
            SFSConnect.Instance.SendExtensionRequest("current_time", dt);
        }

        /// <summary>
        /// Betting information is sent to the shark api from this point.
        /// </summary>
        public void SendAllBetRequest()
        {
            // Turns the whole book into one bets array of seat/bet pairs. An empty book is still
            // packed and sent.
            ISFSArray betArray = new SFSArray();
            foreach (KeyValuePair<string, int> pair in seatBetDict)
            {
                ISFSObject chip = new SFSObject();
                chip.PutText("seat", pair.Key);
                chip.PutInt("bet", pair.Value);
                betArray.AddSFSObject(chip);
                Debug.Log("seat: " + pair.Key);
                Debug.Log("Value: " + pair.Value);
            }
            ISFSObject dt = new SFSObject();
            dt.PutSFSArray("bets", betArray);
            dt.PutUtfString("cmd", "bet");
            // game_id comes from the shared spinID through long.Parse, which throws on text that
            // is not a whole number.
            dt.PutLong("game_id", long.Parse(GameController.Instance.spinID));
            switch (deviceType)
            {
                case GameUtil.GameDeviceType.NORMAL:
                case GameUtil.GameDeviceType.PRINT:
                    // Only a non-empty book replaces previousBetDict, so an empty submit leaves
                    // the earlier repeat set untouched.
                    if (seatBetDict.Count > 0)
                    {
                        EnableGameButtons(GameUtil.ButtonType.REPEAT, true);
                        previousBetDict.Clear();
                        foreach (KeyValuePair<string, int> pair in seatBetDict)
                        {
                            previousBetDict.Add(pair.Key, pair.Value);
                        }
                    }
                    Debug.Log("sending print bets");
                    // NORMAL sends the "bet" command and PRINT sends "PRINTER_BET". Any other
                    // device type builds the request but sends nothing.
                    SFSConnect.Instance.SendExtensionRequest(deviceType == GameUtil.GameDeviceType.NORMAL ? "bet" : "PRINTER_BET", dt);
                    break;
            }
        }

        private void UpdateChipsOnSeat(string seatNo, int chip)
        {
            // The win label is hidden whenever seat chips are redrawn.
            EnableWinLabel(false);
            // seatNo must name an active GameObject. Otherwise GameObject.Find returns null and
            // the GetComponent call on it throws.
            if (GameObject.Find(seatNo).GetComponent<Button_RK>())
            {
                Button_RK seat = GameObject.Find(seatNo).GetComponent<Button_RK>();
                seat.ValueUpdates(chip, false);
            }
        }

        public void SendBetRequest(string seat, Action<Exception> onError)
        {
            // Adds the selected chip to one seat. Validation runs before any change, so a rejected
            // bet leaves balance, inPlay and the book untouched. Example: chip 10, seat "4"
            // holding 20, limit 50. 10 fits the balance and 30 is within the limit, so balance
            // drops by 10, inPlay rises by 10 and the seat shows 30.
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
                    int currentBet = (int)betChipsController.curSelectedChip;
                    ValidateSingleBet(currentBet, seat);
                    inPlay += (int)currentBet;
                    balance -= currentBet;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                    int tempBet = 0;
                    if (seatBetDict.ContainsKey(seat))
                    {
                        tempBet = seatBetDict[seat];
                    }
                    tempBet += currentBet;
                    seatBetDict[seat] = tempBet;
                    UpdateChipsOnSeat(seat, tempBet);
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    onError(e);
                }
            }
        }


        /// <summary>
        /// Sets the seat to an absolute amount. The old stake is refunded first, so balance and
        /// inPlay change only by the difference. Validation is handed that difference, so it
        /// checks the final total.
        /// </summary>
        public void SendBetRequest(string seat, int currentBet, Action<Exception> onError)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
                    // Example: a seat holding 20 is set to 50, so the extra 30 is validated. With
                    // balance 100, the refund gives 120 and the new stake leaves 70; inPlay rises
                    // by 30 overall. Lowering a seat passes a negative difference, which clears
                    // the balance check whenever balance is not negative.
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

        public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList)
        {
            // Swaps the old stakes on the random pool for the new picks. prevRandBets goes back to
            // balance, then each pick is booked unless it sits on a single-character seat and
            // exceeds singleBetLimit; such picks are skipped and flagged. Example: 10 refunded and
            // four picks of 10 booked leave balance 30 lower and inPlay 30 higher.
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                // Old seats are wiped from the book and the display only when there are new picks
                // to replace them.
                if (betArray.Count > 0)
                {
                    foreach (string prevBetSeat in prevBetSeatList)
                    {
                        seatBetDict.Remove(prevBetSeat);
                        UpdateChipsOnSeat(prevBetSeat, 0);
                    }
                }

                ISFSObject dt = new SFSObject();
                dt.PutSFSArray("bets", betArray);
                dt.PutInt("section", section);
                dt.PutInt("tab_index", tripleBetTabIndex);
                dt.PutUtfString("cmd", "randomBet");
                balance += prevRandBets;
                inPlay -= prevRandBets;
                int temp = 0;
                bool limitReached = false;
                if (betArray != null && betArray.Count > 0)
                {
                    foreach (SFSObject b in betArray)
                    {
                        bool hasSingleBet = false;
                        int tempBet = b.GetInt("bet");
                        string bType = b.GetText("seat");
                        int len = bType.Length;
                        // Only one-character seat names are checked against singleBetLimit. Longer
                        // names are booked as sent.
                        switch (len)
                        {
                            case 1:
                                if (tempBet > singleBetLimit)
                                {
                                    hasSingleBet = true; break;
                                }
                                else
                                {
                                    break;
                                }
                        }
                        if (!hasSingleBet)
                        {
                            seatBetDict[bType] = tempBet;
                            UpdateChipsOnSeat(bType, tempBet);
                            temp += tempBet;
                        }
                        else
                        {
                            limitReached = hasSingleBet;
                        }
                    }
                }
                balance -= temp;
                inPlay += temp;
                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);
                if (limitReached)
                {
                    UpdateStatusMsg(Constants_RK.MAX_LIMIT_REACHED);
                }
            }
        }

        public void SendDoubleRequest(Action<Exception> onError)
        {
            // Doubles booked stakes. It walks the book in dictionary order, keeping a running
            // total of current stakes, which is the extra cost of doubling everything so far.
            // Seats are picked while that total stays within balance, and a picked seat doubles
            // unless a one-character seat would pass singleBetLimit. Example: balance 25, "1":10
            // then "2":20. The totals are 10 and 30, so only "1" doubles to 20 and balance falls
            // to 15.
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
                    // Throws when the book is empty or its first stake already exceeds balance,
                    // since then no seat would be picked.
                    ValidateDoubleBet();
                    int total = 0;
                    List<string> seatList = new List<string>();
                    foreach (KeyValuePair<string, int> pair in seatBetDict)
                    {
                        total += pair.Value;
                        if (total <= balance)
                        {
                            seatList.Add(pair.Key);
                        }
                    }
                    Debug.Log("chipsRequired after: " + total);
                    int temp = 0;
                    bool limitReached = false;
                    foreach (string seat in seatList)
                    {
                        bool hasSingleBet = false;
                        int prevBet = 0;
                        if (seatBetDict.ContainsKey(seat))
                        {
                            prevBet = seatBetDict[seat];
                        }
                        int lastBet = prevBet * 2;
                        int len = seat.Length;
                        switch (len)
                        {
                            case 1:
                                if (lastBet > singleBetLimit)
                                {
                                    hasSingleBet = true; break;
                                }
                                else
                                {
                                    break;
                                }
                        }
                        if (!hasSingleBet)
                        {
                            UpdateChipsOnSeat(seat, lastBet);
                            seatBetDict[seat] = lastBet;
                            // Each double costs the seat's old stake, so temp adds prevBet and not
                            // lastBet.
                            temp += prevBet;
                        }
                        else
                        {
                            limitReached = hasSingleBet;
                        }
                    }
                    Debug.Log("chipsRequired: " + total + ", balance: " + balance);

                    // Both messages can be set. The limit message is written last and replaces the
                    // first.
                    if (total > balance)
                    {
                        UpdateStatusMsg(Constants_RK.NOT_ENOUGH_POINTS);
                    }
                    if (limitReached)
                    {
                        UpdateStatusMsg(Constants_RK.MAX_LIMIT_REACHED);
                    }
                    balance -= temp;
                    inPlay += temp;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                }
                catch (Exception e)
                {
                    onError(e);
                }
            }
        }

        public void SendRebetRequest(Action<Exception> onError)
        {
            // Lays the saved book back down. Every current stake is first refunded and wiped, then
            // each saved seat is booked and charged. ValidateRebet compares the saved total with
            // balance before that refund. REPEAT is switched off afterwards until something
            // enables it again.
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
                    ValidateRebet();
                    int tempCurBalance = 0;
                    int tempPreBetAmount = 0;
                    List<string> seatList = new List<string>();
                    foreach (KeyValuePair<string, int> pair in seatBetDict)
                    {
                        tempCurBalance += pair.Value;
                        seatList.Add(pair.Key);
                    }

                    // Seats are zeroed on screen before the book is cleared, so seats missing from
                    // the saved book end up empty.
                    foreach (string seat in seatList)
                    {
                        seatBetDict[seat] = 0;
                        UpdateChipsOnSeat(seat, 0);
                    }
                    balance += tempCurBalance;
                    inPlay -= tempCurBalance;
                    seatBetDict.Clear();
                    foreach (KeyValuePair<string, int> pair in previousBetDict)
                    {
                        int chip = pair.Value;
                        string seat = pair.Key;
                        UpdateChipsOnSeat(seat, chip);
                        seatBetDict[seat] = chip;
                        tempPreBetAmount += chip;
                    }

                    balance -= tempPreBetAmount;
                    inPlay += tempPreBetAmount;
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

        public void SendBetArrayRequest(int section, bool row, int tab, GameUtil.ButtonType bType, Action<Exception> onError)
        {
            // Adds the selected chip to every even seat ("0" to "8") or every odd seat ("1" to
            // "9"), five seats either way. Example: chip 10 lowers balance by 50 and raises inPlay
            // by 50, and each of those seats gains 10 on top of its stake.
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
                    int temp = 0;
                    int currentBet = betChipsController.curSelectedChip;
                    string seatNumber = null;
                    // Validation runs before the loop, so a rejection books nothing.
                    ValidateOEBet(bType);
                    for (int seat = 0; seat < 10; seat++)
                    {
                        seatNumber = null;
                        switch (bType)
                        {
                            case GameUtil.ButtonType.EVEN:
                                if (seat % 2 == 0)
                                {
                                    seatNumber = seat.ToString();
                                    currentBet = betChipsController.curSelectedChip;
                                    if (seatBetDict.ContainsKey(seatNumber))
                                    {
                                        currentBet += seatBetDict[seatNumber];
                                    }
                                    UpdateChipsOnSeat(seatNumber, currentBet);
                                    seatBetDict[seatNumber] = currentBet;
                                    // Only the new chip is charged, not the seat's whole new
                                    // total.
                                    temp += betChipsController.curSelectedChip;
                                }
                                break;
                            case GameUtil.ButtonType.ODD:
                                if (seat % 2 != 0)
                                {
                                    seatNumber = seat.ToString();
                                    currentBet = betChipsController.curSelectedChip;
                                    if (seatBetDict.ContainsKey(seatNumber))
                                    {
                                        currentBet += seatBetDict[seatNumber];
                                    }
                                    UpdateChipsOnSeat(seatNumber, currentBet);
                                    seatBetDict[seatNumber] = currentBet;
                                    temp += betChipsController.curSelectedChip;
                                }
                                break;
                        }
                    }
                    balance -= temp;
                    inPlay += temp;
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
        /// Checks in order that the added amount fits the balance, then that the seat's new total
        /// stays within singleBetLimit for one-character seats; longer seat names have no cap here.
        /// Example: limit 100, seat "7" holding 90, adding 20. 20 fits, but 110 &gt; 100 throws
        /// MaxLimitReachedException.
        /// </summary>
        private void ValidateSingleBet(int bet, string seat)
        {
            int currentBet = bet;
            if (currentBet > balance)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }

            if (seatBetDict.ContainsKey(seat))
            {
                currentBet += seatBetDict[seat];
            }

            int len = seat.Length;
            switch (len)
            {
                case 1:
                    if (currentBet > singleBetLimit)
                    {
                        throw new GameUtil.MaxLimitReachedException();
                    }
                    else
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Repeats GenRandomBet's affordability count without booking anything. Every pick costs
        /// the selected chip, so the result depends only on how many picks there are, not on which
        /// seats are drawn. It throws NotEnoughCoinsException when no pick fits, which includes a
        /// request for zero picks.
        /// </summary>
        public void ValidateRandBet(int section, int randBetChip)
        {
            List<string> alwaysAvailableSlots = null;
            List<string> slotsToBePlaced = new List<string>();
            int numberOfAvailableSlots = 0;

            numberOfAvailableSlots = sectionSlots.Count;
            alwaysAvailableSlots = new List<string>(sectionSlots);

            int currentPickedChips = 0;
            foreach (string thisSeat in alwaysAvailableSlots)
            {
                if (seatBetDict.ContainsKey(thisSeat))
                {
                    currentPickedChips += seatBetDict[thisSeat];
                }
            }
            for (int j = 0; j < randBetChip; j++)
            {
                int randomIndex = UnityEngine.Random.Range(0, alwaysAvailableSlots.Count);
                string seat = alwaysAvailableSlots[randomIndex];
                slotsToBePlaced.Add(seat);
                alwaysAvailableSlots.Remove(seat);
            }
            int totalRandbets = 0;
            int randBetCount = 0;
            foreach (string sectionSlot in slotsToBePlaced)
            {
                totalRandbets += betChipsController.curSelectedChip;
                if (totalRandbets <= (balance + currentPickedChips))
                {
                    randBetCount++;
                }
            }
            if (randBetCount <= 0)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }
        }

        public void ValidateDoubleBet()
        {
            // Uses the same running-total pick as SendDoubleRequest. Only whether at least one
            // seat qualifies matters here.
            int total = 0;
            List<string> seatList = new List<string>();
            foreach (KeyValuePair<string, int> pair in seatBetDict)
            {
                total += pair.Value;
                if (total <= balance)
                {
                    seatList.Add(pair.Key);
                }
            }
            if (seatList.Count <= 0)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }
        }

        public void ValidateRebet()
        {
            int tempCurBalance = 0;
            foreach (KeyValuePair<string, int> pair in seatBetDict)
            {
                tempCurBalance += pair.Value;
            }
            int tempPreBetAmount = 0;
            foreach (KeyValuePair<string, int> pair in previousBetDict)
            {
                tempPreBetAmount += pair.Value;
            }
            // Passes when the saved book's total fits the current balance. An empty saved book
            // totals 0 and passes whenever balance is not negative.
            if (tempPreBetAmount > balance)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }
        }

        private void ValidateOEBet(GameUtil.ButtonType bType)
        {
            // A full odd/even bet lands on five seats, so five times the selected chip must fit
            // the balance. Seats "0" to "9" are then collected for either type, and each goes
            // through ValidateSingleBet with the selected chip. Any seat whose total would pass
            // singleBetLimit rejects the whole bet.
            if((betChipsController.curSelectedChip*5) >balance)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }
            List<string> seats = new List<string>();
            seats.Clear();
            for (int seat = 0; seat < 10; seat++)
            {
                string seatNumber = null;
                switch (bType)
                {
                    case GameUtil.ButtonType.EVEN:
                        seatNumber = seat.ToString();
                        seats.Add(seatNumber);
                        break;
                    case GameUtil.ButtonType.ODD:
                        seatNumber = seat.ToString();
                        seats.Add(seatNumber);
                        break;
                }
            }
            foreach (string seatNumber in seats)
            {
                int currentBet = betChipsController.curSelectedChip;
                try
                {
                    ValidateSingleBet(currentBet, seatNumber);
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    throw e;
                }
            }
        }

        public void SendClearRequest(bool betClr = false)
        {
            // Acts only in COUNTDOWN. NORMAL always gives inPlay back. PRINT does the same unless
            // betClr is true, the case used right after a ticket is submitted, where inPlay is
            // zeroed without a refund. Clear then empties the book and the seat displays.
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

        public void SendClearSingleBetRequest(int lastBet, string seat)
        {
            // Undoes lastBet from one seat without a state check. For a positive lastBet the seat
            // must already be in the book, or the lookup throws KeyNotFoundException. The seat
            // stays in the book with the reduced stake; for example, seat "2" at 30 minus 10 keeps
            // 20.
            balance += lastBet;
            inPlay -= lastBet;
            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);
            if (lastBet > 0)
            {
                int temp = seatBetDict[seat];
                temp -= lastBet;
                seatBetDict[seat] = temp;
                OnUndo(seat, temp);
            }
        }


        private void OnUndo(string seat, int netChips)
        {
            // Uses the same name lookup as UpdateChipsOnSeat, but the button runs its own undo
            // display with the net amount.
            if (GameObject.Find(seat).GetComponent<Button_RK>())
            {
                Button_RK seatButton = GameObject.Find(seat).GetComponent<Button_RK>();
                seatButton.OnUndo(netChips);
            }
        }

        public void SendUndoGroupBetRequest(Dictionary<string, int> betArray)
        {
            // Reduces each listed seat by its amount and refunds the sum. Every listed seat must
            // be in the book, or the lookup throws. Seats brought to 0 stay in the dictionary as
            // keys.
            int temp;
            int total = 0;
            if (betArray != null && betArray.Count > 0)
            {
                foreach (KeyValuePair<string, int> pair in betArray)
                {
                    int chip = pair.Value;
                    string seat = pair.Key;
                    total += chip;
                    temp = seatBetDict[seat];
                    temp -= chip;
                    seatBetDict[seat] = temp;
                    OnUndo(seat, temp);
                }
            }
            balance += total;
            inPlay -= total;
            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);
            if (seatBetDict.Count <= 0)
            {
                EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
            }
        }
        private void UpdateSpinHistory(List<GameUtil.SpinHistory> dt)
        {
            // Rebuilds the dictionary with keys 0, 1, 2 and onward in list order.
            spinHistoryDict.Clear();
            int i = 0;
            foreach (GameUtil.SpinHistory kvp in dt)
            {
                spinHistoryDict.Add(i, kvp);
                i++;
            }
        }

        public void StopGame()
        {
            // Stops everything this component runs, including the countdown, the game-over wait
            // and the message timer. In STOP_COUNTDOWN the gated bet and clear requests do
            // nothing, while sounds still play because the state is not NULL.
            wheelController.ResetWheelComponents();
            wheelController.RemoveListeners();
            StopAllCoroutines();
            audioManager.StopWheelSpin();
            gameState = GameUtil.GameState.STOP_COUNTDOWN;
        }

        public void ClearGame()
        {
            // Empties the history, the book and the chips. Balance and inPlay are left as they
            // are.
            ClearSpinHistory();
            Clear();
            betChipsController.ResetChips();
            betChipsController.SelectChip(0);
        }

        void Clear()
        {
            seatBetDict.Clear();
            ResetBetButtons();
        }

        public void ClearSpinHistory()
        {
            scoreCard.Reset();
            spinHistoryDict.Clear();
        }

        public void ResetBetButtons()
        {
            // Clears every seat display, then totals the book only for seats that match a button's
            // seat field. With nothing staked, CLEAR and DOUBLE are disabled. INFO is enabled here
            // whatever the state.
            int tempBetChips = 0;
            foreach (Button_RK button in betButtons)
            {
                button.Clear();
                if (seatBetDict.ContainsKey(button.seat))
                {
                    tempBetChips += seatBetDict[button.seat];
                }
            }
            if (tempBetChips <= 0)
            {
                EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
            }
            EnableGameButtons(GameUtil.ButtonType.INFO, true);
        }

        public void LoadHistory(PrinterComponents.PrintType printType)
        {
            // fromDate and toDate are the same figure: milliseconds from 1970-01-01 to local
            // midnight today, written with no decimals. time is the current UTC moment to the
            // millisecond, in invariant format.
            DateTime unixStart = new DateTime(1970, 01, 01);
            DateTime toDayDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, (DateTime.Now.Day));
            TimeSpan ts = toDayDate - unixStart;
            string milli = ts.TotalMilliseconds.ToString("####");
            string time = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            string url = GameController.baseURL + "printerGameResultREST/index"
                + "?username=" + GameController.Instance.userName + "&game=" + gameID + "&gametype=" + UIManager.Instance.gameTimerIndex
                + "&fromDate=" + milli + "&toDate=" + milli + "&time=" + time;
           
            Debug.Log(url);
            // The request runs as a coroutine, and printing for printType happens in LoadData
            // after the reply.
            StartCoroutine(LoadData(url, printType));
        }

        public List<int> allClaimTickets = new List<int>();
        string jsonData(WWW url)
        {
            // LoadData calls this only after isDone is true, so the response text is what comes
            // back.
            if (url.isDone)
            {

                return url.text;
            }
            return "not loaded";
        }
        IEnumerator LoadData(string url, PrinterComponents.PrintType printType)
        {
            // Waits a frame at a time for the reply, then rebuilds the shared gameHistory from its
            // data array. The old list is cleared first, so readers see only the newest fetch.
            string data = string.Empty;
            WWW www = new WWW(url);
            while (!www.isDone)
            {
                yield return null;
            }
            data = jsonData(www);
            JsonData itemData = JsonMapper.ToObject(data);
            JsonData gameHistories = itemData["data"];
            Aptitude.GameController.Instance.gameHistory.Clear();
            for (int i = 0; i < gameHistories.Count; i++)
            {
                int tId = (int)gameHistories[i]["ticketId"];
                int pCs = (int)gameHistories[i]["playedChips"];
                int wCs = (int)gameHistories[i]["winChips"];
                bool claimedd = (bool)gameHistories[i]["claimed"];
                int gameIdd = (int)gameHistories[i]["gameId"];
                double comm = (double)gameHistories[i]["galrilixPoints"];
                string LN = (string)gameHistories[i]["luckyNo"];
                int PSV = (int)gameHistories[i]["bonusSpinVal"];
                // Every ticket gets the same draw time, the current nextSpinHis value.
                string drawTime = nextSpinHis;
                string ticketTime = (string)gameHistories[i]["ticketTime"];
                bool canceled = (bool)gameHistories[i]["cancelled"];
                bool hasBonus = (bool)gameHistories[i]["bonusSpin"];
                int sPoint = (int)gameHistories[i]["startChips"];
                int ePoint = (int)gameHistories[i]["endChips"];
                List<GameUtil.Bets> bets1 = new List<GameUtil.Bets>();
                List<GameUtil.Bets> bets2 = new List<GameUtil.Bets>();
                List<GameUtil.Bets> bets3 = new List<GameUtil.Bets>();
                List<GameUtil.GroupBets> gBets = new List<GameUtil.GroupBets>();
                // The game id gets gameIDMark in its middle, as in UpdateRoomID. A one-digit id
                // gets the mark in front instead: half is 0, so "7" becomes the mark followed by
                // "7".
                string test = gameIdd.ToString();
                int half = test.Length / 2;
                string first = test.Substring(0, half);
                string second = test.Substring(half, test.Length - half);
                test = first + gameIDMark + second;
                for (int j = 0; j < gameHistories[i]["bets"].Count; j++)
                {
                    string seatNo = (string)gameHistories[i]["bets"][j]["seatNo"];
                    int chips = (int)gameHistories[i]["bets"][j]["chips"];
                    Debug.Log(gameHistories[i]["bets"][j]);
                    double prize = (double)gameHistories[i]["bets"][j]["prize"];
                    GameUtil.Bets bet = new GameUtil.Bets(seatNo, chips, prize);
                    // Bets are grouped by seat name length 1, 2 or 3. Any other length is left out
                    // of the history.
                    switch (seatNo.Length)
                    {
                        case 1: bets1.Add(bet); break;
                        case 2: bets2.Add(bet); break;
                        case 3: bets3.Add(bet); break;
                    }

                }
                // Each group is sorted by seat name using string CompareTo.
                bets1.Sort(delegate(GameUtil.Bets x, GameUtil.Bets y)
                {
                    return x.seatNo.CompareTo(y.seatNo);
                });
                bets2.Sort(delegate(GameUtil.Bets x, GameUtil.Bets y)
                {
                    return x.seatNo.CompareTo(y.seatNo);
                });
                bets3.Sort(delegate(GameUtil.Bets x, GameUtil.Bets y)
                {
                    return x.seatNo.CompareTo(y.seatNo);
                });
                for (int k = 0; k < gameHistories[i]["groupBets"].Count; k++)
                {
                    string groups = (string)gameHistories[i]["groupBets"][k]["group"];
                    string seatNo = (string)gameHistories[i]["groupBets"][k]["seatNo"];
                    int chips = (int)gameHistories[i]["groupBets"][k]["chips"];
                    double prize = (double)gameHistories[i]["groupBets"][k]["prize"];
                    GameUtil.GroupBets gBet = new GameUtil.GroupBets(groups, seatNo, chips, prize);
                    gBets.Add(gBet);
                }

                GameUtil.GameHistory gH = new GameUtil.GameHistory(test, pCs, (double)wCs, claimedd, tId, bets1, bets2, bets3,
                    LN, PSV, drawTime, ticketTime, canceled, (double)comm, gBets, hasBonus, (double)sPoint, (double)ePoint);
                Aptitude.GameController.Instance.gameHistory.Add(gH);
            }
            // BETSAVED prints the tickets that match the ticketID member. AUTO_CLAIM and ALL_CLAIM
            // go through the helpers below, and other print types only refresh the history.
            if (UIManager.Instance.printTicket)
            {
                switch (printType)
                {
                    case PrinterComponents.PrintType.BETSAVED:
                        foreach (GameUtil.GameHistory gH in GameController.Instance.gameHistory)
                        {
                            if (gH.ticketId.ToString() == ticketID)
                            {
                                UIManager.Instance.printJob.CreateData(gH, printType, 0);
                            }
                        }
                        break;
                    case PrinterComponents.PrintType.AUTO_CLAIM: PrintTickets(printType); break;
                    case PrinterComponents.PrintType.ALL_CLAIM: PrintAllTickets(printType); break;
                }
            }
        }

        void PrintTickets(PrinterComponents.PrintType printType)
        {
            // Prints every history entry for this game. The index counts only the printed entries:
            // 0, 1, 2 and onward.
            int i = 0;
            foreach (GameUtil.GameHistory gH in GameController.Instance.gameHistory)
            {
                if (gH.gameId == gameID)
                {
                    UIManager.Instance.printJob.CreateData(gH, printType, i);
                    i++;
                }
            }
        }

        void PrintAllTickets(PrinterComponents.PrintType printType)
        {
            // Prints tickets in allClaimTickets order, using the ticket's position in that list as
            // the index. A ticket with no history match therefore leaves a gap in the numbering.
            for (int i = 0; i < allClaimTickets.Count; i++)
            {
                foreach (GameUtil.GameHistory gH in GameController.Instance.gameHistory)
                {
                    if (gH.ticketId == allClaimTickets[i])
                    {
                        UIManager.Instance.printJob.CreateData(gH, printType, i);
                    }
                }
            }
        }
    }
}
