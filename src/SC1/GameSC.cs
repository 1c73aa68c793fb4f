/*
 * Runs one round of a wheel betting table in Unity. It keeps the player's board of seat bets and
 * moves chips between the shared balance and the in-play count when bets are placed, doubled,
 * repeated, randomised, undone or cleared. It also reacts to server responses that reset the
 * round, report the lucky number and confirm, claim or cancel tickets. ChangeState drives the UI
 * through INITIATED, COUNTDOWN, STOP_BETTING, SPINNING and SHOWING_RESULT, and SHOWING_RESULT
 * loops back to COUNTDOWN. The StartCountdown coroutine lowers gameTime once a second and fires
 * the last-chance and stop-betting steps, while WaitForGameOver holds a lucky result until the
 * timer reaches zero. Ticket history is fetched over HTTP, parsed with LitJson into
 * GameController's history list and handed to the print job.
 */
namespace SC1 {
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using UnityEngine;
    using UnityEngine.UI;

    using Sfs2X.Entities.Data;

    using Aptitude;

    using GameUtil;
    using PrinterComponents;

    using LitJson;
    using Constants_SC = STW2.Constants_STW;
    using InstructionPanel_SC = RT3.GameAlertPopup_RT3;
    using ScoreCard_SC = STW2.ScoreCard_STW;
    using Windialog_SC = STW2.Windialog_STW;

    /// <summary>
    /// The attribute makes Unity add an AudioManager_SC next to this component, so the audioManager
    /// property, which calls GetComponent on every access, finds one.
    /// </summary>
    [RequireComponent(typeof(AudioManager_SC))]
    public class GameSC : MonoBehaviour, GameCentre {

        #region Public variables

        //Game state and Device type
        GameState gameState;
        /// <summary>
        /// NORMAL terminals hold chips locally and send the board when betting stops; PRINT
        /// terminals send it with the Bet button as a PRINTER_BET request. Set by InitGame before
        /// INITIATED runs, because several states branch on it.
        /// </summary>
        GameDeviceType deviceType;
        /// <summary>
        /// SESSION while a round is open for betting, SPINNING from the lucky response until
        /// betting reopens. UpdateResetResponse reads it to choose between applying a reset now and
        /// queueing it in resetData.
        /// </summary>
        GameSpinState gameSpinState;
        /// <summary>
        /// UNIQUE opens this game's own infoPanel; any other value opens UIManager's shared info
        /// panel with rulesPage.
        /// </summary>
        public InfoPanelType infoPanelType;

        [Header("Wheel Components")]
        public WheelController_SC wheelController;

        [Header("Button Components")]
        public Button_SC[] betButton;
        /// <summary>
        /// Row and column group buttons; each gets a chip overlay, and SendBetArrayRequest spreads
        /// a chip over the seats named in its ConnectButtons.
        /// </summary>
        public GroupBtn_SC[] rowButton;
        public GroupBtn_SC[] columnButton;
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
        public Sprite btnSprite;

        [Space]
        [Header("Bet Chips")]
        public BetChipController_SC betChipsController;

        [Space]
        [Header("Timer Components")]
        [Range(0, 180)]
        public int gameTime;
        /// <summary>
        /// Full round length, used as the divisor for the timer ring fill in UpdateTimer.
        /// </summary>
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
        public Text winLabelTxt;
        public Text winTxt;
        public Text balanceTxt;
        public Text roomIDTxt;

        [Space]
        [Header("StatusMsg")]
        public InstructionPanel_SC instructionPanel;

        [Space]
        public ScoreCard_SC scoreCard;

        [Space]
        public GameObject buttonBlocker;

        [Space]
        [Header("Info Components")]
        public Transform infoLayer;
        public Windialog_SC winDialog;
        public InfoPanel_SC infoPanel;

        /// <summary>
        /// Chips on the board this round. They are already taken out of balance, so balance +
        /// inPlay is what the player would hold if every bet came back.
        /// </summary>
        int inPlay;

        /// <summary>
        /// Text placed in the middle of the displayed room ID by UpdateRoomID.
        /// </summary>
        public string gameIDMark;
        [HideInInspector]
        public string nextSpin;
        [HideInInspector]
        public string nextSpinHis;
        [HideInInspector]
        public string ticketID;
        public GameObject balanceAnim;
        public ParticleSystem coinPS;

        /// <summary>
        /// Passed to wheelController.StartSpin with bonusValue; UpdateInitResponse stores
        /// bonusValue as 1 when this is false.
        /// </summary>
        public bool bonusSpin;
        public int bonusValue;

        /// <summary>
        /// Set by StartLuckyDraw and read later in SHOWING_RESULT for the win dialog, together with
        /// totalWinAmount.
        /// </summary>
        TotalWinAmount winTotal;

        float totalWinAmount;

        public Text currentTime;

        public Text gameVersion;

        public Button[] randButton;

        [Header("Printer Components")]
        public GameObject drawTimePanel;
        public Text drawTime;

        [Space]
        public Sprite rulesPage;

        /// <summary>
        /// Name of the betBtnContainer child that SHOWING_RESULT animates; WaitForGameOver sets it
        /// to the lucky number before the spin starts.
        /// </summary>
        string winNumer;

        /// <summary>
        /// Per-seat caps used by the random and double paths, chosen by the length of the seat
        /// name: one, two or three characters.
        /// </summary>
        int singleBetLimit, doubleBetLimit, tripleBetLimit;

        internal AudioManager_SC audioManager { get { return GetComponent<AudioManager_SC>(); } }

        #region Setter and Getter

        public int gameTimeR { get { return gameTime; } set { gameTime = value; } }

        public string gameNameR { get { return gameName; } }

        /// <summary>
        /// Proxies GameController's shared balance, so every read and write here shows up wherever
        /// else that balance is used.
        /// </summary>
        public float balance {
            get {
                return GameController.Instance.playerBalance;
            }
            set {
                GameController.Instance.playerBalance = value;
            }
        }

        public bool playerBonus {
            get {
                return GameController.Instance.playerBonus;
            }
            set {
                GameController.Instance.playerBonus = value;
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Rewrites the clock every frame with the local date and a 12-hour time with AM/PM.
        /// </summary>
        void Update() {
            currentTime.text = DateTime.Now.ToString("dd-MM-yyyy") + " " + DateTime.Now.ToString("hh:mm:ss tt");
        }

        #region Private variables

        [Space]
        readonly System.Object lock_ = new System.Object();

        //reference for every type of Historyable
        Dictionary<int, SpinHistory> spinHistoryDict = new Dictionary<int, SpinHistory>();

        //reference for notifying the user
        IEnumerator messageIEnum;

        [Space]
        internal static List<Button_SC> betButtons = new List<Button_SC>();
        public static List<GroupBtn_SC> grpBetButtons = new List<GroupBtn_SC>();

        /// <summary>
        /// Sixteen two-character seat names filled by InitSec1BetSlots; the random bet draws from a
        /// copy of this list.
        /// </summary>
        public List<string> section1Slots = new List<string>();

        /// <summary>
        /// Seat name to total chips on that seat this round. Every bet, undo and clear path keeps
        /// this in step with inPlay and balance.
        /// </summary>
        public Dictionary<string, int> seatBetDict = new Dictionary<string, int>();
        /// <summary>
        /// The board last sent or carried over, which Repeat restores. It is only overwritten when
        /// seatBetDict is non-empty, so an empty round keeps the older board.
        /// </summary>
        public Dictionary<string, int> previousBetDict = new Dictionary<string, int>();
        /// <summary>
        /// Group button name to bet; SendAllBetRequest sends each entry as one group of that
        /// button's connected seats.
        /// </summary>
        public Dictionary<string, int> groupBetDict = new Dictionary<string, int>();
        public Dictionary<string, int> previousGroupBet = new Dictionary<string, int>();

        /// <summary>
        /// Ticket entries; UpdateDeleteResponse removes the one whose ticketID matches a cancelled
        /// ticket.
        /// </summary>
        public LinkedList<MultiBet> multiBetHistory = new LinkedList<MultiBet>();

        /// <summary>
        /// Number of seats each random button bets on, paired by index with randButton. This means
        /// randButton can hold at most four buttons, or InitRandomBetButton reads past the array.
        /// </summary>
        int[] randomBetValues = { 4, 6, 8, 10 };

        IEnumerator waitForGame;

        /// <summary>
        /// A reset that arrived while a spin was pending. WaitForGameOver applies it through
        /// PopulateResetData once the result has started.
        /// </summary>
        ResetData resetData;

        /// <summary>
        /// True from the init response until the first lucky response. While true, a reset also
        /// reopens betting.
        /// </summary>
        bool firstGame;

        /// <summary>
        /// Ticket ids printed by PrintAllTickets; the list index becomes the print position.
        /// </summary>
        public List<int> allClaimTickets = new List<int>();

        /// <summary>
        /// Set by UpdateBetResponse and reported to a normal terminal when three seconds remain.
        /// </summary>
        bool betSaved;

        IEnumerator countdownTimerCo;

        #endregion

        #region Game Actions

        #region States

        /// <summary>
        /// Stores the new state and runs its UI side effects. STOP_COUNTDOWN and any other value
        /// without a case only change gameState.
        /// </summary>
        void ChangeState(GameState gameS) {
            gameState = gameS;
            switch(gameS) {
                case GameState.INITIATED: {
                        gameSpinState = GameSpinState.SESSION;

                        gameVersion.text = "V " + Application.version;
                        // Only printer terminals show a Bet button; normal terminals send their
                        // board when the server stops betting.
                        switch(deviceType) {
                            case GameDeviceType.NORMAL: {
                                    betBtn.gameObject.SetActive(false);
                                }
                                break;
                            case GameDeviceType.PRINT: {
                                    betBtn.gameObject.SetActive(true);
                                }
                                break;
                        }

                        drawTimePanel.SetActive(true);

                        audioManager.StopWheelSpin();

                        infoPanel.EnablePanel(false);

                        // Both static lists are emptied so each game start begins with no
                        // registered bet buttons.
                        betButtons.Clear();
                        grpBetButtons.Clear();

                        balanceAnim.SetActive(false);
                        coinPS.gameObject.SetActive(false);

                        // Each click also plays a sound through PlayMusic, which stays silent
                        // while the state is INITIATED.
                        clearBtn.onClick.AddListener(() => {
                            OnClearBtnClick();
                            PlayMusic(Music.UNDO);
                        });
                        doubleBtn.onClick.AddListener(() => {
                            OnDoubleBtnClick();
                            PlayMusic(Music.CHIPS);
                        });
                        repeatBtn.onClick.AddListener(() => {
                            OnRepeatBtnClick();
                            PlayMusic(Music.CHIPS);
                        });
                        infoBtn.onClick.AddListener(() => {
                            OnInfoBtnClick();
                            PlayMusic(Music.CHIPS);
                        });
                        betBtn.onClick.AddListener(() => {
                            OnBetBtnClick();
                            PlayMusic(Music.CHIPS);
                        });

                        // All five action buttons start disabled; the round states and the bet
                        // paths enable them again.
                        EnableGameButtons(ButtonType.INFO, false);
                        EnableGameButtons(ButtonType.CLEAR, false);
                        EnableGameButtons(ButtonType.REPEAT, false);
                        EnableGameButtons(ButtonType.DOUBLE, false);
                        EnableGameButtons(ButtonType.BET, false);

                        wheelController.Reset();

                        InitButtonPanels();

                        // The blocker covers the table until EnableBettingState lifts it.
                        EnableBlocker(true);

                        // Appends the slot names without clearing the list first.
                        InitSec1BetSlots();

                        // Every random button is bound to section 1, the only section GenRandomBet
                        // builds seats for.
                        InitRandomBetButton(randButton, randomBetValues, 1);

                        scoreCard.Reset();
                        betChipsController.ResetChips();
                        // Starts with the first chip selected, so curSelectedChip has a value
                        // before any bet.
                        betChipsController.SelectChip(0);

                        UpdateInPlayChips(0);
                        UpdateWinChips(0f);
                        EnableWinLabel(false);
                        winDialog.DisablePanel();
                        UpdateBalance(balance);
                        UpdateStatusMsg(String.Empty);
                    }
                    break;
                // Does not reopen betting by itself. EnableBettingState, or the reset paths that
                // set gameState directly, do that.
                case GameState.COUNTDOWN:
                    {
                        infoPanel.EnablePanel(false);

                        EnableGameButtons(ButtonType.INFO, true);
                    }
                    break;
                case GameState.STOP_BETTING:
                    {
                        switch(deviceType) {
                            // Chips still counted in inPlay go back to the balance and the board
                            // is emptied. When UpdateStopBettingResponse has already sent the bets
                            // it has set inPlay to 0, so this adds nothing and only clears the
                            // board.
                            case GameDeviceType.NORMAL: {
                                    balance = balance + inPlay;
                                    seatBetDict.Clear();

                                    inPlay = 0;
                                    UpdateInPlayChips(inPlay);
                                    UpdateBalance(balance);

                                    Clear();
                                }
                                break;
                            // A printer terminal sent its board with the Bet button, so nothing is
                            // refunded here.
                            case GameDeviceType.PRINT: {

                                }
                                break;
                        }

                        // The close-game button stays off through the spin; SHOWING_RESULT turns
                        // it back on.
                        UIManager.Instance.header.EnableCloseGameBtn(false);
                        PlayMusic(Music.NO_MORE_BET);

                        infoPanel.EnablePanel(false);

                        UIManager.Instance.EnablePanelContainer();

                        wheelController.ResetWheelComponents();

                        EnableBlocker(true);

                        DisableInputFields();
                        SwitchSpritePlayWin(false);
                        // Passes true to ClearPlay on every seat and group button.
                        DisablePlay(true);

                        EnableGameButtons(ButtonType.INFO, false);
                        EnableGameButtons(ButtonType.CLEAR, false);
                        EnableGameButtons(ButtonType.REPEAT, false);
                        EnableGameButtons(ButtonType.DOUBLE, false);
                    }
                    break;
                case GameState.SPINNING:
                    {
                        // Clears the previous result highlight before the wheel turns.
                        wheelController.highlight.ResetResult();
                    }
                    break;
                case GameState.SHOWING_RESULT:
                    {
                        EnableWinLabel(true);
                        scoreCard.ShowSpinHistory(spinHistoryDict);

                        // winNumer must name a direct child of betBtnContainer, and that child's
                        // second child must carry BtnSpriteChange_SC. Otherwise Find or
                        // GetComponent yields null and the call throws.
                        GameObject obj = betBtnContainer.transform.Find(winNumer).gameObject;
                        obj.transform.GetChild(1).GetComponent<BtnSpriteChange_SC>().PlayAnimation();

                        wheelController.highlight.ShowResult(ResultType.RESULT, totalWinAmount);

                        // A win of zero shows the label but no message, sound or dialog.
                        if(totalWinAmount > 0) {
                            UpdateStatusMsg(Constants_SC.YOU_WIN);
                            SwitchSpritePlayWin(true);
                            PlayMusic(Music.WIN);
                            balanceAnim.SetActive(true);

                            winDialog.SetWinData(totalWinAmount, winTotal);

                            // The coin shower is kept for large wins: 1000 plays it, 500 does not.
                            if(totalWinAmount >= 900) {
                                ThrowCoins();
                            }
                        }

                        UpdateBalance(balance);

                        UIManager.Instance.header.EnableCloseGameBtn(true);

                        EnableGameButtons(ButtonType.INFO, true);

                        // Recursion into COUNTDOWN re-enables the info button. Betting itself
                        // reopens one second later through Invoke, which finds the method by its
                        // name string, so renaming EnableBettingState silently breaks this.
                        ChangeState(GameState.COUNTDOWN);

                        Invoke("EnableBettingState", 1);                       
                    }
                    break;
            }

        }

        /// <summary>
        /// Used for wins of 900 or more in SHOWING_RESULT.
        /// </summary>
        public void ThrowCoins() {
            coinPS.gameObject.SetActive(true);
            coinPS.Play();
            PlayMusic(Music.COIN_ANIMATION);
        }

        /// <summary>
        /// Adds 16 names: 00–03, 10–13, 20–23 and 30–33. The D2 format pads single digits, so 1
        /// becomes "01" and every name is two characters long.
        /// </summary>
        void InitSec1BetSlots() {
            for(int i = 0; i < 4; i++) {
                section1Slots.Add(i.ToString("D2"));
            }
            for(int i = 10; i < 14; i++) {
                section1Slots.Add(i.ToString("D2"));
            }
            for(int i = 20; i < 24; i++) {
                section1Slots.Add(i.ToString("D2"));
            }
            for(int i = 30; i < 34; i++) {
                section1Slots.Add(i.ToString("D2"));
            }
        }

        internal void DisableInputFields() {
            foreach(Button_SC obj in betButtons) {
                obj.DisableInputField();
            }
        }

        void EnableBlocker(bool v) {
            buttonBlocker.SetActive(v);
        }

        /// <summary>
        /// Reopens the board for a new round. It uses audioManager directly, so the place-bets
        /// sound plays even while the state is INITIATED.
        /// </summary>
        void EnableBettingState() {
            UpdateBalance(balance);

            UpdateStatusMsg(Constants_SC.PLACE_YOUR_CHIPS);

            audioManager.PlayMusic(Music.PLACE_BETS);

            // Repeat is offered only when an earlier board exists to restore.
            if(previousBetDict.Count > 0) {
                EnableGameButtons(ButtonType.REPEAT, true);
            }

            inPlay = 0;

            // Runs while seatBetDict still holds the old board, so Clear and Double are disabled
            // here only if that board was empty.
            ResetBetButtons();

            seatBetDict.Clear();

            UpdateInPlayChips(inPlay);
            EnableBlocker(false);
            // Refunds inPlay only if the state is COUNTDOWN; inPlay is already 0 here, so in
            // practice it just empties the board and buttons.
            SendClearRequest();

            wheelController.ShowBonusOnReset();

            gameSpinState = GameSpinState.SESSION;
        }

        /// <summary>
        /// deviceType is set before ChangeState because INITIATED and later states branch on it.
        /// </summary>
        public void InitGame(string gID, GameDeviceType gt) {
            audioManager.Mute(UIManager.Instance.muteB);
            deviceType = gt;
            gameID = gID;
            ChangeState(GameState.INITIATED);
        }

        void InitButtonPanels() {
            InitSingleButtons();
        }

        /// <summary>
        /// Puts a chip overlay on every row, column and seat button, with its image hidden and its
        /// label reading "Play" until chips land on it. Only the offsets and text styling differ
        /// between row and column overlays.
        /// </summary>
        void InitSingleButtons() {
            foreach(GroupBtn_SC groupButton in rowButton) {
                GameObject ChipPlayButton = Instantiate(chipVPrefab, groupButton.transform);
                ChipPlayButton.transform.localPosition = new Vector3(27.5f, -5f);
                ChipPlayButton.GetComponent<RectTransform>().sizeDelta = new Vector2(40f, 40f);

                groupButton.valueChipG = ChipPlayButton;

                ChipPlayButton.GetComponent<Image>().enabled = false;

                ChipPlayButton.transform.GetChild(0).GetComponent<Text>().text = "Play";
                ChipPlayButton.transform.GetChild(0).GetComponent<RectTransform>().offsetMin = new Vector2(5f, -5f);
                ChipPlayButton.transform.GetChild(0).GetComponent<RectTransform>().offsetMax = new Vector2(-5f, 5f);
                ChipPlayButton.transform.GetChild(0).GetComponent<Text>().color = Color.black;
            }

            foreach(GroupBtn_SC groupButton in columnButton) {
                GameObject ChipPlayButton = Instantiate(chipVPrefab, groupButton.transform);
                groupButton.valueChipG = ChipPlayButton;

                ChipPlayButton.GetComponent<RectTransform>().sizeDelta = new Vector2(40f, 40f);
                ChipPlayButton.transform.localPosition = new Vector3(25f, -5f);

                ChipPlayButton.GetComponent<Image>().enabled = false;

                ChipPlayButton.transform.GetChild(0).GetComponent<Text>().text = "Play";
                ChipPlayButton.transform.GetChild(0).GetComponent<RectTransform>().offsetMin = new Vector2(5f, -5f);
                ChipPlayButton.transform.GetChild(0).GetComponent<RectTransform>().offsetMax = new Vector2(-5f, 5f);
                ChipPlayButton.transform.GetChild(0).GetComponent<Text>().color = Color.black;
            }

            foreach(Button_SC button in betButton) {
                GameObject ChipPlayButton = Instantiate(chipVPrefab, button.transform);
                ChipPlayButton.transform.localPosition = new Vector3(-1, -15);
                button.valueChipG = ChipPlayButton;
                button.DisableInputField();
                ChipPlayButton.GetComponent<RectTransform>().sizeDelta = new Vector2(40f, 40f);

                ChipPlayButton.GetComponent<Image>().enabled = false;

                ChipPlayButton.transform.GetChild(0).GetComponent<Text>().text = "Play";

                // The seat is reset before InitButton, so InitButton starts from cleared values.
                button.GetComponent<Button_SC>().Reset();
                button.GetComponent<Button_SC>().InitButton();
            }
        }

        /// <summary>
        /// The loop copies the chip count and button into locals so each listener keeps its own
        /// pair. A lambda that read i would see the loop's final value when clicked. For example,
        /// the button at index 2 bets on 8 seats.
        /// </summary>
        void InitRandomBetButton(Button[] randButtons, int[] secRandBetChips, int section) {
            for(int i = 0; i < randButtons.Length; i++) {
                int randomChip = secRandBetChips[i];

                Button randButton = randButtons[i];

                randButtons[i].onClick.AddListener(() => {
                    RandBet(section, randomChip, randButton);
                });
            }
        }

        /// <summary>
        /// FULL shows nothing. PARTIAL and NONE both show the not-enough-points alert, because r is
        /// false for NONE and p is true for PARTIAL.
        /// </summary>
        public void RandBet(int section, int randomChip, Button button) {
            Debug.Log("section: " + section + ", chip: " + randomChip);
            PlayMusic(Music.BUTTON);

            RandomBet canRBet = GenRandomBet(section, randomChip, OnError);
            bool r = false, p = false;
            switch(canRBet) {
                case RandomBet.FULL:
                    r = true;
                break;
                case RandomBet.PARTIAL:
                    r = true;
                    p = true;
                break;
                case RandomBet.NONE:
                    r = false;
                break;
            }
            
            if(!r || p) {
                UpdateStatusMsg(Constants_SC.NOT_ENOUGH_POINTS);
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, "NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT OR CONTACT ADMINISTATOR");
            }
        }

        /// <summary>
        /// Validates the request, measures chips already in the section, picks chip distinct seats
        /// at random and queues the selected chip on each while the running total fits balance +
        /// prevBet. The final checks run after the try, so a validation failure still reaches a
        /// return.
        /// </summary>
        public RandomBet GenRandomBet(int section, int chip, Action<Exception> onError) {
            int tBet = 0;
            ISFSArray betArray = new SFSArray();
            int prevBet = 0;
            float balanceBefore = balance;
            try {
                // Throws NotEnoughCoinsException when even one chip cannot be afforded. The catch
                // then sends that exception to onError.
                ValidateRandBet(section, chip);

                List<string> betSeats = null, sec1Bet = new List<string>();

                int sec1 = 0;

                if(section == 1) {
                    sec1 = section1Slots.Count;
                    betSeats = new List<string>(section1Slots);
                }

                List<string> prevBetSeatList = new List<string>();

                // Chips already on section seats count as spendable, because SendRandomBetRequest
                // refunds them before placing the new bets.
                foreach(string seat in betSeats) {
                    if(seatBetDict.ContainsKey(seat)) {
                        prevBet += seatBetDict[seat];
                        prevBetSeatList.Add(seat);
                    }
                }

                // Each pick is removed from betSeats, so no seat is chosen twice within one call.
                for(int i = 0; i < chip; i++) {
                    int randomValue = UnityEngine.Random.Range(0, betSeats.Count);
                    string seatBet = betSeats[randomValue];

                    if(section == 1) {
                        sec1Bet.Add(seatBet);
                    }

                    betSeats.Remove(seatBet);
                }

                // Example: chip 4, selected chip 10, balance 25 and nothing in the section give
                // totals 10, 20, 30 and 40. Only the first two seats go into betArray.
                if(section == 1) {
                    foreach(string seat in sec1Bet) {
                        tBet += betChipsController.curSelectedChip;
                        if(tBet <= balance + prevBet) {
                            ISFSObject sfsObject = new SFSObject();
                            sfsObject.PutText("seat", seat);
                            sfsObject.PutInt("bet", betChipsController.curSelectedChip);
                            betArray.AddSFSObject(sfsObject);
                        }
                    }
                }

                SendRandomBetRequest(section, betArray, 1, prevBet, prevBetSeatList, tBet, prevBet);
            }
            catch(Exception e) {
                onError(e);
            }
            // With those numbers, tBet 40 is above 25 and betArray holds 2, so PARTIAL is
            // returned. If validation threw, tBet is still 0, so FULL is returned and RandBet adds
            // no alert beyond OnError's.
            if(tBet <= balanceBefore + prevBet) {
                return RandomBet.FULL;
            }
            if(betArray.Count > 0) {
                return RandomBet.PARTIAL;
            }
            return RandomBet.NONE;
        }

        public void UpdateTotalBalanceGroup() {
            // Searches the whole scene on every call, including inactive-free group buttons in
            // other games.
            GroupBtn_SC[] groupBtn = FindObjectsOfType<GroupBtn_SC>();
            foreach(GroupBtn_SC groupBtn_SC in groupBtn) {
                groupBtn_SC.UpdateTotalAmount();
            }
        }

        public GameObject GetSeatBySeatNo(string seatNo) {
            // Matches by GameObject name across the scene, so it finds whichever active object
            // carries that seat name first.
            return GameObject.Find(seatNo);
        }

        /// <summary>
        /// Only MaxLimitReachedException gets its own message; every other exception, including
        /// unexpected ones, is reported as not enough points.
        /// </summary>
        public void OnError(Exception e) {
            if(e is MaxLimitReachedException) {
                UpdateStatusMsg(Constants_SC.MAX_LIMIT_REACHED);
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants_SC.MAX_LIMIT_REACHED);
            }
            else {
                UpdateStatusMsg(Constants_SC.NOT_ENOUGH_POINTS);
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants_SC.NOT_ENOUGH_POINTS);
            }
        }

        /// <summary>
        /// Enabling resets the button image to btnSprite; disabling leaves the current sprite. The
        /// info button only toggles interactable.
        /// </summary>
        public void EnableGameButtons(ButtonType buttonType, bool enable) {

            switch(buttonType) {
                case ButtonType.CLEAR: {
                        clearBtn.interactable = enable;
                        if (enable)
                        {
                            clearBtn.image.sprite = btnSprite;
                        }
                    }
                    break;
                case ButtonType.REPEAT: {
                        repeatBtn.interactable = enable;
                        if(enable) {
                            repeatBtn.image.sprite = btnSprite;
                        }
                    }
                    break;
                case ButtonType.DOUBLE: {
                        doubleBtn.interactable = enable;
                        if(enable) {
                            doubleBtn.image.sprite = btnSprite;
                        }
                    }
                    break;
                case ButtonType.INFO: {
                        infoBtn.interactable = enable;
                    }
                    break;
                case ButtonType.BET: {
                        betBtn.interactable = enable;
                        if(enable) {
                            betBtn.image.sprite = btnSprite;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Sends the board, then clears with betClr true. On a printer this keeps the chips
        /// deducted instead of refunding them.
        /// </summary>
        public void OnBetBtnClick() {
            SendAllBetRequest();
            SendClearRequest(true);
        }

        void OnClearBtnClick() {
            SendClearRequest();
        }

        void OnDoubleBtnClick() {
            SendDoubleRequest(OnError);
        }

        void OnRepeatBtnClick() {
            SendRebetRequest(OnError);
        }

        void OnInfoBtnClick() {
            if(infoPanelType == InfoPanelType.UNIQUE) {
                infoPanel.EnablePanel(true);
            }
            else {
                UIManager.Instance.EnableInfoPanel(gameID, rulesPage);
            }
        }

        void UpdateInPlayChips(int data) {
            inplayTxt.text = data.ToString();
        }

        void UpdateWinChips(float data) {
            winTxt.text = data.ToString();
        }

        void EnableWinLabel(bool enable) {
            winTxt.enabled = enable;
        }

        /// <summary>
        /// Passing false does nothing, so the win text is only ever shown here, never hidden.
        /// </summary>
        public void SwitchSpritePlayWin(bool b) {
            if(b) {
                winTxt.gameObject.SetActive(true);
            }
            else { }
        }

        void UpdateBalance(float data) {
            // balanceTxt is optional; UIManager's display is updated either way.
            if(balanceTxt) { balanceTxt.text = data.ToString(); }

            UIManager.Instance.UpdateBalance(data);
        }

        /// <summary>
        /// Puts gameIDMark in the middle of the ID. With mark "X", "123456" becomes "123X456" and
        /// "12345" becomes "12X345", the longer half going second. IDs shorter than two characters
        /// get the mark appended: "7" becomes "7X".
        /// </summary>
        public void UpdateRoomID(string roomid) {
            if(roomid.Length >= 2) {
                int length = roomid.Length / 2;

                string firPart = roomid.Substring(0, length);
                string secPart = roomid.Substring(length, roomid.Length - length);

                roomid = firPart + gameIDMark + secPart;
            }
            else {
                roomid = roomid + gameIDMark;
            }
            if(roomIDTxt) { roomIDTxt.text = roomid; }
        }

        void UpdateNextSpinTxt(string data) {
            drawTime.text = data;
        }

        /// <summary>
        /// Stopping the earlier coroutine keeps its pending hide from cutting the new message
        /// short.
        /// </summary>
        public void UpdateStatusMsg(string data) {
            if(messageIEnum != null) {
                StopCoroutine(messageIEnum);
            }
            instructionPanel.msgTxt.text = data;
            messageIEnum = ShowInstructionPanel();
            StartCoroutine(messageIEnum);
        }

        IEnumerator ShowInstructionPanel() {
            instructionPanel.gameObject.SetActive(true);
            yield return new WaitForSeconds(3);
            HideInstructionPanel();
        }

        void HideInstructionPanel() {
            instructionPanel.gameObject.SetActive(false);
        }

        #endregion

        #endregion

        //Will be called when we receive API response for recieve winning number
        IEnumerator WaitForGameOver(string lucky, float winAmount, TotalWinAmount totalWin, bool hasWin, float balance) {

            // Polls every frame until the countdown reaches zero, so the wheel never starts while
            // the timer is still running.
            while(gameTime > 0) {
                yield return null;
            }

            if(hasWin) {
                UpdateWinChips(winAmount);
            }
            else {
                winTxt.text = string.Empty;
            }

            // Set before StartLuckyDraw because SHOWING_RESULT looks the winning seat up by this
            // name.
            winNumer = lucky;
            StartLuckyDraw(lucky, winAmount, totalWin);

            // A reset queued during the spin is applied here, after the wheel has started.
            if(resetData != null) {
                if(resetData.hasData) {
                    PopulateResetData();
                }
            }
        }

        /// <summary>
        /// Stores the win data that SHOWING_RESULT will read, then moves to SPINNING before
        /// starting the wheel.
        /// </summary>
        void StartLuckyDraw(string winNum, float winAmount, TotalWinAmount totalW) {
            winTotal = totalW;
            totalWinAmount = winAmount;

            ChangeState(GameState.SPINNING);

            wheelController.StartSpin(winNum, bonusSpin, bonusValue);
        }

        /// <summary>
        /// Moves to SHOWING_RESULT, which in turn returns to COUNTDOWN and schedules the next
        /// betting round.
        /// </summary>
        internal void SpinComplete() {
            ChangeState(GameState.SHOWING_RESULT);
        }

        #region AudioFX methods

        /// <summary>
        /// Silent during INITIATED, so the setup steps and button wiring make no sound.
        /// </summary>
        public void PlayMusic(Music music) {
            if (gameState != GameState.INITIATED)
            {
                audioManager.PlayMusic(music);
            }
        }
        #endregion

        #region Reset, Popup & Timer methods

        /// <summary>
        /// Applies a queued reset with the same steps UpdateResetResponse uses for an immediate
        /// one.
        /// </summary>
        public void PopulateResetData() {
            UpdateNextSpinTxt(resetData.nextSpin);

            if(countdownTimerCo != null) { StopCoroutine(countdownTimerCo); }
            countdownTimerCo = StartCountdown();

            // The current board becomes the Repeat board, but only if it has chips.
            if(seatBetDict.Count > 0) {
                previousBetDict.Clear();
                foreach(var item in seatBetDict) {
                    previousBetDict.Add(item.Key, item.Value);
                }
            }

            UpdateRoomID(resetData.gameID);
            gameTime = resetData.gameTime;

            UpdateTimer(gameTime, TimeFormat.SEC);

            GameController.Instance.lagProcessed = false;

            // gameState is set directly, so COUNTDOWN's side effects in ChangeState do not run. It
            // must be set before the coroutine starts, because StartCountdown loops only in
            // COUNTDOWN or STOP_BETTING.
            gameState = GameState.COUNTDOWN;

            StopCoroutine(countdownTimerCo);
            StartCoroutine(countdownTimerCo);

            // Asks the server for the current time so UpdateCurrentTimeResponse can correct
            // gameTime.
            SendCurrentTimeRequest();

            if(resetData != null) {
                resetData.hasData = false;
            }
        }

        #endregion

        #region SendRequest() & UpdateResponse() methods

        /// <summary>
        /// With enough balance the amount is simply taken off. Example for the second branch:
        /// balance 100, inPlay 50 and data 120 show the popup; the clear refunds 50 if the state is
        /// COUNTDOWN, and balance ends at 30. When balance + inPlay is below data, neither branch
        /// changes the balance.
        /// </summary>
        public void UpdateAdjustPointResponse(float data) {

            if(balance >= data) {
                balance = balance - data;
            }
            else if(balance < data && (balance + inPlay) >= data) {
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, "Insufficient Balance..\nContact admin.");
                SendClearRequest();
                balance = balance - data;
            }

            UpdateBalance(balance);

            Debug.Log(data);
            UpdateStatusMsg("Rs." + data + " has been deducted from your balance.");
        }

        public void UpdateTransferPointResponse(float data) {
            balance = balance + data;
            UpdateBalance(balance);
            Debug.Log(data);
            UpdateStatusMsg("Rs." + data + " has been added to your balance.");
        }

        /// <summary>
        /// Rebuilds the round from the server's init data: timer length, bet caps, spin history,
        /// betting state, room ID and bonus mode. It then starts the countdown.
        /// </summary>
        public void UpdateInitResponse(float bal, int inplay, string roomID, int gTime, string rules, int singleBetL, int doubleBetL, int tripleBetL, bool powerSpinM, int powerSpinV, List<SpinHistory> spinHistory, bool gameStarted, PreviousSpinDetails psd, string spinID, string nextSpin, int totalGameT, string cardData, int roundData) {
            firstGame = true;

            this.totalGameTime = totalGameT;

            UpdateNextSpinTxt(nextSpin);

            this.singleBetLimit = singleBetL;
            this.doubleBetLimit = doubleBetL;
            this.tripleBetLimit = tripleBetL;

            gameTime = gTime;

            int count = 0;
            spinHistoryDict.Clear();

            // The first history entry sets where the wheel rests before the next spin.
            foreach(SpinHistory spinHistoryF in spinHistory) {
                string luckyNum = spinHistoryF.luckyNo;
                spinHistoryDict.Add(count, spinHistoryF);

                if(count == 0) {
                    wheelController.SetWinPos(luckyNum);
                }

                count++;
            }

            scoreCard.ShowSpinHistory(spinHistoryDict);

            // With five seconds or fewer left, betting is already closed, so the board opens
            // locked; otherwise betting opens at once.
            if(gameTime <= 5) {
                ChangeState(GameState.STOP_BETTING);
            }
            else {
                ChangeState(GameState.COUNTDOWN);

                EnableBettingState();
            }
            
            UpdateBalance(balance);

            UpdateRoomID(spinID);

            UpdateTimer(gameTime, TimeFormat.SEC);

            UpdateInPlayChips(inplay);

            this.bonusSpin = powerSpinM;
            // Without a bonus spin the multiplier is stored as 1.
            this.bonusValue = this.bonusSpin ? powerSpinV : 1;

            UpdateBalance(balance);

            // Runs after the state is set, because the coroutine's loop only runs in COUNTDOWN or
            // STOP_BETTING.
            countdownTimerCo = StartCountdown();
            StartCoroutine(countdownTimerCo);

            gameSpinState = GameSpinState.SESSION;
        }

        /// <summary>
        /// Corrects the timer. A jump past 15 or 5 skips the exact-second checks in StartCountdown.
        /// </summary>
        public void UpdateCurrentTimeResponse(int sec) {
            gameTime = sec;
            UpdateTimer(sec, TimeFormat.SEC);
        }

        public void UpdateRoundTwoResponse(int sec, Dictionary<string, int> seatBet) { }

        /// <summary>
        /// Any earlier WaitForGameOver is stopped, so only the latest result plays. Setting
        /// SPINNING makes resets that arrive before betting reopens queue in resetData.
        /// </summary>
        public void UpdateLuckyResponse(string luckyNumber, bool hasWin, float betAmount, float winAmount, TotalWinAmount totalWinValue, List<SpinHistory> spinHistory, float bal, string gID, bool powerSpinM, int powerSpinV) {
            firstGame = false;
            bonusSpin = powerSpinM;
            bonusValue = powerSpinV;
            UpdateSpinHistory(spinHistory);
            if(waitForGame != null) {
                StopCoroutine(waitForGame);
            }
            waitForGame = WaitForGameOver(luckyNumber, winAmount, totalWinValue, hasWin, bal);
            StartCoroutine(waitForGame);

            gameSpinState = GameSpinState.SPINNING;
        }

        public void UpdateCheckNetworkResponse(string cmd, SFSObject obj) { }

        public void UpdateBettingResponse(ISFSObject dt, float bal, int betInplay) { }

        public void UpdateDoubleResponse(float bal, int betInplay, ISFSArray seatsChipsDoubeArr) { }

        /// <summary>
        /// Shows the server's balance and in-play count, then empties the local board.
        /// </summary>
        public void UpdateClearResponse(float bal, int betInplay) {
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);

            Clear();

        }

        public void UpdateStopResponse(string cmd, SFSObject obj) { }

        public void UpdateBonusResponse(bool powerMode, int powerValue) {
            this.bonusSpin = powerMode;
            this.bonusValue = powerValue;
        }

        /// <summary>
        /// A reset applies at once when the timer is at zero or no spin is pending. Otherwise it
        /// waits in resetData, for example after a lucky response while 2 seconds remain, until
        /// WaitForGameOver runs PopulateResetData.
        /// </summary>
        public void UpdateResetResponse(ResetData rData) {
            if(gameTimeR == 0 || gameSpinState == GameSpinState.SESSION) {

                // Betting also reopens on a reset when no lucky response has come in since init.
                if(firstGame) {
                    EnableBettingState();
                }

                UpdateNextSpinTxt(rData.nextSpin);

                if(countdownTimerCo != null) { StopCoroutine(countdownTimerCo); }
                countdownTimerCo = StartCountdown();

                if(seatBetDict.Count > 0) {
                    previousBetDict.Clear();
                    foreach(var item in seatBetDict) {
                        previousBetDict.Add(item.Key, item.Value);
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

                if(resetData != null) {
                    resetData.hasData = false;
                }
            }
            else {
                resetData = rData;
                resetData.hasData = true;
            }
        }

        public void UpdateHistoryResponse(string cmd, SFSObject obj) { }

        public void UpdateBetSavedResponse(GameHistory ticketData, float balance, string ticketID, string nextSpinHis) {
            // A ticket ID of "0" is handled as a failed save.
            if(ticketID == "0") {
                UpdateStatusMsg(Constants_SC.TICKET_SAVED_FAILED);
            }
            else {
                UpdateStatusMsg(Constants_SC.TICKET_SAVED + ticketID);
                // Printing happens only when UIManager has ticket printing on.
                if(UIManager.Instance.printTicket) {
                    UIManager.Instance.printJob.CreateData(ticketData, PrintType.BETSAVED,0);
                }
            }
            UpdateBalance(balance);
        }

        public void UpdateClaimTicketResponse(string ticketID, float bal) {
            // A ticket ID of "0" is handled as a rejected claim, and the balance is left
            // unchanged.
            if(ticketID == "0") {
                UpdateStatusMsg(Constants_SC.INVALID_CLAIM);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_SC.INVALID_CLAIM);
            }
            else {
                balance = bal;

                UpdateBalance(bal);
                UpdateStatusMsg(Constants_SC.TICKET_CLAIMED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_SC.TICKET_CLAIMED);

                if(UIManager.Instance.printTicket && UIManager.Instance.claimPrint) {
                    // Prints each history entry whose ticket id, as a string, equals the claimed
                    // ID.
                    foreach(GameHistory gh in GameController.Instance.gameHistory) {
                        if(gh.ticketId.ToString() == ticketID) {
                            UIManager.Instance.printJob.CreateData(gh, PrintType.CLAIM,0);
                        }
                    }
                }
            }

            // Refreshes whichever history view is currently open, so it shows the claimed status.
            switch(infoPanelType) {
                case InfoPanelType.UNIQUE: {
                        if(infoPanel.gameHistoryCont.activeSelf) {
                            infoPanel.OnHistoryClicked(true);
                        }
                    }
                    break;
                case InfoPanelType.COMMON: {
                        if(deviceType == GameDeviceType.NORMAL && UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf) {
                            UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel(true);
                        }
                    }
                    break;
            }
        }

        public void UpdateAutoClaimResponse(bool autoC) {
            if(autoC) {
                UpdateStatusMsg("AUTO CLAIM ENABLED");
            }
            else {
                UpdateStatusMsg("AUTO CLAIM DISABLED");
            }
        }

        public void UpdateClaimTodayTicketResponse(float bal) {
            UpdateBalance(bal);
            if(UIManager.Instance.printTicket && UIManager.Instance.claimPrint) {
                LoadHistory(PrintType.ALL_CLAIM);
            }
            UpdateStatusMsg(Constants_SC.ALL_TICKETS_CLAIMED);
            UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_SC.ALL_TICKETS_CLAIMED);

            switch(infoPanelType) {
                case InfoPanelType.UNIQUE: {
                        if(infoPanel.gameHistoryCont.activeSelf) {
                            infoPanel.OnHistoryClicked(true);
                        }
                    }
                    break;
                case InfoPanelType.COMMON: {
                        if(deviceType == GameDeviceType.NORMAL && UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf) {
                            UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel(true);
                        }
                    }
                    break;
            }

        }

        public void UpdateNotClaimedResponse(string cmd, SFSObject obj) { }

        public void UpdateDeleteResponse(string tid, float balance) {
            // A ticket ID of "0" is handled as a failed cancel. The multiBetHistory lookup below
            // still runs for it.
            if(tid == "0") {
                UpdateStatusMsg(Constants_SC.TICKET_CANCEL_FAILED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_SC.TICKET_CANCEL_FAILED);
            }
            else {
                this.balance = balance;
                UpdateBalance(balance);
                UpdateStatusMsg(Constants_SC.TICKET_CANCELED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_SC.TICKET_CANCELED);

                switch(infoPanelType) {
                    case InfoPanelType.UNIQUE: {
                            if(infoPanel.gameHistoryCont.activeSelf) {
                                infoPanel.OnHistoryClicked(true);
                            }
                        }
                        break;
                    case InfoPanelType.COMMON: {
                            if(deviceType == GameDeviceType.NORMAL && UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf) {
                                UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel(true);
                            }
                        }
                        break;
                }

                if(UIManager.Instance.printTicket && UIManager.Instance.cancelPrint) {

                    foreach(GameHistory gh in GameController.Instance.gameHistory) {
                        if(gh.ticketId.ToString() == tid) {
                            UIManager.Instance.printJob.CreateData(gh, PrintType.CANCEL,0);
                        }
                    }
                }
            }
            Debug.Log(balance);
            Debug.Log(tid + " delete ticket");

            MultiBet deletedTicket = null;
            // The loop keeps the last entry with a matching ticketID, and only that one is
            // removed.
            foreach(MultiBet mb in multiBetHistory) {
                if(mb.ticketID == tid) {
                    deletedTicket = mb;
                }
            }
            multiBetHistory.Remove(deletedTicket);
        }

        public void UpdateRebetResponse(ISFSArray seatsChipsArr, float bal, int betInplay) {

            // Each returned seat replaces its local amount; removing then adding is the same as
            // assigning the entry.
            if(seatsChipsArr != null && seatsChipsArr.Count > 0) {
                foreach(SFSObject sfsObj in seatsChipsArr) {
                    string seat = sfsObj.GetText("seat");
                    int k = sfsObj.GetInt("bet");

                    UpdateChipsOnSeat(seat, k);

                    seatBetDict.Remove(seat);
                    seatBetDict.Add(seat, k);
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        public void UpdateClrSbResponse(float bal, string seatNo, int lastBet, int betInplay) { }

        public void UpdateBetArrResponse(ISFSArray bets, int betInplay, float bal) {
            if(bets != null && bets.Count > 0) {
                foreach(SFSObject sfsObj in bets) {
                    int k = sfsObj.GetInt("bet");
                    string seat = sfsObj.GetText("seat");

                    UpdateChipsOnSeat(seat, k);

                    seatBetDict.Remove(seat);
                    seatBetDict.Add(seat, k);
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        /// <summary>
        /// Entries whose remaining bet is 0 are dropped rather than kept, so seatBetDict.Count
        /// counts only seats that still hold chips.
        /// </summary>
        public void UpdateClrMbResponse(ISFSArray undobets, float bal, int betInplay) {
            if(undobets != null && undobets.Count > 0) {
                foreach(SFSObject sfsObj in undobets) {
                    int k = sfsObj.GetInt("bet");
                    string seat = sfsObj.GetText("seat");

                    UpdateChipsOnSeat(seat, k);

                    seatBetDict.Remove(seat);
                    if(k > 0) { seatBetDict.Add(seat, k); }
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);

            // With nothing left on the board, Clear and Double are turned off.
            if(seatBetDict.Count <= 0) {
                EnableGameButtons(ButtonType.CLEAR, false);
                EnableGameButtons(ButtonType.DOUBLE, false);
            }

            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        public void UpdateRandomBetResponse(ISFSArray randomBets, float bal, int betInplay) {
            if(randomBets != null && randomBets.Count > 0) {
                foreach(SFSObject sfsObj in randomBets) {
                    int k = sfsObj.GetInt("bet");
                    string seat = sfsObj.GetText("seat");

                    UpdateChipsOnSeat(seat, k);
                    seatBetDict.Remove(seat);
                    seatBetDict.Add(seat, k);
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        public void UpdatePaySlipResponse(string cmd, SFSObject obj) { }

        /// <summary>
        /// An in-play count of 0 means nothing was accepted, so the local board is cleared.
        /// </summary>
        public void UpdateBetResponse(float bal, int betInplay) {
            if(betInplay > 0) {
                betSaved = true;
            }
            else {
                betSaved = false;
                SendClearRequest();
            }
        }

        public void UpdateBetErrorResponse() {
            UpdateStatusMsg(Constants_SC.BET_NOT_ACCEPTED);
        }

        public void UpdateBetNotSavedResponse(float bal) {
            UpdateStatusMsg(Constants_SC.BET_NOT_ACCEPTED);
            SendClearRequest();
            UpdateBalance(bal);
        }

        /// <summary>
        /// Locks the table. A normal terminal sends its board now, before the local five-second
        /// close.
        /// </summary>
        public void UpdateStopBettingResponse() {
            EnableBlocker(true);
            switch(deviceType) {
                case GameDeviceType.NORMAL: {
                        SendAllBetRequest();
                        // The chips are sent, so the local close at five seconds gives none of them back.
                        inPlay = 0;

                    }
                    break;
                case GameDeviceType.PRINT: {
                    }
                    break;
            }
        }

        /// <summary>
        /// Ticks once a second while the round is counting down or closed to bets. The equality
        /// checks make each message fire once, as the timer passes 15 and then 5.
        /// </summary>
        public IEnumerator StartCountdown() {

            while(gameTime > 0 && (gameState == GameState.COUNTDOWN || gameState == GameState.STOP_BETTING)) {

                yield return new WaitForSeconds(1f);

                UpdateGameTimer(1, false);

                // Example: at 16 seconds nothing happens; after the tick to 15 the last-chance
                // sound and message play.
                if(gameTime <= 15 && gameTime == 15) {
                    PlayMusic(Music.FINAL_CHANCE);
                    UpdateStatusMsg(Constants_SC.LAST_CHANCE);
                }

                // Betting closes at 5. The loop keeps running, because STOP_BETTING is in its
                // condition.
                if(gameTime <= 5 && gameTime == 5) {
                    UpdateStatusMsg(Constants_SC.NO_MORE_PLAY);
                    ChangeState(GameState.STOP_BETTING);
                }

                // At 3 seconds a normal terminal reports whether the server accepted the board.
                if(gameTime == 3) {
                    if(deviceType == GameDeviceType.NORMAL) {
                        if(betSaved) {
                            UpdateStatusMsg(Constants_SC.BET_ACCEPTED);
                        }
                        else {
                            UpdateStatusMsg(Constants_SC.BET_NOT_ACCEPTED);
                        }
                    }

                }

                if(gameTime <= 0) {
                    // ChangeState has no case for STOP_COUNTDOWN, so only the field changes, and
                    // that ends the loop.
                    ChangeState(GameState.STOP_COUNTDOWN);
                }
            }
        }

        /// <summary>
        /// gameTime is clamped at 0, so a large decrement cannot make it negative. hide skips the
        /// display update.
        /// </summary>
        public void UpdateGameTimer(int seconds, bool hide) {
            lock(lock_) {
                gameTime -= seconds;

                if(gameTime < 0) gameTime = 0;
                if(!hide) { UpdateTimer(gameTime, TimeFormat.SEC); }
            }
        }

        /// <summary>
        /// MIN_SEC shows 75 as "01:15"; SEC shows it as "75". The colour is the normal one above
        /// 15, the last-chance one from 6 to 15 and the no-bet one at 5 or below.
        /// </summary>
        private void UpdateTimer(float secs, TimeFormat timeFormat) {
            switch(timeFormat) {
                case TimeFormat.MIN_SEC:
                    float mins = Mathf.Floor(secs / 60);
                    float seconds = secs - (mins * 60);
                    timerTxt.text = mins.ToString("00") + ":" + seconds.ToString("00");
                    break;

                case TimeFormat.SEC:
                    timerTxt.text = secs.ToString("00");
                    break;
            }

            if(secs <= 15 && secs > 5) { timerTxt.color = lastChanceTimeColor; }
            else if(secs <= 5) { timerTxt.color = noBetTimeColor; }
            else if(secs > 15) { timerTxt.color = normalTimeColor; }

            // The ring fills as time runs out: 30 of 60 seconds gives 0.5, and 0 seconds gives 1.
            timerBg.fillAmount = 1f - (secs / totalGameTime);
        }

        public void SendCurrentTimeRequest() {
            SFSObject obj = new SFSObject();
            obj.PutUtfString("cmd", "current_time");
            SFSConnect.Instance.SendExtensionRequest("current_time", obj);
        }

        /// <summary>
        /// Builds one bets array. Every single seat becomes a group "SC_GRP1" with that one seat,
        /// and every group bet becomes "SC_GRP" plus its seat count, such as "SC_GRP3" for three
        /// connected seats.
        /// </summary>
        public void SendAllBetRequest() {
            ISFSArray allBets = new SFSArray();

            foreach(var item in seatBetDict) {
                ISFSObject seatData = new SFSObject();
                ISFSObject seatDataGroup = new SFSObject();
                ISFSArray sData = new SFSArray();

                seatDataGroup.PutText("group_id", "SC_GRP1");

                seatData.PutText("seat", item.Key);
                sData.AddSFSObject(seatData);

                seatDataGroup.PutSFSArray("seats", sData);
                seatDataGroup.PutInt("bet", item.Value);

                allBets.AddSFSObject(seatDataGroup);
            }

            if(groupBetDict.Count > 0) {
                foreach(var item in groupBetDict) {
                    // Each groupBetDict key must name an active GroupBtn_SC in the scene, or Find
                    // returns null and this throws.
                    GroupBtn_SC group = GameObject.Find(item.Key).GetComponent<GroupBtn_SC>();

                    ISFSObject groupData = new SFSObject();

                    ISFSArray sData = new SFSArray();

                    groupData.PutText("group_id", "SC_GRP" + group.ConnectButtons.Length);

                    foreach(var seat in group.ConnectButtons) {
                        ISFSObject seatData = new SFSObject();

                        seatData.PutText("seat", seat);

                        sData.AddSFSObject(seatData);
                    }
                    
                    groupData.PutSFSArray("seats", sData);

                    groupData.PutInt("bet", item.Value);

                    allBets.AddSFSObject(groupData);
                }
            }

            SFSObject sobj = new SFSObject();
            sobj.PutSFSArray("bets", allBets);
            sobj.PutUtfString("cmd", "bet");
            // spinID must parse as a long, or long.Parse throws before anything is sent.
            sobj.PutLong("game_id", long.Parse(GameController.Instance.spinID));
            
            switch(deviceType) {
                case GameDeviceType.NORMAL:
                case GameDeviceType.PRINT: {
                    // The board is copied into the Repeat set at send time, and only when it is
                    // not empty: the table is cleared before the next round, right after Bet on a
                    // printer and at the five-second close on a normal terminal.
                    if(seatBetDict.Count > 0) {
                        EnableGameButtons(ButtonType.REPEAT, true);
                        previousBetDict.Clear();
                        foreach(var item in seatBetDict) {
                            previousBetDict.Add(item.Key, item.Value);
                        }
                    }
                    // Normal terminals send the "bet" command and printers send "PRINTER_BET". Any
                    // other device type sends nothing.
                    SFSConnect.Instance.SendExtensionRequest(deviceType == GameDeviceType.NORMAL ? "bet" : "PRINTER_BET", sobj);
                }
                break;
            }
        }

        /// <summary>
        /// The seat name must match an active GameObject, or Find returns null and the checks
        /// throw. A seat button is tried first, then a group button.
        /// </summary>
        void UpdateChipsOnSeat(string seatNo, int chip) {
            EnableWinLabel(false);
            SwitchSpritePlayWin(false);

            if(GameObject.Find(seatNo).GetComponent<Button_SC>()) {
                Button_SC originalButton = GameObject.Find(seatNo).GetComponent<Button_SC>();
                originalButton.ValueUpdates(chip, false);
            }
            else if(GameObject.Find(seatNo).GetComponent<GroupBtn_SC>()) {
                GroupBtn_SC groupButton = GameObject.Find(seatNo).GetComponent<GroupBtn_SC>();
                groupButton.ValueUpdates(chip, false);
            }
        }

        /// <summary>
        /// Adds the selected chip to one seat, and only while the state is COUNTDOWN. Example: a
        /// seat holding 20 with chip 10 checks 10 against the balance and 30 against the cap, then
        /// moves 10 from balance to inPlay and shows 30.
        /// </summary>
        public void SendBetRequest(string seat, Action<Exception> onError) {
            if(gameState == GameState.COUNTDOWN) {
                try {
                    int currentBet = betChipsController.curSelectedChip;

                    ValidateSingleBet(currentBet, seat);

                    inPlay = inPlay + currentBet;

                    balance = balance - currentBet;

                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);

                    int localBet = 0;

                    if(seatBetDict.ContainsKey(seat)) {
                        localBet = seatBetDict[seat];
                    }

                    localBet = localBet + currentBet;

                    seatBetDict[seat] = localBet;

                    UpdateChipsOnSeat(seat, localBet);
                }
                catch(Exception e) {
                    Debug.Log(e.ToString());
                    onError(e);
                }
            }
        }

        /// <summary>
        /// Sets the seat to exactly currentBet, refunding its old amount first. Validation takes
        /// the difference, so the new amount is checked against the 10000 cap and the difference
        /// against the balance.
        /// </summary>
        public void SendBetRequest(string seat, int currentBet, Action<Exception> onError) {
            if(gameState == GameState.COUNTDOWN) {
                try {
                    ValidateSingleBet(currentBet - (seatBetDict.ContainsKey(seat) ? seatBetDict[seat] : 0), seat);

                    // Example: a seat holding 50 set to 30 validates -20, which passes both
                    // checks. It then refunds 50 and deducts 30, so the balance gains 20 and the
                    // seat shows 30.
                    if(seatBetDict.ContainsKey(seat)) {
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
                catch(Exception e) {
                    Debug.Log(e.ToString());
                    onError(e);
                }
            }
        }

        /// <summary>
        /// Replaces the section's earlier random seats with the new ones and refunds prevRandBets.
        /// A bet above the cap for its seat-name length is skipped and counted toward the max-limit
        /// message. Section 1 names are two characters, so doubleBetLimit is the cap that applies
        /// to them.
        /// </summary>
        public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList) {
            if(gameState == GameState.COUNTDOWN) {

                // Earlier seats are wiped only when there is something new to place.
                if(betArray.Count > 0) {
                    foreach(var item in prevBetSeatList) {
                        seatBetDict.Remove(item);
                        UpdateChipsOnSeat(item, 0);
                    }
                }

                ISFSObject sfsObject = new SFSObject();
                sfsObject.PutSFSArray("bets", betArray);
                sfsObject.PutInt("section", section);
                sfsObject.PutInt("tab_index", tripleBetTabIndex);
                sfsObject.PutUtfString("cmd", "randomBet");

                balance += prevRandBets;
                inPlay -= prevRandBets;

                int totalInPlayInRequest = 0;
                bool maxLimitReached = false;

                if(betArray != null && betArray.Count > 0) {
                    foreach(SFSObject obj in betArray) {
                        bool seatMax = false;

                        int bet = obj.GetInt("bet");
                        string seat = obj.GetText("seat");

                        switch(seat.Length) {
                            case 1: {
                                    if(bet > singleBetLimit) {
                                        seatMax = true;
                                    }
                                }
                                break;
                            case 2: {
                                    if(bet > doubleBetLimit) {
                                        seatMax = true;
                                    }
                                }
                                break;
                            case 3: {
                                    if(bet > tripleBetLimit) {
                                        seatMax = true;
                                    }
                                }
                                break;
                        }

                        // Only bets within the cap change the board and are charged; the rest
                        // leave their seats empty.
                        if(!seatMax) {
                            seatBetDict[seat] = bet;

                            UpdateChipsOnSeat(seat, bet);

                            totalInPlayInRequest += bet;
                        }
                        else {
                            maxLimitReached = seatMax;
                        }
                    }
                }

                balance -= totalInPlayInRequest;
                inPlay += totalInPlayInRequest;
                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);

                if(maxLimitReached) {
                    UpdateStatusMsg(Constants_SC.MAX_LIMIT_REACHED);
                }
            }
        }

        /// <summary>
        /// Same steps as the five-argument overload; this is the one GenRandomBet calls.
        /// </summary>
        public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList, int reqChips, int prevBet) {
            if(gameState == GameState.COUNTDOWN) {

                if(betArray.Count > 0) {
                    foreach(var item in prevBetSeatList) {
                        seatBetDict.Remove(item);
                        UpdateChipsOnSeat(item, 0);
                    }
                }

                ISFSObject sfsObject = new SFSObject();
                sfsObject.PutSFSArray("bets", betArray);
                sfsObject.PutInt("section", section);
                sfsObject.PutInt("tab_index", tripleBetTabIndex);
                sfsObject.PutUtfString("cmd", "randomBet");

                balance += prevRandBets;
                inPlay -= prevRandBets;

                int totalInPlayInRequest = 0;
                bool maxLimitReached = false;

                if(betArray != null && betArray.Count > 0) {
                    foreach(SFSObject obj in betArray) {
                        bool seatMax = false;

                        int bet = obj.GetInt("bet");
                        string seat = obj.GetText("seat");

                        switch(seat.Length) {
                            case 1: {
                                    if(bet > singleBetLimit) {
                                        seatMax = true;
                                    }
                                }
                                break;
                            case 2: {
                                    if(bet > doubleBetLimit) {
                                        seatMax = true;
                                    }
                                }
                                break;
                            case 3: {
                                    if(bet > tripleBetLimit) {
                                        seatMax = true;
                                    }
                                }
                                break;
                        }

                        if(!seatMax) {
                            seatBetDict[seat] = bet;

                            UpdateChipsOnSeat(seat, bet);

                            totalInPlayInRequest += bet;
                        }
                        else {
                            maxLimitReached = seatMax;
                        }
                    }
                }

                balance -= totalInPlayInRequest;
                inPlay += totalInPlayInRequest;
                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);

                if(maxLimitReached) {
                    UpdateStatusMsg(Constants_SC.MAX_LIMIT_REACHED);
                }
            }
        }

        /// <summary>
        /// Doubles seats in the order seatBetDict enumerates them, for as long as their running
        /// total fits the balance. Example: seats of 10, 20 and 30 with balance 35 give totals 10,
        /// 30 and 60, so the first two double for a cost of 30.
        /// </summary>
        public void SendDoubleRequest(Action<Exception> onError) {
            if(gameState == GameState.COUNTDOWN) {
                try {
                    ValidateDoubleBet();

                    int localBet = 0;
                    int chipsRequired = 0;
                    List<string> seatArray = new List<string>();

                    foreach(var item in seatBetDict) {
                        chipsRequired = chipsRequired + item.Value;
                        if(chipsRequired <= balance) {
                            seatArray.Add(item.Key);
                        }
                    }
                    Debug.Log("chipsRequired after: " + chipsRequired);
                    int totalInPlayInRequest = 0;
                    bool maxLimitReached = false;

                    foreach(var item in seatArray) {

                        bool seatMax = false;

                        if(seatBetDict.ContainsKey(item)) {
                            localBet = seatBetDict[item];
                        }

                        // The new seat amount is twice the old one, and the cost is the old
                        // amount, which is added below.
                        int change = (localBet * 2);

                        switch(item.Length) {
                            case 1: {
                                    if(change > singleBetLimit) {
                                        seatMax = true;
                                    }
                                }
                                break;
                            case 2: {
                                    if(change > doubleBetLimit) {
                                        seatMax = true;
                                    }
                                }
                                break;
                            case 3: {
                                    if(change > tripleBetLimit) {
                                        seatMax = true;
                                    }
                                }
                                break;
                        }

                        if(!seatMax) {
                            UpdateChipsOnSeat(item, change);
                            seatBetDict[item] = change;
                            totalInPlayInRequest += localBet;
                        }
                        else {
                            maxLimitReached = seatMax;
                        }
                    }

                    Debug.Log("chipsRequired: " + chipsRequired + ", balance: " + balance);
                    // The shortfall message shows when the whole board did not fit, even though
                    // some seats doubled.
                    if(chipsRequired > balance) {
                        UpdateStatusMsg(Constants_SC.NOT_ENOUGH_POINTS);
                    }

                    if(maxLimitReached) {
                        UpdateStatusMsg(Constants_SC.MAX_LIMIT_REACHED);
                    }

                    balance = balance - totalInPlayInRequest;
                    inPlay = inPlay + totalInPlayInRequest;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                    UpdateTotalBalanceGroup();
                }
                catch(Exception e) {
                    onError(e);
                }
            }
        }

        /// <summary>
        /// Takes back everything on the board, then lays out previousBetDict in its place.
        /// ValidateRebet compares the earlier total with balance alone, without counting the chips
        /// refunded here.
        /// </summary>
        public void SendRebetRequest(Action<Exception> onError) {
            if(gameState == GameState.COUNTDOWN) {
                try {
                    ValidateRebet();

                    int localBet = 0, newBet = 0;

                    List<string> seatList = new List<string>();

                    foreach(var item in seatBetDict) {
                        localBet += item.Value;
                        seatList.Add(item.Key);
                    }

                    foreach(var item in seatList) {
                        seatBetDict[item] = 0;
                        UpdateChipsOnSeat(item, 0);
                    }

                    balance = balance + localBet;
                    inPlay = inPlay - localBet;

                    seatBetDict.Clear();

                    foreach(var item in previousBetDict) {
                        int seatBet = item.Value;
                        string seat = item.Key;

                        UpdateChipsOnSeat(seat, seatBet);

                        seatBetDict[seat] = seatBet;

                        newBet += seatBet;
                    }

                    balance = balance - newBet;
                    inPlay = inPlay + newBet;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);

                    // Repeat stays off until the next non-empty board is sent or carried over.
                    EnableGameButtons(ButtonType.REPEAT, false);

                }
                catch(Exception e) {
                    onError(e);
                }
            }
        }

        /// <summary>
        /// Puts the selected chip on every seat in the group's ConnectButtons and charges chip
        /// times seat count. Only seatBetDict is updated, not groupBetDict.
        /// </summary>
        public void SendBetArrayRequest(int section, bool row, int tab, string name, Action<Exception> onError) {
            if(gameState == GameState.COUNTDOWN) {
                try {
                    int localBet = 0;

                    int currentBet = betChipsController.curSelectedChip;

                    ValidateMultiBet(section, row, tab, name);

                    GroupBtn_SC group = GameObject.Find(name).GetComponent<GroupBtn_SC>();

                    group.GroupbetCount++;
                    group.chipValueHistory.Add(betChipsController.curSelectedChip);

                    foreach(var item in group.ConnectButtons) {

                        Button_SC childBtn = GameObject.Find(item).GetComponent<Button_SC>();

                        childBtn.groupBetCount++;
                        childBtn.parentName.Add(name);

                        childBtn.lastbetGroup = row;

                        // The counter index comes from the seat name: the first character for a
                        // row bet, the second for a column bet. Seat "21" gives index 2 for a row
                        // and 1 for a column.
                        if(childBtn.lastbetGroup) {
                            GameObject.Find(childBtn.parentName[childBtn.parentName.Count - 1]).GetComponent<GroupBtn_SC>().childBetValue[int.Parse(childBtn.name.Substring(0, 1))]++;
                        }
                        else {
                            GameObject.Find(childBtn.parentName[childBtn.parentName.Count - 1]).GetComponent<GroupBtn_SC>().childBetValue[int.Parse(childBtn.name.Substring(1, 1))]++;
                        }

                        currentBet = betChipsController.curSelectedChip;

                        if(seatBetDict.ContainsKey(item)) {
                            currentBet = currentBet + seatBetDict[item];
                        }

                        UpdateChipsOnSeat(item, currentBet);

                        seatBetDict[item] = currentBet;
                        localBet = localBet + betChipsController.curSelectedChip;
                    }

                    balance = balance - localBet;
                    inPlay = inPlay + localBet;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);

                    UpdateTotalBalanceGroup();
                }
                catch(Exception e) {
                    Debug.Log(e.ToString());
                    onError(e);
                }
            }
        }

        /// <summary>
        /// The balance is checked against the added amount, and the 10000 cap against the seat's
        /// new total. Balance 5 with bet 10 throws NotEnoughCoinsException; a seat at 9995 plus 10
        /// reaches 10005 and throws MaxLimitReachedException.
        /// </summary>
        void ValidateSingleBet(int bet, string seat) {

            int change = bet;

            if(change > balance) {
                throw new NotEnoughCoinsException();
            }

            if(seatBetDict.ContainsKey(seat)) {
                change = change + seatBetDict[seat];
            }

            if(change > 10000) {
                throw new MaxLimitReachedException();
            }
        }

        /// <summary>
        /// Draws its own random seats, separate from GenRandomBet's draw. Since the first pick
        /// costs one chip, it passes exactly when the selected chip fits balance plus the section's
        /// current chips. With randBetChip 0 nothing is picked and it throws.
        /// </summary>
        public void ValidateRandBet(int section, int randBetChip) {
            List<string> betSeats = null, sec1Bet = new List<string>();

            int sec1 = 0;
            int totalInPlayInRandom = 0;

            if(section == 1) {
                sec1 = section1Slots.Count;
                betSeats = new List<string>(section1Slots);
            }

            foreach(var item in betSeats) {
                if(seatBetDict.ContainsKey(item)) {
                    totalInPlayInRandom = totalInPlayInRandom + seatBetDict[item];
                }
            }

            for(int i = 0; i < randBetChip; i++) {
                int randomValue = UnityEngine.Random.Range(0, betSeats.Count);

                string seatBet = betSeats[randomValue];

                if(section == 1) {
                    sec1Bet.Add(seatBet);
                }

                betSeats.Remove(seatBet);
            }

            int tBet = 0;
            int validRand = 0;

            foreach(string seat1 in sec1Bet) {
                tBet += betChipsController.curSelectedChip;
                if(tBet <= balance + totalInPlayInRandom) {
                    validRand++;
                }
            }

            if(validRand <= 0) {
                throw new NotEnoughCoinsException();
            }
        }

        /// <summary>
        /// Throws when the board is empty, or when the first enumerated seat alone is more than the
        /// balance.
        /// </summary>
        public void ValidateDoubleBet() {
            int chipsRequired = 0;
            List<string> seatArray = new List<string>();

            foreach(var item in seatBetDict) {
                chipsRequired = chipsRequired + item.Value;
                if(chipsRequired <= balance)
                    seatArray.Add(item.Key);
            }

            if(seatArray.Count <= 0) {
                throw new NotEnoughCoinsException();
            }
        }

        public void ValidateRebet() {
            int total = 0;
            int total2 = 0;

            foreach(var item in seatBetDict) {
                total += item.Value;
            }

            foreach(var item in previousBetDict) {
                total2 += item.Value;
            }

            if(total2 > balance) {
                throw new NotEnoughCoinsException();
            }
        }

        /// <summary>
        /// A row checks seats i followed by tab, so tab 1 gives "01", "11" and "21". A column
        /// checks tab followed by i, so tab 2 gives "20" to "23". Each seat is validated on its
        /// own, and chip times the seat count is checked against the balance once per seat.
        /// </summary>
        public void ValidateMultiBet(int section, bool row, int tab, string seatName) {

            int currentBet = betChipsController.curSelectedChip * 10;
            string seatBet = null;

            if(row) {
                for(int i = 0; i < 3; i++) {
                    currentBet = betChipsController.curSelectedChip * 3;

                    if(currentBet > balance) {
                        throw new NotEnoughCoinsException();
                    }

                    seatBet = i.ToString() + string.Empty + tab.ToString();

                    try {
                        ValidateSingleBet(betChipsController.curSelectedChip, seatBet);

                    }
                    catch(Exception e) {
                        Debug.Log(e.ToString());
                        throw e;
                    }
                }
            }
            else {
                for(int i = 0; i < 4; i++) {
                    currentBet = betChipsController.curSelectedChip * 4;

                    if(currentBet > balance) {
                        throw new NotEnoughCoinsException();
                    }

                    seatBet = tab.ToString() + string.Empty + i.ToString();
                    try {
                        ValidateSingleBet(betChipsController.curSelectedChip, seatBet);
                    }
                    catch(Exception e) {
                        Debug.Log(e.ToString());
                        throw e;
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing outside COUNTDOWN. A normal terminal, or a printer clearing by hand, gets
        /// inPlay back. A printer clearing after Bet keeps the deduction, since those chips were
        /// submitted.
        /// </summary>
        public void SendClearRequest(bool betClr = false) {
            if(gameState == GameState.COUNTDOWN) {
                switch(deviceType) {
                    case GameDeviceType.NORMAL: {
                            balance = balance + inPlay;
                            inPlay = 0;
                            UpdateInPlayChips(inPlay);
                            UpdateBalance(balance);
                        }
                        break;
                    case GameDeviceType.PRINT: {
                            if(betClr) {
                                inPlay = 0;
                                UpdateInPlayChips(inPlay);
                                UpdateBalance(balance);
                            }
                            else {
                                balance = balance + inPlay;
                                inPlay = 0;
                                UpdateInPlayChips(inPlay);
                                UpdateBalance(balance);
                            }
                        }
                        break;
                }

                Clear();
            }
        }

        /// <summary>
        /// The refund happens for any lastBet. The seat is reduced only when lastBet is positive,
        /// and then it must already be in seatBetDict, or the lookup throws. A seat reduced to 0
        /// stays in the dictionary.
        /// </summary>
        public void SendClearSingleBetRequest(int lastBet, string seat) {
            balance += lastBet;
            inPlay -= lastBet;
            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);

            if(lastBet > 0) {
                int localBet = seatBetDict[seat];
                localBet = localBet - lastBet;

                seatBetDict[seat] = localBet;

                OnUndo(seat, localBet);
            }
        }

        /// <summary>
        /// Only seat buttons are updated; a group button name is ignored.
        /// </summary>
        void OnUndo(string seat, int netChips) {
            if(GameObject.Find(seat).GetComponent<Button_SC>()) {
                Button_SC originalButton = GameObject.Find(seat).GetComponent<Button_SC>();

                originalButton.OnUndo(netChips);
            }

        }

        /// <summary>
        /// Each seat in betArray must exist in seatBetDict. Example: {"01":10, "11":10} with each
        /// seat at 30 leaves both at 20 and refunds 20.
        /// </summary>
        public void SendUndoGroupBetRequest(Dictionary<string, int> betArray) {
            int localBet;
            int totalClearedChips = 0;
            if (betArray != null && betArray.Count > 0)
            {
                foreach (var seatInfo in betArray)
                {
                    int lastBet = seatInfo.Value;
                    string seat = seatInfo.Key;

                    totalClearedChips += lastBet;
                    localBet = seatBetDict[seat];
                    localBet = localBet - lastBet;

                    seatBetDict[seat] = localBet;

                    OnUndo(seat, localBet);
                }
            }

            balance += totalClearedChips;
            inPlay -= totalClearedChips;

            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);
            UpdateTotalBalanceGroup();

            // Seats reduced to 0 stay as entries, so this only fires if the board held no entries
            // at all.
            if (seatBetDict.Count <= 0)
            {
                EnableGameButtons(ButtonType.CLEAR, false);
                EnableGameButtons(ButtonType.DOUBLE, false);
            }
        }

        public void DisablePlay(bool enable) {            

            foreach(Button_SC button in betButtons) {
                button.ClearPlay(enable);
            }

            foreach(GroupBtn_SC group in grpBetButtons) {
                group.ClearPlay(enable);
            }
        }

        public void ClearGroupButtonValue() {
            var allIntstance = FindObjectsOfType<GroupBtn_SC>();
            foreach(var Instance in allIntstance) {
                Instance.clearV();
            }
        }

        /// <summary>
        /// Rebuilds the history with keys 0, 1, 2… in list order; SHOWING_RESULT displays it later.
        /// </summary>
        void UpdateSpinHistory(List<SpinHistory> dt) {
            spinHistoryDict.Clear();
            int count = 0;
            foreach(SpinHistory obj in dt) {
                spinHistoryDict.Add(count, obj);
                count++;
            }
        }

        /// <summary>
        /// StopAllCoroutines ends the countdown, the pending result, the message timer and any
        /// history load. STOP_COUNTDOWN makes every bet, clear and repeat request ignored, because
        /// they require COUNTDOWN.
        /// </summary>
        public void StopGame() {
            wheelController.ResetWheelComponents();
            wheelController.RemoveListeners();
            StopAllCoroutines();
            audioManager.StopWheelSpin();
            gameState = GameState.STOP_COUNTDOWN;
        }

        public void ClearGame() {
            ClearSpinHistory();
            Clear();
            betChipsController.ResetChips();
            betChipsController.SelectChip(0);
        }
        /// <summary>
        /// The board is emptied before ResetBetButtons, so its total is 0 and Clear and Double are
        /// always turned off here.
        /// </summary>
        void Clear() {
            seatBetDict.Clear();
            ClearGroupButtonValue();
            ResetBetButtons();
        }

        public void ClearSpinHistory() {
            scoreCard.Reset();
            spinHistoryDict.Clear();
        }

        /// <summary>
        /// Sums only seats in betButtons that are still on the board; a total of 0 turns off Clear
        /// and Double. Info is always re-enabled.
        /// </summary>
        public void ResetBetButtons() {
            int chip = 0;

            foreach(Button_SC btn in betButtons) {
                btn.Clear();

                if(seatBetDict.ContainsKey(btn.seat)) {
                    chip += seatBetDict[btn.seat];
                }
            }

            if(chip <= 0) {
                EnableGameButtons(ButtonType.CLEAR, false);
                EnableGameButtons(ButtonType.DOUBLE, false);
            }

            EnableGameButtons(ButtonType.INFO, true);
        }

        /// <summary>
        /// The from and to dates are both the milliseconds from the Unix epoch to local midnight
        /// today, formatted as a whole number, so the request covers today's tickets. The time
        /// field is the current UTC time in invariant culture.
        /// </summary>
        public void LoadHistory(PrintType printType) {
            DateTime offsetDate = new DateTime(1970, 1, 1);

            DateTime today = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);

            TimeSpan span = today - offsetDate;
            string from = span.TotalMilliseconds.ToString("####");
            string timeString = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture);

            string url = GameController.baseURL + "printerGameResultREST/index?username=" + GameController.Instance.userName + "&game=" + gameID + "&gametype=" + UIManager.Instance.gameTimerIndex + "&fromDate=" + from + "&toDate=" + from + "&time=" + timeString;

            Debug.Log(url);
            StartCoroutine(LoadData(url, printType));
        }

        /// <summary>
        /// LoadData calls this only after isDone is true, so the fallback text is not reached from
        /// there.
        /// </summary>
        private string jsonData(WWW url) {
            if(url.isDone) {
                return url.text;
            }
            else {
                return "not loaded";
            }
        }

        /// <summary>
        /// Waits frame by frame for the download, then replaces GameController's whole history list
        /// with the parsed tickets. Each field is cast to a fixed JSON type, so a field of a
        /// different type throws and stops the coroutine.
        /// </summary>
        IEnumerator LoadData(string url, PrintType printType) {
            string data = string.Empty;

            WWW www = new WWW(url);
            while(!www.isDone) {
                yield return null;
            }

            data = jsonData(www);

            JsonData data1 = JsonMapper.ToObject(data);

            JsonData result = data1["data"];

            GameController.Instance.gameHistory.Clear();

            for(int i = 0; i < result.Count; i++) {
                int tId = (int)result[i]["ticketId"];
                int pCs = (int)result[i]["playedChips"];
                int wCs = (int)result[i]["winChips"];
                bool claimedd = (bool)result[i]["claimed"];
                int gameIdd = (int)result[i]["gameId"];
                double comm = (double)result[i]["stokezPoints"];
                string LN = (string)result[i]["luckyNo"];
                int PSV = (int)result[i]["bonusSpinVal"];
                // Every ticket gets the same draw time, taken from nextSpinHis rather than from
                // the ticket's own data.
                string drawTime = nextSpinHis;
                string ticketTime = (string)result[i]["ticketTime"];
                bool canceled = (bool)result[i]["cancelled"];
                bool hasBonus = (bool)result[i]["bonusSpin"];
                int sPoint = (int)result[i]["startChips"];
                int ePoint = (int)result[i]["endChips"];
                List<Bets> row1Bet = new List<Bets>();
                List<Bets> row2Bet = new List<Bets>();
                List<Bets> row3Bet = new List<Bets>();
                List<GroupBets> group = new List<GroupBets>();
                string id = gameIdd.ToString();

                // Inserts this game's gameID into the middle of the numeric id, as UpdateRoomID
                // does with gameIDMark: with gameID "G", 123456 becomes "123G456".
                int uLength = (id.Length) / 2;

                string firPart = id.Substring(0, uLength);
                string secPart = id.Substring(uLength, id.Length - uLength);

                id = firPart + gameID + secPart;

                for(int j = 0; j < result[i]["bets"].Count; j++) {
                    string s = (string)result[i]["bets"][j]["seatNo"];
                    int c = (int)result[i]["bets"][j]["chips"];
                    Debug.Log(result[i]["bets"][j]);
                    double w = (double)result[i]["bets"][j]["prize"];
                    var b = new Bets(s, c, w);
                    // Bets are grouped by seat-name length of one, two or three characters; any
                    // other length is dropped.
                    if(s.Length == 1) {
                        row1Bet.Add(b);
                    }
                    else if(s.Length == 2) {
                        row2Bet.Add(b);
                    }
                    else if(s.Length == 3) {
                        row3Bet.Add(b);
                    }
                }

                row1Bet.Sort((x, y) => x.seatNo.CompareTo(y.seatNo));
                row2Bet.Sort((x, y) => x.seatNo.CompareTo(y.seatNo));
                row3Bet.Sort((x, y) => x.seatNo.CompareTo(y.seatNo));

                for(int j = 0; j < result[i]["groupBets"].Count; j++) {
                    string grp = (string)result[i]["groupBets"][j]["group"];
                    string se = (string)result[i]["groupBets"][j]["seatNo"];
                    int ch = (int)result[i]["groupBets"][j]["chips"];
                    double pri = (double)result[i]["groupBets"][j]["prize"];
                    var dt = new GroupBets(grp, se, ch, pri);
                    group.Add(dt);
                }

                GameHistory g = new GameHistory(id, pCs, wCs, claimedd, tId, row1Bet, row2Bet, row3Bet, LN, PSV, drawTime, ticketTime, canceled, comm, group, hasBonus, sPoint, ePoint);
                GameController.Instance.gameHistory.Add(g);
            }

            // BETSAVED prints the ticket matching ticketID, AUTO_CLAIM prints this game's tickets,
            // and ALL_CLAIM prints those listed in allClaimTickets. Other print types print
            // nothing.
            if(UIManager.Instance.printTicket) {

                if(printType == PrintType.BETSAVED) {
                    foreach(GameHistory gh in GameController.Instance.gameHistory) {
                        if(gh.ticketId.ToString() == ticketID) {
                            UIManager.Instance.printJob.CreateData(gh, printType,0);
                        }
                    }
                }
                else if(printType == PrintType.AUTO_CLAIM) {
                    PrintTickets(printType);
                }
                else if(printType == PrintType.ALL_CLAIM) {
                    PrintAllTickets(printType);
                }
            }
        }

        /// <summary>
        /// Prints each history entry whose gameId equals gameID, numbering them from 0 in list
        /// order.
        /// </summary>
        void PrintTickets(PrintType printType) {
            int count = 0;
            foreach(GameHistory gh in GameController.Instance.gameHistory) {
                if(gh.gameId == gameID) {
                    UIManager.Instance.printJob.CreateData(gh, printType,count);
                    count++;
                }
            }
        }

        /// <summary>
        /// The position passed to the printer is the ticket's index in allClaimTickets, so printing
        /// follows that list's order.
        /// </summary>
        void PrintAllTickets(PrintType printType) {
            for(int i = 0; i < allClaimTickets.Count; i++) {
                foreach(GameHistory gh in GameController.Instance.gameHistory) {
                    if(gh.ticketId == allClaimTickets[i]) {
                        UIManager.Instance.printJob.CreateData(gh, printType, i);
                    }
                }
            }
        }

        #endregion
    }

}
