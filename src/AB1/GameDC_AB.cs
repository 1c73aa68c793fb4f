/*
 * Runs one table of a timed number game in Unity. It builds the andar seats A0–A9, the bahar seats
 * B0–B9 and the two-digit seats 00–99, and takes chip placements into seatBetDict while moving
 * chips from balance to inPlay. It talks to the game server through SmartFox extension requests,
 * and the server's answers come back through the Update*Response methods. A countdown coroutine
 * moves the table from COUNTDOWN to STOP_BETTING through ChangeState. A lucky-number response
 * waits for the clock to reach zero and then spins the wheel; SpinComplete leads to
 * SHOWING_RESULT, which returns to COUNTDOWN and reopens betting a second later. InitGame must run
 * first so deviceType is known.
 */
namespace AB1
{
    using Aptitude;
    using LitJson;
    using Sfs2X.Entities.Data;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.Events;
    using UnityEngine.UI;
    using AudioManager_DC_AB = FC1.AudioManager_FC;
    using InfoPanel_DC_AB = FC1.InfoPanel_FC;
    using Windialog_DC_AB = FC1.Windialog_FC;

    /// <summary>
    /// RequireComponent makes Unity add the aliased audio manager next to this component. The
    /// audioManager getter depends on that, because it calls GetComponent on every access instead
    /// of caching a reference.
    /// </summary>
    [RequireComponent(typeof(AudioManager_DC_AB))]
    public class GameDC_AB : MonoBehaviour, GameUtil.GameCentre
    {
        /// <summary>
        /// The current phase. ChangeState sets it, every Send*Request that places, changes or
        /// clears chips acts only while it is COUNTDOWN, and StartCountdown keeps ticking only in
        /// COUNTDOWN or STOP_BETTING.
        /// </summary>
        GameUtil.GameState gameState;
        /// <summary>
        /// InitGame sets this before the INITIATED setup runs. NORMAL devices send their chips when
        /// the server stops betting; PRINT devices send them from the bet button as PRINTER_BET.
        /// </summary>
        GameUtil.GameDeviceType deviceType;
        /// <summary>
        /// SESSION between rounds, SPINNING from the lucky-number response until
        /// EnableBettingState. UpdateResetResponse applies reset data at once only in SESSION or
        /// when gameTime is zero; otherwise it keeps the data for later.
        /// </summary>
        GameUtil.GameSpinState gameSpinState;
        /// <summary>
        /// UNIQUE uses this game's own infoPanel. COMMON uses the shared panels on UIManager, both
        /// for the info button and for the history refreshes after claims and cancels.
        /// </summary>
        public GameUtil.InfoPanelType infoPanelType;

        #region Unity Properties
        [Header("Wheel Components")]
        public WheelController_DC_AB wheelController;

        [Header("Button Components")]
        public Sprite andarImg;
        public Sprite baharImg;
        public Sprite redImg;
        public Sprite greenImg;
        public Sprite redSelectedImg;
        public Sprite greenSelectedImg;
        public Sprite andarSelectedImg;
        public Sprite baharSelectedImg;
        public Sprite wonImg;
        public Sprite myNumberWonImg;
        [Space]
        public GameObject andarBetSlotPrefab;
        public GameObject baharBetSlotPrefab;
        public GameObject doubleBetSlotPrefabR;
        public GameObject doubleBetSlotPrefabG;
        [Space]
        public GameObject andarBetContainer;
        public GameObject baharBetContainer;
        public GameObject doubleBetContainer;
        [Space]
        [Header("Buttons")]
        public Button clearBtn;
        public Button repeatBtn;
        public Button doubleBtn;
        public Button infoBtn;
        public Button tripleUpBtn;
        public Button betBtn;
        [Space]
        public Sprite btnEnableSprite;

        [Space]
        public Button[] leftRandomButton;

        [Space]
        [Header("Bet Chips")]
        public BetChipController_DC_AB betChipsController;

        [Space]
        [Header("Timer Components")]
        [Range(0, 180)]
        public int gameTime;
        /// <summary>
        /// The full round length from the init response, used as the denominator of the timer fill.
        /// With 60 here and 45 seconds left, the fill is 1 - 45/60 = 0.25.
        /// </summary>
        public int totalGameTime;
        public int gameTimeLimit;
        public string gameName;
        public string gameID;
        [Space]
        public Color normalTimeColor;
        public Color lastChanceTimeColor;
        public Color noBetTimeColor;
        public Text timerTxt;
        public Image timerProgressBg;
        public Text currentTime;
        public Text currentDate;

        [Space]
        public Text inplayTxt;
        public Text winTxt;
        public Text balanceTxt;
        public Text roomIDTxt;

        [Space]
        [Header("StatusMsg")]
        public Text statusMsgTxt;
        public Animator statusBlinker;

        [Space]
        public ScoreCard_DC_AB scoreCard;

        public GameObject winFrameAnim;

        [Space]
        public GameObject buttonBlocker;

        [Space]
        [Header("Info Components")]
        public Transform infoLayer;
        public Windialog_DC_AB winDialog;
        public InfoPanel_DC_AB infoPanel;
        [Space]
        public GameObject betSlotInfoPrefab;
        public GameObject totalPlayInfoPrefab;
        public GameObject betSlotInfoRPrefab;
        public GameObject totalPlayInfoRPrefab;
        [Space]
        public GameObject insuffBalanceBox;
        public GameObject insuffBalanceBoxR;

        [HideInInspector]
        public GameObject section1WinPS;
        [HideInInspector]
        public GameObject section2WinPS;

        [Header("Printer Components")]
        public GameObject drawTimePanel;
        public Text drawTime;
        [Space]
        public Sprite rulesPage;

        public GameObject balanceAnim;

        #endregion

        internal AudioManager_DC_AB audioManager
        {
            get
            {
                return GetComponent<AudioManager_DC_AB>();
            }
        }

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
        /// Popups that InitSlotInfo creates under infoLayer and OnDestroy destroys. The two win
        /// popups are moved over winning seats in SHOWING_RESULT and hidden when the next reset
        /// data is applied. The total-play popups are static, so all instances share them.
        /// </summary>
        public GameObject betSlotInfoUI { get; private set; }
        public static GameObject totalPlayInfoUI { get; private set; }
        public GameObject betSlotInfoRUI { get; private set; }
        public static GameObject totalPlayInfoRUI { get; set; }

        public GameObject winSingleBetSlotInfoUI { get; private set; }
        public GameObject winDoubleBetSlotInfoUI { get; private set; }

        /// <summary>
        /// A proxy to GameController.Instance.playerBalance, so every debit and refund here changes
        /// the shared balance directly. UpdateBalance only refreshes what is shown.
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
        /// Chips taken from balance for this round and not yet settled. Each local placement moves
        /// chips from balance into inPlay and each clear moves them back, so balance plus inPlay
        /// stays the same while the player bets locally.
        /// </summary>
        int inPlay;
        /// <summary>
        /// A marker inserted in the middle of room and game ids for display, as UpdateRoomID and
        /// LoadData do.
        /// </summary>
        public string gameIDMark;

        [HideInInspector]
        public string nextSpin;
        [HideInInspector]
        public string nextSpinHis;
        [HideInInspector]
        public string ticketID;
        /// <summary>
        /// Per-seat caps from the init response. ValidateSingleBet and the double, triple and
        /// random paths check a one-character seat against singleBetLimit and a two-character seat
        /// against doubleBetLimit; seats of any other length have no cap check.
        /// </summary>
        int singleBetLimit;
        int doubleBetLimit;
        /// <summary>
        /// Passed to the wheel at each spin. The init, lucky and bonus responses set it; on init,
        /// bonusValue falls back to 1 when bonus mode is off.
        /// </summary>
        public bool bonusSpin;
        public int bonusValue;

        /// <summary>
        /// Past spins keyed 0, 1, 2… in the order the server list gives them. On init, entry 0
        /// positions the wheel, and the score card reads the whole map.
        /// </summary>
        Dictionary<int, GameUtil.SpinHistory> spinHistoryDict = new Dictionary<int, GameUtil.SpinHistory>();
        /// <summary>
        /// Chips on each seat name, such as "A3", "B7" or "42", for the current round. Each value
        /// is the seat's total, not the last chip placed. Placements, undos and server echoes all
        /// write it, and UpdateChipsOnSeat mirrors each value on the button.
        /// </summary>
        public Dictionary<string, int> seatBetDict = new Dictionary<string, int>();
        /// <summary>
        /// A copy of seatBetDict taken when bets are sent or when reset data starts a new round.
        /// The repeat button replays it through SendRebetRequest.
        /// </summary>
        public Dictionary<string, int> previousBetDict = new Dictionary<string, int>();
        /// <summary>
        /// The only removal here is in UpdateDeleteResponse, which matches on ticket id.
        /// </summary>
        public LinkedList<GameUtil.MultiBet> multiBetHistory = new LinkedList<GameUtil.MultiBet>();
        [HideInInspector]
        List<string> section2Slots = new List<string>();
        /// <summary>
        /// The ticket ids PrintAllTickets prints, in this order, after a claim-all.
        /// </summary>
        public List<int> allClaimTickets = new List<int>();

        // Update is called once per frame
        void Update()
        {
            // Refreshed every frame from local time. "hh" together with "tt" gives a 12-hour clock
            // with an AM/PM marker.
            currentDate.text = System.DateTime.Now.ToString("dd-MM-yyyy");
            currentTime.text = System.DateTime.Now.ToString("hh:mm:ss tt");
        }

        /// <summary>
        /// Records the new phase, then does that phase's UI work. A state without a case here, such
        /// as STOP_COUNTDOWN, only changes gameState. SHOWING_RESULT calls ChangeState(COUNTDOWN)
        /// itself, so that transition is nested inside it.
        /// </summary>
        void ChangeState(GameUtil.GameState gameS)
        {
            gameState = gameS;
            switch (gameS)
            {
                case GameUtil.GameState.INITIATED:
                    // A new session is set up here: spin state goes back to SESSION, and every
                    // board, popup and button is rebuilt from scratch.
                    gameSpinState = GameUtil.GameSpinState.SESSION;

                    // NORMAL devices hide the bet button because their chips go out on the
                    // stop-betting message. PRINT devices need the button to submit.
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
                    betButtons.Clear();

                    // Listeners are added on every INITIATED, so the old ones are removed first and
                    // each click runs once.
                    clearBtn.onClick.RemoveAllListeners();
                    doubleBtn.onClick.RemoveAllListeners();
                    repeatBtn.onClick.RemoveAllListeners();
                    infoBtn.onClick.RemoveAllListeners();
                    tripleUpBtn.onClick.RemoveAllListeners();
                    betBtn.onClick.RemoveAllListeners();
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
                    tripleUpBtn.onClick.AddListener(() =>
                    {
                        OnTripleBtnClick();
                        PlayMusic(GameUtil.Music.CHIPS);
                    });
                    betBtn.onClick.AddListener(() =>
                    {
                        OnBetBtnClick();
                        PlayMusic(GameUtil.Music.CHIPS);
                    });

                    // Win effects from a previous session are hidden so the fresh table shows no
                    // leftover result.
                    balanceAnim.SetActive(false);
                    HideWinFrame();

                    // All action buttons start disabled. COUNTDOWN turns Info back on,
                    // EnableBettingState turns Repeat on when there are previous bets, and the
                    // others follow chip placement.
                    EnableGameButtons(GameUtil.ButtonType.INFO, false);
                    EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                    EnableGameButtons(GameUtil.ButtonType.REPEAT, false);
                    EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
                    EnableGameButtons(GameUtil.ButtonType.TRIPLE, false);
                    EnableGameButtons(GameUtil.ButtonType.BET, false);
                    // The boards are destroyed and rebuilt here. The blocker stays up until
                    // EnableBettingState lowers it, so no seat can be pressed during setup.
                    wheelController.Reset();
                    InitButtonPanels();
                    EnableBlocker(true);

                    scoreCard.Reset();

                    // The chip bar is reset and its first chip is selected, so
                    // betChipsController.curSelectedChip, which every placement reads, has a value
                    // before betting starts.
                    betChipsController.ResetChips();
                    betChipsController.SelectChip(0);

                    // InitSlotInfo creates fresh popups every time INITIATED runs; OnDestroy only
                    // removes the last set it holds.
                    InitSlotInfo();
                    UpdateInPlayChips(0);
                    UpdateWinChips(0f);
                    EnableWinLabel(false);

                    winDialog.DisablePanel();
                    // The balance shown comes from the shared GameController value, and the status
                    // blinker is hidden by the empty message.
                    UpdateBalance(balance);
                    UpdateStatusMsg(string.Empty);
                    break;

                case GameUtil.GameState.COUNTDOWN:
                    // Row and column group buttons can be used only while the clock counts down;
                    // STOP_BETTING disables them again.
                    EnableArrayBtn(GroupBtn_DC_AB.ButtonStateG.ENABLE);
                    infoPanel.EnablePanel(false);
                    EnableGameButtons(GameUtil.ButtonType.INFO, true);
                    break;

                case GameUtil.GameState.STOP_BETTING:
                    switch (deviceType)
                    {
                        case GameUtil.GameDeviceType.NORMAL:
                            // On a NORMAL device the chips are only sent when the server says
                            // stop. This local reset refunds the chips still in play (none once
                            // they are sent) into the displayed balance and clears the board.
                            balance = balance + inPlay;
                            seatBetDict.Clear();
                            inPlay = 0;
                            UpdateInPlayChips(inPlay);
                            UpdateBalance(balance);
                            Clear();
                            break;

                        case GameUtil.GameDeviceType.PRINT:

                            break;
                    }

                    // From here until SHOWING_RESULT the player can't close the game. The blocker,
                    // the disabled input fields and the disabled buttons together stop any new
                    // chips.
                    UIManager.Instance.header.EnableCloseGameBtn(false);
                    wheelController.ResetWheelComponents();
                    PlayMusic(GameUtil.Music.NO_MORE_BET);
                    infoPanel.EnablePanel(false);

                    UIManager.Instance.EnablePanelContainer();
                    EnableBlocker(true);
                    DisableInputFields();
                    EnableArrayBtn(GroupBtn_DC_AB.ButtonStateG.DISABLE);

                    EnableGameButtons(GameUtil.ButtonType.INFO, false);
                    EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                    EnableGameButtons(GameUtil.ButtonType.REPEAT, false);
                    EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
                    EnableGameButtons(GameUtil.ButtonType.TRIPLE, false);
                    EnableGameButtons(GameUtil.ButtonType.BET, false);
                    break;

                case GameUtil.GameState.SPINNING:
                    // Clears the previous result highlight before the wheel starts its next spin.
                    wheelController.highlight.ResetResult();
                    break;

                // Reads winNumer, winTotal and totalWinAmount, which WaitForGameOver and
                // StartLuckyDraw set before the spin began.
                case GameUtil.GameState.SHOWING_RESULT:
                    EnableWinLabel(true);
                    scoreCard.ShowSpinHistory(spinHistoryDict);

                    // The second character of the drawn number picks the andar seat and the first
                    // picks the bahar seat. For "47" the buttons found are "47", "A7" and "B4".
                    // The number needs at least two characters, or Substring throws.
                    string dozen = winNumer.Substring(1, 1);
                    string unit = winNumer.Substring(0, 1);
                    string double_ = winNumer;

                    GameObject doubleBetButton = doubleBetContainer.transform.Find(double_).gameObject;
                    GameObject andarBetButton = andarBetContainer.transform.Find("A" + dozen).gameObject;
                    GameObject baharBetButton = baharBetContainer.transform.Find("B" + unit).gameObject;

                    // The win popups sit at the button position plus this fixed offset.
                    Vector3 offset = new Vector3(20, 50, 0);

                    // If the andar share won, the seat's Win animation and the win popup run only
                    // when the player has chips on that seat. With no andar win, the drawn seat
                    // plays Lucky instead.
                    if (winTotal.andarWin > 0)
                    {
                        string seatNo = andarBetButton.GetComponent<Button_DC_AB>().seat;

                        if (seatBetDict.ContainsKey(seatNo))
                        {
                            int bet = seatBetDict[seatNo];

                            // Animate win button.
                            andarBetButton.GetComponent<Animator>().enabled = true;
                            andarBetButton.GetComponent<Animator>().StopPlayback();
                            andarBetButton.GetComponent<Animator>().Play("Win");

                            // Every board seat name has two characters, so this popup appears only
                            // when betPriceMap has the key 2.
                            if (GameController.Instance.betPriceMap.ContainsKey(seatNo.Length))
                            {
                                winSingleBetSlotInfoUI.SetActive(true);
                                winSingleBetSlotInfoUI.transform.position = andarBetButton.transform.position + offset;
                                winSingleBetSlotInfoUI.transform.Find("NumberTxt").GetComponent<Text>().text = seatNo;
                                winSingleBetSlotInfoUI.transform.Find("PlayForTxt").GetComponent<Text>().text = bet.ToString();
                                winSingleBetSlotInfoUI.transform.Find("WinTxt").GetComponent<Text>().text = winTotal.andarWin.ToString();
                            }
                        }
                    }
                    else
                    {
                        andarBetButton.GetComponent<Animator>().enabled = true;
                        andarBetButton.GetComponent<Animator>().Play("Lucky");
                    }

                    // Works like the andar branch, but it moves and fills the shared single-seat
                    // win popup rather than activating it again.
                    if (winTotal.baharWin > 0)
                    {
                        string seatNo = baharBetButton.GetComponent<Button_DC_AB>().seat;

                        if (seatBetDict.ContainsKey(seatNo))
                        {
                            int bet = seatBetDict[seatNo];

                            // Animate win button.
                            baharBetButton.GetComponent<Animator>().enabled = true;
                            baharBetButton.GetComponent<Animator>().StopPlayback();
                            baharBetButton.GetComponent<Animator>().Play("Win");


                            if (GameController.Instance.betPriceMap.ContainsKey(seatNo.Length))
                            {
                                winSingleBetSlotInfoUI.transform.position = baharBetButton.transform.position + offset;
                                winSingleBetSlotInfoUI.transform.Find("NumberTxt").GetComponent<Text>().text = seatNo;
                                winSingleBetSlotInfoUI.transform.Find("PlayForTxt").GetComponent<Text>().text = bet.ToString();
                                winSingleBetSlotInfoUI.transform.Find("WinTxt").GetComponent<Text>().text = winTotal.baharWin.ToString();
                            }
                        }
                    }
                    else
                    {
                        baharBetButton.GetComponent<Animator>().enabled = true;
                        baharBetButton.GetComponent<Animator>().Play("Lucky");
                    }

                    // The drawn double seat always animates. Child 0 of child 0 is switched on for
                    // a player win and off otherwise, and the number text in child 1 turns black
                    // in both cases.
                    if (winTotal.doubleWin > 0)
                    {
                        string seatNo = doubleBetButton.GetComponent<Button_DC_AB>().seat;

                        if (seatBetDict.ContainsKey(seatNo))
                        {
                            int bet = seatBetDict[seatNo];

                            // Animate win button.
                            doubleBetButton.GetComponent<Animator>().enabled = true;
                            doubleBetButton.GetComponent<Animator>().StopPlayback();
                            doubleBetButton.GetComponent<Animator>().Play("Win");
                            doubleBetButton.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                            doubleBetButton.transform.GetChild(1).GetComponent<Text>().color = Color.black;

                            if (GameController.Instance.betPriceMap.ContainsKey(seatNo.Length))
                            {
                                winDoubleBetSlotInfoUI.transform.position = doubleBetButton.transform.position + offset;
                                winDoubleBetSlotInfoUI.transform.Find("NumberTxt").GetComponent<Text>().text = seatNo;
                                winDoubleBetSlotInfoUI.transform.Find("PlayForTxt").GetComponent<Text>().text = bet.ToString();
                                winDoubleBetSlotInfoUI.transform.Find("WinTxt").GetComponent<Text>().text = winTotal.doubleWin.ToString();
                            }
                        }
                    }
                    else
                    {
                        doubleBetButton.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                        doubleBetButton.transform.GetChild(1).GetComponent<Text>().color = Color.black;
                        doubleBetButton.GetComponent<Animator>().enabled = true;
                        doubleBetButton.GetComponent<Animator>().Play("Lucky");
                    }

                    // The frame, coins and win dialog depend on totalWinAmount from the
                    // lucky-number response, not on the three shares checked above.
                    if (totalWinAmount > 0)
                    {
                        EnableWinFrame();
                        EnableWinLabel(true);
                        wheelController.ShowWinAnim(true);
                        UpdateStatusMsg(Constants_DC_AB.YOU_WIN);
                        PlayMusic(GameUtil.Music.WIN);
                        balanceAnim.SetActive(true);

                        // Coins are thrown on the wheel in addition to the normal win effects once
                        // the amount reaches 900.
                        if (totalWinAmount >= 900f)
                        {
                            wheelController.ThrowCoins();
                        }

                        winDialog.SetWinData(totalWinAmount, winTotal);
                    }
                    else
                    {
                        UpdateStatusMsg(Constants_DC_AB.GOOD_LUCK_NEXT);
                        wheelController.ShowWinAnim(false);
                    }

                    UpdateBalance(balance);
                    UIManager.Instance.header.EnableCloseGameBtn(true);

                    EnableGameButtons(GameUtil.ButtonType.INFO, true);
                    // Moving to COUNTDOWN turns the group buttons back on and lets the COUNTDOWN
                    // guards in the Send*Request methods pass. One second later,
                    // EnableBettingState clears last round's chips from the board.
                    ChangeState(GameUtil.GameState.COUNTDOWN);
                    Invoke("EnableBettingState", 1);
                    break;
            }
        }

        /// <summary>
        /// Shows the win frame and hides it after 4 seconds. Invoke finds HideWinFrame by its name
        /// string, so renaming that method breaks the timed hide.
        /// </summary>
        void EnableWinFrame()
        {
            winFrameAnim.SetActive(true);
            Invoke("HideWinFrame", 4);
        }

        void HideWinFrame()
        {
            winFrameAnim.SetActive(false);
        }

        /// <summary>
        /// Searches the scene on every call. FindObjectsOfType returns only active objects, so an
        /// inactive group button keeps its old state.
        /// </summary>
        public void EnableArrayBtn(GroupBtn_DC_AB.ButtonStateG state)
        {
            var groupButtons = FindObjectsOfType<GroupBtn_DC_AB>();

            foreach (var groupBtn in groupButtons)
            {
                groupBtn.UpdateState(state);
            }
        }

        /// <summary>
        /// Walks the static betButtons list, so only buttons that list holds lose their input
        /// field.
        /// </summary>
        internal void DisableInputFields()
        {
            foreach (var betB in betButtons)
            {
                betB.DisableInputField();
            }
        }

        void EnableBlocker(bool v)
        {
            buttonBlocker.SetActive(v);
        }

        /// <summary>
        /// Opens betting for the next round. It runs one second after a result, and directly from
        /// the init and first reset responses.
        /// </summary>
        void EnableBettingState()
        {
            UpdateBalance(balance);
            UpdateStatusMsg(Constants_DC_AB.PLACE_YOUR_CHIPS);
            // Calls the audio manager directly rather than PlayMusic, so this sound plays even if
            // gameState is INITIATED.
            audioManager.PlayMusic(GameUtil.Music.PLACE_BETS);

            if (previousBetDict.Count > 0)
            {
                EnableGameButtons(GameUtil.ButtonType.REPEAT, true);
            }

            // inPlay is zeroed before SendClearRequest, so that clear returns no chips to balance
            // and only wipes the board and seatBetDict.
            inPlay = 0;
            ResetBetButtons();
            seatBetDict.Clear();
            EnableBlocker(false);
            UpdateInPlayChips(inPlay);
            wheelController.ShowBonusOnReset();
            SendClearRequest();
            gameSpinState = GameUtil.GameSpinState.SESSION;
        }

        /// <summary>
        /// deviceType must be set before ChangeState, because the INITIATED case branches on it to
        /// show or hide the bet button.
        /// </summary>
        public void InitGame(string gID, GameUtil.GameDeviceType gt)
        {
            audioManager.Mute(UIManager.Instance.muteB);
            deviceType = gt;

            gameID = gID;

            ChangeState(GameUtil.GameState.INITIATED);
        }

        /// <summary>
        /// Random bet buttons use section 2, the only section for which GenRandomBet and
        /// ValidateRandBet build a slot list.
        /// </summary>
        void InitButtonPanels()
        {
            InitAndarBetContainer();
            InitBaharBetContainer();
            InitDoubleBetContainer();
            InitRandomBetUI(leftRandomButton, 2);
            InitSec2BetSlots();
        }

        /// <summary>
        /// Builds the ten seats A0 to A9. The object name and the seat field hold the same string,
        /// because UpdateChipsOnSeat, OnUndo and GetSeatBySeatNo locate buttons with
        /// GameObject.Find by that name.
        /// </summary>
        public void InitAndarBetContainer()
        {
            //Destroy old buttons if any
            foreach (Transform child in andarBetContainer.transform)
            {
                // Destroy takes effect at the end of the frame, so the old children stay in the
                // container alongside the new ones until then.
                Destroy(child.gameObject);
            }

            for (int dzuzn = 0; dzuzn < 10; dzuzn++)
            {
                GameObject bet = Instantiate(andarBetSlotPrefab);
                bet.transform.SetParent(andarBetContainer.transform);
                bet.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                bet.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);

                bet.GetComponent<Button_DC_AB>().buttonSection = Button_DC_AB.ButtonSection.ANDAR;
                bet.GetComponent<Button_DC_AB>().InitButton();
                bet.GetComponent<Button_DC_AB>().DisableInputField();
                bet.GetComponent<Image>().sprite = andarImg;
                bet.GetComponent<Animator>().enabled = false;

                // Child 0 is hidden, child 1 shows the digit, and child 2, the chip amount, starts
                // empty.
                bet.transform.GetChild(0).gameObject.SetActive(false);
                bet.transform.GetChild(1).GetComponent<Text>().text = dzuzn.ToString();
                bet.transform.GetChild(2).GetComponent<Text>().text = string.Empty;
                bet.name = ("A" + dzuzn.ToString());

                bet.GetComponent<Button_DC_AB>().seat = ("A" + dzuzn.ToString());
            }
        }

        /// <summary>
        /// Mirrors InitAndarBetContainer for seats B0 to B9 with the bahar sprite and section.
        /// </summary>
        public void InitBaharBetContainer()
        {
            //Destroy old buttons if any
            foreach (Transform child in baharBetContainer.transform)
            {
                Destroy(child.gameObject);
            }

            for (int dzuzn = 0; dzuzn < 10; dzuzn++)
            {
                GameObject bet = Instantiate(baharBetSlotPrefab);
                bet.transform.SetParent(baharBetContainer.transform);
                bet.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                bet.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);

                bet.GetComponent<Button_DC_AB>().buttonSection = Button_DC_AB.ButtonSection.BAHAR;
                bet.GetComponent<Button_DC_AB>().InitButton();
                bet.GetComponent<Button_DC_AB>().DisableInputField();
                bet.GetComponent<Image>().sprite = baharImg;
                bet.GetComponent<Animator>().enabled = false;

                bet.transform.GetChild(0).gameObject.SetActive(false);
                bet.transform.GetChild(1).GetComponent<Text>().text = dzuzn.ToString();
                bet.transform.GetChild(2).GetComponent<Text>().text = string.Empty;
                bet.name = ("B" + dzuzn.ToString());

                bet.GetComponent<Button_DC_AB>().seat = ("B" + dzuzn.ToString());
            }
        }

        /// <summary>
        /// Builds the 100 two-digit seats, named with D2 so that 7 becomes "07", which matches
        /// section2Slots and the lucky-number lookup.
        /// </summary>
        public void InitDoubleBetContainer()
        {
            //Destroy old buttons if any
            foreach (Transform child in doubleBetContainer.transform)
            {
                Destroy(child.gameObject);
            }

            string evenOdd = string.Empty;

            for (int i = 0; i < 100; i++)
            {
                // The color pattern flips every ten seats. evenOdd becomes "red" at 0, empty again
                // at 10, and so on. So in 00–09 even numbers are green and odd ones red, and in
                // 10–19 even numbers are red and odd ones green, giving a checkerboard.
                if (i % 10 == 0)
                {
                    evenOdd = evenOdd == string.Empty ? "red" : string.Empty;
                }

                GameObject bet = null;

                if (evenOdd == string.Empty)
                {
                    if (i % 2 == 0)
                    {
                        bet = Instantiate(doubleBetSlotPrefabR);
                        // Only red seats get redBtn set; green seats keep the prefab's value.
                        bet.GetComponent<Button_DC_AB>().redBtn = true;
                        bet.GetComponent<Image>().sprite = redImg;
                        bet.transform.GetChild(1).GetComponent<Text>().color = new Color32(255, 0, 255, 255);
                    }
                    else
                    {
                        bet = Instantiate(doubleBetSlotPrefabG);
                        bet.GetComponent<Image>().sprite = greenImg;
                        bet.transform.GetChild(1).GetComponent<Text>().color = new Color32(50, 200, 50, 255);
                    }
                }
                else
                {
                    if (i % 2 == 0)
                    {
                        bet = Instantiate(doubleBetSlotPrefabG);
                        bet.GetComponent<Image>().sprite = greenImg;
                        bet.transform.GetChild(1).GetComponent<Text>().color = new Color32(50, 200, 50, 255);
                    }
                    else
                    {
                        bet = Instantiate(doubleBetSlotPrefabR);
                        bet.GetComponent<Button_DC_AB>().redBtn = true;
                        bet.GetComponent<Image>().sprite = redImg;
                        bet.transform.GetChild(1).GetComponent<Text>().color = new Color32(255, 0, 255, 255);
                    }
                }

                bet.transform.SetParent(doubleBetContainer.transform);
                bet.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                bet.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);

                bet.GetComponent<Button_DC_AB>().buttonSection = Button_DC_AB.ButtonSection.DOUBLE;
                bet.GetComponent<Button_DC_AB>().InitButton();
                bet.GetComponent<Button_DC_AB>().DisableInputField();
                bet.transform.GetChild(0).gameObject.SetActive(false);
                bet.transform.GetChild(1).GetComponent<Text>().text = i.ToString();
                bet.transform.GetChild(2).GetComponent<Text>().text = string.Empty;
                // The outline is switched on for every number so it reads on both red and green
                // backgrounds.
                bet.transform.GetChild(1).GetComponent<Outline>().enabled = true;
                bet.name = (i.ToString("D2"));

                bet.GetComponent<Button_DC_AB>().seat = (i.ToString("D2"));
            }
        }

        /// <summary>
        /// Creates six popups and parks them inactive under infoLayer at unit scale. All three
        /// single and win popups come from betSlotInfoPrefab.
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

        /// <summary>
        /// An index of 1 or 2 picks one of the two win particle objects; any other value does
        /// nothing. The position is set first, and assigning transform.parent keeps that world
        /// position, so the effect stays over the given transform.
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
            }
        }

        /// <summary>
        /// Depends on seat names matching object names, as the Init*Container methods set them.
        /// GameObject.Find sees only active objects and returns null when no name matches.
        /// </summary>
        public GameObject GetSeatBySeatNo(string seatNo)
        {
            return GameObject.Find(seatNo);
        }

        /// <summary>
        /// randButton is copied on each iteration so every listener keeps its own button. The
        /// totalButtons value on that button is the number of seats to fill with one chip each.
        /// </summary>
        void InitRandomBetUI(Button[] randButtons, int section)
        {
            for (int i = 0; i < randButtons.Length; i++)
            {
                var randButton = randButtons[i];
                // Old listeners are removed because INITIATED rebuilds the panels each session;
                // without this, one click would place random bets several times.
                randButtons[i].onClick.RemoveAllListeners();
                randButtons[i].onClick.AddListener(() =>
                {
                    PlayMusic(GameUtil.Music.BUTTON);
                    RandBet(section, randButton.GetComponent<RandomButton_DC_AB>().totalButtons, randButton);
                });
            }
            return;
        }

        /// <summary>
        /// A FULL result shows no message, while PARTIAL and NONE both show NOT_ENOUGH_POINTS.
        /// Validation errors have already been reported through OnError inside GenRandomBet.
        /// </summary>
        public void RandBet(int section, int randomChip, Button button)
        {
            GameUtil.RandomBet randBet = GenRandomBet(section, randomChip, OnError);

            bool enableWarning = false;
            bool failedFullBet = false;

            switch (randBet)
            {
                case GameUtil.RandomBet.FULL:
                    enableWarning = true;
                    break;
                case GameUtil.RandomBet.PARTIAL:
                    enableWarning = true;
                    failedFullBet = true;
                    break;
                case GameUtil.RandomBet.NONE:
                    enableWarning = false;
                    break;
            }

            if (enableWarning == false)
            {
                UpdateStatusMsg(Constants_DC_AB.NOT_ENOUGH_POINTS);
            }
            else if (failedFullBet == true)
            {
                UpdateStatusMsg(Constants_DC_AB.NOT_ENOUGH_POINTS);
            }
        }

        /// <summary>
        /// Spreads one selected chip over `chip` distinct random seats of a section. Chips already
        /// on that section count as spendable because they are refunded first. It returns FULL when
        /// every seat fits, PARTIAL when some fit and NONE when none were built.
        /// </summary>
        public GameUtil.RandomBet GenRandomBet(int section, int chip, Action<Exception> onError)
        {
            int totalChipsRequired = 0;
            ISFSArray randBetArr = new SFSArray();
            int prevRandBets = 0;
            // The balance is captured before SendRandomBetRequest refunds and debits it, so the
            // FULL test below compares against the starting balance.
            float balanceBefore = balance;

            try
            {
                ValidateRandBet(section, chip);

                List<string> allSlots = null;
                List<string> availableSlots = new List<string>();

                int availSlots = 0;

                // Only section 2 fills allSlots; any other section leaves it null.
                if (section == 2)
                {
                    availSlots = section2Slots.Count;
                    allSlots = new List<string>(section2Slots);
                }

                List<string> prevBetSeatList = new List<string>();

                // Sums the chips already on this section and records their seats, so
                // SendRandomBetRequest can empty those seats and refund the sum before placing the
                // new draw.
                foreach (string slot in allSlots)
                {
                    if (seatBetDict.ContainsKey(slot))
                    {
                        prevRandBets += seatBetDict[slot];
                        prevBetSeatList.Add(slot);
                    }
                }

                // Picks distinct seats. Each chosen name is removed from the copy so it can't be
                // drawn twice, and Random.Range with integers never returns the upper bound.
                for (int i = 0; i < chip; i++)
                {
                    int index = UnityEngine.Random.Range(0, allSlots.Count);
                    string slot = allSlots[index];
                    availableSlots.Add(slot);
                    allSlots.Remove(slot);
                }

                // Every seat costs the same chip, so the running total decides how many fit. With
                // a balance of 25, nothing already placed, a 10 chip and four seats, the totals
                // are 10, 20, 30 and 40, so two entries are built and the result is PARTIAL.
                foreach (var seat in availableSlots)
                {
                    totalChipsRequired = totalChipsRequired + (betChipsController.curSelectedChip);

                    if (totalChipsRequired <= balance + prevRandBets)
                    {
                        ISFSObject obj = new SFSObject();
                        obj.PutText("seat", seat);
                        obj.PutInt("bet", betChipsController.curSelectedChip);
                        randBetArr.AddSFSObject(obj);
                    }
                }

                SendRandomBetRequest(
                    section,
                    randBetArr,
                    prevRandBets,
                    prevBetSeatList
                );
            }
            catch (Exception e)
            {
                onError(e);
            }

            if (totalChipsRequired <= (balanceBefore + prevRandBets))
            {
                return GameUtil.RandomBet.FULL;
            }

            if (randBetArr.Count > 0)
            {
                return GameUtil.RandomBet.PARTIAL;
            }

            return GameUtil.RandomBet.NONE;
        }

        /// <summary>
        /// Fills the list with "00" to "99", the same names the double board uses.
        /// </summary>
        private void InitSec2BetSlots()
        {
            section2Slots.Clear();
            for (int i = 0; i < 100; i++)
            {
                section2Slots.Add(i.ToString("D2"));
            }
        }

        /// <summary>
        /// Only MaxLimitReachedException gets its own text. Every other exception is shown as not
        /// enough points, both on the status line and in an alert popup.
        /// </summary>
        public void OnError(Exception e)
        {
            if (e is GameUtil.MaxLimitReachedException)
            {
                UpdateStatusMsg(Constants_DC_AB.MAX_LIMIT_REACHED);
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants_DC_AB.MAX_LIMIT_REACHED);
            }
            else
            {
                UpdateStatusMsg(Constants_DC_AB.NOT_ENOUGH_POINTS);
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants_DC_AB.NOT_ENOUGH_POINTS);
            }
        }

        /// <summary>
        /// Enabling a button swaps in btnEnableSprite and makes it interactable. Disabling only
        /// turns off interactable and leaves the current sprite in place.
        /// </summary>
        public void EnableGameButtons(GameUtil.ButtonType buttonType, bool enable)
        {
            switch (buttonType)
            {
                case GameUtil.ButtonType.BET:
                    if (enable)
                    {
                        betBtn.GetComponent<Image>().sprite = btnEnableSprite;
                    }

                    betBtn.interactable = enable;
                    break;

                case GameUtil.ButtonType.CLEAR:
                    if (enable)
                    {
                        clearBtn.GetComponent<Image>().sprite = btnEnableSprite;
                    }

                    clearBtn.interactable = enable;
                    break;

                case GameUtil.ButtonType.REPEAT:
                    if (enable)
                    {
                        repeatBtn.GetComponent<Image>().sprite = btnEnableSprite;
                    }

                    repeatBtn.interactable = enable;
                    break;

                case GameUtil.ButtonType.DOUBLE:
                    if (enable)
                    {
                        doubleBtn.GetComponent<Image>().sprite = btnEnableSprite;
                    }

                    doubleBtn.interactable = enable;
                    break;

                case GameUtil.ButtonType.TRIPLE:
                    if (enable)
                    {
                        tripleUpBtn.GetComponent<Image>().sprite = btnEnableSprite;
                    }

                    tripleUpBtn.interactable = enable;
                    break;

                case GameUtil.ButtonType.INFO:
                    if (enable)
                    {
                        infoBtn.GetComponent<Image>().sprite = btnEnableSprite;
                    }

                    infoBtn.interactable = enable;
                    break;
            }
        }

        /// <summary>
        /// A static list, so every instance shares it. INITIATED empties it, and ResetBetButtons
        /// and DisableInputFields act on whatever it holds afterwards.
        /// </summary>
        [Space]
        internal static List<Button_DC_AB> betButtons = new List<Button_DC_AB>();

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
        /// UNIQUE opens this game's own panel; any other type opens the shared UIManager panel with
        /// this game's id and rules page.
        /// </summary>
        void OnInfoBtnClick()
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

        public void OnTripleBtnClick()
        {
            SendTripleRequest(OnError);
        }

        /// <summary>
        /// Sends seatBetDict first, then clears with betClr set to true. On a PRINT device that
        /// zeroes inPlay without a refund, because the chips went out with the bet.
        /// </summary>
        public void OnBetBtnClick()
        {
            SendAllBetRequest();
            SendClearRequest(true);
        }

        /// <summary>
        /// Only updates the display; callers keep the inPlay field themselves.
        /// </summary>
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
        /// Updates the local label when one is assigned and always forwards the value to UIManager.
        /// It never changes the balance itself.
        /// </summary>
        void UpdateBalance(float data)
        {
            if (balanceTxt)
            {
                balanceTxt.text = data.ToString();
            }

            UIManager.Instance.UpdateBalance(data);
        }

        /// <summary>
        /// Inserts gameIDMark at the midpoint, with the extra character going to the second half.
        /// "12345" gives mid 2, so it becomes "12", the mark, then "345". A one-character or empty
        /// id just has the mark appended.
        /// </summary>
        public void UpdateRoomID(string roomid)
        {
            if (roomid.Length >= 2)
            {
                int mid = (roomid.Length / 2);
                string first = roomid.Substring(0, mid);
                string last = roomid.Substring(mid, roomid.Length - mid);

                roomid = first + gameIDMark + last;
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

        void UpdateNextSpinTxt(string data)
        {
            drawTime.text = data;
        }

        /// <summary>
        /// An empty message hides the blinker instead of setting empty text, so the last message
        /// remains in statusMsgTxt while it is hidden.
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
        /// Playing "StatusBlinker" again on each message restarts the blink from its first frame.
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

        IEnumerator waitForGame;
        GameUtil.ResetData resetData;

        /// <summary>
        /// Waits for the clock to reach zero before it starts the draw. This lets a result that
        /// arrives early wait out the countdown. Reset data that arrived during the spin is applied
        /// only after the draw has begun.
        /// </summary>
        IEnumerator WaitForGameOver(string lucky, float winAmount, GameUtil.TotalWinAmount totalWin, bool hasWin, float balance)
        {
            // Yields one frame at a time; StartCountdown or a server time update must bring
            // gameTime to zero, or this coroutine never finishes.
            while (gameTime > 0) { yield return null; }

            if (hasWin)
            {
                UpdateWinChips(winAmount);
            }
            else
            {
                winTxt.text = string.Empty;
            }

            // winNumer is stored before StartLuckyDraw, because SHOWING_RESULT looks up the drawn
            // seats by this string.
            winNumer = lucky;
            StartLuckyDraw(lucky, winAmount, totalWin);

            // Applies reset data that UpdateResetResponse held back while the round was spinning.
            if (resetData != null && resetData.hasData)
            {
                PopulateResetData();
            }
        }

        /// <summary>
        /// winTotal and totalWinAmount are stored before the spin starts, because SHOWING_RESULT
        /// reads them once SpinComplete is called.
        /// </summary>
        void StartLuckyDraw(string winNum, float winAmount, GameUtil.TotalWinAmount totalW)
        {
            winTotal = totalW;
            totalWinAmount = winAmount;

            ChangeState(GameUtil.GameState.SPINNING);
            wheelController.StartSpin(winNum, bonusSpin, bonusValue);
        }

        string winNumer;
        GameUtil.TotalWinAmount winTotal;
        float totalWinAmount;

        /// <summary>
        /// Entering SHOWING_RESULT from here shows the win effects and reopens betting through the
        /// nested COUNTDOWN.
        /// </summary>
        internal void SpinComplete()
        {
            ChangeState(GameUtil.GameState.SHOWING_RESULT);
        }

        /// <summary>
        /// Silent during INITIATED, so the setup that state runs plays no sounds. Every other state
        /// plays the music.
        /// </summary>
        public void PlayMusic(GameUtil.Music music)
        {
            if (gameState != GameUtil.GameState.INITIATED)
            {
                audioManager.PlayMusic(music);
            }
        }

        /// <summary>
        /// Starts the next round from stored reset data. It restarts the countdown, saves this
        /// round's seats for repeat, hides the win popups and syncs the clock, and finally marks
        /// the data as used.
        /// </summary>
        public void PopulateResetData()
        {
            UpdateNextSpinTxt(resetData.nextSpin);

            if (countdownTimerCo != null)
            {
                StopCoroutine(countdownTimerCo);
            }

            countdownTimerCo = StartCountdown();

            // The snapshot is taken only when chips were placed, so an empty round keeps the
            // previous repeat bet.
            if (seatBetDict.Count > 0)
            {
                previousBetDict.Clear();

                foreach (var s in seatBetDict)
                {
                    previousBetDict.Add(s.Key, s.Value);
                }
            }

            winSingleBetSlotInfoUI.SetActive(false);
            winDoubleBetSlotInfoUI.SetActive(false);

            UpdateRoomID(resetData.gameID);
            gameTime = resetData.gameTime;

            UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);

            GameController.Instance.lagProcessed = false;

            // gameState is set directly, not through ChangeState, so none of the COUNTDOWN UI work
            // runs here. It must be COUNTDOWN before the coroutine starts, or StartCountdown's
            // loop ends at once.
            gameState = GameUtil.GameState.COUNTDOWN;
            StopCoroutine(countdownTimerCo);
            StartCoroutine(countdownTimerCo);
            // Asks the server for the current seconds left so the local clock matches the
            // server's.
            SendCurrentTimeRequest();

            if (resetData != null)
            {
                resetData.hasData = false;
            }
        }

        /// <summary>
        /// Deducts a server-side adjustment. If balance alone is short but balance plus inPlay
        /// covers it, the player is alerted and chips are cleared first. With balance 30, inPlay 50
        /// and data 60, the clear gives 80 and the deduction leaves 20. If even that sum is short,
        /// nothing is deducted, though the message below is still shown.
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
        /// Credits the transferred amount to the shared balance and reports it on the status line.
        /// </summary>
        public void UpdateTransferPointResponse(float data)
        {
            balance += data;
            UpdateBalance(balance);
            Debug.Log(data);
            UpdateStatusMsg("Rs." + data + " has been added to your balance.");
        }

        /// <summary>
        /// Loads a table when joining. It stores the limits, clock and history, picks the betting
        /// phase from the time left, and starts the countdown coroutine. firstGame tells the first
        /// reset response to open betting.
        /// </summary>
        public void UpdateInitResponse(float bal, int inplay, string roomID, int gTime, string rules, int singleBetL, int doubleBetL, int tripleBetL, bool powerSpinM, int powerSpinV, List<GameUtil.SpinHistory> spinHistory, bool gameStarted, GameUtil.PreviousSpinDetails psd, string spinID, string nextSpin, int totalGameT, string cardData, int roundData)
        {
            firstGame = true;
            totalGameTime = totalGameT;
            UpdateNextSpinTxt(nextSpin);
            singleBetLimit = singleBetL;
            doubleBetLimit = doubleBetL;
            gameTime = gTime;

            int count = 0;
            spinHistoryDict.Clear();

            foreach (var sh in spinHistory)
            {
                string luckyNo = sh.luckyNo;
                spinHistoryDict.Add(count, sh);

                if (count == 0)
                {
                    wheelController.SetWinPos(luckyNo);
                }

                count++;
            }

            scoreCard.ShowSpinHistory(spinHistoryDict);

            // With five seconds or fewer left, betting is already closed, which matches the
            // five-second cut in StartCountdown.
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
            // Outside bonus mode the wheel always gets a multiplier value of 1, whatever the
            // server sent.
            bonusValue = bonusSpin ? powerSpinV : 1;
            UpdateBalance(balance);

            countdownTimerCo = StartCountdown();

            StartCoroutine(countdownTimerCo);

            gameSpinState = GameUtil.GameSpinState.SESSION;
        }

        /// <summary>
        /// Replaces the local clock with the server's seconds, correcting any drift in the
        /// one-second coroutine.
        /// </summary>
        public void UpdateCurrentTimeResponse(int sec)
        {
            gameTime = sec;
            UpdateTimer(sec, GameUtil.TimeFormat.SEC);
        }

        public void UpdateRoundTwoResponse(int sec, Dictionary<string, int> seatBet)
        {

        }

        bool firstGame;
        bool betSaved;

        /// <summary>
        /// Takes the draw result. Only one WaitForGameOver runs at a time, since a newer result
        /// stops and replaces a waiting one. Setting SPINNING makes reset data that arrives before
        /// the clock ends wait.
        /// </summary>
        public void UpdateLuckyResponse(string luckyNumber, bool hasWin, float betAmount, float winAmount, GameUtil.TotalWinAmount totalWinValue, List<GameUtil.SpinHistory> spinHistory, float bal, string gID, bool powerSpinM, int powerSpinV)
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

        /// <summary>
        /// This handler and the other empty ones here change no state, so any response routed to
        /// them has no effect on the table.
        /// </summary>
        public void UpdateCheckNetworkResponse(string cmd, SFSObject obj)
        {
        }

        public void UpdateBettingResponse(ISFSObject dt, float bal, int betInplay) { }

        public void UpdateDoubleResponse(float bal, int betInplay, ISFSArray seatsChipsDoubeArr)
        {
        }

        /// <summary>
        /// Shows the server's balance and in-play values and wipes the board. The inPlay field
        /// itself is not assigned here.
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
        /// Stored for the next StartLuckyDraw, which passes both values to the wheel.
        /// </summary>
        public void UpdateBonusResponse(bool powerMode, int powerValue)
        {
            bonusSpin = powerMode;
            bonusValue = powerValue;
        }

        /// <summary>
        /// Applies reset data at once when the clock is at zero or the table is between spins.
        /// Otherwise it keeps the data with hasData set, so WaitForGameOver applies it through
        /// PopulateResetData after the draw starts.
        /// </summary>
        public void UpdateResetResponse(GameUtil.ResetData rData)
        {
            if ((gameTime == 0) || (gameSpinState == GameUtil.GameSpinState.SESSION))
            {
                // Only the first reset after init opens betting here. In later rounds
                // EnableBettingState already ran one second after the result.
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

                if (seatBetDict.Count > 0)
                {
                    previousBetDict.Clear();

                    foreach (var s in seatBetDict)
                    {
                        previousBetDict.Add(s.Key, s.Value);
                    }
                }

                winSingleBetSlotInfoUI.SetActive(false);
                winDoubleBetSlotInfoUI.SetActive(false);

                UpdateRoomID(rData.gameID);
                gameTime = rData.gameTime;

                UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);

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
                // Held until the current spin's draw has started, so the next round's clock
                // doesn't start in the middle of a spin.
                resetData = rData;
                resetData.hasData = true;
            }
        }

        public void UpdateHistoryResponse(string cmd, SFSObject obj) { }

        /// <summary>
        /// A ticket id of "0" means the save failed. The ticketID parameter hides the field with
        /// the same name, and the field is not changed here.
        /// </summary>
        public void UpdateBetSavedResponse(GameUtil.GameHistory ticketData, float balance, string ticketID, string nextSpinHis)
        {
            if (ticketID == "0")
            {
                UpdateStatusMsg(Constants_DC_AB.TICKET_SAVED_FAILED);
            }
            else
            {
                UpdateStatusMsg(Constants_DC_AB.TICKET_SAVED + ticketID);

                if (UIManager.Instance.printTicket)
                {
                    UIManager.Instance.printJob.CreateData(ticketData, PrinterComponents.PrintType.BETSAVED, 0);
                }
            }

            UpdateBalance(balance);
        }

        /// <summary>
        /// A ticket id of "0" means the claim failed. Otherwise the shared balance takes the server
        /// value, and the history entry with that id is printed when both printing and claim
        /// printing are on.
        /// </summary>
        public void UpdateClaimTicketResponse(string ticketID, float bal)
        {
            if (ticketID == "0")
            {
                UpdateStatusMsg(Constants_DC_AB.INVALID_CLAIM);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_DC_AB.INVALID_CLAIM);
            }
            else
            {
                balance = bal;
                UpdateBalance(bal);
                UpdateStatusMsg(Constants_DC_AB.TICKET_CLAIMED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_DC_AB.TICKET_CLAIMED);

                if (UIManager.Instance.printTicket)
                {
                    if (UIManager.Instance.claimPrint)
                    {
                        // Searches the history LoadData last loaded. The id is compared as text,
                        // so the int ticketId goes through ToString.
                        foreach (var ticket in GameController.Instance.gameHistory)
                        {
                            if (ticket.ticketId.ToString() == ticketID)
                            {
                                UIManager.Instance.printJob.CreateData(ticket, PrinterComponents.PrintType.CLAIM, 0);
                            }
                        }
                    }
                }
            }

            // An open history view is refreshed so the claim shows at once. A PRINT device with
            // the common panel gets no refresh.
            switch (infoPanelType)
            {
                case GameUtil.InfoPanelType.UNIQUE:
                    if (infoPanel.gameHistoryCont.activeSelf)
                    {
                        infoPanel.OnHistoryClicked(true);
                    }
                    break;

                case GameUtil.InfoPanelType.COMMON:
                    switch (deviceType)
                    {
                        case GameUtil.GameDeviceType.NORMAL:
                            if (UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
                            {
                                UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel(true);
                            }
                            break;

                        case GameUtil.GameDeviceType.PRINT:
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Only reports the server's auto-claim setting; nothing else here reads it.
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
        /// Prints through LoadHistory, which reloads today's history and then prints the ids in
        /// allClaimTickets.
        /// </summary>
        public void UpdateClaimTodayTicketResponse(float bal)
        {
            UpdateBalance(bal);

            if (UIManager.Instance.printTicket)
            {
                if (UIManager.Instance.claimPrint)
                {
                    LoadHistory(PrinterComponents.PrintType.ALL_CLAIM);
                }
            }

            UpdateStatusMsg(Constants_DC_AB.ALL_TICKETS_CLAIMED);
            UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_DC_AB.ALL_TICKETS_CLAIMED);

            switch (infoPanelType)
            {
                case GameUtil.InfoPanelType.UNIQUE:
                    if (infoPanel.gameHistoryCont.activeSelf)
                    {
                        infoPanel.OnHistoryClicked(true);
                    }
                    break;

                case GameUtil.InfoPanelType.COMMON:
                    switch (deviceType)
                    {
                        case GameUtil.GameDeviceType.NORMAL:
                            if (UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
                            {
                                UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel(true);
                            }
                            break;
                        case GameUtil.GameDeviceType.PRINT:
                            break;
                    }
                    break;
            }
        }

        public void UpdateNotClaimedResponse(string cmd, SFSObject obj)
        {
        }

        /// <summary>
        /// Handles a ticket cancel. A ticket id of "0" means failure; otherwise the balance takes
        /// the server value, views refresh and the cancel slip may print. Either way the multi-bet
        /// entry with this id is dropped.
        /// </summary>
        public void UpdateDeleteResponse(string tid, float balance)
        {
            if (tid == "0")
            {
                UpdateStatusMsg(Constants_DC_AB.TICKET_CANCEL_FAILED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_DC_AB.TICKET_CANCEL_FAILED);
            }
            else
            {
                this.balance = balance;
                UpdateBalance(balance);
                UpdateStatusMsg(Constants_DC_AB.TICKET_CANCELED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_DC_AB.TICKET_CANCELED);

                switch (infoPanelType)
                {
                    case GameUtil.InfoPanelType.UNIQUE:
                        if (infoPanel.gameHistoryCont.activeSelf)
                        {
                            infoPanel.OnHistoryClicked(true);
                        }
                        break;

                    case GameUtil.InfoPanelType.COMMON:
                        switch (deviceType)
                        {
                            case GameUtil.GameDeviceType.NORMAL:
                                if (UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
                                {
                                    UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel(true);
                                }
                                break;

                            case GameUtil.GameDeviceType.PRINT:
                                break;
                        }
                        break;
                }

                if (UIManager.Instance.printTicket)
                {
                    if (UIManager.Instance.cancelPrint)
                    {
                        foreach (var ticket in GameController.Instance.gameHistory)
                        {
                            if (ticket.ticketId.ToString() == tid)
                            {
                                UIManager.Instance.printJob.CreateData(ticket, PrinterComponents.PrintType.CANCEL, 0);
                            }
                        }
                    }
                }
            }

            Debug.Log(balance);
            Debug.Log(tid + " delete ticket");

            // If several entries share the id, the last one wins. If none matches,
            // LinkedList.Remove is given null, finds nothing and returns false.
            GameUtil.MultiBet multibetToRemove = null;

            foreach (var multibet in multiBetHistory)
            {
                if (multibet.ticketID == tid)
                {
                    multibetToRemove = multibet;
                }
            }

            multiBetHistory.Remove(multibetToRemove);
        }

        /// <summary>
        /// Applies the seats the server confirmed for a repeat bet, replacing the local value of
        /// each seat named.
        /// </summary>
        public void UpdateRebetResponse(ISFSArray seatsChipsArr, float bal, int betInplay)
        {
            if (seatsChipsArr != null && seatsChipsArr.Count > 0)
            {
                foreach (SFSObject sfs in seatsChipsArr)
                {
                    string seatNo = sfs.GetText("seat");
                    int data = sfs.GetInt("bet");

                    UpdateChipsOnSeat(seatNo, data);
                    // Remove followed by Add overwrites the seat; Remove returns false without
                    // error when the seat isn't there.
                    seatBetDict.Remove(seatNo);
                    seatBetDict.Add(seatNo, data);
                }
            }

            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        public void UpdateClrSbResponse(float bal, string seatNo, int lastBet, int betInplay)
        {
        }

        /// <summary>
        /// Applies the server's per-seat totals for a row or column bet, then refreshes the group
        /// info popups.
        /// </summary>
        public void UpdateBetArrResponse(ISFSArray bets, int betInplay, float bal)
        {
            if (bets != null && bets.Count > 0)
            {
                foreach (SFSObject sfs in bets)
                {
                    int data = sfs.GetInt("bet");
                    string seatNo = sfs.GetText("seat");

                    UpdateChipsOnSeat(seatNo, data);
                    seatBetDict.Remove(seatNo);
                    seatBetDict.Add(seatNo, data);
                }
            }

            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
            GroupBtn_DC_AB.RefreshInfoUI();
        }

        /// <summary>
        /// Applies group undo results from the server. A seat that comes back with 0 is removed
        /// rather than stored, so when every seat reaches zero the dictionary empties and Clear and
        /// Double turn off.
        /// </summary>
        public void UpdateClrMbResponse(ISFSArray undobets, float bal, int betInplay)
        {
            if (undobets != null && undobets.Count > 0)
            {
                foreach (SFSObject sfs in undobets)
                {
                    int data = sfs.GetInt("bet");
                    string seatNo = sfs.GetText("seat");

                    UpdateChipsOnSeat(seatNo, data);
                    seatBetDict.Remove(seatNo);
                    if (data > 0)
                    {
                        seatBetDict.Add(seatNo, data);
                    }
                }
            }

            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
            GroupBtn_DC_AB.RefreshInfoUI();

            if (seatBetDict.Count <= 0)
            {
                EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
            }

            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        /// <summary>
        /// Applies the server's random seat totals, replacing whatever each named seat held.
        /// </summary>
        public void UpdateRandomBetResponse(ISFSArray randomBets, float bal, int betInplay)
        {
            if (randomBets != null && randomBets.Count > 0)
            {
                foreach (SFSObject sfs in randomBets)
                {
                    int data = sfs.GetInt("bet");
                    string seatNo = sfs.GetText("seat");

                    UpdateChipsOnSeat(seatNo, data);
                    seatBetDict.Remove(seatNo);
                    seatBetDict.Add(seatNo, data);
                }
            }

            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        public void UpdatePaySlipResponse(string cmd, SFSObject obj)
        {
        }

        /// <summary>
        /// A positive server in-play amount marks the bet as saved, which StartCountdown reports at
        /// three seconds on NORMAL devices. Zero means nothing was kept, so the board is cleared.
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

        public void UpdateBetErrorResponse()
        {
            UpdateStatusMsg(Constants_DC_AB.BET_NOT_ACCEPTED);
        }

        /// <summary>
        /// When the server rejects a bet, the board is cleared and the server balance is shown.
        /// </summary>
        public void UpdateBetNotSavedResponse(float bal)
        {
            UpdateStatusMsg(Constants_DC_AB.BET_NOT_ACCEPTED);
            SendClearRequest();
            UpdateBalance(bal);
        }

        /// <summary>
        /// The blocker goes up at once so no chip can be added after the bets are sent.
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

        IEnumerator countdownTimerCo;

        /// <summary>
        /// Ticks once a second while there is time left and the state is COUNTDOWN or STOP_BETTING.
        /// At 15 it warns, at 5 it closes betting, at 3 a NORMAL device reports whether its bet was
        /// saved, and at 0 it sets STOP_COUNTDOWN, which ends the loop.
        /// </summary>
        public IEnumerator StartCountdown()
        {
            while (gameTime > 0 && (gameState == GameUtil.GameState.COUNTDOWN || gameState == GameUtil.GameState.STOP_BETTING))
            {
                yield return new WaitForSeconds(1f);
                UpdateGameTimer(1, false);

                // The <= test adds nothing to ==, so this fires only on the tick that lands
                // exactly on 15. A server time update that jumps past 15 skips the warning.
                if ((gameTime <= 15) && (gameTime == 15))
                {
                    PlayMusic(GameUtil.Music.FINAL_CHANCE);
                    UpdateStatusMsg(Constants_DC_AB.LAST_CHANCE);
                }

                if ((gameTime <= 5) && (gameTime == 5))
                {
                    UpdateStatusMsg(Constants_DC_AB.NO_MORE_PLAY);
                    ChangeState(GameUtil.GameState.STOP_BETTING);
                }

                // The chips went out at the server's stop message, so by now betSaved reflects
                // UpdateBetResponse.
                if ((gameTime == 3) && (deviceType == GameUtil.GameDeviceType.NORMAL))
                {
                    if (betSaved)
                    {
                        UpdateStatusMsg(Constants_DC_AB.BET_ACCEPTED);
                    }
                    else
                    {
                        UpdateStatusMsg(Constants_DC_AB.BET_NOT_ACCEPTED);
                    }
                }

                if (gameTime <= 0)
                {
                    ChangeState(GameUtil.GameState.STOP_COUNTDOWN);
                }
            }
        }

        /// <summary>
        /// Serializes the decrement and clamp in UpdateGameTimer for any callers that take this
        /// same lock.
        /// </summary>
        [Space]
        readonly object lock_ = new object();

        /// <summary>
        /// Subtracts the given seconds and clamps at zero, so a large step never leaves gameTime
        /// negative. Passing hide skips the display update.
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
        /// Writes the clock text and picks its color band. Above 15 seconds it uses the normal
        /// color, from 6 to 15 the last-chance color, and at 5 or less the no-bet color. The
        /// progress fill grows as time runs out.
        /// </summary>
        private void UpdateTimer(float secs, GameUtil.TimeFormat timeFormat)
        {
            switch (timeFormat)
            {
                case GameUtil.TimeFormat.MIN_SEC:
                    // For 125 seconds, floorSecs is 2 and min is 5, which gives "02:05"; min holds
                    // the leftover seconds.
                    float floorSecs = Mathf.Floor(secs / 60);
                    float min = secs - (floorSecs * 60);
                    timerTxt.text = floorSecs.ToString("00") + ":" + min.ToString("00");
                    break;

                case GameUtil.TimeFormat.SEC:
                    timerTxt.text = secs.ToString("00");
                    break;
            }

            if (secs <= 15 && secs > 5)
            {
                timerTxt.color = lastChanceTimeColor;
                timerProgressBg.color = lastChanceTimeColor;
            }
            else if (secs <= 5)
            {
                timerTxt.color = noBetTimeColor;
                timerProgressBg.color = noBetTimeColor;
            }
            else if (secs > 15)
            {
                timerTxt.color = normalTimeColor;
                timerProgressBg.color = normalTimeColor;
            }

            timerProgressBg.fillAmount = 1f - (secs / totalGameTime);
        }

        /// <summary>
        /// Sends a current_time command and returns without waiting; the reply arrives later
        /// through SFSConnect.
        /// </summary>
        public void SendCurrentTimeRequest()
        {
            SFSObject obj = new SFSObject();
            obj.PutUtfString("cmd", "current_time");
            SFSConnect.Instance.SendExtensionRequest("current_time", obj);
        }

        /// <summary>
        /// Sends every seat in seatBetDict as a seat and bet pair, together with the current spin
        /// id. An empty board still sends an empty array. A NORMAL device uses the "bet" command
        /// and a PRINT device uses "PRINTER_BET".
        /// </summary>
        public void SendAllBetRequest()
        {
            ISFSArray bets = new SFSArray();

            foreach (var currSelect in seatBetDict)
            {
                ISFSObject chipsdata = new SFSObject();
                chipsdata.PutText("seat", currSelect.Key);
                chipsdata.PutInt("bet", currSelect.Value);
                bets.AddSFSObject(chipsdata);
                Debug.Log(currSelect.Key);
            }

            ISFSObject data = new SFSObject();
            data.PutSFSArray("bets", bets);
            data.PutUtfString("cmd", "bet");
            // long.Parse throws a FormatException if GameController's spinID is not numeric, and
            // the request is then not sent.
            data.PutLong("game_id", long.Parse(GameController.Instance.spinID));

            switch (deviceType)
            {
                case GameUtil.GameDeviceType.NORMAL:
                case GameUtil.GameDeviceType.PRINT:

                    // The bets just sent become the repeat bet, and Repeat is enabled. An empty
                    // board leaves the previous repeat bet as it was.
                    if (seatBetDict.Count > 0)
                    {
                        EnableGameButtons(GameUtil.ButtonType.REPEAT, true);
                        previousBetDict.Clear();

                        foreach (var s in seatBetDict)
                        {
                            previousBetDict.Add(s.Key, s.Value);
                        }
                    }

                    Debug.Log("sending print bets");
                    SFSConnect.Instance.SendExtensionRequest(deviceType == GameUtil.GameDeviceType.NORMAL ? "bet" : "PRINTER_BET", data);
                    break;
            }
        }

        /// <summary>
        /// Hides the win label, because any chip change means the new round has started, and shows
        /// the seat's new total on its button.
        /// </summary>
        private void UpdateChipsOnSeat(string seatNo, int chip)
        {
            EnableWinLabel(false);

            if (GameObject.Find(seatNo).GetComponent<Button_DC_AB>())
            {
                var btn = GameObject.Find(seatNo).GetComponent<Button_DC_AB>();
                btn.ValueUpdates(chip, false);
            }
        }

        /// <summary>
        /// Adds the selected chip to a seat. With a chip of 10, seat "42" holding 20 and a balance
        /// of 100, validation passes if 30 is within the limit; balance becomes 90, inPlay rises by
        /// 10 and the seat shows 30. Errors go to onError with nothing changed.
        /// </summary>
        public void SendBetRequest(string seat, Action<Exception> onError)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
                    var currentBet = betChipsController.curSelectedChip;

                    ValidateSingleBet(
                        currentBet,
                        seat
                    );

                    inPlay = inPlay + currentBet;
                    balance = balance - currentBet;

                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);

                    int currSeatBet = 0;
                    if (seatBetDict.ContainsKey(seat))
                    {
                        currSeatBet = seatBetDict[seat];
                    }

                    currSeatBet += currentBet;
                    seatBetDict[seat] = currSeatBet;
                    UpdateChipsOnSeat(seat, currSeatBet);
                }
                catch (Exception e)
                {
                    Debug.Log(e + ">>>> " + e.StackTrace);
                    onError(e);
                }
            }
        }

        /// <summary>
        /// Sets a seat to an absolute amount, for example from an input field. Changing 20 to 50
        /// with a balance of 100 validates 30, refunds 20 to give 120, then debits 50 to leave 70,
        /// so the net change is -30.
        /// </summary>
        public void SendBetRequest(string seat, int currentBet, Action<Exception> onError)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
                    // The limit check adds the existing seat bet, so it is handed the difference and
                    // checks the final seat value.
                    ValidateSingleBet(
                        currentBet - (seatBetDict.ContainsKey(seat) ? seatBetDict[seat] : 0),
                        seat
                    );

                    if (seatBetDict.ContainsKey(seat))
                    {
                        inPlay -= seatBetDict[seat];
                        balance += seatBetDict[seat];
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
                    Debug.Log(e);
                    onError(e);
                }
            }
        }

        /// <summary>
        /// Adds the selected chip to ten seats at once. A row bet on "3" covers "30" to "39", and a
        /// column bet on "3" covers "03", "13" … "93". ValidateMultiBet checks all ten seats before
        /// any of them change.
        /// </summary>
        public void SendBetArrayRequest(bool row, string name, Action<Exception> onError)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
                    int totChipReq = 0;
                    int currSeatBet = betChipsController.curSelectedChip;
                    string seat = null;

                    ValidateMultiBet(row, name);

                    for (int dzun = 0; dzun < 10; dzun++)
                    {
                        seat = null;
                        if (row)
                        {
                            seat = (dzun + (Convert.ToInt32(name) * 10)).ToString("D2");
                        }
                        else
                        {
                            seat = ((dzun * 10) + Convert.ToInt32(name)).ToString("D2");
                        }

                        currSeatBet = betChipsController.curSelectedChip;

                        if (seatBetDict.ContainsKey(seat))
                        {
                            currSeatBet = currSeatBet + seatBetDict[seat];
                        }

                        UpdateChipsOnSeat(seat, currSeatBet);
                        seatBetDict[seat] = currSeatBet;

                        // Only the chip just added counts toward the debit, not the seat's earlier
                        // chips; with a 5 chip, ten seats cost 50.
                        totChipReq += betChipsController.curSelectedChip;
                    }

                    balance = balance - totChipReq;
                    inPlay = inPlay + totChipReq;

                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                    GroupBtn_DC_AB.RefreshInfoUI();
                }
                catch (Exception e)
                {
                    Debug.Log(e);
                    onError(e);
                }
            }
        }

        /// <summary>
        /// Places a random draw built by GenRandomBet. The section's earlier chips are removed and
        /// refunded, then each entry within its seat-length cap is placed and debited. An entry
        /// over the cap is skipped and reported.
        /// </summary>
        public void SendRandomBetRequest(int section, ISFSArray betArray, int prevRandBets, List<string> prevBetSeatList)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                if (betArray.Count > 0)
                {
                    // Earlier seats are emptied only when there is a new draw to put in their
                    // place.
                    foreach (string seatNo in prevBetSeatList)
                    {
                        seatBetDict.Remove(seatNo);
                        UpdateChipsOnSeat(seatNo, 0);
                    }
                }

                ISFSObject obj = new SFSObject();
                obj.PutSFSArray("bets", betArray);
                obj.PutInt("section", section);
                obj.PutUtfString("cmd", "randomBet");

                // The refund of the section's earlier chips happens before the new chips are
                // debited, matching the balance plus prevRandBets budget GenRandomBet used.
                balance = balance + prevRandBets;
                inPlay = inPlay - prevRandBets;

                int randomChips = 0;
                bool maxReached = false;

                if (betArray != null && betArray.Count > 0)
                {
                    foreach (SFSObject sfs in betArray)
                    {
                        bool singleMaxLimitReached = false;

                        int data = sfs.GetInt("bet");
                        string seatNo = sfs.GetText("seat");

                        switch (seatNo.Length)
                        {
                            case 1:
                                if (data > singleBetLimit)
                                {
                                    singleMaxLimitReached = true;
                                }
                                break;

                            case 2:
                                if (data > doubleBetLimit)
                                {
                                    singleMaxLimitReached = true;
                                }
                                break;
                        }

                        if (singleMaxLimitReached == false)
                        {
                            seatBetDict[seatNo] = data;
                            UpdateChipsOnSeat(seatNo, data);
                            randomChips += data;
                        }
                        else
                        {
                            maxReached = singleMaxLimitReached;
                        }
                    }
                }

                balance = balance - randomChips;
                inPlay = inPlay + randomChips;

                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);

                if (maxReached == true)
                {
                    UpdateStatusMsg(Constants_DC_AB.MAX_LIMIT_REACHED);
                }
            }
        }

        /// <summary>
        /// Doubles seats in dictionary order while their running total stays within balance. With a
        /// balance of 100 and seats of 30, 50 and 40, the totals are 30, 80 and 120, so the first
        /// two become 60 and 100, 80 is debited, and not-enough-points is shown.
        /// </summary>
        public void SendDoubleRequest(Action<Exception> onError)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
                    ValidateDoubleBet();

                    int chipsRequired = 0;
                    List<string> betSeatList = new List<string>();

                    foreach (var s in seatBetDict)
                    {
                        chipsRequired += s.Value;

                        if (chipsRequired <= balance)
                        {
                            betSeatList.Add(s.Key);
                        }
                    }

                    Debug.Log("chipsRequired after: " + chipsRequired);

                    int prevBets = 0;
                    bool maxReached = false;

                    foreach (string keyvalue in betSeatList)
                    {
                        bool singleMaxLimitReached = false;
                        int prevBetChips = 0;

                        if (seatBetDict.ContainsKey(keyvalue))
                        {
                            prevBetChips = seatBetDict[keyvalue];
                        }

                        // Doubling adds the seat's current amount again, so prevBets collects
                        // prevBetChips as the extra cost.
                        int seatChips = prevBetChips * 2;

                        switch (keyvalue.Length)
                        {
                            case 1:
                                if (seatChips > singleBetLimit)
                                {
                                    singleMaxLimitReached = true;
                                }
                                break;

                            case 2:
                                if (seatChips > doubleBetLimit)
                                {
                                    singleMaxLimitReached = true;
                                }
                                break;
                        }

                        if (singleMaxLimitReached == false)
                        {
                            UpdateChipsOnSeat(keyvalue, seatChips);
                            seatBetDict[keyvalue] = seatChips;
                            prevBets += prevBetChips;
                        }
                        else
                        {
                            maxReached = singleMaxLimitReached;
                        }
                    }

                    Debug.Log("chipsRequired: " + chipsRequired + ", balance: " + balance);

                    if (chipsRequired > balance)
                    {
                        UpdateStatusMsg(Constants_DC_AB.NOT_ENOUGH_POINTS);
                    }

                    if (maxReached == true)
                    {
                        UpdateStatusMsg(Constants_DC_AB.MAX_LIMIT_REACHED);
                    }

                    balance = balance - prevBets;
                    inPlay = inPlay + prevBets;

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
        /// Like SendDoubleRequest, but with a factor of three; a seat is admitted while the running
        /// total of its current value stays within balance. With a balance of 100 and one seat of
        /// 20, the seat becomes 60, 40 is debited and the balance is 60.
        /// </summary>
        public void SendTripleRequest(Action<Exception> onError)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
                    ValidateTripleBet();

                    SFSObject sfsObj = new SFSObject();
                    sfsObj.PutUtfString("cmd", "triple");

                    int chipsRequired = 0;
                    List<string> betSeatList = new List<string>();

                    foreach (var s in seatBetDict)
                    {
                        chipsRequired += s.Value;

                        if (chipsRequired <= balance)
                        {
                            betSeatList.Add(s.Key);
                        }
                    }

                    Debug.Log("chipsRequired after: " + chipsRequired);

                    int prevBets = 0;
                    bool maxReached = false;

                    foreach (string keyvalue in betSeatList)
                    {
                        bool singleMaxLimitReached = false;
                        int prevBetChips = 0;

                        if (seatBetDict.ContainsKey(keyvalue))
                        {
                            prevBetChips = seatBetDict[keyvalue];
                        }

                        int seatChips = prevBetChips * 3;

                        switch (keyvalue.Length)
                        {
                            case 1:
                                if (seatChips > singleBetLimit)
                                {
                                    singleMaxLimitReached = true;
                                }
                                break;

                            case 2:
                                if (seatChips > doubleBetLimit)
                                {
                                    singleMaxLimitReached = true;
                                }
                                break;
                        }

                        if (singleMaxLimitReached == false)
                        {
                            UpdateChipsOnSeat(keyvalue, seatChips);
                            seatBetDict[keyvalue] = seatChips;
                            // Tripling adds twice the seat's current amount, so that is the extra
                            // cost debited.
                            prevBets += (prevBetChips) * 2;
                        }
                        else
                        {
                            maxReached = singleMaxLimitReached;
                        }
                    }

                    Debug.Log("chipsRequired: " + chipsRequired + ", balance: " + balance);

                    if (chipsRequired > balance)
                    {
                        UpdateStatusMsg(Constants_DC_AB.NOT_ENOUGH_POINTS);
                    }

                    if (maxReached == true)
                    {
                        UpdateStatusMsg(Constants_DC_AB.MAX_LIMIT_REACHED);
                    }

                    balance = balance - prevBets;
                    inPlay = inPlay + prevBets;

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
        /// Replaces the board with the previous round's bet. With 40 on the board, 70 previously
        /// and a balance of 100, the 40 is refunded to give 140, then 70 is debited to leave 70,
        /// with inPlay moving by the same amounts. Repeat turns off after one use.
        /// </summary>
        public void SendRebetRequest(Action<Exception> onError)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
                    ValidateRebet();

                    int chipsClearRequired = 0;
                    int prevBetSum = 0;
                    List<string> seatList = new List<string>();

                    foreach (var pair in seatBetDict)
                    {
                        chipsClearRequired += pair.Value;
                        seatList.Add(pair.Key);
                    }

                    // Each seat is zeroed on its button before the dictionary is cleared;
                    // otherwise seats that aren't in the previous bet would keep showing chips.
                    foreach (var seat in seatList)
                    {
                        seatBetDict[seat] = 0;
                        UpdateChipsOnSeat(seat, 0);
                    }
                    balance += +chipsClearRequired;
                    inPlay -= chipsClearRequired;
                    seatBetDict.Clear();
                    foreach (var previousBet in previousBetDict)
                    {
                        int value = previousBet.Value;
                        string key = previousBet.Key;
                        UpdateChipsOnSeat(key, value);
                        seatBetDict[key] = value;
                        prevBetSum += value;
                    }
                    balance -= prevBetSum;
                    inPlay += prevBetSum;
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
        /// The balance test uses only the new chips, while the cap test uses the seat total. With
        /// doubleBetLimit 100 and seat "42" holding 80, a bet of 30 passes the balance test but 110
        /// exceeds the cap, so MaxLimitReachedException is thrown.
        /// </summary>
        private void ValidateSingleBet(int bet, string seat)
        {
            int newBet = bet;

            if (newBet > balance)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }

            if (seatBetDict.ContainsKey(seat))
            {
                newBet = newBet + seatBetDict[seat];
            }

            switch (seat.Length)
            {
                case 1:
                    if (newBet > singleBetLimit)
                    {
                        throw new GameUtil.MaxLimitReachedException();
                    }
                    break;

                case 2:
                    if (newBet > doubleBetLimit)
                    {
                        throw new GameUtil.MaxLimitReachedException();
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs its own random draw, separate from the one GenRandomBet makes next. Because every
        /// seat costs the same chip, only the number of seats matters, not which ones. It throws
        /// only when not even one seat fits.
        /// </summary>
        public void ValidateRandBet(int section, int randBetChip)
        {
            List<string> allSlots = null;
            List<string> availableSlots = new List<string>();

            if (section == 2)
            {
                allSlots = new List<string>(section2Slots);
            }

            int prevRandBets = 0;

            foreach (string slot in allSlots)
            {
                if (seatBetDict.ContainsKey(slot))
                {
                    prevRandBets += seatBetDict[slot];
                }
            }

            for (int i = 0; i < randBetChip; i++)
            {
                int index = UnityEngine.Random.Range(0, allSlots.Count);
                string slot = allSlots[index];
                availableSlots.Add(slot);
                allSlots.Remove(slot);
            }

            int totalChipsRequired = 0;
            int count = 0;

            foreach (var seat in availableSlots)
            {
                totalChipsRequired = totalChipsRequired + (betChipsController.curSelectedChip);

                if (totalChipsRequired <= balance + prevRandBets)
                {
                    count++;
                }
            }

            if (count <= 0)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }
        }

        /// <summary>
        /// Needs ten chips' worth of balance up front, then checks each of the ten seats against
        /// its cap with ValidateSingleBet. The seat names are built just as in SendBetArrayRequest.
        /// </summary>
        public void ValidateMultiBet(bool row, string seatName)
        {
            int totChipReq = (betChipsController.curSelectedChip * 10);
            string seat = null;

            if (totChipReq > balance)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }

            for (int dzun = 0; dzun < 10; dzun++)
            {
                int currSeatBet = betChipsController.curSelectedChip;
                seat = null;

                if (row)
                {
                    seat = (dzun + (Convert.ToInt32(seatName) * 10)).ToString("D2");
                }
                else
                {
                    seat = ((dzun * 10) + Convert.ToInt32(seatName)).ToString("D2");
                }

                try
                {
                    ValidateSingleBet(currSeatBet, seat);
                }
                catch (Exception e)
                {
                    Debug.Log(e);
                    throw e;
                }
            }
        }

        /// <summary>
        /// The running sum only grows, so this throws only when there are no bets, or when the
        /// first seat in enumeration order alone exceeds balance.
        /// </summary>
        public void ValidateDoubleBet()
        {
            int totalChipsRequired = 0;
            List<string> betSeatList = new List<string>();

            foreach (var s in seatBetDict)
            {
                totalChipsRequired += s.Value;

                if ((totalChipsRequired) <= balance)
                {
                    betSeatList.Add(s.Key);
                }
            }

            if (betSeatList.Count <= 0)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }
        }

        /// <summary>
        /// Uses the same test as ValidateDoubleBet, so a triple is refused only when no seat passes
        /// the running-sum check.
        /// </summary>
        public void ValidateTripleBet()
        {
            int totalChipsRequired = 0;
            List<string> betSeatList = new List<string>();

            foreach (var s in seatBetDict)
            {
                totalChipsRequired += s.Value;

                if ((totalChipsRequired) <= balance)
                {
                    betSeatList.Add(s.Key);
                }
            }

            if (betSeatList.Count <= 0)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }
        }

        /// <summary>
        /// The check compares the previous round's total with the balance alone.
        /// </summary>
        public void ValidateRebet()
        {
            int chipsClearRequired = 0;

            foreach (var pair in seatBetDict)
            {
                chipsClearRequired += pair.Value;
            }

            int prevBetSum = 0;

            foreach (var previousBet in previousBetDict)
            {
                prevBetSum += previousBet.Value;
            }

            if ((prevBetSum) > balance)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }
        }

        /// <summary>
        /// Acts only in COUNTDOWN. A NORMAL device refunds inPlay to balance. A PRINT device
        /// refunds it only when clearing before a send; after OnBetBtnClick it just zeroes inPlay.
        /// In every case the board and seatBetDict are wiped.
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
                        Clear();
                        break;

                    case GameUtil.GameDeviceType.PRINT:
                        if (betClr == true)
                        { // Clear after bets were sent
                            inPlay = 0;
                            UpdateInPlayChips(inPlay);
                            UpdateBalance(balance);
                        }
                        else
                        { // Clear before betting
                            balance = balance + inPlay;
                            inPlay = 0;
                            UpdateInPlayChips(inPlay);
                            UpdateBalance(balance);
                        }
                        Clear();
                        break;
                }
            }
        }

        /// <summary>
        /// Takes the last chip back off a seat, refunding it and lowering the seat total. A zero
        /// chip changes nothing; the seat must already be in seatBetDict.
        /// </summary>
        public void SendClearSingleBetRequest(int lastBet, string seat)
        {
            balance = balance + lastBet;
            inPlay = inPlay - lastBet;
            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);

            if (lastBet > 0)
            {
                int netChips = 0;
                netChips = seatBetDict[seat];
                netChips = netChips - lastBet;
                seatBetDict[seat] = netChips;
                OnUndo(seat, netChips);
            }
        }

        private void OnUndo(string seat, int netChips)
        {
            if (GameObject.Find(seat).GetComponent<Button_DC_AB>())
            {
                var btn = GameObject.Find(seat).GetComponent<Button_DC_AB>();
                btn.OnUndo(netChips);
            }
        }

        /// <summary>
        /// Takes back a group bet. Each seat loses its share and the total is refunded in one step.
        /// Seats that drop to zero stay in the dictionary with 0.
        /// </summary>
        public void SendUndoGroupBetRequest(Dictionary<string, int> betArray)
        {
            int netChips;
            int totUndoChips = 0;

            if (betArray != null && betArray.Count > 0)
            {
                foreach (var kv in betArray)
                {
                    int data = kv.Value;
                    string seatNo = kv.Key;
                    totUndoChips += data;

                    netChips = seatBetDict[seatNo];
                    netChips = netChips - data;
                    seatBetDict[seatNo] = netChips;
                    OnUndo(seatNo, netChips);
                }
            }

            balance = balance + totUndoChips;
            inPlay = inPlay - totUndoChips;
            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);
            GroupBtn_DC_AB.RefreshInfoUI();

            if (seatBetDict.Count <= 0)
            {
                EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
            }
        }

        /// <summary>
        /// Rebuilds the map from the new list; SHOWING_RESULT redraws the score card from it.
        /// </summary>
        private void UpdateSpinHistory(List<GameUtil.SpinHistory> dt)
        {
            spinHistoryDict.Clear();
            int count = 0;

            foreach (var spin in dt)
            {
                spinHistoryDict.Add(count, spin);
                count++;
            }
        }

        /// <summary>
        /// Stops the countdown, any waiting draw and all other coroutines. Setting STOP_COUNTDOWN
        /// makes every COUNTDOWN-guarded Send*Request ignore input afterwards.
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
        /// Clears history, the board and the chip bar, and selects the first chip, without touching
        /// balance or inPlay.
        /// </summary>
        public void ClearGame()
        {
            ClearSpinHistory();
            Clear();
            betChipsController.ResetChips();
            betChipsController.SelectChip(0);
        }

        /// <summary>
        /// seatBetDict is emptied before ResetBetButtons, so that method's sum is zero and Clear
        /// and Double always end up disabled.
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
        /// Clears every button in betButtons. Clear and Double turn off when the seats still in
        /// seatBetDict hold no chips, and Info is always turned on.
        /// </summary>
        public void ResetBetButtons()
        {
            int netChipAmount = 0;

            foreach (var button in betButtons)
            {
                button.Clear();

                if (seatBetDict.ContainsKey(button.seat))
                {
                    netChipAmount += seatBetDict[button.seat];
                }
            }

            if (netChipAmount <= 0)
            {
                EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
            }

            EnableGameButtons(GameUtil.ButtonType.INFO, true);
        }

        /// <summary>
        /// Removes the popups that InitSlotInfo parked on infoLayer, which isn't under this object.
        /// </summary>
        private void OnDestroy()
        {
            Destroy(betSlotInfoUI);
            Destroy(winSingleBetSlotInfoUI);
            Destroy(winDoubleBetSlotInfoUI);
            Destroy(totalPlayInfoUI);
            Destroy(betSlotInfoRUI);
            Destroy(totalPlayInfoRUI);
        }

        /// <summary>
        /// Asks the results service for today's tickets for this user and game, then prints
        /// according to printType once LoadData finishes.
        /// </summary>
        public void LoadHistory(PrinterComponents.PrintType printType)
        {
            DateTime Year1970 = new DateTime(1970, 1, 1);
            // Midnight of the local date, counted in milliseconds after the Year1970 base with no
            // time-zone shift. "####" prints that double with no decimals. The same value goes
            // into fromDate and toDate, so the query covers a single day.
            DateTime dateToday = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
            TimeSpan ts = dateToday - Year1970;
            string dateT = ts.TotalMilliseconds.ToString("####");
            // The request time is UTC with milliseconds, formatted with the invariant culture so
            // the digits and separators don't follow the device's locale.
            string format = System.DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff",CultureInfo.InvariantCulture);

            string url = GameController.baseURL + "printerGameResultREST/index?username=" + GameController.Instance.userName + "&game=" + gameID + "&gametype=" + UIManager.Instance.gameTimerIndex + "&fromDate=" + dateT + "&toDate=" + dateT + "&time=" + format;

            Debug.Log(url);

            StartCoroutine(LoadData(url, printType));
        }

        /// <summary>
        /// Downloads the history and rebuilds GameController's gameHistory from it, then prints.
        /// The old list is cleared only after the download, so a slow reply keeps the old history
        /// visible until then.
        /// </summary>
        IEnumerator LoadData(string url, PrinterComponents.PrintType printType)
        {
            string data = string.Empty;

            WWW www = new WWW(url);
            // Polls the WWW object once per frame until it finishes.
            while (!www.isDone) { yield return null; }

            data = www.text;

            // LitJson's explicit casts need matching JSON types. stokezPoints and prize must be
            // reals, and the ids and chip counts must be integers, or the cast throws and the
            // coroutine stops.
            JsonData data2 = JsonMapper.ToObject(data);
            JsonData data1 = data2["data"];

            GameController.Instance.gameHistory.Clear();

            for (int i = 0; i < data1.Count; i++)
            {
                int tId = (int)data1[i]["ticketId"];
                int pCs = (int)data1[i]["playedChips"];
                int wCs = (int)data1[i]["winChips"];
                bool claimedd = (bool)data1[i]["claimed"];
                int gameIdd = (int)data1[i]["gameId"];
                double comm = (double)data1[i]["stokezPoints"];
                string LN = (string)data1[i]["luckyNo"];
                int PSV = (int)data1[i]["bonusSpinVal"];
                string drawTime = nextSpinHis;
                string ticketTime = (string)data1[i]["ticketTime"];
                bool canceled = (bool)data1[i]["cancelled"];
                bool hasBonus = (bool)data1[i]["bonusSpin"];
                int sPoint = (int)data1[i]["startChips"];
                int ePoint = (int)data1[i]["endChips"];

                List<GameUtil.Bets> singleBets = new List<GameUtil.Bets>();
                List<GameUtil.Bets> doubleBets = new List<GameUtil.Bets>();
                List<GameUtil.Bets> tripleBets = new List<GameUtil.Bets>();

                List<GameUtil.GroupBets> zbets = new List<GameUtil.GroupBets>();

                // Inserts gameIDMark at the midpoint, as UpdateRoomID does: "12345" becomes "12",
                // the mark, then "345".
                string gameIdStr = gameIdd.ToString();
                int mid = (gameIdStr.Length / 2);
                string first = gameIdStr.Substring(0, mid);
                string last = gameIdStr.Substring(mid, gameIdStr.Length - mid);
                gameIdStr = first + gameIDMark + last;

                for (int w = 0; w < data1[i]["bets"].Count; w++)
                {
                    string s = (string)data1[i]["bets"][w]["seatNo"];
                    int cs = (int)data1[i]["bets"][w]["chips"];
                    Debug.Log(data1[i]["bets"][w]);
                    double p = (double)data1[i]["bets"][w]["prize"];

                    GameUtil.Bets bet = new GameUtil.Bets(s, cs, p);

                    // The seat name's length picks the list: one character is single, two is
                    // double, three is triple. Any other length is dropped.
                    if (s.Length == 1)
                    {
                        singleBets.Add(bet);
                    }
                    else if (s.Length == 2)
                    {
                        doubleBets.Add(bet);
                    }
                    else if (s.Length == 3)
                    {
                        tripleBets.Add(bet);
                    }
                }

                // Each list is sorted by string CompareTo, so "09" comes before "10".
                singleBets.Sort((GameUtil.Bets x, GameUtil.Bets y) =>
                {
                    return x.seatNo.CompareTo(y.seatNo);
                });

                doubleBets.Sort((GameUtil.Bets x, GameUtil.Bets y) =>
                {
                    return x.seatNo.CompareTo(y.seatNo);
                });

                tripleBets.Sort((GameUtil.Bets x, GameUtil.Bets y) =>
                {
                    return x.seatNo.CompareTo(y.seatNo);
                });

                for (int q = 0; q < data1[i]["groupBets"].Count; q++)
                {
                    string g = (string)data1[i]["groupBets"][q]["group"];
                    string s = (string)data1[i]["groupBets"][q]["seatNo"];
                    int cs = (int)data1[i]["groupBets"][q]["chips"];
                    double p = (double)data1[i]["groupBets"][q]["prize"];

                    GameUtil.GroupBets zbet = new GameUtil.GroupBets(g, s, cs, p);
                    zbets.Add(zbet);
                }

                GameUtil.GameHistory obj = new GameUtil.GameHistory(gameIdStr, pCs, wCs, claimedd, tId, singleBets, doubleBets, tripleBets, LN, PSV, drawTime, ticketTime, canceled, comm, zbets, hasBonus, sPoint, ePoint);
                GameController.Instance.gameHistory.Add(obj);
            }

            // Printing runs only when ticket printing is on. BETSAVED prints the ticket matching
            // the ticketID field, AUTO_CLAIM prints this game's tickets and ALL_CLAIM prints the
            // claimed ids.
            if (UIManager.Instance.printTicket)
            {
                switch (printType)
                {
                    case PrinterComponents.PrintType.BETSAVED:
                        foreach (var ticket in GameController.Instance.gameHistory)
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
        /// Prints each history ticket whose gameId equals gameID. The index i counts only the
        /// printed tickets, so it runs 0, 1, 2… with no gaps.
        /// </summary>
        private void PrintTickets (PrinterComponents.PrintType printType)
        {
            int i = 0;
            foreach (var ticket in GameController.Instance.gameHistory)
            {
                if (ticket.gameId == gameID)
                {
                    UIManager.Instance.printJob.CreateData(ticket, printType, i);
                    i++;
                }
            }
        }

        /// <summary>
        /// Prints in the order of allClaimTickets, and the index w is the ticket's position in that
        /// list, even if some ids have no history entry.
        /// </summary>
        private void PrintAllTickets(PrinterComponents.PrintType printType)
        {
            for (int w = 0; w < allClaimTickets.Count; w++)
            {
                foreach (var ticket in GameController.Instance.gameHistory)
                {
                    if (ticket.ticketId == allClaimTickets[w])
                    {
                        UIManager.Instance.printJob.CreateData(ticket, printType, w);
                    }
                }
            }
        }
    }
}
