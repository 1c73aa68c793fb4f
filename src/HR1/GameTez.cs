using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using GameUtil;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Aptitude;
using System.Globalization;
using LitJson;
using PrinterComponents;
using AudioManager_TZ = FC1.AudioManager_FC;
using Constants_TZ = STW2.Constants_STW;
using ScoreCard_TZ = STW2.ScoreCard_STW;

namespace HR1
{
    /// <summary>
    /// Unity adds the audio manager automatically when this component is added, so the audioManager
    /// lookup below always finds one on the same GameObject.
    /// </summary>
    [RequireComponent(typeof (AudioManager_TZ))]
    public class GameTez : MonoBehaviour, GameCentre
    {
        /// <summary>
        /// Fetched with GetComponent on every access rather than cached, so each PlayMusic or Mute
        /// call pays a component lookup.
        /// </summary>
        internal AudioManager_TZ audioManager
        {
            get { return GetComponent<AudioManager_TZ>(); }
        }

        /// <summary>
        /// Guards only the read-modify-write of gameTime inside UpdateGameTimer; no other member
        /// takes this lock.
        /// </summary>
        private readonly object lock_ = new object();

        #region Variables

        /// <summary>
        /// Current phase. PlayMusic stays silent while it is INITIATED, every bet and clear request
        /// acts only in COUNTDOWN, and the countdown loop runs only in COUNTDOWN or STOP_BETTING.
        /// PopulateResetData and UpdateResetResponse also assign it directly, bypassing
        /// ChangeState's entry actions.
        /// </summary>
        private GameState gameState;
        /// <summary>
        /// NORMAL or PRINT. It decides whether the bet button is shown, whether chips are handed
        /// back when betting stops, and which extension command SendAllBetRequest uses.
        /// </summary>
        internal GameDeviceType deviceType;
        public InfoPanelType infoPanelType;
        /// <summary>
        /// SESSION between rounds, SPINNING from the moment a result arrives; UpdateResetResponse
        /// applies a reset at once only in SESSION (or at zero time), otherwise it stores it for
        /// WaitForGameOver.
        /// </summary>
        private GameSpinState gameSpinState;

        public GameObject bettingSection;
        public TrackController trackSection;
        public PrevSpinPanel prevSpinPanel;

        [Header("Horse Details")]
        public HorseData[] horselist;

        [Space]
        public Button_TZ[] betButton;

        [Space]
        internal static List<Button_TZ> betButtons = new List<Button_TZ>();
        [Header("Buttons")]
        public Button clearBtn;
        public Button repeatBtn;
        public Button doubleBtn;
        public Button betBtn;
        [Space]
        public Button infoBtn;

        [Space]
        [Header("Bet Chips")]
        public BetChipController_TZ betChipsController;

        [Space]
        [Header("Timer Components")]
        [Range(0, 180)] public int gameTime;

        /// <summary>
        /// Full round length from the init response; UpdateTimer divides by it to size the timer
        /// fill.
        /// </summary>
        public int totalGameTime;
        public int gameTimeLimit;
        public string gameName;
        public string gameID;
        /// <summary>
        /// Text spliced into the middle of every displayed room ID and history game ID.
        /// </summary>
        public string gameIDMark;
        [HideInInspector] public string nextSpin;
        [HideInInspector] public string nextSpinHis;
        [HideInInspector] public string ticketID;

        [Space]
        public Timer_TZ timerTxt;

        public Image timerBG;
        [Space]
        public Text inplayTxt;
        public Text winTxt;
        public Text roomIDTxt;

        [Space]
        [Header("StatusMsg")]
        public Text statusMsgTxt;

        [Space]
        public ScoreCard_TZ scoreCard;

        [Space]
        public GameObject buttonBlocker;

        [Space]
        [Header("Info Components")]
        public Transform infoLayer;

        public Windialog_TZ winDialog;
        public InfoPanel infoPanel;


        /// <summary>
        /// Chips staked locally this round. Every local bet adds to inPlay exactly what it takes
        /// from balance, and every clear moves it back, so balance plus inPlay stays the same while
        /// the player only bets and undoes.
        /// </summary>
        private int inPlay;
        public bool bonusSpin;
        public int bonusValue;
        /// <summary>
        /// winTotal and totalWinAmount are stored by StartLuckyDraw and read in the SHOWING_RESULT
        /// case after the race finishes.
        /// </summary>
        private TotalWinAmount winTotal;
        private float totalWinAmount;
        /// <summary>
        /// Lucky number string kept from WaitForGameOver until SHOWING_RESULT parses it to pick the
        /// winning horse.
        /// </summary>
        private string winNumer;
        /// <summary>
        /// Per-seat cap that the validation and random or double bet paths apply only to seats
        /// whose name is a single character; it is set from the init response.
        /// </summary>
        private int singleBetLimit;
        private int doubleBetLimit;
        private int tripleBetLimit;

        [Space]
        [Header("Printer Components")]
        public GameObject drawTimePanel;
        public Text drawTime;
        [Space]
        public Sprite rulesPage;

        [Space]
        public Text currentTime;
        public GameObject balanceAnim;
        public ParticleSystem coinPS;

        /// <summary>
        /// Handle of the pending WaitForGameOver coroutine, kept so a newer lucky response can stop
        /// the older wait before starting its own.
        /// </summary>
        private IEnumerator waitForGame;
        /// <summary>
        /// A reset that arrived while a spin was pending; hasData stays true until WaitForGameOver
        /// hands it to PopulateResetData.
        /// </summary>
        private ResetData resetData;
        /// <summary>
        /// True from the init response until the first lucky response. While it is set,
        /// UpdateResetResponse opens betting itself, because no SHOWING_RESULT has scheduled
        /// EnableBettingState yet.
        /// </summary>
        private bool firstGame;
        /// <summary>
        /// Set by UpdateBetResponse from whether the server reported chips in play; the countdown
        /// shows it as accepted or not accepted at three seconds on NORMAL devices.
        /// </summary>
        private bool betSaved;

        #endregion Variables

        #region Unity Callbacks

        void Update()
        {
            // Refreshes the clock label every frame from local time, day-month-year then 12-hour
            // time with an AM/PM marker.
            currentTime.text = DateTime.Now.ToString("dd-MM-yyyy") + "   " + DateTime.Now.ToString("hh:mm:ss tt");
        }

        #endregion Unity Callbacks

        #region Transition States of Game

        /// <summary>
        /// Records the new state, then runs its entry actions. A state with no case here, such as
        /// STOP_COUNTDOWN from the countdown, is only recorded. SHOWING_RESULT calls back into this
        /// method for COUNTDOWN before it returns.
        /// </summary>
        private void ChangeState(GameState gameS)
        {
            gameState = gameS;
            switch (gameS)
            {
                // Full reset for a fresh table: empty bets, listeners wired, every play button
                // off, chips and score card reset, and the blocker on until the countdown begins.
                case GameState.INITIATED:
                    gameSpinState = GameSpinState.SESSION;
                    // seatBetDict has no initializer, so it stays null until this line runs;
                    // InitGame must run before any bet, clear or response method touches it.
                    seatBetDict = new Dictionary<string, int>();
                    // The bet button exists only on PRINT devices; NORMAL devices send their bets
                    // automatically when betting stops.
                    switch (deviceType)
                    {
                        case GameDeviceType.NORMAL:
                            betBtn.gameObject.SetActive(false);
                            break;
                        case GameDeviceType.PRINT:
                            betBtn.gameObject.SetActive(true);
                            break;
                    }
                    drawTimePanel.SetActive(true);
                    audioManager.StopWheelSpin();
                    DisablebetButton(false);
                    trackSection.Reset();
                    SwitchToTrack(false);
                    timerTxt.Init(true);
                    betButtons.Clear();
                    // Listeners are added rather than replaced each time this case runs, and each
                    // one plays its sound before calling the matching On*BtnClick handler.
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

                    //Disabling buttons

                    EnablePlayButton(GameUtil.ButtonType.INFO, false);
                    EnablePlayButton(GameUtil.ButtonType.CLEAR, false);
                    EnablePlayButton(GameUtil.ButtonType.REPEAT, false);
                    EnablePlayButton(GameUtil.ButtonType.DOUBLE, false);
                    EnablePlayButton(GameUtil.ButtonType.BET, false);

                    balanceAnim.SetActive(false);
                    coinPS.gameObject.SetActive(false);
                    // Resets and reinitialises every bet button, then gives each track horse its
                    // HorseData.
                    InitButtonPanels();
                    EnableBlocker(true);
                    scoreCard.Reset();
                    betChipsController.ResetChips();
                    betChipsController.SelectChip(0);
                    UpdateInPlayChips(0);
                    UpdateWinChips(0);
                    EnableWinLabel(false);
                    winDialog.DisablePanel();
                    prevSpinPanel.gameObject.SetActive(false);
                    // Only refreshes the display from the balance already stored on
                    // GameController; the value itself is not changed here.
                    UpdateBalance(balance);
                    UpdateStatusMsg(string.Empty);
                    break;
                // Hides the shared info panel, clears the bet-button visuals and lifts the
                // blocker; the chips themselves stay disabled until EnableBettingState runs.
                case GameUtil.GameState.COUNTDOWN:
                    UIManager.Instance.infoPanelContainer.EnablePanel(false, string.Empty, null);
                    ResetBetButtons();
                    EnableBlocker(false);

                    //Enabling buttons

                    EnablePlayButton(GameUtil.ButtonType.INFO, true);
                    break;
                // Betting is over: the view flips to the track and chip selection is disabled
                // before any chip amounts are changed.
                case GameUtil.GameState.STOP_BETTING:
                    SwitchToTrack(true);
                    DisablebetButton(false);
                    switch (deviceType)
                    {
                        // Any chips still counted in inPlay go back to balance, then seatBetDict
                        // and the board are emptied.
                        case GameDeviceType.NORMAL:
                            balance += inPlay;
                            seatBetDict.Clear();
                            inPlay = 0;
                            UpdateInPlayChips(inPlay);
                            UpdateBalance(balance);
                            Clear();
                            break;
                        // PRINT devices keep their state because their chips only leave through
                        // the bet button.
                        case GameDeviceType.PRINT:
                            break;
                    }
                    UIManager.Instance.header.EnableCloseGameBtn(false);
                    // Entered with no time left, for example from an init response that arrives at
                    // the very end of a round, the betting section comes back with the
                    // previous-spin panel instead of the track.
                    if (gameTime <= 0)
                    {
                        SwitchToTrack(false);
                        prevSpinPanel.gameObject.SetActive(true);
                    }
                    PlayMusic(GameUtil.Music.NO_MORE_BET);
                    EnableBlocker(true);
                    // The input fields on every bet button are locked as well as the blocker, so
                    // typed amounts cannot change once betting stops.
                    UIManager.Instance.EnablePanelContainer();
                    DisableInputFields();

                    //Disabling buttons

                    EnablePlayButton(GameUtil.ButtonType.INFO, false);
                    EnablePlayButton(GameUtil.ButtonType.CLEAR, false);
                    EnablePlayButton(GameUtil.ButtonType.REPEAT, false);
                    EnablePlayButton(GameUtil.ButtonType.DOUBLE, false);
                    EnablePlayButton(GameUtil.ButtonType.BET, false);

                    // Hides the previous race's result object so it does not show during the next
                    // race.
                    trackSection.resultObj.gameObject.SetActive(false);
                    break;
                case GameUtil.GameState.SPINNING:
                    SwitchToTrack(true);
                    break;
                // Entered from SpinComplete after the race; it shows the win, refreshes history,
                // then sends the table back to COUNTDOWN and schedules betting to reopen.
                case GameUtil.GameState.SHOWING_RESULT:
                    EnableWinLabel(true);
                    scoreCard.ShowSpinHistory(spinHistoryDict);
                    // winNumer must hold a whole number string; int.Parse throws FormatException
                    // otherwise, and the value is 1-based, so "4" selects horselist[3].
                    string lucky = winNumer;
                    if (totalWinAmount > 0)
                    {
                        UpdateStatusMsg(Constants_TZ.YOU_WIN);
                        PlayMusic(GameUtil.Music.WIN);
                        balanceAnim.SetActive(true);
                        // A win of 900 or more adds the coin particles on top of the balance
                        // animation, for example 900 plays both and 899 only the animation.
                        if(totalWinAmount >= 900)
                        {
                            ThrowCoins();
                        }
                    }
                    winDialog.SetWinData(totalWinAmount, bonusValue, winTotal, horselist[int.Parse(lucky) - 1]);
                    UpdateBalance(balance);

                    Aptitude.UIManager.Instance.header.EnableCloseGameBtn(true);

                    //Enabling buttons
                    EnablePlayButton(GameUtil.ButtonType.INFO, true);

                    // The state becomes COUNTDOWN at once, but Invoke delays EnableBettingState by
                    // five seconds and finds it by its name string, so renaming that method breaks
                    // this silently. SwitichingPanel hides the track after the same five seconds.
                    ChangeState(GameUtil.GameState.COUNTDOWN);
                    Invoke("EnableBettingState", 5f);
                    StartCoroutine(SwitichingPanel());
                    break;
            }
        }

        /// <summary>
        /// Turns the coin particle object on before Play, because SHOWING_RESULT's setup leaves it
        /// inactive; the sound goes through PlayMusic, so it is muted during INITIATED.
        /// </summary>
        public void ThrowCoins()
        {
            coinPS.gameObject.SetActive(true);
            coinPS.Play();
            PlayMusic(GameUtil.Music.COIN_ANIMATION);
        }

        /// <summary>
        /// Leaves the track visible for five seconds after a result, then returns to the betting
        /// section.
        /// </summary>
        private IEnumerator SwitichingPanel()
        {
            yield return new WaitForSeconds(5);
            SwitchToTrack(false);
        }

        /// <summary>
        /// Locks the typed-amount field of every bet button in the shared static list.
        /// </summary>
        internal void DisableInputFields()
        {
            foreach (Button_TZ item in betButtons)
            {
                item.DisableInputField();
            }
        }

        /// <summary>
        /// The betting section and the track are always shown one at a time: true shows the track,
        /// false shows betting.
        /// </summary>
        private void SwitchToTrack(bool enable)
        {
            bettingSection.SetActive(!enable);
            trackSection.gameObject.SetActive(enable);
        }

        /// <summary>
        /// The blocker is a GameObject toggled on and off to stop input on the table.
        /// </summary>
        private void EnableBlocker(bool v)
        {
            buttonBlocker.SetActive(v);
        }

        /// <summary>
        /// Opens a new round five seconds after a result, or straight after an init or a first
        /// reset. inPlay is zeroed before SendClearRequest, so that call hands nothing back to
        /// balance. In COUNTDOWN it still clears the board and sets the repeat button from
        /// previousBetDict.
        /// </summary>
        private void EnableBettingState()
        {
            UpdateBalance(balance);
            trackSection.Reset();
            prevSpinPanel.gameObject.SetActive(false);
            DisablebetButton(true);
            UpdateStatusMsg(Constants_TZ.PLACE_YOUR_CHIPS);
            audioManager.PlayMusic(GameUtil.Music.PLACE_BETS);
            // Repeat is offered only when an earlier round's bets were kept in previousBetDict.
            if (previousBetDict.Count > 0)
            {
                EnablePlayButton(ButtonType.REPEAT, true);
            }
            inPlay = 0;
            ResetBetButtons();
            seatBetDict.Clear();
            // Saved tickets belong to one round, so the list starts empty each time betting
            // reopens.
            multiBetHistory.Clear();
            UpdateInPlayChips(inPlay);
            EnableBlocker(false);
            SendClearRequest();
            gameSpinState = GameSpinState.SESSION;
        }

        #endregion Transition States of Game

        #region Initiating Game

        /// <summary>
        /// Entry point for a table: applies the UI mute setting, then stores the id and device type
        /// before INITIATED, because that state branches on deviceType.
        /// </summary>
        public void InitGame(string gID, GameDeviceType gt)
        {
            audioManager.Mute(UIManager.Instance.muteB);
            gameID = gID;
            deviceType = gt;
            ChangeState(GameState.INITIATED);
        }

        /// <summary>
        /// Bet buttons are reset before horses are assigned; the two steps do not depend on each
        /// other.
        /// </summary>
        private void InitButtonPanels()
        {
            InitSingleButtons();
            InitHorses();
        }

        private void InitSingleButtons()
        {
            for (int i = 0; i < betButton.Length; i++)
            {
                betButton[i].Reset();
                betButton[i].InitButton();
            }
        }

        private void InitHorses()
        {
            // Walks the track's horse array, so horselist needs at least that many entries or the
            // copy throws IndexOutOfRangeException.
            for (int i = 0; i < trackSection.horses.Length; i++)
            {
                trackSection.horses[i].horseData = horselist[i];
            }
        }

        #endregion Initiating Game

        #region NetworkConfigReceivers

        /// <summary>
        /// Seats are addressed by GameObject name; Unity's GameObject.Find returns null when no
        /// active object has that name.
        /// </summary>
        public GameObject GetSeatBySeatNo(string seatNo)
        {
            return GameObject.Find(seatNo);
        }

        /// <summary>
        /// A MaxLimitReachedException gets the limit message; every other exception, whatever its
        /// cause, is reported as not enough points.
        /// </summary>
        public void OnError(Exception e)
        {
            if (e is MaxLimitReachedException)
            {
                UpdateStatusMsg(Constants_TZ.MAX_LIMIT_REACHED);
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants_TZ.MAX_LIMIT_REACHED);
            }
            else
            {
                UpdateStatusMsg(Constants_TZ.NOT_ENOUGH_POINTS);
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT,
                    "NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT OR CONTACT ADMINISTATOR");
            }
        }

        #endregion NetworkConfigReceivers

        #region PlayButtons

        /// <summary>
        /// CLEAR and REPEAT share one slot on the panel. Enabling CLEAR shows it in place of
        /// repeat. Enabling REPEAT shows repeat and hides clear, while disabling REPEAT brings
        /// clear back without changing whether clear is interactable.
        /// </summary>
        public void EnablePlayButton(ButtonType buttonType, bool enable)
        {
            switch (buttonType)
            {
                case ButtonType.CLEAR:
                    clearBtn.interactable = enable;
                    if (enable)
                    {
                        SwitchRepeat(false);
                    }
                    break;
                case ButtonType.REPEAT:
                    SwitchRepeat(enable);
                    repeatBtn.interactable = enable;
                    break;
                case ButtonType.DOUBLE:
                    doubleBtn.interactable = enable;
                    break;
                case ButtonType.INFO:
                    infoBtn.interactable = enable;
                    break;

                case ButtonType.BET:
                    betBtn.interactable = enable;
                    break;
            }
        }

        /// <summary>
        /// Passes the flag straight to the chip controller; the init and stop paths pass false and
        /// EnableBettingState passes true.
        /// </summary>
        private void DisablebetButton(bool enable)
        {
            betChipsController.DisableChips(enable);
        }

        /// <summary>
        /// Makes exactly one of the repeat and clear buttons visible.
        /// </summary>
        private void SwitchRepeat(bool enable)
        {
            if (enable)
            {
                repeatBtn.gameObject.SetActive(true);
                clearBtn.gameObject.SetActive(false);
            }
            else
            {
                repeatBtn.gameObject.SetActive(false);
                clearBtn.gameObject.SetActive(true);
            }
        }

        #endregion PlayButtons

        #region PlayButtonCallbacks

        /// <summary>
        /// Input fields are locked first, then the local stakes are returned through
        /// SendClearRequest.
        /// </summary>
        private void OnClearBtnClick()
        {
            DisableInputFields();
            SendClearRequest();
        }

        /// <summary>
        /// Failures from validation reach OnError, which turns them into a status message and an
        /// alert.
        /// </summary>
        private void OnDoubleBtnClick()
        {
            SendDoubleRequest(OnError);
        }

        private void OnRepeatBtnClick()
        {
            SendRebetRequest(OnError);
        }

        /// <summary>
        /// PRINT flow: the bets are sent first, then SendClearRequest(true) empties inPlay without
        /// refunding, because those chips now belong to the sent ticket.
        /// </summary>
        private void OnBetBtnClick()
        {
            SendAllBetRequest();
            SendClearRequest(true);
        }

        /// <summary>
        /// Opens the shared info panel with this game's id and its rules image.
        /// </summary>
        private void OnInfoBtnClick()
        {
            UIManager.Instance.EnableInfoPanel(gameID, rulesPage);
        }

        #endregion PlayButtonCallbacks

        #region UIComponentsEventhandlers

        /// <summary>
        /// Writes the draw-time label shown on the draw-time panel.
        /// </summary>
        private void UpdateNextSpinTxt(string data)
        {
            drawTime.text = data;
        }

        public void UpdateInPlayChips(int data)
        {
            inplayTxt.text = data.ToString();
        }

        /// <summary>
        /// Formats with float.ToString and the current culture, so decimal separators follow the
        /// device settings.
        /// </summary>
        private void UpdateWinChips(float data)
        {
            winTxt.text = data.ToString();
        }

        private void EnableWinLabel(bool enable)
        {
            winTxt.enabled = enable;
        }

        /// <summary>
        /// Display only: the value is passed to the UI manager and the stored balance is not
        /// changed.
        /// </summary>
        public void UpdateBalance(float data)
        {
            UIManager.Instance.UpdateBalance(data);
        }

        /// <summary>
        /// Splices gameIDMark into the middle of the id: "123456" splits at 3 into
        /// "123"+mark+"456", and "12345" splits at 2 into "12"+mark+"345". An id shorter than two
        /// characters gets the mark appended, and a null id throws on Length.
        /// </summary>
        public void UpdateRoomID(string roomid)
        {
            if (roomid.Length >= 2)
            {
                int a = roomid.Length / 2;
                string b = roomid.Substring(0, a);
                string c = roomid.Substring(a, roomid.Length - a);
                roomid = b + gameIDMark + c;
            }
            else
            {
                roomid = roomid + gameIDMark;
            }
            // Unity's object truth test, false when the label is unassigned or destroyed, so the
            // formatted id is simply dropped then.
            if (roomIDTxt)
            {
                roomIDTxt.text = roomid;
            }
        }

        public void UpdateStatusMsg(string msg)
        {
            statusMsgTxt.text = msg;
        }

        #endregion UIComponentsEventhandlers

        #region GameCentral Functions

        /// <summary>
        /// Holds a result received during the countdown. It polls once per frame until gameTime
        /// reaches zero, then sets the win label, starts the race and applies any reset held back
        /// during the spin.
        /// </summary>
        private IEnumerator WaitForGameOver(string lucky, float winAmount, TotalWinAmount totalWin, bool hasWin,
            float balance)
        {
            while (gameTime > 0)
            {
                yield return null;
            }
            // Without a win the label is blanked rather than set to 0.
            if (hasWin)
            {
                UpdateWinChips(winAmount);
            }
            else
            {
                winTxt.text = string.Empty;
            }
            // Stored before the race starts so SHOWING_RESULT can find the winning horse once
            // SpinComplete runs.
            winNumer = lucky;
            StartLuckyDraw(lucky, winAmount, totalWin);
            // A reset that UpdateResetResponse deferred while the spin was pending is applied only
            // now, after the race has begun.
            if (resetData != null && resetData.hasData)
            {
                PopulateResetData();
            }
        }

        /// <summary>
        /// Stores the win figures for SHOWING_RESULT, enters SPINNING, then starts the race;
        /// SpinComplete is the method that moves the game on to SHOWING_RESULT.
        /// </summary>
        private void StartLuckyDraw(string winNum, float winAmount, TotalWinAmount totalW)
        {
            winTotal = totalW;
            totalWinAmount = winAmount;
            ChangeState(GameState.SPINNING);
            trackSection.StartRace(winNum);
        }

        internal void SpinComplete()
        {
            ChangeState(GameState.SHOWING_RESULT);
        }

        /// <summary>
        /// Silent while INITIATED, so the sounds wired and triggered during setup stay quiet;
        /// EnableBettingState calls the audio manager directly and is not subject to this check.
        /// </summary>
        public void PlayMusic(GameUtil.Music music)
        {
            if (gameState == GameUtil.GameState.INITIATED)
            {
                return;
            }
            audioManager.PlayMusic(music);
        }

        /// <summary>
        /// Applies a deferred reset. The new countdown iterator is created first but only started
        /// after gameState is set to COUNTDOWN. StartCountdown checks the state when its loop
        /// begins, so starting it while the state is still SPINNING would end it at once.
        /// </summary>
        public void PopulateResetData()
        {
            UpdateNextSpinTxt(resetData.nextSpin);
            if (countdownTimerCo != null)
            {
                StopCoroutine(countdownTimerCo);
            }
            countdownTimerCo = StartCountdown();
            // Only a non-empty round replaces the repeat bets, so a round with no chips keeps the
            // older bets available to repeat.
            if (seatBetDict.Count > 0)
            {
                previousBetDict.Clear();
                foreach (KeyValuePair<string, int> cb in seatBetDict)
                {
                    previousBetDict.Add(cb.Key, cb.Value);
                }
            }
            UpdateRoomID(resetData.gameID);
            gameTime = resetData.gameTime;
            // Redraws the timer at once rather than waiting one second for the first countdown
            // tick.
            UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);
            GameController.Instance.lagProcessed = false;
            gameState = GameState.COUNTDOWN;
            StopCoroutine(countdownTimerCo);
            StartCoroutine(countdownTimerCo);
            // Asks the server for the current time so the local countdown can be corrected.
            SendCurrentTimeRequest();
            // Marks the stored reset as used so WaitForGameOver does not apply it a second time.
            if (resetData != null)
            {
                resetData.hasData = false;
            }
        }

        /// <summary>
        /// Deducts a server-side adjustment. If balance covers it, it is taken directly. If only
        /// balance plus inPlay covers it, an alert is shown and the stakes are cleared back to
        /// balance first, for example balance 50, inPlay 80 and data 100 gives 130 then 30.
        /// Otherwise balance is left as it is.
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
        /// Credits a transfer to the shared balance and announces the amount in the status line.
        /// </summary>
        public void UpdateTransferPointResponse(float data)
        {
            balance += data;
            UpdateBalance(balance);
            Debug.Log(data);
            UpdateStatusMsg("Rs." + data + " has been added to your balance.");
        }

        /// <summary>
        /// Applies the server's snapshot when joining. History and time are stored, then the method
        /// enters STOP_BETTING or COUNTDOWN depending on time left. It sets the bonus values, then
        /// starts the countdown coroutine and marks the session state.
        /// </summary>
        public void UpdateInitResponse(float bal, int inplay, string roomID, int gTime, string rules, int singleBetL,
            int doubleBetL, int tripleBetL, bool powerSpinM, int powerSpinV, List<GameUtil.SpinHistory> spinHistory,
            bool gameStarted, PreviousSpinDetails psd, string spinID, string nextSpin, int totalGameT, string cardData,
            int roundData)
        {
            firstGame = true;
            totalGameTime = totalGameT;
            UpdateNextSpinTxt(nextSpin);
            singleBetLimit = singleBetL;

            gameTime = gTime;
            // History keys run 0, 1, 2 and so on in the order the server sent the list.
            int i = 0;
            spinHistoryDict.Clear();
            foreach (GameUtil.SpinHistory history in spinHistory)
            {
                // Only the first history entry drives the previous-spin panel, through the same
                // lucky-number-minus-one lookup.
                if (i == 0)
                {
                    prevSpinPanel.UpdateMsg(horselist[int.Parse(history.luckyNo) - 1]);
                }
                spinHistoryDict.Add(i, history);
                i++;
            }
            scoreCard.ShowSpinHistory(spinHistoryDict);
            // Matches the countdown's stop at five seconds: joining with 4 seconds left goes
            // straight to STOP_BETTING, while 6 seconds opens betting.
            if (gameTime <= 5)
            {
                ChangeState(GameState.STOP_BETTING);
            }
            else
            {
                ChangeState(GameState.COUNTDOWN);
                SwitchToTrack(false);
                EnableBettingState();
            }
            UpdateBalance(balance);
            UpdateRoomID(spinID);
            UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);
            UpdateInPlayChips(inplay);
            // bonusValue falls back to 1 whenever the bonus flag is off, whatever value the server
            // sent.
            bonusSpin = powerSpinM;
            if (bonusSpin)
            {
                bonusValue = powerSpinV;
            }
            else
            {
                bonusValue = 1;
            }
            UpdateBalance(balance);
            // Started after the state is set, since the loop only runs in COUNTDOWN or
            // STOP_BETTING.
            countdownTimerCo = StartCountdown();
            StartCoroutine(countdownTimerCo);
            gameSpinState = GameSpinState.SESSION;
        }

        /// <summary>
        /// The server's figure replaces the local count outright and is redrawn at once.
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
        /// A result arrives before the timer ends. History is stored, any earlier pending wait is
        /// stopped, and a new WaitForGameOver begins. Marking SPINNING makes later resets wait
        /// until the race starts.
        /// </summary>
        public void UpdateLuckyResponse(string luckyNumber, bool hasWin, float betAmount, float winAmount,
            TotalWinAmount totalWinValue, List<GameUtil.SpinHistory> spinHistory, float bal, string gID, bool powerSpinM,
            int powerSpinV)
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
        /// Shows the server's balance and in-play figures without storing bal in balance, then
        /// empties seatBetDict and the board.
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
        /// Only records the bonus state; nothing on screen changes here.
        /// </summary>
        public void UpdateBonusResponse(bool powerMode, int powerValue)
        {
            bonusSpin = powerMode;
            bonusValue = powerValue;
        }

        /// <summary>
        /// Mirrors PopulateResetData but reads rData. It applies the reset now when the timer is at
        /// zero or no spin is pending, otherwise it keeps rData for WaitForGameOver. In the first
        /// round it also opens betting, because no result has scheduled that yet.
        /// </summary>
        public void UpdateResetResponse(ResetData rData)
        {
            // gameTimeR simply reads gameTime.
            if (gameTimeR == 0 || gameSpinState == GameSpinState.SESSION)
            {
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
                if (seatBetDict.Count > 0)
                {
                    previousBetDict.Clear();
                    foreach (KeyValuePair<string, int> cb in seatBetDict)
                    {
                        previousBetDict.Add(cb.Key, cb.Value);
                    }
                }
                UpdateRoomID(rData.gameID);
                gameTime = rData.gameTime;
                UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);
                GameController.Instance.lagProcessed = false;
                gameState = GameState.COUNTDOWN;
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
                // The reset object itself is kept and flagged; WaitForGameOver checks hasData
                // before applying it.
                resetData = rData;
                resetData.hasData = true;
            }
        }

        public void UpdateHistoryResponse(string cmd, SFSObject obj)
        {
        }

        /// <summary>
        /// A ticket id of "0" means the save failed. Otherwise the server balance is adopted, the
        /// ticket is announced, optionally printed, and recorded with the round's previous bets.
        /// The ticketID parameter hides the field of the same name, and this method does not set
        /// the field.
        /// </summary>
        public void UpdateBetSavedResponse(GameHistory ticketData, float bal, string ticketID, string nextSpinHis)
        {
            if (ticketID == "0")
            {
                UpdateStatusMsg(Constants_TZ.TICKET_SAVED_FAILED);
            }
            else
            {
                balance = bal;
                UpdateStatusMsg(Constants_TZ.TICKET_SAVED + ticketID);
                if (UIManager.Instance.printTicket)
                {
                    UIManager.Instance.printJob.CreateData(ticketData, PrinterComponents.PrintType.BETSAVED, 0);
                }
                multiBetHistory.Add(new MultiBet(gameID, ticketID, previousBetDict, string.Empty));
            }
            UpdateBalance(balance);
        }

        /// <summary>
        /// A ticket id of "0" means the claim was refused. On success the balance is adopted, and
        /// when both print flags are on every history entry whose ticketId string matches is
        /// printed as a claim.
        /// </summary>
        public void UpdateClaimTicketResponse(string ticketID, float bal)
        {
            if (ticketID == "0")
            {
                UpdateStatusMsg(Constants_TZ.INVALID_CLAIM);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_TZ.INVALID_CLAIM);
            }
            else
            {
                balance = bal;
                UpdateBalance(bal);
                UpdateStatusMsg(Constants_TZ.TICKET_CLAIMED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_TZ.TICKET_CLAIMED);
                if (UIManager.Instance.printTicket && UIManager.Instance.claimPrint)
                {
                    foreach (GameUtil.GameHistory game in GameController.Instance.gameHistory)
                    {
                        if (game.ticketId.ToString() == ticketID)
                        {
                            UIManager.Instance.printJob.CreateData(game, PrinterComponents.PrintType.CLAIM, 0);
                        }
                    }
                }
            }
            // Refreshes whichever info view is open so the claim shows: the game's own panel when
            // its history is visible, or the shared printer panel only on NORMAL devices while it
            // is active.
            switch (infoPanelType)
            {
                case GameUtil.InfoPanelType.UNIQUE:
                    if (infoPanel.gameHistoryCont.activeSelf)
                    {
                        infoPanel.OnHistoryPressed(true);
                    }
                    break;
                case GameUtil.InfoPanelType.COMMON:
                    if (deviceType == GameDeviceType.NORMAL &&
                               UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
                    {
                        UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel(true);
                    }
                    break;
            }
        }

        /// <summary>
        /// Only reports the server's auto-claim setting in the status line.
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
        /// When claim printing is on, history is downloaded first with ALL_CLAIM, and LoadData
        /// prints the tickets listed in allClaimTickets once the data arrives.
        /// </summary>
        public void UpdateClaimTodayTicketResponse(float bal)
        {
            UpdateBalance(bal);
            if (UIManager.Instance.printTicket && UIManager.Instance.claimPrint)
            {
                LoadHistory(PrinterComponents.PrintType.ALL_CLAIM);
            }
            UpdateStatusMsg(Constants_TZ.ALL_TICKETS_CLAIMED);
            UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_TZ.ALL_TICKETS_CLAIMED);
            switch (infoPanelType)
            {
                case GameUtil.InfoPanelType.UNIQUE:
                    if (infoPanel.gameHistoryCont.activeSelf)
                    {
                        infoPanel.OnHistoryPressed(true);
                    }
                    break;
                case GameUtil.InfoPanelType.COMMON:
                    if (deviceType == GameDeviceType.NORMAL &&
                               UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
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
        /// A ticket id of "0" means the cancel failed. On success the balance, messages, panels and
        /// optional cancel print are updated. In both cases the matching saved ticket is removed
        /// from multiBetHistory.
        /// </summary>
        public void UpdateDeleteResponse(string tid, float bal)
        {
            if (tid == "0")
            {
                UpdateStatusMsg(Constants_TZ.TICKET_CANCEL_FAILED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_TZ.TICKET_CANCEL_FAILED);
            }
            else
            {
                balance = bal;
                UpdateBalance(balance);
                UpdateStatusMsg(Constants_TZ.TICKET_CANCELED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_TZ.TICKET_CANCELED);
                switch (infoPanelType)
                {
                    case GameUtil.InfoPanelType.UNIQUE:
                        if (infoPanel.gameHistoryCont.activeSelf)
                        {
                            infoPanel.OnHistoryPressed(true);
                        }
                        break;
                    case GameUtil.InfoPanelType.COMMON:
                        if (deviceType == GameDeviceType.NORMAL &&
                                   UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
                        {
                            UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel(true);
                        }
                        break;
                }
                if (UIManager.Instance.printTicket && UIManager.Instance.cancelPrint)
                {
                    foreach (GameUtil.GameHistory game in GameController.Instance.gameHistory)
                    {
                        if (game.ticketId.ToString() == tid)
                        {
                            UIManager.Instance.printJob.CreateData(game, PrinterComponents.PrintType.CANCEL, 0);
                        }
                    }
                }
            }
            // If several entries share the id the last one found is removed; with no match,
            // List.Remove(null) just returns false.
            MultiBet mlBetInfo = null;
            foreach (MultiBet mlBet in multiBetHistory)
            {
                if (mlBet.ticketID == tid)
                {
                    mlBetInfo = mlBet;
                }
            }
            multiBetHistory.Remove(mlBetInfo);
        }

        /// <summary>
        /// The server's seat amounts overwrite the local ones; Remove followed by Add acts as a
        /// plain assignment, so a seat listed twice keeps its later amount.
        /// </summary>
        public void UpdateRebetResponse(ISFSArray seatsChipsArr, float bal, int betInplay)
        {
            if (seatsChipsArr != null && seatsChipsArr.Count > 0)
            {
                foreach (SFSObject dt in seatsChipsArr)
                {
                    string seat = dt.GetText("seat");
                    int chip = dt.GetInt("bet");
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
        /// Same overwrite pattern as the rebet response, for a server-confirmed array of bets.
        /// </summary>
        public void UpdateBetArrResponse(ISFSArray bets, int betInplay, float bal)
        {
            if (bets != null && bets.Count > 0)
            {
                foreach (SFSObject dt in bets)
                {
                    int chip = dt.GetInt("bet");
                    string seat = dt.GetText("seat");
                    UpdateChipsOnSeat(seat, chip);
                    seatBetDict.Remove(seat);
                    seatBetDict.Add(seat, chip);
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        /// <summary>
        /// Seats that come back with 0 chips are dropped from seatBetDict. Once no seat is left,
        /// the clear, double and bet buttons are disabled.
        /// </summary>
        public void UpdateClrMbResponse(ISFSArray undobets, float bal, int betInplay)
        {
            if (undobets != null && undobets.Count > 0)
            {
                foreach (SFSObject dt in undobets)
                {
                    int chip = dt.GetInt("bet");
                    string seat = dt.GetText("seat");
                    UpdateChipsOnSeat(seat, chip);
                    seatBetDict.Remove(seat);
                    if (chip > 0)
                    {
                        seatBetDict.Add(seat, chip);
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
        /// Same overwrite pattern for a server-confirmed set of random bets.
        /// </summary>
        public void UpdateRandomBetResponse(ISFSArray randomBets, float bal, int betInplay)
        {
            if (randomBets != null && randomBets.Count > 0)
            {
                foreach (SFSObject dt in randomBets)
                {
                    int chip = dt.GetInt("bet");
                    string seat = dt.GetText("seat");
                    UpdateChipsOnSeat(seat, chip);
                    seatBetDict.Remove(seat);
                    seatBetDict.Add(seat, chip);
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        public void UpdatePaySlipResponse(string cmd, SFSObject obj)
        {
        }

        /// <summary>
        /// A positive in-play figure from the server marks the bets saved for the three-second
        /// message. Zero means nothing was taken, so the local stakes are returned through
        /// SendClearRequest.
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
        /// Reports a refused bet in the status line; balances are left as they are.
        /// </summary>
        public void UpdateBetErrorResponse()
        {
            UpdateStatusMsg(Constants_TZ.BET_NOT_ACCEPTED);
        }

        public void UpdateStopBettingResponse()
        {
            // The blocker goes up as soon as the server stops betting, before the local countdown
            // reaches its own five-second stop.
            EnableBlocker(true);
            switch (deviceType)
            {
                case GameDeviceType.NORMAL:
                    SendAllBetRequest();
                    // The chips are sent, so the local close at five seconds gives none of them back.
                    inPlay = 0;
                    break;

                // PRINT devices only send through the bet button, so nothing beyond the blocker
                // happens here.
                case GameDeviceType.PRINT:
                    break;
            }
        }

        /// <summary>
        /// Reports the refusal, returns local stakes while still counting down, then shows the
        /// server's balance.
        /// </summary>
        public void UpdateBetNotSavedResponse(float bal)
        {
            UpdateStatusMsg(Constants_TZ.BET_NOT_ACCEPTED);
            SendClearRequest();
            UpdateBalance(bal);
        }

        /// <summary>
        /// Handle of the running countdown iterator, kept so a reset can stop it before starting a
        /// fresh one.
        /// </summary>
        private IEnumerator countdownTimerCo;

        /// <summary>
        /// Ticks once per second until time runs out or the state leaves COUNTDOWN and
        /// STOP_BETTING. Each milestone is an exact match, so a server time correction that jumps
        /// past a value skips that event. For example, 6 becomes 5, which shows no-more-play and
        /// enters STOP_BETTING, and the loop continues because STOP_BETTING still qualifies.
        /// </summary>
        public IEnumerator StartCountdown()
        {
            while (gameTime > 0 && (gameState == GameState.COUNTDOWN || gameState == GameState.STOP_BETTING))
            {
                yield return new WaitForSeconds(1f);
                UpdateGameTimer(1, false);
                // Effectively fires only at exactly 15 seconds; the outer test just narrows the
                // range first.
                if (gameTime <= 15)
                {
                    if (gameTime == 15)
                    {
                        PlayMusic(GameUtil.Music.FINAL_CHANCE);
                        UpdateStatusMsg(Constants_TZ.LAST_CHANCE);
                    }
                }
                if (gameTime <= 5)
                {
                    if (gameTime == 5)
                    {
                        UpdateStatusMsg(Constants_TZ.NO_MORE_PLAY);
                        ChangeState(GameState.STOP_BETTING);
                    }
                }
                // betSaved holds whatever the last UpdateBetResponse reported by this point.
                if (gameTime == 3 && deviceType == GameDeviceType.NORMAL)
                {
                    if (betSaved)
                    {
                        UpdateStatusMsg(Constants_TZ.BET_ACCEPTED);
                    }
                    else
                    {
                        UpdateStatusMsg(Constants_TZ.BET_NOT_ACCEPTED);
                    }
                }
                // At two seconds the track starts its own pre-race countdown.
                if (gameTime == 2)
                {
                    trackSection.StartCountDown();
                }
                // STOP_COUNTDOWN has no case in ChangeState, so this only records it and ends the
                // loop; WaitForGameOver, if pending, now sees gameTime at zero.
                if (gameTime <= 0)
                {
                    ChangeState(GameState.STOP_COUNTDOWN);
                }
            }
        }

        /// <summary>
        /// Subtracts and clamps at zero, for example 2 minus 5 gives 0. hide skips the redraw while
        /// still changing the count.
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
                {
                    UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);
                }
            }
        }

        /// <summary>
        /// MIN_SEC shows 125 as "02:05", while SEC pads to three digits, so 7 shows as "007". The
        /// fill reduces to secs divided by totalGameTime, for example 30 of 120 gives 0.25. Float
        /// division means a zero total raises no exception.
        /// </summary>
        private void UpdateTimer(float secs, GameUtil.TimeFormat timeFormat)
        {
            switch (timeFormat)
            {
                case GameUtil.TimeFormat.MIN_SEC:
                    var minutes = Mathf.Floor(secs / 60);
                    var seconds = secs - (minutes * 60);
                    timerTxt.UpdateTimer(minutes.ToString("00") + ":" + seconds.ToString("00"), false);
                    break;

                case GameUtil.TimeFormat.SEC:
                    timerTxt.UpdateTimer(secs.ToString("000"), true);
                    break;
            }
            timerBG.fillAmount = (1 - (1 - ((float)secs / (float)totalGameTime)));
        }

        /// <summary>
        /// Sends the "current_time" extension command, carrying the same name inside the payload
        /// under "cmd".
        /// </summary>
        public void SendCurrentTimeRequest()
        {
            ISFSObject data1;
            data1 = new SFSObject();
            data1.PutUtfString("cmd", "current_time");
            SFSConnect.Instance.SendExtensionRequest("current_time", data1);
        }

        /// <summary>
        /// Snapshots the current bets into previousBetDict and enables repeat, but only when there
        /// are bets. Then it sends every seat and amount as a "bets" array, even when that array is
        /// empty. long.Parse throws FormatException if GameController's spinID is not a whole
        /// number.
        /// </summary>
        public void SendAllBetRequest()
        {
            if (seatBetDict.Count > 0)
            {
                EnablePlayButton(GameUtil.ButtonType.REPEAT, true);
                previousBetDict.Clear();
                foreach (KeyValuePair<string, int> item in seatBetDict)
                {
                    previousBetDict.Add(item.Key, item.Value);
                }
            }
            ISFSArray bets = new SFSArray();
            foreach (var kvpair in seatBetDict)
            {
                ISFSObject pair = new SFSObject();
                pair.PutText("seat", kvpair.Key);
                pair.PutInt("bet", kvpair.Value);
                bets.AddSFSObject(pair);
            }

            ISFSObject data1 = new SFSObject();
            data1.PutSFSArray("bets", bets);
            data1.PutUtfString("cmd", "bet");
            data1.PutLong("game_id", long.Parse(GameController.Instance.spinID));

            // NORMAL devices send "bet" and PRINT devices send "PRINTER_BET"; the payload is the
            // same for both.
            switch (deviceType)
            {
                case GameDeviceType.NORMAL:
                    SFSConnect.Instance.SendExtensionRequest("bet", data1);
                    break;
                case GameDeviceType.PRINT:
                    SFSConnect.Instance.SendExtensionRequest("PRINTER_BET", data1);
                    break;
            }
        }

        /// <summary>
        /// Sets the seat button's displayed total to chip, an absolute amount rather than an
        /// increment. The seat's GameObject must exist and be active, since GameObject.Find returns
        /// null otherwise and GetComponent would then throw.
        /// </summary>
        private void UpdateChipsOnSeat(string seatNo, int chip)
        {
            EnableWinLabel(false);
            if (GameObject.Find(seatNo).GetComponent<Button_TZ>())
            {
                Button_TZ btnChips = GameObject.Find(seatNo).GetComponent<Button_TZ>();
                btnChips.ValueUpdates(chip, false);
            }
        }

        /// <summary>
        /// Adds the selected chip to a seat. Validation throws before any value changes, so a
        /// refused bet leaves everything as it was. For example, balance 100, chip 10 and seat "3"
        /// holding 20 gives balance 90, inPlay up by 10 and seat 30.
        /// </summary>
        public void SendBetRequest(string seat, System.Action<Exception> onError)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                    int chipData = betChipsController.curSelectedChip;
                    ValidateSingleBet(chipData, seat);
                    inPlay += chipData;
                    balance -= chipData;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                    int chips = 0;
                    if (seatBetDict.ContainsKey(seat))
                    {
                        chips = seatBetDict[seat];
                    }
                    chips += chipData;
                    seatBetDict[seat] = chips;
                    UpdateChipsOnSeat(seat, chips);
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    onError(e);
                }
            }
        }

        /// <summary>
        /// Sets a seat to an absolute amount, validating only the difference. A seat holding 30
        /// moved to 50 checks 20, refunds 30 and charges 50. Moving it to 10 checks minus 20, which
        /// always passes the balance test, and returns 20.
        /// </summary>
        public void SendBetRequest(string seat, int currentBet, System.Action<Exception> onError)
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
        /// Replaces the previous random bets. Their seats are emptied only when the new array has
        /// entries, but prevRandBets is refunded either way. Each new single-character seat above
        /// singleBetLimit is skipped, for example prevRandBets 40 with "1":20 accepted and "2"
        /// skipped gives balance up 40 then down 20.
        /// </summary>
        public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets,
            List<string> prevBetSeatList)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                if (betArray.Count > 0)
                {
                    foreach (string item in prevBetSeatList)
                    {
                        seatBetDict.Remove(item);
                        UpdateChipsOnSeat(item, 0);
                    }
                }

                ISFSObject data1 = new SFSObject();
                data1.PutSFSArray("bets", betArray);
                data1.PutInt("section", section);
                data1.PutInt("tab_index", tripleBetTabIndex);
                data1.PutUtfString("cmd", "randomBet");

                // The previous random stake is returned before the new one is charged, so only the
                // difference affects balance overall.
                balance += prevRandBets;
                inPlay -= prevRandBets;

                int currentBet = 0;
                bool maxLimitReached = false;
                if (betArray != null && betArray.Count > 0)
                {
                    foreach (SFSObject dt in betArray)
                    {
                        bool maxlimit = false;
                        int chip = dt.GetInt("bet");
                        string seat = dt.GetText("seat");
                        int length = seat.Length;
                        if (length == 1)
                        {
                            if (chip > singleBetLimit)
                            {
                                maxlimit = true;
                            }
                        }
                        if (!maxlimit)
                        {
                            seatBetDict[seat] = chip;
                            UpdateChipsOnSeat(seat, chip);
                            currentBet += chip;
                        }
                        else
                        {
                            maxLimitReached = maxlimit;
                        }
                    }
                }
                balance -= currentBet;
                inPlay += currentBet;
                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);
                if (maxLimitReached)
                {
                    UpdateStatusMsg(Constants_TZ.MAX_LIMIT_REACHED);
                }
            }
        }

        /// <summary>
        /// Doubles seats in the dictionary's enumeration order while the running total of their
        /// amounts stays within balance. With balance 50 and A=20, B=40, C=5, the totals are 20, 60
        /// and 65, so only A doubles. The extra charge equals each doubled seat's old amount, and
        /// single-character seats whose doubled amount exceeds the limit are skipped.
        /// </summary>
        public void SendDoubleRequest(System.Action<Exception> onError)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                    ValidateDoubleBet();
                    int chipsRequired = 0;
                    List<string> doubleSeats = new List<string>();
                    foreach (KeyValuePair<string, int> cb in seatBetDict)
                    {
                        chipsRequired += cb.Value;
                        if (chipsRequired <= balance)
                        {
                            doubleSeats.Add(cb.Key);
                        }
                    }
                    Debug.Log("chipsRequired after: " + chipsRequired);
                    int currentBet = 0;
                    bool maxLimitReached = false;
                    foreach (string cbSeats in doubleSeats)
                    {
                        bool maxlimit = false;
                        int chip = 0;
                        if (seatBetDict.ContainsKey(cbSeats))
                        {
                            chip = seatBetDict[cbSeats];
                        }
                        int length = cbSeats.Length;
                        if (length == 1)
                        {
                            int doublePrevChip = chip * 2;
                            if (doublePrevChip > singleBetLimit)
                            {
                                maxlimit = true;
                            }
                        }
                        if (!maxlimit)
                        {
                            int doublePrevChip = chip * 2;
                            UpdateChipsOnSeat(cbSeats, doublePrevChip);
                            seatBetDict[cbSeats] = doublePrevChip;
                            currentBet += chip;
                        }
                        else
                        {
                            maxLimitReached = maxlimit;
                        }
                    }

                    Debug.Log("chipsRequired: " + chipsRequired + ", balance: " + balance);
                    // chipsRequired is the total of every seat, so this reports a shortfall
                    // whenever some seats were left undoubled.
                    if (chipsRequired > balance)
                    {
                        UpdateStatusMsg(Constants_TZ.NOT_ENOUGH_POINTS);
                    }
                    if (maxLimitReached)
                    {
                        UpdateStatusMsg(Constants_TZ.MAX_LIMIT_REACHED);
                    }
                    balance -= currentBet;
                    inPlay += currentBet;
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
        /// Swaps the current board for previousBetDict. The previous total is checked against
        /// balance before current chips are returned. With balance 100, 30 on the board and a
        /// previous total of 80, balance goes to 130, then 50 with inPlay 80. No seat limit is
        /// applied, and repeat is disabled afterwards.
        /// </summary>
        public void SendRebetRequest(System.Action<Exception> onError)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                    ValidateRebet();
                    int totalPrevAmju = 0;
                    int currentBet = 0;
                    List<string> rebetSeatsList = new List<string>();
                    foreach (KeyValuePair<string, int> cb in seatBetDict)
                    {
                        totalPrevAmju += cb.Value;
                        rebetSeatsList.Add(cb.Key);
                    }
                    // Each seat is zeroed and its button redrawn empty before the dictionary is
                    // cleared, so no old chip display survives the swap.
                    foreach (string item in rebetSeatsList)
                    {
                        seatBetDict[item] = 0;
                        UpdateChipsOnSeat(item, 0);
                    }
                    balance += totalPrevAmju;
                    inPlay -= totalPrevAmju;
                    seatBetDict.Clear();
                    foreach (KeyValuePair<string, int> cb in previousBetDict)
                    {
                        int betAmount = cb.Value;
                        string seatNo = cb.Key;
                        UpdateChipsOnSeat(seatNo, betAmount);
                        seatBetDict[seatNo] = betAmount;
                        currentBet += betAmount;
                    }
                    balance -= currentBet;
                    inPlay += currentBet;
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
        /// Places the selected chip on all five even seats "0" to "8" or all five odd seats "1" to
        /// "9", on top of what each already holds. Any other button type places nothing and charges
        /// nothing.
        /// </summary>
        public void SendBetArrayRequest(int section, bool row, int tab, ButtonType bType,
            System.Action<Exception> onError)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                    int chipsRequired = 0;
                    int chipsData = betChipsController.curSelectedChip;
                    string seatNo = null;
                    // Validation covers every target seat before the loop, so a refused seat means
                    // no chips are placed on any of them.
                    ValidateOEBet(bType);
                    for (int i = 0; i < 10; i++)
                    {
                        seatNo = null;
                        switch (bType)
                        {
                            case GameUtil.ButtonType.EVEN:
                                if (i % 2 == 0)
                                {
                                    seatNo = i.ToString();
                                    chipsData = betChipsController.curSelectedChip;
                                    if (seatBetDict.ContainsKey(seatNo))
                                    {
                                        chipsData += seatBetDict[seatNo];
                                    }
                                    UpdateChipsOnSeat(seatNo, chipsData);
                                    seatBetDict[seatNo] = chipsData;
                                    chipsRequired += betChipsController.curSelectedChip;
                                }
                                break;
                            case GameUtil.ButtonType.ODD:
                                if (i % 2 != 0)
                                {
                                    seatNo = i.ToString();
                                    chipsData = betChipsController.curSelectedChip;
                                    if (seatBetDict.ContainsKey(seatNo))
                                    {
                                        chipsData += seatBetDict[seatNo];
                                    }
                                    UpdateChipsOnSeat(seatNo, chipsData);
                                    seatBetDict[seatNo] = chipsData;
                                    chipsRequired += betChipsController.curSelectedChip;
                                }
                                break;
                        }
                    }

                    balance -= chipsRequired;
                    inPlay += chipsRequired;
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
        /// Balance is checked against the new chips alone; the seat limit is checked against the
        /// seat's total after the bet and only for single-character seats. With a limit of 500,
        /// seat "7" holding 480 plus 30 gives 510 and throws MaxLimitReachedException.
        /// </summary>
        private void ValidateSingleBet(int bet, string seat)
        {
            int chips = bet;
            if (chips > balance)
            {
                throw new NotEnoughCoinsException();
            }
            if (seatBetDict.ContainsKey(seat))
            {
                chips += seatBetDict[seat];
            }
            int length = seat.Length;
            if (length == 1)
            {
                if (chips > singleBetLimit)
                {
                    throw new MaxLimitReachedException();
                }
            }
        }

        /// <summary>
        /// Uses the same running-total rule as SendDoubleRequest, so it throws only when even the
        /// first seat's amount exceeds balance. An empty seatBetDict also throws
        /// NotEnoughCoinsException.
        /// </summary>
        public void ValidateDoubleBet()
        {
            int chipsRequired = 0;
            List<string> doubleSeats = new List<string>();
            foreach (KeyValuePair<string, int> cb in seatBetDict)
            {
                chipsRequired += cb.Value;
                if (chipsRequired <= balance)
                {
                    doubleSeats.Add(cb.Key);
                }
            }
            if (doubleSeats.Count <= 0)
            {
                throw new NotEnoughCoinsException();
            }
        }

        /// <summary>
        /// Sums the saved bets and compares them with balance as it stands; an empty
        /// previousBetDict totals 0 and always passes.
        /// </summary>
        public void ValidateRebet()
        {
            int totalPrevAmju = 0;
            foreach (KeyValuePair<string, int> cb in previousBetDict)
            {
                totalPrevAmju += cb.Value;
            }
            if (totalPrevAmju > balance)
            {
                throw new NotEnoughCoinsException();
            }
        }

        /// <summary>
        /// Five times the selected chip must fit in balance, for example a chip of 20 needs 100.
        /// Each target seat is then run through ValidateSingleBet, and the first failure is logged
        /// and rethrown to the caller.
        /// </summary>
        private void ValidateOEBet(ButtonType bType)
        {
            int chipsRequired = betChipsController.curSelectedChip * 5;
            if (chipsRequired > balance)
            {
                throw new NotEnoughCoinsException();
            }
            List<string> seatList = new List<string>();
            seatList.Clear();
            // Each case adds only its own five seats, so the limit is checked on the seats being
            // bet.
            for (int i = 0; i < 10; i++)
            {
                string seatNo = null;
                switch (bType)
                {
                    case GameUtil.ButtonType.EVEN:
                        if (i % 2 == 0)
                        {
                            seatNo = i.ToString();
                            seatList.Add(seatNo);
                        }
                        break;
                    case GameUtil.ButtonType.ODD:
                        if (i % 2 != 0)
                        {
                            seatNo = i.ToString();
                            seatList.Add(seatNo);
                        }
                        break;
                }
            }
            foreach (string item in seatList)
            {
                int chips = betChipsController.curSelectedChip;
                try
                {
                    ValidateSingleBet(chips, item);
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    throw e;
                }
            }
        }

        /// <summary>
        /// Acts only in COUNTDOWN. NORMAL devices always return inPlay to balance. PRINT devices
        /// drop inPlay without a refund when betClr is set, so balance 70 with inPlay 30 stays at
        /// 70; otherwise they refund it. The board is cleared either way, and repeat reappears if
        /// earlier bets exist.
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
                }
                Clear();
                // Disabling REPEAT here also brings the clear button back into view, through
                // SwitchRepeat.
                EnablePlayButton(GameUtil.ButtonType.REPEAT, previousBetDict.Count > 0 ? true : false);
            }
        }

        /// <summary>
        /// Returns the last chip placed on one seat, with no state check. The seat keeps its entry
        /// even when it drops to 0, and seatBetDict[seat] throws KeyNotFoundException if the seat
        /// was never bet.
        /// </summary>
        public void SendClearSingleBetRequest(int lastBet, string seat)
        {
            balance += lastBet;
            inPlay -= lastBet;
            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);
            if (lastBet > 0)
            {
                int chipsAmount = seatBetDict[seat];
                chipsAmount -= lastBet;
                seatBetDict[seat] = chipsAmount;
                OnUndo(seat, chipsAmount);
            }
        }

        /// <summary>
        /// Same name lookup as UpdateChipsOnSeat; the button receives the remaining net amount
        /// through OnUndo.
        /// </summary>
        private void OnUndo(string seat, int netChips)
        {
            if (GameObject.Find(seat).GetComponent<Button_TZ>())
            {
                Button_TZ btnChips = GameObject.Find(seat).GetComponent<Button_TZ>();
                btnChips.OnUndo(netChips);
            }
        }

        /// <summary>
        /// Takes each listed amount off its seat and refunds the total. With seat "2" holding 30
        /// and "4" holding 10, undoing 10 from each leaves 20 and 0 and returns 20. Listed seats
        /// must already be in seatBetDict, and zeroed seats stay in it.
        /// </summary>
        public void SendUndoGroupBetRequest(Dictionary<string, int> betArray)
        {
            int chips;
            int deductBalance = 0;
            if (betArray != null && betArray.Count > 0)
            {
                foreach (KeyValuePair<string, int> cb in betArray)
                {
                    int bet = cb.Value;
                    string seatNo = cb.Key;
                    deductBalance += bet;
                    chips = seatBetDict[seatNo];
                    chips -= bet;
                    seatBetDict[seatNo] = chips;
                    OnUndo(seatNo, chips);
                }
            }
            balance += deductBalance;
            inPlay -= deductBalance;
            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);
            if (seatBetDict.Count <= 0)
            {
                EnablePlayButton(GameUtil.ButtonType.CLEAR, false);
                EnablePlayButton(GameUtil.ButtonType.DOUBLE, false);
                EnablePlayButton(GameUtil.ButtonType.BET, false);
            }
        }

        /// <summary>
        /// Rebuilds the index-to-history map with keys 0 to n-1 in list order; SHOWING_RESULT
        /// passes it to the score card.
        /// </summary>
        private void UpdateSpinHistory(List<GameUtil.SpinHistory> dt)
        {
            spinHistoryDict.Clear();
            int i = 0;
            foreach (GameUtil.SpinHistory history in dt)
            {
                spinHistoryDict.Add(i, history);
                i++;
            }
        }

        /// <summary>
        /// Stops the race, every coroutine of this component and the wheel sound. A pending Invoke
        /// of EnableBettingState is not a coroutine, so StopAllCoroutines leaves it scheduled.
        /// </summary>
        public void StopGame()
        {
            trackSection.Reset();
            StopAllCoroutines();
            audioManager.StopWheelSpin();
            gameState = GameState.STOP_COUNTDOWN;
        }

        /// <summary>
        /// Clears history, bets and chip selection, but leaves balance and inPlay untouched.
        /// </summary>
        public void ClearGame()
        {
            ClearSpinHistory();
            Clear();
            betChipsController.ResetChips();
            betChipsController.SelectChip(0);
        }

        /// <summary>
        /// Empties the bet dictionary before ResetBetButtons runs, so that call always finds zero
        /// chips and disables clear, double and bet.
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
        /// Blanks every button's display, then totals the chips still recorded for those buttons'
        /// seats. With nothing left, clear, double and bet are disabled, while info is always
        /// re-enabled.
        /// </summary>
        public void ResetBetButtons()
        {
            int chipsOnBoard = 0;
            foreach (Button_TZ item in betButtons)
            {
                item.Clear();
                if (seatBetDict.ContainsKey(item.seat))
                {
                    chipsOnBoard += seatBetDict[item.seat];
                }
            }
            if (chipsOnBoard <= 0)
            {
                EnablePlayButton(GameUtil.ButtonType.CLEAR, false);
                EnablePlayButton(GameUtil.ButtonType.DOUBLE, false);
                EnablePlayButton(GameUtil.ButtonType.BET, false);
            }
            EnablePlayButton(GameUtil.ButtonType.INFO, true);
        }

        /// <summary>
        /// Requests today's ticket history. The date value is local midnight today measured from
        /// the Unix epoch in TotalMilliseconds and formatted without decimals. The same value is
        /// sent as both from and to, alongside the current UTC time. Parameters are concatenated
        /// into the URL without escaping.
        /// </summary>
        public void LoadHistory(PrinterComponents.PrintType printType)
        {
            DateTime unixEpoch = new DateTime(1970, 1, 1);
            DateTime myDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            TimeSpan unixTimeSpan = myDate - unixEpoch;
            string unixTimeSeconds = unixTimeSpan.TotalMilliseconds.ToString("####");
            string currentTime = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            string gHis = GameController.baseURL + "printerGameResultREST/index?username=" + GameController.Instance.userName + "&game=" + gameID + "&gametype=" + UIManager.Instance.gameTimerIndex + "&fromDate=" + unixTimeSeconds + "&toDate=" + unixTimeSeconds + "&time=" + currentTime;
            Debug.Log(gHis);
            StartCoroutine(LoadData(gHis, printType));
        }

        /// <summary>
        /// Returns the response text once the request is done, otherwise a fixed placeholder;
        /// LoadData calls it only after isDone.
        /// </summary>
        private string jsonData(WWW url)
        {
            if (url.isDone)
            {
                return url.text;
            }
            return "not loaded";
        }

        /// <summary>
        /// Polls the request each frame, parses it with LitJson and replaces GameController's
        /// gameHistory with one entry per item under "data". The explicit JsonData casts expect
        /// each field's exact type, so a prize sent as a whole number instead of a double fails the
        /// cast.
        /// </summary>
        private IEnumerator LoadData(string url, PrinterComponents.PrintType printType)
        {
            string data = string.Empty;
            WWW www = new WWW(url);
            while (!www.isDone)
            {
                yield return null;
            }
            data = jsonData(www);
            JsonData jData1 = JsonMapper.ToObject(data);
            JsonData jData = jData1["data"];
            GameController.Instance.gameHistory.Clear();
            for (int i = 0; i < jData.Count; i++)
            {
                int tId = (int)jData[i]["ticketId"];
                int pCs = (int)jData[i]["playedChips"];
                int wCs = (int)jData[i]["winChips"];
                bool claimedd = (bool)jData[i]["claimed"];
                int gameIdd = (int)jData[i]["gameId"];
                double comm = (double)jData[i]["galrilixPoints"];
                string LN = (string)jData[i]["luckyNo"];
                int PSV = (int)jData[i]["bonusSpinVal"];
                // Every entry gets the draw time from the nextSpinHis field, not from the JSON;
                // this local also hides the drawTime label field.
                string drawTime = nextSpinHis;
                string ticketTime = (string)jData[i]["ticketTime"];
                bool canceled = (bool)jData[i]["cancelled"];
                bool hasBonus = (bool)jData[i]["bonusSpin"];
                int sPoint = (int)jData[i]["startChips"];
                int ePoint = (int)jData[i]["endChips"];

                List<Bets> sb = new List<Bets>();
                List<Bets> db = new List<Bets>();
                List<Bets> tb = new List<Bets>();
                List<GroupBets> gb = new List<GroupBets>();

                // Same midpoint splice as UpdateRoomID: "1234" becomes "12"+mark+"34", and a
                // one-digit id gets the mark in front.
                string gId = gameIdd.ToString();
                int a = gId.Length / 2;
                string b = gId.Substring(0, a);
                string c = gId.Substring(a, gId.Length - a);
                gId = b + gameIDMark + c;

                for (int j = 0; j < jData[i]["bets"].Count; j++)
                {
                    string seat = (string)jData[i]["bets"][j]["seatNo"];
                    int chip = (int)jData[i]["bets"][j]["chips"];
                    Debug.Log(jData[i]["bets"][j]);
                    double prizes = (double)jData[i]["bets"][j]["prize"];
                    Bets sNd = new Bets(seat, chip, prizes);
                    // Seat name length sorts the bets into one, two and three character groups;
                    // bets with any other length are left out of the history entry.
                    if (seat.Length == 1)
                    {
                        sb.Add(sNd);
                    }
                    else if (seat.Length == 2)
                    {
                        db.Add(sNd);
                    }
                    else if (seat.Length == 3)
                    {
                        tb.Add(sNd);
                    }
                }

                // Within a group, seats all have the same length, so digit-only seat names sort in
                // numeric order.
                sb.Sort((x, y) => x.seatNo.CompareTo(y.seatNo));
                db.Sort((x, y) => x.seatNo.CompareTo(y.seatNo));
                tb.Sort((x, y) => x.seatNo.CompareTo(y.seatNo));

                for (int k = 0; k < jData[i]["groupBets"].Count; k++)
                {
                    string grp = (string)jData[i]["groupBets"][k]["group"];
                    string seat = (string)jData[i]["groupBets"][k]["seatNo"];
                    int chip = (int)jData[i]["groupBets"][k]["chips"];
                    double prize = (double)jData[i]["groupBets"][k]["prize"];
                    GroupBets dgb = new GroupBets(grp, seat, chip, prize);
                    gb.Add(dgb);
                }

                GameHistory gh = new GameHistory(gId, pCs, wCs, claimedd, tId, sb, db,
                    tb, LN, PSV, drawTime, ticketTime, canceled, comm, gb, hasBonus, sPoint, ePoint);
                GameController.Instance.gameHistory.Add(gh);
            }
            // With printing on, BETSAVED prints the history entry matching the ticketID field,
            // AUTO_CLAIM prints every entry of this game, and ALL_CLAIM prints the ids listed in
            // allClaimTickets.
            if (UIManager.Instance.printTicket)
            {
                switch (printType)
                {
                    case PrinterComponents.PrintType.BETSAVED:
                        foreach (GameUtil.GameHistory game in GameController.Instance.gameHistory)
                        {
                            if (game.ticketId.ToString() == ticketID)
                            {
                                UIManager.Instance.printJob.CreateData(game, printType, 0);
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
        /// The index passed to the printer counts only the tickets actually printed for this game,
        /// starting at 0.
        /// </summary>
        private void PrintTickets(PrinterComponents.PrintType printType)
        {
            int i = 0;
            foreach (GameUtil.GameHistory gameHis in GameController.Instance.gameHistory)
            {
                if (gameHis.gameId == gameID)
                {
                    UIManager.Instance.printJob.CreateData(gameHis, printType, i);
                    i++;
                }
            }
        }

        /// <summary>
        /// The index is the ticket's position in allClaimTickets, so a listed id missing from
        /// history still uses up its number. With [7, 9] and only 9 present, 9 prints with index 1.
        /// </summary>
        private void PrintAllTickets(PrinterComponents.PrintType printType)
        {
            for (int i = 0; i < allClaimTickets.Count; i++)
            {
                foreach (GameUtil.GameHistory gameHis in GameController.Instance.gameHistory)
                {
                    if (gameHis.ticketId == allClaimTickets[i])
                    {
                        UIManager.Instance.printJob.CreateData(gameHis, printType, i);
                    }
                }
            }
        }

        #endregion GameCentral Functions

        #region Setter Getters

        /// <summary>
        /// Reads and writes the chip controller's selection directly; this class keeps no copy.
        /// </summary>
        public int curChip
        {
            get
            {
                return betChipsController.curSelectedChip;
            }
            set
            {
                betChipsController.curSelectedChip = value;
            }
        }

        /// <summary>
        /// Exposes gameTime itself; UpdateResetResponse reads it through this property.
        /// </summary>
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
        /// Seat name to chip total for the current round; null until the INITIATED case creates it.
        /// </summary>
        public Dictionary<string, int> seatBetDict { get; set; }

        /// <summary>
        /// Ticket ids that PrintAllTickets looks up in GameController's gameHistory for an
        /// ALL_CLAIM print.
        /// </summary>
        public List<int> allClaimTickets = new List<int>();

        /// <summary>
        /// Last submitted or reset-time bets, copied from seatBetDict; the source for repeat and
        /// for each saved ticket's record.
        /// </summary>
        public Dictionary<string, int> previousBetDict = new Dictionary<string, int>();

        /// <summary>
        /// Stored on the GameController singleton, so changes made there show up here and the
        /// reverse.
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

        /// <summary>
        /// Also stored on the GameController singleton; this class reads and writes it only through
        /// this property.
        /// </summary>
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
        /// Keyed 0, 1, 2 and so on in server order, and rebuilt in full on every init and lucky
        /// response.
        /// </summary>
        Dictionary<int, SpinHistory> spinHistoryDict = new Dictionary<int, SpinHistory>();

        /// <summary>
        /// Tickets saved this round. EnableBettingState empties the list, and UpdateDeleteResponse
        /// removes a ticket when it is cancelled.
        /// </summary>
        public List<MultiBet> multiBetHistory = new List<MultiBet>();

        #endregion Setter Getters
    }
}
