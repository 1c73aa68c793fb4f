/*
 * Runs one betting table on the client: a timed round in which the player stakes chips on seats,
 * the stakes go to the game server as SmartFoxServer extension requests, and a dice roll shows the
 * drawn result. Server callbacks (the Update…Response methods) feed round data in, ChangeState
 * moves the table through its phases, and the StartCountdown coroutine ticks gameTime down once a
 * second to trigger the last-chance, stop-betting and end-of-countdown steps. The local bet
 * methods keep seatBetDict, inPlay and the balance in step: a chip placed on a seat is taken from
 * the balance, which lives on GameController.Instance, and is added to inPlay, and a clear gives
 * inPlay back. InitGame must run before any bet or response method, because it creates seatBetDict
 * and wires the buttons. A reset that arrives mid-round is parked in resetData and applied by
 * WaitForGameOver once the draw has started; ticket printing rebuilds its history from a REST
 * query.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Aptitude;
using Sfs2X.Entities.Data;
using Sfs2X.Entities;
using System;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using System.Globalization;
using System.Threading;
using Constants_JM = STW2.Constants_STW;


namespace JM1
{
    public class GameJM : MonoBehaviour, GameUtil.GameCentre
    {

        #region Fields & Properties
        [Space]
        internal static List<Button_JM> betButtons = new List<Button_JM>();

        /// <summary>
        /// Current phase of the round. Every Send…Bet, double, repeat and clear method acts only in
        /// COUNTDOWN, PlayMusic stays silent in INITIATED, and the countdown loop keeps running
        /// only while this is COUNTDOWN or STOP_BETTING.
        /// </summary>
        GameUtil.GameState gameState;
        internal GameUtil.GameDeviceType deviceType;
        public GameUtil.InfoPanelType infoPanelType;

        /// <summary>
        /// SESSION while bets are open, SPINNING from the lucky-number response until
        /// EnableBettingState reopens betting. UpdateResetResponse reads it to decide whether a
        /// reset is applied at once or parked in resetData.
        /// </summary>
        GameUtil.GameSpinState gameSpinState;

        [Space]
        public Button_JM[] betButton;

        [Header("Buttons")]
        public Button clearBtn;
        public Button repeatBtn;
        public Button doubleBtn;
        public Button betBtn;
        public Button infoBtn;

        [Space]
        public Sprite clearEnableSprite;
        public Sprite clearDisableSprite;
        [Space]
        public Sprite repeatEnableSprite;
        public Sprite repeatDisableSprite;
        [Space]
        public Sprite doubleEnableSprite;
        public Sprite doubleDisableSprite;
        [Space]
        public Sprite betEnableSprite;
        public Sprite betDisableSprite;

        [Header("Bet Chips")]
        public BetChipController_JM betChipsController;

        [Space]
        [Header("Timer Components")]
        [Range(0, 180)]
        public int gameTime;
        public int gameTimeLimit;
        public string gameName;
        /// <summary>
        /// Set by InitGame; passed to the info panels, put into the LoadHistory query, compared in
        /// PrintTickets and stored in each MultiBet record.
        /// </summary>
        public string gameID;

        public DiceController diceController;
        public BonusSpinnerJM bonusSpinnerJM;

        [Space]
        public string gameIDMark;

        [HideInInspector]
        public string nextSpin;
        [HideInInspector]
        public string nextSpinHis;
        [HideInInspector]
        public string ticketID;

        [Space]
        private readonly object lock_ = new object();

        [Space]
        public Color normalTimeColor;
        public Color lastChanceTimeColor;
        public Color noBetTimeColor;
        [Space]
        public Timer_JM timerTxt;

        [Space]
        public Text inplayTxt;
        public Text winTxt;
        public Text balanceTxt;
        public Text roomIDTxt;

        [Space]
        [Header("StatusMsg")]
        public IntructionPanel_JM intructionPanel;

        [Space]
        public ScoreCard_JM scoreCard;
        /// <summary>
        /// Set by UpdateBetResponse when the server reports chips in play after a bet;
        /// StartCountdown shows BET_ACCEPTED at one second only when this is true on a NORMAL
        /// device.
        /// </summary>
        bool betSaved;

        [Space]
        public GameObject buttonBlocker;

        [Space]
        [Header("Info Components")]
        public Transform infoLayer;
        public Windialog_JM winDialog;
        public InfoPanel infoPanel;

        /// <summary>
        /// Chips staked on seats this round that have already been taken from balance; clears add
        /// it back to balance, and UpdateStopBettingResponse zeroes it once the stakes are sent.
        /// </summary>
        int inPlay = 0;
        /// <summary>
        /// Power-spin flag and multiplier from the server; when the flag is off the init and
        /// reconnect responses force bonusValue to 1.
        /// </summary>
        public bool bonusSpin;
        public int bonusValue;
        /// <summary>
        /// Win breakdown and total stored by StartLuckyDraw and read when the table enters
        /// SHOWING_RESULT to decide whether to show the win dialog.
        /// </summary>
        GameUtil.TotalWinAmount winTotal;
        float totalWinAmount;
        string winNumer;
        /// <summary>
        /// Highest total allowed on one single-character seat; the validators and the random and
        /// double paths check it only for seats whose name is one character long.
        /// </summary>
        int singleBetLimit;

        /// <summary>
        /// Spin history keyed 0, 1, 2… in the order the server sent it, so key 0 is the first entry
        /// of the server list.
        /// </summary>
        private Dictionary<int, GameUtil.SpinHistory> spinHistoryDict = new Dictionary<int, GameUtil.SpinHistory>();

        [Header("Printer Components")]
        public GameObject drawTimePanel;
        public Text drawTime;
        [Space]
        public Sprite rulesPage;
        [Space]
        public Text currentTime;
        public GameObject balanceAnim;

        /// <summary>
        /// Looks the component up on every access, so an AudioManager_JM must sit on the same
        /// GameObject as this script.
        /// </summary>
        internal AudioManager_JM audioManager
        {
            get { return GetComponent<AudioManager_JM>(); }
        }

        /// <summary>
        /// gameTimeR and gameTime_I both read and write the same gameTime field.
        /// </summary>
        public int gameTimeR { get { return gameTime; } set { gameTime = value; } }
        public string gameNameR { get { return gameName; } }
        public List<GameUtil.GameHistory> gameHistoryList { get; set; }
        public List<int> allClaimTickets { get; set; }

        public int gameTime_I { get { return gameTime; } set { gameTime = value; } }

        public string spinID { get; set; }

        /// <summary>
        /// Seat name to total chips on that seat this round. Seat names double as GameObject names,
        /// which UpdateChipsOnSeat finds in the scene; the dictionary is created in
        /// ChangeState(INITIATED).
        /// </summary>
        public Dictionary<string, int> seatBetDict { get; set; }
        /// <summary>
        /// Snapshot of the last round's stakes that the Repeat button replays; it is replaced only
        /// when the current round had at least one seat.
        /// </summary>
        public Dictionary<string, int> previousBetDict = new Dictionary<string, int>();
        /// <summary>
        /// One record per ticket saved this round; EnableBettingState empties it and
        /// UpdateDeleteResponse removes the record of a cancelled ticket.
        /// </summary>
        public List<GameUtil.MultiBet> multiBetHistory = new List<GameUtil.MultiBet>();

        /// <summary>
        /// The balance is not stored here: reads and writes go through
        /// GameController.Instance.playerBalance, so every change in this class alters the shared
        /// figure.
        /// </summary>
        public float balance { get { return GameController.Instance.playerBalance; } set { GameController.Instance.playerBalance = value; } }
        public bool playerBonus { get { return GameController.Instance.playerBonus; } set { GameController.Instance.playerBonus = value; } }

        #endregion

        #region Other Method
        /// <summary>
        /// Refreshes the clock label every frame with the local date on one line and a 12-hour time
        /// with AM/PM on the next.
        /// </summary>
        void Update()
        {
            currentTime.text = System.DateTime.Now.ToString("dd-MM-yyyy") + "\n" + System.DateTime.Now.ToString("hh:mm:ss tt");
        }
        #endregion

        #region GameCentre

        /// <summary>
        /// Sets gameState and runs the entry work for the new phase. STOP_COUNTDOWN has no case and
        /// SPINNING does nothing, so for those only the field changes; SHOWING_RESULT re-enters
        /// this method with COUNTDOWN before it returns.
        /// </summary>
        private void ChangeState(GameUtil.GameState state)
        {
            gameState = state;

            switch (gameState)
            {
                case GameUtil.GameState.INITIATED:

                    // A fresh table starts in the betting session with empty stakes and an empty
                    // claim-ticket list, which the bet methods and PrintAllTickets rely on.
                    gameSpinState = GameUtil.GameSpinState.SESSION;

                    seatBetDict = new Dictionary<string, int>();
                    allClaimTickets = new List<int>();

                    // The Bet button, which submits stakes on demand, is shown only on PRINT
                    // devices; NORMAL devices submit when the server stops betting.
                    switch (deviceType)
                    {

                        case GameUtil.GameDeviceType.NORMAL:

                            betBtn.gameObject.SetActive(false);
                            break;

                        case GameUtil.GameDeviceType.PRINT:

                            betBtn.gameObject.SetActive(true);
                            break;
                    }


                    bonusSpinnerJM.Init(OnBonusSpinComplete);
                    drawTimePanel.SetActive(true);
                    audioManager.StopWheelSpin();

                    betButtons.Clear();

                    // AddListener appends, so each entry into INITIATED attaches one more copy of
                    // these click handlers to the buttons.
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
                    infoBtn.onClick.AddListener(() =>
                    {

                        PlayMusic(GameUtil.Music.CHIPS);
                        OnInfoBtnClick();
                    });
                    betBtn.onClick.AddListener(() =>
                    {
                        PlayMusic(GameUtil.Music.CHIPS);
                        OnBetBtnClick();
                    });

                    // All play buttons start disabled and the blocker stays on until the first
                    // COUNTDOWN turns it off.
                    EnablePlayButton(GameUtil.ButtonType.INFO, false);
                    EnablePlayButton(GameUtil.ButtonType.CLEAR, false);
                    EnablePlayButton(GameUtil.ButtonType.REPEAT, false);
                    EnablePlayButton(GameUtil.ButtonType.DOUBLE, false);
                    EnablePlayButton(GameUtil.ButtonType.BET, false);
                    balanceAnim.SetActive(false);

                    InitButtonPanels();
                    EnableBlocker(true);

                    scoreCard.ResetData();

                    betChipsController.ResetChips();
                    betChipsController.SelectChip(0);

                    // Resets the in-play and win labels to 0 and hides the win label until the
                    // next result is shown.
                    UpdateInPlayChips(0);
                    UpdateWinChips(0);
                    EnableWinLabel(false);
                    winDialog.DisablePanel();

                    UpdateBalance(balance);
                    intructionPanel.HideInstructionPanel();

                    diceController.ResetDicePos();

                    break;

                case GameUtil.GameState.COUNTDOWN:

                    // Entering COUNTDOWN clears the seat buttons, lifts the input blocker and
                    // enables Info; ResetBetButtons also disables Clear, Double and Bet while no
                    // stake is recorded.
                    ResetBetButtons();
                    EnableBlocker(false);
                    EnablePlayButton(GameUtil.ButtonType.INFO, true);

                    break;

                case GameUtil.GameState.STOP_BETTING:

                    // On NORMAL devices whatever is still in play at this point is returned to the
                    // balance and the stakes are dropped. If UpdateStopBettingResponse ran first,
                    // the stakes were already sent and inPlay is 0, so nothing comes back; if the
                    // timer reaches 5 first, the stakes are refunded and cleared, and a later
                    // SendAllBetRequest sends an empty list. PRINT devices keep their stakes here.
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

                    PlayMusic(GameUtil.Music.NO_MORE_BET);

                    // add blocker
                    EnableBlocker(true);
                    // Input is blocked and every play button disabled until the next COUNTDOWN or
                    // EnableBettingState reopens betting.
                    Aptitude.UIManager.Instance.EnablePanelContainer();

                    EnablePlayButton(GameUtil.ButtonType.INFO, false);
                    EnablePlayButton(GameUtil.ButtonType.CLEAR, false);
                    EnablePlayButton(GameUtil.ButtonType.REPEAT, false);
                    EnablePlayButton(GameUtil.ButtonType.DOUBLE, false);
                    EnablePlayButton(GameUtil.ButtonType.BET, false);

                    break;

                case GameUtil.GameState.SPINNING:

                    break;

                // Reached from SpinComplete after the dice finish. The win dialog and win sound
                // appear only when StartLuckyDraw stored a total above 0.
                case GameUtil.GameState.SHOWING_RESULT:

                    EnableWinLabel(true);
                    scoreCard.ShowSpinHistory(spinHistoryDict);

                    if (totalWinAmount > 0)
                    {
                        UpdateStatusMsg(Constants_JM.YOU_WIN);
                        PlayMusic(GameUtil.Music.WIN);
                        balanceAnim.SetActive(true);

                        winDialog.SetWinData(totalWinAmount, bonusValue, winTotal);
                    }

                    UpdateBalance(balance);

                    EnablePlayButton(GameUtil.ButtonType.INFO, true);
                    // The phase switches straight back to COUNTDOWN so the countdown loop started
                    // by the next reset can run, while the betting prompt and stake reset wait for
                    // the delayed EnableBettingState.
                    ChangeState(GameUtil.GameState.COUNTDOWN);

                    // Invoke finds the method by its name string, so renaming EnableBettingState
                    // makes this call silently do nothing.
                    Invoke("EnableBettingState", 2.0f);
                    break;
            }
        }

        void OnBonusSpinComplete()
        {
            audioManager.bonusSpinner.Stop();
        }

        private void EnableBlocker(bool v)
        {
            buttonBlocker.SetActive(v);
        }

        /// <summary>
        /// Reopens betting for a new round: shows the prompt, offers Repeat when there are previous
        /// stakes, and empties this round's stakes and saved-ticket records before setting the spin
        /// state back to SESSION.
        /// </summary>
        void EnableBettingState()
        {
            UpdateBalance(balance);

            UpdateStatusMsg(Constants_JM.PLACE_YOUR_CHIPS);
            audioManager.PlayMusic(GameUtil.Music.PLACE_BETS);

            if (previousBetDict.Count > 0)
            {
                // allow Repeat
                EnablePlayButton(GameUtil.ButtonType.REPEAT, true);
            }

            // inPlay is zeroed before SendClearRequest, so that call refunds nothing; it still
            // clears the seats and sets the Repeat button from previousBetDict.
            inPlay = 0;
            ResetBetButtons();

            seatBetDict.Clear();
            multiBetHistory.Clear();

            UpdateInPlayChips(inPlay);
            EnableBlocker(false);


            SendClearRequest();

            gameSpinState = GameUtil.GameSpinState.SESSION;
        }

        #endregion

        #region InitGame
        /// <summary>
        /// Entry point for a new table: applies the global mute setting, stores the game id and
        /// device type, and runs the INITIATED setup that every later method depends on.
        /// </summary>
        public void InitGame(string gID, GameUtil.GameDeviceType gt)
        {
            audioManager.Mute(UIManager.Instance.muteB);

            gameID = gID;
            deviceType = gt;
            gameHistoryList = new List<GameUtil.GameHistory>();
            ChangeState(GameUtil.GameState.INITIATED);
        }

        public void Quit()
        {
            UIManager.Instance.CloseGame();
        }

        void InitButtonPanels()
        {
            InitSingleButtons();
        }

        /// <summary>
        /// Resets and re-initialises each Inspector-assigned seat button in array order.
        /// </summary>
        void InitSingleButtons()
        {
            for(int i=0; i<betButton.Length; i++)
            {
                betButton[i].ResetData();
                betButton[i].InitButton();
            }
        }
        #endregion

        #region ButtonListener
        /// <summary>
        /// Error callback for the bet methods. Only MaxLimitReachedException gets the limit
        /// message; any other exception, including NotEnoughCoinsException, is reported as not
        /// enough points.
        /// </summary>
        public void OnError(System.Exception e)
        {
            if (e is GameUtil.MaxLimitReachedException)
            {
                UpdateStatusMsg(Constants_JM.MAX_LIMIT_REACHED);
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants.MAX_LIMIT_REACHED);
            }
            else
            {
                UpdateStatusMsg(Constants_JM.NOT_ENOUGH_POINTS);
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, "NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT OR CONTACT ADMINISTATOR");
            }
        }

        /// <summary>
        /// Sets a button's interactable flag and swaps the sprite of its first child Image, so each
        /// of these buttons needs an Image on child 0; Info only changes its interactable flag.
        /// </summary>
        public void EnablePlayButton(GameUtil.ButtonType buttonType, bool enable)
        {
            switch (buttonType)
            {
                case GameUtil.ButtonType.CLEAR:

                    clearBtn.interactable = enable;
                    clearBtn.transform.GetChild(0).GetComponent<Image>().sprite = enable ? clearEnableSprite : clearDisableSprite;

                    if (enable)
                        SwitchRepeat(false);
                    break;

                case GameUtil.ButtonType.REPEAT:

                    SwitchRepeat(enable);
                    repeatBtn.interactable = enable;
                    repeatBtn.transform.GetChild(0).GetComponent<Image>().sprite = enable ? repeatEnableSprite : repeatDisableSprite;

                    break;

                case GameUtil.ButtonType.DOUBLE:

                    doubleBtn.interactable = enable;
                    doubleBtn.transform.GetChild(0).GetComponent<Image>().sprite = enable ? doubleEnableSprite : doubleDisableSprite;

                    break;

                case GameUtil.ButtonType.INFO:

                    infoBtn.interactable = enable;

                    break;

                case GameUtil.ButtonType.BET:

                    betBtn.interactable = enable;
                    betBtn.transform.GetChild(0).GetComponent<Image>().sprite = enable ? betEnableSprite : betDisableSprite;

                    break;

            }
        }

        void SwitchRepeat(bool enable)
        {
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
        /// On PRINT devices the stakes are sent first and then cleared with betClr true, which
        /// zeroes inPlay without refunding it, so the chips stay spent on the submitted ticket.
        /// </summary>
        void OnBetBtnClick()
        {
            SendAllBetRequest();
            SendClearRequest(true);
        }

        /// <summary>
        /// UNIQUE tables open their own info panel; any other type opens the shared panel held by
        /// UIManager.
        /// </summary>
        void OnInfoBtnClick()
        {
            if (infoPanelType == GameUtil.InfoPanelType.UNIQUE)
            {
                infoPanel.EnablePanel(true, gameID, rulesPage);
            }
            else
            {
                UIManager.Instance.EnableInfoPanel(gameID, rulesPage);

            }
        }


        private void UpdateNextSpinTxt(string data)
        {
            drawTime.text = data;
        }

        #endregion
        #region ClientListener
        // Balance
        public void UpdateInPlayChips(int data)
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

        public void UpdateBalance(float data)
        {
            balanceTxt.text = data.ToString();
            UIManager.Instance.UpdateBalance(data);
        }


        /// <summary>
        /// Inserts gameIDMark at the middle of the id before showing it: "123456" becomes "123" +
        /// mark + "456", "12345" becomes "12" + mark + "345", and a one-character id "7" becomes
        /// "7" + mark. Nothing is shown when roomIDTxt is not assigned.
        /// </summary>
        public void UpdateRoomID(string roomid)
        {
            if (roomid.Length >= 2)
            {
                int half = roomid.Length / 2;

                string firstHalf = roomid.Substring(0, half);
                string secondHalf = roomid.Substring(half, roomid.Length - half);

                roomid = firstHalf + gameIDMark + secondHalf;
            }
            else
            {

                roomid += gameIDMark;
            }
            if (roomIDTxt)
            {
                roomIDTxt.text = roomid;
            }
        }

        public void UpdateStatusMsg(string msg)
        {
            intructionPanel.UpdateStatusMsg(msg);
        }


        /// <summary>
        /// Holds the result until the countdown has reached zero, checking once per frame, then
        /// shows or blanks the win amount, starts the draw, and finally applies any reset that
        /// arrived during the round.
        /// </summary>
        IEnumerator WaitForGameOver(string lucky, float winAmount, GameUtil.TotalWinAmount totalWin, bool hasWin, float balance, int bonus)
        {
            while (gameTime > 0)
            {
                yield return null;
            }

            if (hasWin)
            {
                UpdateWinChips(winAmount);   // recieve winamount
            }
            else
            {
                winTxt.text = string.Empty;
            }

            winNumer = lucky;

            StartLuckyDraw(lucky, winAmount, totalWin, bonus);

            // A reset parked by UpdateResetResponse while the round was spinning is applied here,
            // after the dice roll has started.
            if (resetData != null && resetData.hasData)
            {
                PopulateResetData();
            }

        }

        /// <summary>
        /// Stores the win figures for SHOWING_RESULT and primes the bonus spinner. The spinner
        /// index is the server's bonus value minus one when the player has bonus on, so a bonus of
        /// 3 selects index 2; without bonus it is 0.
        /// </summary>
        void StartLuckyDraw(string winNum, float winAmount, GameUtil.TotalWinAmount totalW, int bonus)
        {
            winTotal = totalW;
            totalWinAmount = winAmount;

            bonusSpinnerJM.spin = true;

            if (GameController.Instance.playerBonus)
            {
                bonusSpinnerJM.luckyNum = bonus - 1;
            }
            else {
                bonusSpinnerJM.luckyNum = 0;
            }


            ChangeState(GameUtil.GameState.SPINNING);
            // The dice controller rolls toward the drawn number; SpinComplete then moves the table
            // on to SHOWING_RESULT.
            diceController.StartRollDice(winNum);
        }


        internal void SpinComplete()
        {
            ChangeState(GameUtil.GameState.SHOWING_RESULT);
        }

        /// <summary>
        /// Sounds are suppressed while the table is still in INITIATED, so the setup work plays
        /// nothing.
        /// </summary>
        public void PlayMusic(GameUtil.Music music)
        {
            if (gameState != GameUtil.GameState.INITIATED)
            {
                audioManager.PlayMusic(music);
            }
        }

        /// <summary>
        /// Ticks once a second. A state change during the one-second wait still lets that tick run,
        /// and the loop ends at the next condition check, so StopGame or STOP_COUNTDOWN halts it.
        /// </summary>
        public IEnumerator StartCountdown()
        {
            while (gameTime > 0 && (gameState == GameUtil.GameState.COUNTDOWN || gameState == GameUtil.GameState.STOP_BETTING))
            {
                yield return new WaitForSeconds(1.0f);

                UpdateGameTimer(1, false);

                // The steps fire on exact values: starting at 17, the ticks give 16, then 15 (last
                // chance), then 5 (stop betting), 4 (no more play), 1 (bet accepted) and 0
                // (countdown over). If a server time update jumps over 15 or 5, that step is
                // skipped for the round.
                if (gameTime <= 15)
                {
                    if (gameTime == 15)
                    {
                        PlayMusic(GameUtil.Music.FINAL_CHANCE);
                        UpdateStatusMsg(Constants_JM.LAST_CHANCE);
                    }
                }

                if (gameTime <= 5)
                {
                    if (gameTime == 5)
                    {
                        ChangeState(GameUtil.GameState.STOP_BETTING);
                    }
                }
                if (gameTime == 4)
                {
                    UpdateStatusMsg(Constants_JM.NO_MORE_PLAY);
                }
                if (gameTime == 1)
                {
                    if (betSaved && deviceType == GameUtil.GameDeviceType.NORMAL)
                    {
                        UpdateStatusMsg(Constants_JM.BET_ACCEPTED);
                    }
                }

                // STOP_COUNTDOWN has no entry work, but it ends this loop and lets WaitForGameOver
                // proceed.
                if (gameTime <= 0)
                {
                    ChangeState(GameUtil.GameState.STOP_COUNTDOWN);
                }
            }

        }

        /// <summary>
        /// Subtracts and clamps at zero: with gameTime 2 and seconds 5 the value drops to -3 and is
        /// set to 0. The hide flag skips the label update only.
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
                    UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);
            }
        }

        private void UpdateTimer(float secs, GameUtil.TimeFormat timeFormat)
        {
            timerTxt.UpdateTimer(secs, timeFormat);
        }

        #endregion

        #region ServerListener
        IEnumerator waitForGame;
        IEnumerator countdownTimerCo;
        GameUtil.ResetData resetData;
        bool firstGame;


        /// <summary>
        /// Applies a parked reset: restarts the countdown with the new round id and time, and keeps
        /// this round's stakes for Repeat.
        /// </summary>
        public void PopulateResetData()
        {
            UpdateNextSpinTxt(resetData.nextSpin);

            // The old countdown is stopped before a fresh enumerator is made, because a used
            // IEnumerator cannot be restarted.
            if (countdownTimerCo != null)
                StopCoroutine(countdownTimerCo);

            countdownTimerCo = StartCountdown();

            // Keeps this round's bets so Repeat can replay them next round; an empty round keeps
            // the older ones.
            if (seatBetDict.Count > 0)
            {
                previousBetDict.Clear();
                foreach (KeyValuePair<string, int> splitList in seatBetDict)
                {
                    previousBetDict.Add(splitList.Key, splitList.Value);
                }
            }

            UpdateRoomID(resetData.gameID);
            gameTime = resetData.gameTime;
            spinID = resetData.gameID;

            UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);

            // gameState is set directly instead of through ChangeState, so the COUNTDOWN entry
            // work (seat reset, blocker off) does not run here; the delayed EnableBettingState
            // handles that.
            GameController.Instance.lagProcessed = false;
            gameState = GameUtil.GameState.COUNTDOWN;

            StopCoroutine(countdownTimerCo);
            StartCoroutine(countdownTimerCo);
            // Asks the server for the exact remaining time; UpdateCurrentTimeResponse then
            // overwrites gameTime.
            SendCurrentTimeRequest();

            if (resetData != null)
            {

                resetData.hasData = false;
            }
        }

        /// <summary>
        /// Deducts a server adjustment. With balance 50, inPlay 30 and data 70, the balance alone
        /// is short but 80 covers it, so an alert is shown, the stakes are cleared (during
        /// COUNTDOWN this refunds the 30, giving 80) and 70 is taken, leaving 10. When even balance
        /// plus inPlay is short, nothing is deducted, but the same message is shown.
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
        /// Adds a server transfer to the shared balance and reports it in the status panel.
        /// </summary>
        public void UpdateTransferPointResponse(float data)
        {
            balance += data;

            UpdateBalance(balance);

            Debug.Log(data);
            UpdateStatusMsg("Rs." + data + " has been added to your balance.");
        }

        /// <summary>
        /// Sets up the table from the server's join data. The parameter named balance hides the
        /// balance property, so the UpdateBalance calls that pass balance in this method show the
        /// server figure without assigning it to the shared balance.
        /// </summary>
        public void UpdateInitResponse(float balance, int inplay, string roomID, int gTime, string rules, int singleBetL, int doubleBetL, int tripleBetL,
            bool powerSpinM, int powerSpinV, List<GameUtil.SpinHistory> spinHistory, bool gameStarted, GameUtil.PreviousSpinDetails psd, string spinID,
            string nextSpin, int totalGameT, string cardData, int roundData)
        {

            firstGame = true;

            timerTxt.totalGameTime = totalGameT;

            UpdateNextSpinTxt(nextSpin);

            singleBetLimit = singleBetL;

            this.spinID = spinID;
            gameTime = gTime;

            int i = 0;
            spinHistoryDict.Clear();

            // Copies the history in server order under keys 0, 1, 2…; only the first entry sets
            // the bonus spinner, using its bonus value minus one.
            foreach (GameUtil.SpinHistory key in spinHistory)
            {
                if (i == 0)
                {
                    bonusSpinnerJM.SetBonus(key.bonusSpin - 1);
                }

                spinHistoryDict.Add(i, key);
                i++;
            }

            scoreCard.ShowSpinHistory(spinHistoryDict);

            // Joining with 5 seconds or less left goes straight to STOP_BETTING; with more time
            // the table enters COUNTDOWN and opens betting at once instead of after a delay.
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
            UpdateRoomID(roomID);
            UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);
            UpdateInPlayChips(inplay);

            bonusSpin = powerSpinM;
            // Without power-spin mode the multiplier is forced to 1; with it, the server value is
            // used.
            bonusValue = bonusSpin ? powerSpinV : 1;

            UpdateBalance(balance);

            // Starts the once-a-second countdown for the joined round; no earlier countdown is
            // stopped here.
            countdownTimerCo = StartCountdown();

            StartCoroutine(countdownTimerCo);

            gameSpinState = GameUtil.GameSpinState.SESSION;


        }

        /// <summary>
        /// Same setup as UpdateInitResponse for a reconnect, except that the total round time and
        /// the bonus spinner are not set. The balance parameter hides the property here too.
        /// </summary>
        public void UpdateReconnectResponse(float balance, int inplay, string roomID, int gTime, string rules, int singleBetL, int doubleBetL, int tripleBetL,
            bool powerSpinM, int powerSpinV, List<GameUtil.SpinHistory> spinHistory, bool gameStarted, GameUtil.PreviousSpinDetails psd, string spinID, string nextSpin, bool autoC)
        {
            firstGame = true;
            UpdateNextSpinTxt(nextSpin);

            singleBetLimit = singleBetL;
            this.spinID = spinID;
            gameTime = gTime;

            int i = 0;
            spinHistoryDict.Clear();

            foreach (GameUtil.SpinHistory key in spinHistory)
            {
                spinHistoryDict.Add(i, key);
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

            UpdateBalance(balance);
            UpdateRoomID(roomID);
            UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);
            UpdateInPlayChips(inplay);

            bonusSpin = powerSpinM;
            bonusValue = bonusSpin ? powerSpinV : 1;

            UpdateBalance(balance);

            countdownTimerCo = StartCountdown();

            StartCoroutine(countdownTimerCo);

            gameSpinState = GameUtil.GameSpinState.SESSION;
        }

        /// <summary>
        /// Syncs the remaining time with the server; the countdown continues from this value on its
        /// next tick.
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
        /// Stores the power-spin values, replaces the history, and starts WaitForGameOver, stopping
        /// any earlier one so only a single result is pending. Unlike the init path, bonusValue
        /// takes the server value even when power-spin mode is off.
        /// </summary>
        public void UpdateLuckyResponse(string luckyNumber, bool hasWin, float betAmount, float winAmount, GameUtil.TotalWinAmount totalWinValue,
            List<GameUtil.SpinHistory> spinHistory, float bal, string gID, bool powerSpinM, int powerSpinV)
        {
            firstGame = false;

            bonusSpin = powerSpinM;
            bonusValue = powerSpinV;

            UpdateSpinHistory(spinHistory);

            if (waitForGame != null)
            {
                StopCoroutine(waitForGame);
            }
            waitForGame = WaitForGameOver(luckyNumber, winAmount, totalWinValue, hasWin, bal, powerSpinV);
            StartCoroutine(waitForGame);

            // Marks the round as spinning, so a reset arriving before the countdown ends is parked
            // instead of applied.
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
        /// Shows the server's balance and in-play figures and drops the local stakes and seat
        /// chips; the shared balance itself is not assigned here.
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
        /// Starts the next round from server data. It applies at once when the countdown has
        /// reached zero or betting is open; otherwise it is parked in resetData with hasData set,
        /// and WaitForGameOver applies it through PopulateResetData.
        /// </summary>
        public void UpdateResetResponse(GameUtil.ResetData rData)
        {
            if (gameTimeR == 0 || gameSpinState == GameUtil.GameSpinState.SESSION)
            {
                // firstGame stays true from init or reconnect until the first lucky-number
                // response, so a reset before any draw also reopens betting at once.
                if (firstGame == true)
                {
                    EnableBettingState();
                }

                UpdateNextSpinTxt(rData.nextSpin);

                if (countdownTimerCo != null)
                    StopCoroutine(countdownTimerCo);

                countdownTimerCo = StartCountdown();

                // This round's stakes become the Repeat snapshot only when there are some; an
                // empty round keeps the older snapshot.
                if (seatBetDict.Count > 0)
                {
                    previousBetDict.Clear();
                    foreach (KeyValuePair<string, int> splitList in seatBetDict)
                    {
                        previousBetDict.Add(splitList.Key, splitList.Value);
                    }
                }

                spinID = rData.gameID;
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
                resetData = rData;
                resetData.hasData = true;
            }
        }

        public void UpdateHistoryResponse(string cmd, SFSObject obj)
        {
        }

        /// <summary>
        /// The server signals a failed save with ticket id "0"; on success the server balance
        /// replaces the local one, the ticket can be printed, and a record with the Repeat snapshot
        /// is added to multiBetHistory.
        /// </summary>
        public void UpdateBetSavedResponse(GameUtil.GameHistory ticketData, float bal, string ticketID, string nextSpinHis)
        {
            if (ticketID == "0")
            {
                UpdateStatusMsg(Constants_JM.TICKET_SAVED_FAILED);
            }
            else
            {
                balance = bal;

                UpdateStatusMsg(Constants_JM.TICKET_SAVED + ticketID);

                if (UIManager.Instance.printTicket)
                {
                    UIManager.Instance.printJob.CreateData(ticketData, PrinterComponents.PrintType.BETSAVED, 0);
                }

                multiBetHistory.Add(new GameUtil.MultiBet(gameID, ticketID, previousBetDict, string.Empty));
            }

            UpdateBalance(balance);
        }

        /// <summary>
        /// Ticket id "0" means the claim was refused. On success the server balance is applied, and
        /// with printing on, each cached history entry whose ticket id matches as text is printed.
        /// </summary>
        public void UpdateClaimTicketResponse(string ticketID, float bal)
        {
            if (ticketID == "0")
            {
                UpdateStatusMsg(Constants_JM.INVALID_CLAIM);
            }
            else
            {
                balance = bal;

            	UpdateBalance(bal);
            	UpdateStatusMsg(Constants_JM.TICKET_CLAIMED);

                if (UIManager.Instance.printTicket && UIManager.Instance.claimPrint)
                {
                    foreach (GameUtil.GameHistory history in gameHistoryList)
                    {
                        if (history.ticketId.ToString() == ticketID)
                        {
                            UIManager.Instance.printJob.CreateData(history, PrinterComponents.PrintType.CLAIM, 0);
                        }
                    }
                }

            }

            // Refreshes whichever history view is open so the claimed ticket shows its new state:
            // the local panel for UNIQUE tables, the shared printer panel on NORMAL devices for
            // COMMON tables.
            switch (infoPanelType)
            {
                case GameUtil.InfoPanelType.UNIQUE:

                    if (infoPanel.gameHistoryCont.activeSelf)
                    {
                        infoPanel.OnHistoryPressed(true);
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
        /// Shows the server balance after a claim of every ticket; when claim printing is on, the
        /// history is fetched again and LoadData prints the tickets in allClaimTickets.
        /// </summary>
        public void UpdateClaimTodayTicketResponse(float bal)
        {
            UpdateBalance(bal);

            if (UIManager.Instance.printTicket && UIManager.Instance.claimPrint)
            {
                LoadHistory(PrinterComponents.PrintType.ALL_CLAIM);
            }

            UpdateStatusMsg(Constants_JM.ALL_TICKETS_CLAIMED);

            switch (infoPanelType)
            {
                case GameUtil.InfoPanelType.UNIQUE:

                    if (infoPanel.gameHistoryCont.activeSelf)
                    {
                        infoPanel.OnHistoryPressed(true);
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
        /// Ticket id "0" means the cancel failed. On success the server balance is applied, any
        /// open history view is refreshed, and with cancel printing on the matching history entries
        /// are printed.
        /// </summary>
        public void UpdateDeleteResponse(string tid, float bal)
        {
            if (tid == "0")
            {
                UpdateStatusMsg(Constants_JM.TICKET_CANCEL_FAILED);
            }
            else
            {
                balance = bal;
                UpdateBalance(balance);

                UpdateStatusMsg(Constants_JM.TICKET_CANCELED);

                switch (infoPanelType)
                {
                    case GameUtil.InfoPanelType.UNIQUE:

                        if (infoPanel.gameHistoryCont.activeSelf)
                        {
                            infoPanel.OnHistoryPressed(true);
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
                    foreach (GameUtil.GameHistory history in gameHistoryList)
                    {
                        if (history.ticketId.ToString() == tid)
                        {

                            UIManager.Instance.printJob.CreateData(history, PrinterComponents.PrintType.CANCEL, 0);
                        }
                    }
                }
            }

            // Removes the saved-ticket record with this id; if several match, the last one is
            // removed, and if none match, Remove(null) finds nothing and the list is unchanged.
            GameUtil.MultiBet betToRemove = null;
            foreach (GameUtil.MultiBet multiBet in multiBetHistory)
            {
                if (multiBet.ticketID == tid)
                    betToRemove = multiBet;
            }

            multiBetHistory.Remove(betToRemove);

        }

        /// <summary>
        /// Mirrors the server's repeated stakes onto the seats. Each seat is removed before it is
        /// added so that a seat already in seatBetDict does not make Add throw.
        /// </summary>
        public void UpdateRebetResponse(ISFSArray seatsChipsArr, float bal, int betInplay)
        {
            if (seatsChipsArr != null && seatsChipsArr.Count > 0)
            {
                foreach (SFSObject dt in seatsChipsArr)
                {
                    string seat = dt.GetText("seat");
                    int bet = dt.GetInt("bet");

                    UpdateChipsOnSeat(seat, bet);

                    seatBetDict.Remove(seat);
                    seatBetDict.Add(seat, bet);
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        public void UpdateClrSbResponse(float bal, string seatNo, int lastBet, int betInplay)
        {
        }

        /// <summary>
        /// Mirrors a server-confirmed group of stakes onto the seats the same way, then shows the
        /// server's balance and in-play totals.
        /// </summary>
        public void UpdateBetArrResponse(ISFSArray bets, int betInplay, float bal)
        {
            if (bets != null && bets.Count > 0)
            {
                foreach (SFSObject dt in bets)
                {
                    int bet = dt.GetInt("bet");
                    string seatNo = dt.GetText("seat");

                    UpdateChipsOnSeat(seatNo, bet);

                    seatBetDict.Remove(seatNo);
                    seatBetDict.Add(seatNo, bet);
                }
            }

            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        /// <summary>
        /// Applies server undo results: a seat whose remaining stake is 0 is dropped from
        /// seatBetDict, so an empty dictionary means no stakes remain, and Clear, Double and Bet
        /// are disabled.
        /// </summary>
        public void UpdateClrMbResponse(ISFSArray undobets, float bal, int betInplay)
        {
            if (undobets != null && undobets.Count > 0)
            {
                foreach (SFSObject dt in undobets)
                {
                    int bet = dt.GetInt("bet");
                    string seatNo = dt.GetText("seat");

                    UpdateChipsOnSeat(seatNo, bet);

                    seatBetDict.Remove(seatNo);

                    if (bet > 0)
                    {
                        seatBetDict.Add(seatNo, bet);
                    }
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);

            if (seatBetDict.Count <= 0)
            {
                EnablePlayButton(GameUtil.ButtonType.CLEAR, false);
                EnablePlayButton(GameUtil.ButtonType.DOUBLE, false);
                EnablePlayButton(GameUtil.ButtonType.BET, false);
            }

            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        /// <summary>
        /// Mirrors the server's random stakes onto the seats and seatBetDict, then shows the server
        /// totals.
        /// </summary>
        public void UpdateRandomBetResponse(ISFSArray randomBets, float bal, int betInplay)
        {
            if (randomBets != null && randomBets.Count > 0)
            {
                foreach (SFSObject dt in randomBets)
                {
                    int bet = dt.GetInt("bet");
                    string seatNo = dt.GetText("seat");

                    UpdateChipsOnSeat(seatNo, bet);

                    seatBetDict.Remove(seatNo);
                    seatBetDict.Add(seatNo, bet);
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        public void UpdatePaySlipResponse(string cmd, SFSObject obj)
        {
        }

        /// <summary>
        /// A positive in-play figure from the server marks the bet as saved; a zero means nothing
        /// was accepted, so the local stakes are cleared and, during COUNTDOWN, refunded.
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

        /// <summary>
        /// Only NORMAL devices report the rejection in the status panel.
        /// </summary>
        public void UpdateBetErrorResponse()
        {
            switch (deviceType)
            {

                case GameUtil.GameDeviceType.NORMAL:

                    UpdateStatusMsg(Constants_JM.BET_NOT_ACCEPTED);
                    break;
            }
        }

        /// <summary>
        /// The server has closed betting: input is blocked, and on NORMAL devices the stakes are
        /// sent now.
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

        /// <summary>
        /// Reports the rejection, clears the local stakes (refunding them during COUNTDOWN), then
        /// shows the server balance.
        /// </summary>
        public void UpdateBetNotSavedResponse(float bal)
        {
            UpdateStatusMsg(Constants_JM.BET_NOT_ACCEPTED);

            SendClearRequest();
            UpdateBalance(bal);
        }

        #endregion


        #region Send
        /// <summary>
        /// Asks the server for the remaining round time; the reply arrives in
        /// UpdateCurrentTimeResponse.
        /// </summary>
        public void SendCurrentTimeRequest()
        {
            ISFSObject dt = new SFSObject();
            dt.PutUtfString("cmd", "current_time");

            SFSConnect.Instance.SendExtensionRequest("current_time", dt);
        }

        /// <summary>
        /// Sends every seat stake for the current round. When there are stakes, they first become
        /// the Repeat snapshot and Repeat is enabled; with no stakes the snapshot is kept and an
        /// empty bet list is still sent.
        /// </summary>
        public void SendAllBetRequest()
        {

            if (seatBetDict.Count > 0)
            {
                previousBetDict.Clear();
                EnablePlayButton(GameUtil.ButtonType.REPEAT, true);

                foreach (KeyValuePair<string, int> splitList in seatBetDict)
                {
                    previousBetDict.Add(splitList.Key, splitList.Value);
                }
            }

            ISFSArray seatsChipsArr = new SFSArray();

            foreach (KeyValuePair<string, int> splitList in seatBetDict)
            {
                ISFSObject SeatsBetAmount = new SFSObject();
                SeatsBetAmount.PutText("seat", splitList.Key);
                SeatsBetAmount.PutInt("bet", splitList.Value);

                seatsChipsArr.AddSFSObject(SeatsBetAmount);
            }

            ISFSObject requestObj = new SFSObject();
            requestObj.PutSFSArray("bets", seatsChipsArr);
            requestObj.PutUtfString("cmd", "bet");
            // spinID must hold a numeric round id, since long.Parse throws on anything else.
            requestObj.PutLong("game_id", long.Parse(spinID));

            // NORMAL devices use the bet command and PRINT devices the printer bet command; other
            // device types send nothing.
            switch (deviceType)
            {
                case GameUtil.GameDeviceType.NORMAL:

                    SFSConnect.Instance.SendExtensionRequest("bet", requestObj);

                    break;

                case GameUtil.GameDeviceType.PRINT:

                    SFSConnect.Instance.SendExtensionRequest("PRINTER_BET", requestObj);
                    break;
            }

        }

        /// <summary>
        /// Updates the on-screen chips of the scene object whose name is the seat key; a seat name
        /// with no matching GameObject makes Find return null and the GetComponent call throw.
        /// </summary>
        private void UpdateChipsOnSeat(string seatNo, int chip)
        {
            EnableWinLabel(false);
            if (GameObject.Find(seatNo).GetComponent<Button_JM>())
            {
                Button_JM iSC = GameObject.Find(seatNo).GetComponent<Button_JM>();
                iSC.ValueUpdates(chip, false);
            }
        }

        /// <summary>
        /// Adds the selected chip to a seat. Validation runs before any change, so a rejected bet
        /// leaves balance, inPlay and the seat untouched and goes to onError. With chip 10 on seat
        /// "3" already holding 20, the seat becomes 30.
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

                    int seatAmount = 0;

                    if (seatBetDict.ContainsKey(seat))
                        seatAmount = seatBetDict[seat];

                    seatAmount += currentBet;

                    seatBetDict[seat] = seatAmount;

                    UpdateChipsOnSeat(seat, seatAmount);

                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());

                    onError(e);
                }
            }
        }

        /// <summary>
        /// Sets a seat to an absolute stake. Seat "3" holding 20 with currentBet 50 validates the
        /// 30 difference (30 plus the existing 20 is checked against the limit), then refunds 20
        /// and charges 50, so the balance falls by 30. A lower target gives a negative difference
        /// and returns chips.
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
                catch (Exception e)
                {
                    Debug.Log(e.ToString());

                    onError(e);
                }
            }
        }

        /// <summary>
        /// Replaces the previous random stakes with a new random set during COUNTDOWN. The earlier
        /// random seats are cleared only when the new set is non-empty, but prevRandBets is
        /// refunded in either case.
        /// </summary>
        public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList)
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

                ISFSObject randObjBet = new SFSObject();
                randObjBet.PutSFSArray("bets", betArray);
                randObjBet.PutInt("section", section);
                randObjBet.PutInt("tab_index", tripleBetTabIndex);
                randObjBet.PutUtfString("cmd", "randomBet");

                // update balance before calculating new rand bet
                balance += prevRandBets;
                // The old random total leaves inPlay as it returns to the balance, so only the new
                // stakes counted below are charged.
                inPlay -= prevRandBets;

                int betAmount = 0;

                bool limitReached = false;

                if (betArray != null && betArray.Count > 0)
                {
                    foreach (SFSObject rand in betArray)
                    {
                        bool skip = false;
                        int _bet = rand.GetInt("bet");
                        string rSeat = rand.GetText("seat");

                        int spl = rSeat.Length;

                        // Only one-character seats are limited: with limit 100, a stake of 150 on
                        // "5" is skipped while 30 on "2" is placed, so 30 is charged and the limit
                        // message is shown.
                        switch (spl)
                        {

                            case 1:
                                {

                                    if (_bet > singleBetLimit)
                                    {
                                        skip = true;
                                    }

                                    break;
                                }
                        }

                        if (!skip)
                        {
                            seatBetDict[rSeat] = _bet;
                            UpdateChipsOnSeat(rSeat, _bet);

                            betAmount += _bet;
                        }
                        else
                        {
                            // limit reached
                            limitReached = skip;
                        }


                    }
                }

                balance -= betAmount;
                inPlay += betAmount;

                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);

                if (limitReached)
                {
                    UpdateStatusMsg(Constants_JM.MAX_LIMIT_REACHED);
                }
            }
        }

        /// <summary>
        /// Doubles stakes during COUNTDOWN, walking seats in enumeration order and keeping a
        /// running total of current stakes. With balance 100 and stakes "1":30, "2":50, "3":40, the
        /// totals are 30, 80, 120, so only "1" and "2" double (to 60 and 100); 80 is charged and,
        /// since 120 exceeds 100, not enough points is also shown.
        /// </summary>
        public void SendDoubleRequest(Action<Exception> onError)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
                    ValidateDoubleBet();

                    int chipsRequired = 0;
                    List<string> allowedSeats = new List<string>();

                    foreach (KeyValuePair<string, int> bet in seatBetDict)
                    {
                        chipsRequired += bet.Value;
                        
                        if(chipsRequired <= balance)
                            allowedSeats.Add(bet.Key);
                    }

                    Debug.Log("chipsRequired after: " + chipsRequired);

                    int chipsReq = 0;
                    bool limReached = false;

                    // A seat whose doubled stake would pass the single-seat limit keeps its stake,
                    // sets the limit message, and adds nothing to the charge.
                    foreach (string seats in allowedSeats)
                    {
                        bool lim = false;
                        int bet_ = 0;

                        if (seatBetDict.ContainsKey(seats))
                        {
                            bet_ = seatBetDict[seats];
                        }

                        int dbet = bet_ * 2;



                        int spl = seats.Length;

                        switch (spl)
                        {

                            case 1:
                                {

                                    if (dbet > singleBetLimit)
                                    {
                                        lim = true;
                                    }

                                    break;
                                }
                        }

                        if (lim == false)
                        {
                            UpdateChipsOnSeat(seats, dbet);
                            seatBetDict[seats] = dbet;
                            chipsReq += bet_;
                        }
                        else
                        {
                            limReached = lim;
                        }

                    }

                    Debug.Log("chipsRequired: " + chipsRequired + ", balance: " + balance);

                    if (chipsRequired > balance)
                    {
                        UpdateStatusMsg(Constants_JM.NOT_ENOUGH_POINTS);
                    }

                    if (limReached)
                    {
                        UpdateStatusMsg(Constants_JM.MAX_LIMIT_REACHED);

                    }

                    // Only the original stakes of the doubled seats are charged, because doubling
                    // adds exactly that amount to each of them.
                    balance -= chipsReq;
                    inPlay += chipsReq;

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
        /// Replays last round's stakes: current stakes are returned to the balance and removed,
        /// then every seat in previousBetDict is staked again and Repeat is disabled until the next
        /// snapshot.
        /// </summary>
        public void SendRebetRequest(Action<Exception> onError)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
                    ValidateRebet();

                    int chipOnSeats = 0;
                    int chipRequired = 0;

                    List<string> allowedSeats = new List<string>();

                        foreach (KeyValuePair<string, int> bet in seatBetDict)
                        {
                            chipOnSeats += bet.Value;

                            allowedSeats.Add(bet.Key);
                        }

                        foreach (string seat in allowedSeats)
                        {
                            seatBetDict[seat] = 0;
                            UpdateChipsOnSeat(seat, 0);
                        }

                        balance += chipOnSeats;
                        inPlay -= chipOnSeats;
                        seatBetDict.Clear();

                    // The whole previous total is charged; no per-seat limit check is made on this
                    // path.
                    foreach (KeyValuePair<string, int> pBet in previousBetDict)
                    {
                        int betAmount = Convert.ToInt32(pBet.Value);
                        string seat = pBet.Key;

                        UpdateChipsOnSeat(seat, betAmount);
                        seatBetDict[seat] = betAmount;

                        chipRequired += betAmount;
                    }

                    balance -= chipRequired;
                    inPlay += chipRequired;

                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);

                    EnablePlayButton(GameUtil.ButtonType.REPEAT, false);

                }
                catch (Exception e)
                {
                    onError(e);
                }
            }
        }

        /// <summary>
        /// Stakes the selected chip on every even seat (0, 2, 4, 6, 8) or every odd seat (1, 3, 5,
        /// 7, 9). With chip 10, each of the five seats gains 10 on top of its stake and 50 is
        /// charged; any other button type places nothing.
        /// </summary>
        public void SendBetArrayRequest(int section, bool row, int tab, GameUtil.ButtonType bType, Action<Exception> onError)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
                    int oddEvenAmount = 0;
                    int bet = betChipsController.curSelectedChip;
                    string seat = null;

                    ValidateOEBet(bType);

                    for (int i = 0; i < 10; i++)
                    {
                        seat = null;

                        switch (bType)
                        {
                            case GameUtil.ButtonType.EVEN:

                                const int DIVISIBLE_BY_TWO = 0;
                                
                                if (i % 2 == DIVISIBLE_BY_TWO)
                                {
                                    seat = i.ToString();

                                    bet = betChipsController.curSelectedChip;

                                    if (seatBetDict.ContainsKey(seat))
                                        bet += seatBetDict[seat];

                                    UpdateChipsOnSeat(seat, bet);
                                    seatBetDict[seat] = bet;
                                    oddEvenAmount += betChipsController.curSelectedChip;
                                }
                                
                                break;

                            case GameUtil.ButtonType.ODD:
                           
                                if (i % 2 != 0)
                                {
                                    seat = i.ToString();

                                    bet = betChipsController.curSelectedChip;

                                    if (seatBetDict.ContainsKey(seat))
                                        bet += seatBetDict[seat];
                                    
                                    UpdateChipsOnSeat(seat, bet);
                                    seatBetDict[seat] = bet;
                                    oddEvenAmount += betChipsController.curSelectedChip;
                                }
                                
                                break;
                        }
                    }

                    balance -= oddEvenAmount;
                    inPlay += oddEvenAmount;


                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.Log(e.ToString());
                    onError(e);
                }
            }
        }

        /// <summary>
        /// Throws NotEnoughCoinsException when the new chips alone exceed the balance, then
        /// MaxLimitReachedException when a one-character seat's total would pass singleBetLimit.
        /// With limit 100, seat "7" holding 90 and a bet of 20, the total 110 throws; longer seat
        /// names have no limit here.
        /// </summary>
        private void ValidateSingleBet(int bet, string seat)
        {
            int chips = bet;

            if (chips > balance)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }

            if (seatBetDict.ContainsKey(seat))
            {
                chips += seatBetDict[seat];
            }

            int spl = seat.Length;

            switch (spl)
            {

                case 1:
                    {

                        if (chips > singleBetLimit)
                        {
                            throw new GameUtil.MaxLimitReachedException();
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Uses the same running total as SendDoubleRequest and throws NotEnoughCoinsException only
        /// when not even the first seat fits; an empty seatBetDict also throws.
        /// </summary>
        public void ValidateDoubleBet()
        {
            int chipOnSeats = 0;

            List<string> allowedSeats = new List<string>();

                foreach (KeyValuePair<string, int> bet in seatBetDict)
                {
                    chipOnSeats += bet.Value;

                    if (chipOnSeats <= balance)
                        allowedSeats.Add(bet.Key);
                }

            if (allowedSeats.Count <= 0)
            {

                throw new GameUtil.NotEnoughCoinsException();
            }

        }

        /// <summary>
        /// Checks only that the previous round's total fits the current balance; the stakes that
        /// SendRebetRequest returns first are not counted. With 70 in balance, 20 staked now and a
        /// 80 snapshot, this throws.
        /// </summary>
        public void ValidateRebet()
        {
            int chipOnSeats = 0;

                foreach (KeyValuePair<string, int> bet in seatBetDict)
                {
                    chipOnSeats += bet.Value;
                }

            int chipToBet = 0;

            foreach (KeyValuePair<string, int> bet in previousBetDict)
            {
                chipToBet += bet.Value;
            }

            if (chipToBet > balance)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }

        }

        /// <summary>
        /// Checks an even or odd stake before anything is placed: the selected chip times five must
        /// fit the balance, then each of the five seats must pass ValidateSingleBet. With chip 10,
        /// limit 100 and seat "4" holding 95, seat "4" would reach 105, so the whole group is
        /// refused.
        /// </summary>
        private void ValidateOEBet(GameUtil.ButtonType bType)
        {
            int currentBet = betChipsController.curSelectedChip;

            int chips = currentBet * 5;

            if (chips > balance)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }

            List<string> seats = new List<string>();
            seats.Clear();

            for (int i = 0; i < 10; i++)
            {
                string seat = null;
                switch (bType)
                {
                    case GameUtil.ButtonType.EVEN:

                        if (i % 2 == 0)
                        {
                            seat = i.ToString();
                            seats.Add(seat);
                        }
                        break;

                    case GameUtil.ButtonType.ODD:

                        if (i % 2 != 0)
                        {
                            seat = i.ToString();
                            seats.Add(seat);
                        }
                        break;
                }
            }

                 foreach(string seat in seats) {

                    int bet = betChipsController.curSelectedChip;
                try
                {
                    ValidateSingleBet(bet, seat);
                }
                catch (Exception e) {
                    UnityEngine.Debug.Log(e.ToString());

                    throw e;
                }
           }
        }

        /// <summary>
        /// Drops every stake during COUNTDOWN. NORMAL devices always refund inPlay; PRINT devices
        /// refund it except after a submitted bet (betClr true), where the chips stay spent.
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

                // Repeat is offered whenever a previous-round snapshot exists.
                EnablePlayButton(GameUtil.ButtonType.REPEAT, previousBetDict.Count > 0 ? true : false);


            }
        }

        /// <summary>
        /// Takes the last chip off one seat: lastBet is refunded without any phase check, and when
        /// it is above 0 the seat must already be in seatBetDict. The seat keeps its entry even
        /// when its stake drops to 0.
        /// </summary>
        public void SendClearSingleBetRequest(int lastBet, string seat)
        {

            balance += lastBet;

            inPlay -= lastBet;

            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);

            if (lastBet > 0)
            {
                int bet = seatBetDict[seat];
                bet -= lastBet;
                seatBetDict[seat] = bet;
                OnUndo(seat, bet);
            }
        }

        /// <summary>
        /// Passes the remaining stake to the seat button's own undo; the seat name must match a
        /// scene object, as in UpdateChipsOnSeat.
        /// </summary>
        private void OnUndo(string seat, int netChips)
        {
            if (GameObject.Find(seat).GetComponent<Button_JM>())
            {
                Button_JM iSC = GameObject.Find(seat).GetComponent<Button_JM>();
                iSC.OnUndo(netChips);
            }
        }

        /// <summary>
        /// Undoes a group of stakes seat by seat; every key must already be in seatBetDict. Because
        /// entries are kept at zero rather than removed, the buttons below are disabled only when
        /// seatBetDict held no seats at all.
        /// </summary>
        public void SendUndoGroupBetRequest(Dictionary<string, int> betArray)
        {
            int undoBetAmount = 0;

            if (betArray != null && betArray.Count > 0)
            {

                int amount;
                string undoSeatNo;

                foreach (KeyValuePair<string, int> undoBets in betArray)
                {

                    amount = undoBets.Value;
                    undoSeatNo = undoBets.Key;

                    undoBetAmount += amount;

                    int attcount = seatBetDict[undoSeatNo];
                    attcount = attcount - amount;
                    seatBetDict[undoSeatNo] = attcount;

                    OnUndo(undoSeatNo, attcount);
                }
            }

            balance += undoBetAmount;

            inPlay = inPlay - undoBetAmount;


            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);

            if (seatBetDict.Count <= 0)
            {
                EnablePlayButton(GameUtil.ButtonType.CLEAR, false);
                EnablePlayButton(GameUtil.ButtonType.DOUBLE, false);
                EnablePlayButton(GameUtil.ButtonType.BET, false);

            }
        }
        #endregion

        #region Utliz

        /// <summary>
        /// Rebuilds the spin history with keys 0, 1, 2… in server order; the score card shows it on
        /// the next SHOWING_RESULT.
        /// </summary>
        private void UpdateSpinHistory(List<GameUtil.SpinHistory> dt)
        {
            spinHistoryDict.Clear();

            int i = 0;

            foreach (GameUtil.SpinHistory key in dt)
            {
                spinHistoryDict.Add(i, key);
                i++;
            }


        }

        /// <summary>
        /// Sets STOP_COUNTDOWN directly, which ends the countdown loop after its current tick and
        /// blocks every COUNTDOWN-only bet method.
        /// </summary>
        public void StopGame()
        {
            audioManager.StopWheelSpin();
            gameState = GameUtil.GameState.STOP_COUNTDOWN;
        }

        /// <summary>
        /// Wipes history, stakes and seat chips and selects the first chip; balance and inPlay are
        /// left as they are.
        /// </summary>
        public void ClearGame()
        {
            ClearSpinHistory();

            Clear();

            betChipsController.ResetChips();
            betChipsController.SelectChip(0);
        }

        /// <summary>
        /// Drops the stake records before the seat reset, so ResetBetButtons sees no stakes and
        /// disables Clear, Double and Bet.
        /// </summary>
        void Clear()
        {

            seatBetDict.Clear();



            ResetBetButtons();
        }

        public void ClearSpinHistory()
        {

            scoreCard.ResetData();

            spinHistoryDict.Clear();

        }

        /// <summary>
        /// Clears every registered seat button and sums the stakes recorded for their seats; Clear,
        /// Double and Bet are disabled when that sum is 0, and this method never enables them. Info
        /// is always enabled.
        /// </summary>
        public void ResetBetButtons()
        {
            int total = 0;


            foreach (Button_JM btn in betButtons)
            {
                btn.Clear();

                if (seatBetDict.ContainsKey(btn.seat))
                {
                    total += seatBetDict[btn.seat];
                }
            }



            if (total <= 0)
            {
                EnablePlayButton(GameUtil.ButtonType.CLEAR, false);
                EnablePlayButton(GameUtil.ButtonType.DOUBLE, false);
                EnablePlayButton(GameUtil.ButtonType.BET, false);

            }
            EnablePlayButton(GameUtil.ButtonType.INFO, true);
        }


        /// <summary>
        /// Fetches today's ticket history for this game and user, then prints according to
        /// printType once LoadData has parsed it.
        /// </summary>
        public void LoadHistory(PrinterComponents.PrintType printType)
        {

            System.DateTime date1 = new System.DateTime(1970, 1, 1);
            System.DateTime date2 = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);


            TimeSpan ts = date2 - date1;

            // Both dates have no time zone, so the span is whole days from 1970-01-01 to local
            // midnight today; 20000 days gives 1728000000000 milliseconds, which "####" prints
            // with no decimals. The start and end of the range are the same value.
            string fromD = ts.TotalMilliseconds.ToString("####");
            string toD = fromD;

            // The request time is sent in UTC with a fixed culture, so the format does not depend
            // on the device locale.
            string timeStamp = System.DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture);

            string URL = Settings.Url("http://203.0.113.10:8040/gameserver/printerGameResultREST/index?username=") + GameController.Instance.userName +
            "&game=" + gameID + "&gametype=" + UIManager.Instance.gameTimerIndex + "&fromDate=" + fromD + "&toDate=" + toD + "&time=" + timeStamp;

            UnityEngine.Debug.Log(URL);

            StartCoroutine(LoadData(URL, printType));
        }

        /// <summary>
        /// Downloads the history, rebuilds gameHistoryList from the JSON "data" array, then prints
        /// for BETSAVED, AUTO_CLAIM or ALL_CLAIM when ticket printing is on; any other type prints
        /// nothing.
        /// </summary>
        IEnumerator LoadData(string url, PrinterComponents.PrintType printType)
        {
            string data = String.Empty;
            using (UnityWebRequest www = UnityWebRequest.Get(url))
            {
                yield return www.Send();
                while (!www.downloadHandler.isDone)
                    yield return null;

                data = www.downloadHandler.text;

            }



            SFSLitJson.JsonData jd = SFSLitJson.JsonMapper.ToObject(data);

            SFSLitJson.JsonData jsonvale = jd["data"];

            gameHistoryList.Clear();

            for (int i = 0; i < jsonvale.Count; i++)
            {

                int tId = (int)jsonvale[i]["ticketId"];
                int pCs = (int)jsonvale[i]["playedChips"];
                int wCs = (int)jsonvale[i]["winChips"];
                bool claimedd = (bool)jsonvale[i]["claimed"];
                int gameIdd = (int)jsonvale[i]["gameId"];
                double comm = (double)jsonvale[i]["stokezPoints"];
                string LN = (string)jsonvale[i]["luckyNo"];
                int PSV = (int)jsonvale[i]["bonusSpinVal"];

                // Every ticket gets the same draw time, the current nextSpinHis value, not a
                // per-ticket value from the response.
                string drawTime = nextSpinHis;

                string ticketTime = (string)jsonvale[i]["ticketTime"];

                bool canceled = (bool)jsonvale[i]["cancelled"];

                bool hasBonus = (bool)jsonvale[i]["bonusSpin"];

                int sPoint = (int)jsonvale[i]["startChips"];
                int ePoint = (int)jsonvale[i]["endChips"];

                List<GameUtil.Bets> s_o_bet_list = new List<GameUtil.Bets>();
                List<GameUtil.Bets> r_o_bet_list = new List<GameUtil.Bets>();
                List<GameUtil.Bets> e_o_bet_list = new List<GameUtil.Bets>();



                List<GameUtil.GroupBets> g_bet_list = new List<GameUtil.GroupBets>();

                string gameIdNA = gameIdd.ToString();

                // Inserts gameIDMark at the middle as UpdateRoomID does: 1234 becomes "12" + mark
                // + "34". A one-digit id has half 0, so the mark comes first.
                int half = gameIdNA.Length / 2;

                string firstHalf = gameIdNA.Substring(0, half);
                string secondHalf = gameIdNA.Substring(half, gameIdNA.Length - half);

                gameIdNA = firstHalf + gameIDMark + secondHalf;
                
                for(int k=0; k< jsonvale[i]["bets"].Count; k++)
                {
                    string seatNoBet = (string)jsonvale[i]["bets"][k]["seatNo"];
                    int chipsBet = (int)jsonvale[i]["bets"][k]["chips"];

                    Debug.Log(jsonvale[i]["bets"][k]);

                    double prize = (double)jsonvale[i]["bets"][k]["prize"];

                    var betNo = new GameUtil.Bets(seatNoBet, chipsBet, prize);

                    // Bets are grouped by seat name length 1, 2 or 3; seats of any other length
                    // are left out of the history.
                    if (seatNoBet.Length == 1)
                    {
                        s_o_bet_list.Add(betNo);
                    }
                    else if (seatNoBet.Length == 2)
                    {
                        r_o_bet_list.Add(betNo);
                    }
                    else if (seatNoBet.Length == 3)
                    {
                        e_o_bet_list.Add(betNo);
                    }
                }
                
                // Each group is sorted by seat name as text, so "10" comes before "9".
                s_o_bet_list.Sort((GameUtil.Bets x, GameUtil.Bets y) => { return x.seatNo.CompareTo(y.seatNo); });
                r_o_bet_list.Sort((GameUtil.Bets x, GameUtil.Bets y) => { return x.seatNo.CompareTo(y.seatNo); });
                e_o_bet_list.Sort((GameUtil.Bets x, GameUtil.Bets y) => { return x.seatNo.CompareTo(y.seatNo); });
                
                for (int g = 0; g < jsonvale[i]["groupBets"].Count; g++)
                {
                    string groupNoBet = (string)jsonvale[i]["groupBets"][g]["group"];
                    string seatNoBet = (string)jsonvale[i]["groupBets"][g]["seatNo"];
                    int chipsBet = (int)jsonvale[i]["groupBets"][g]["chips"];
                    double prize = (double)jsonvale[i]["groupBets"][g]["prize"];

                    var gBetNo = new GameUtil.GroupBets(groupNoBet, seatNoBet, chipsBet, prize);

                    g_bet_list.Add(gBetNo);
                }

                GameUtil.GameHistory game_history = new GameUtil.GameHistory(gameIdNA, pCs, wCs, claimedd, tId, s_o_bet_list, r_o_bet_list, e_o_bet_list, LN, PSV, drawTime, ticketTime, canceled, comm, g_bet_list, hasBonus, sPoint, ePoint);
                gameHistoryList.Add(game_history);




            }

            if (UIManager.Instance.printTicket)
            {
                switch (printType)
                {

                    case PrinterComponents.PrintType.BETSAVED:

                        foreach (GameUtil.GameHistory history in gameHistoryList)
                        {
                            if (history.ticketId.ToString() == this.ticketID)
                            {
                                UIManager.Instance.printJob.CreateData(history, printType, 0);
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
        /// Prints each cached ticket whose game id equals gameID, numbering the print jobs 0, 1, 2…
        /// in the order they match.
        /// </summary>
        void PrintTickets(PrinterComponents.PrintType printType)
        {

            int count = 0;

            foreach (GameUtil.GameHistory history in gameHistoryList)
            {
                if (history.gameId == gameID)
                {

                    UIManager.Instance.printJob.CreateData(history, printType, count);
                    count++;
                }

            }
        }

        /// <summary>
        /// Prints in allClaimTickets order; the job index is the ticket's position in that list, so
        /// a ticket with no cached history leaves a gap in the numbering.
        /// </summary>
        void PrintAllTickets(PrinterComponents.PrintType printType)
        {
            for (int i = 0; i < allClaimTickets.Count; i++)
            {
                foreach (GameUtil.GameHistory history in gameHistoryList)
                {
                    if (history.ticketId == allClaimTickets[i])
                    {

                        UIManager.Instance.printJob.CreateData(history, printType, i);
                    }

                }


            }
        }

        #endregion
    }
}
