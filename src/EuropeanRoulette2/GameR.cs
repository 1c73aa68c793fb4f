/*
 * Runs one roulette table screen: server callbacks arrive through the GameCentre methods, and the
 * code moves the player's balance and in-play chips locally as chips are placed, doubled, repeated
 * or cleared. The current round's bets live in seatBetDict and groupBetDict, and a copy kept in
 * previousBet and previousGroupBet drives the Repeat button. A countdown coroutine lowers gameTime
 * once per second and closes betting at five seconds. WaitForGameOver then waits for zero before
 * spinning the wheel and starting the Highlight and Res coroutines that reveal the result. A reset
 * that arrives mid-spin is parked in resetData and replayed by PopulateResetData once the wheel
 * starts. InitGame must run first, because it creates the bet dictionaries and wires every button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using GameUtil;
using Aptitude;
using UnityEngine.EventSystems;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using LitJson;
using System.Globalization;
using System.Threading;


namespace EuropeanRoulette2

{
    /// <summary>
    /// Unity component for one table, driven both by server responses (Update…Response) and by
    /// player input (Send…Request, button handlers); most state changes happen only while gameState
    /// is COUNTDOWN.
    /// </summary>
    public class GameR : MonoBehaviour, GameCentre
    {
        /// <summary>
        /// Spin results keyed by their position in the server list (0, 1, 2, …). The dictionary is
        /// rebuilt whole on each init or lucky response, and ShowSpinHistory passes the keys to the
        /// score card as slot indexes.
        /// </summary>
        private Dictionary<int, SpinHistory> spinHistoryDict = new Dictionary<int, SpinHistory>();
        /// <summary>
        /// Static, so these lists are shared by every GameR instance rather than owned by one
        /// table.
        /// </summary>
        public static List<Button_RT> betButtons = new List<Button_RT>();
        public static List<GroupButton_RT> grpBetButtons = new List<GroupButton_RT>();

        /// <summary>
        /// COUNTDOWN is the only state in which bet, double, repeat and clear requests act.
        /// StartCountdown sets STOP_BETTING at five seconds and STOP_COUNTDOWN at zero. NONE
        /// silences PlayMusic.
        /// </summary>
        private GameState gameState;
        private GameDeviceType deviceType;
        /// <summary>
        /// SESSION while betting, SPINNING after a result arrives. UpdateResetResponse uses it to
        /// choose between applying a reset now and storing it in resetData.
        /// </summary>
        private GameSpinState gameSpinState;

        public InfoPanelType infoPanelType;
        /// <summary>
        /// ShowResultTxt and Res compare the result string against these arrays to pick the result
        /// colour and the red, black or green announcement.
        /// </summary>
        public string[] redButtonID = new string[] { "1", "3", "5", "7", "9", "12", "14", "16", "18", "19", "21", "23", "25", "27", "30", "32", "34", "36" };
        public string[] blackButtonID = new string[] { "2", "4", "6", "8", "10", "11", "13", "15", "17", "20", "22", "24", "26", "28", "29", "31", "33", "35" };
        public string[] greenButtonID = new string[] { "0", "00" };
        /// <summary>
        /// Inserted into the middle of every displayed game id, by UpdateRoomID for the live round
        /// and by LoadData for history tickets.
        /// </summary>
        public string gameIDMark;
        //Data from server
        [HideInInspector]
        public string nextSpin;
        [HideInInspector]
        public string nextSpinHis;
        [HideInInspector]
        public string ticketID;
        /// <summary>
        /// Seconds left in the round. Server responses overwrite it, UpdateGameTimer lowers it
        /// under lock_, and WaitForGameOver polls it until it reaches zero.
        /// </summary>
        private int gameTime;
        /// <summary>
        /// Full round length in seconds, taken from the init response; TimerProgress divides by it
        /// to size the timer ring.
        /// </summary>
        public int totalGameTime;
        /// <summary>
        /// Indexed by powerSpinValue - 1 in Res, so a power value of 1 shows the first sprite and a
        /// value of n needs at least n entries.
        /// </summary>
        public Sprite[] powerSpinImages;
        public Image powerspinImage;
        [Space]
        public AmericanRoulette.BonusSlot bonusSlot;
        [Space]
        public Sprite[] winImages;
        public Sprite[] selectChipsSprites;
        public Image winNumberI;

        public Text version;
        [Header("Bet Chips")]
        public BetChipController_RT betChipsController;
        [Space]
        public GameObject betChipPrefab;
        public Text txtRoomID;
        public Text TimerTxt;
        public Text txtMsg;
        public Text txtInPlay;
        public Text Result;
        public Text balanceTxt;
        public Text splitIndicator;
        [Header("Bet Button Container")]
        public Transform buttonContainer;
        public Transform leftButtonContainer;
        public Transform midButtonContainer;
        public Transform rightButtonContainer;
        [Space]
        public Button_RT[] BetButtons;

        [Space]
        public Button clearBtn;
        public Button repeatBtn;
        public Button betButton;//only in use for the printer version
        public Button doubleBtn;

        public Button infoBtn;
        public Button refreshBtn;
        public Button exitBtn;
        public Button muteBtn;
        public Button takeBtn;
        public Sprite muteEnabled;
        public Sprite muteDisabled;
        public bool MuteB;
        public ScoreCard_RT scoreCard;
        public Image TimerImage;
        public Image TimerAnimImage;
        public Wheel_RT wheel;
        public InfoPanel_RT infoPanel;
        public GameObject winMarker;
        public GameObject instructionPanel;
        public Image ButtonBlocker;
        public Text winNameText;
        public Text winText;
        public float GameTimer;
        public GameObject spinWheelCtrl;
        [HideInInspector]
        public SpinWheelRoulette_RT spinScriptCS;
        public Windialog_RT winDialog;
        public string gameName;
        public string gameID;
        [Header("Printer Components")]
        public GameObject drawTimePanel;
        public Text drawTime;
        [Space]
        public Sprite rulesPage;
        public Text currentTime;
        public GameObject balanceAnim;
        public ParticleSystem coinPS;
        public float SpinTime = 15f;
        public string websiteUrl = "http://roulette-games.example/";

        /// <summary>
        /// Looked up with GetComponent on every access, so an AudioManager_RT must sit on the same
        /// GameObject as this component.
        /// </summary>
        internal AudioManager_RT audioManager
        {
            get
            {
                return GetComponent<AudioManager_RT>();
            }
        }

        /// <summary>
        /// Chips placed this round that are still charged against the balance. The clear paths hand
        /// them back to the balance, and they are zeroed once the bets are sent.
        /// </summary>
        public int inPlay { get; set; }

        public int gameTimeR
        {
            get { return gameTime; }
            set { gameTime = value; }
        }
        /// <summary>
        /// Reads and writes GameController.Instance.playerBalance directly, so every change made
        /// here is seen by anything else reading that shared instance.
        /// </summary>
        public float balance
        {
            get { return GameController.Instance.playerBalance; }
            set { GameController.Instance.playerBalance = value; }
        }

        public bool powerSpinMode { get; set; }
        public int powerSpinValue { get; set; }

        /// <summary>
        /// Current-round stakes keyed by seat name (single numbers) or group key (group buttons);
        /// each value is the total chips on that spot, not the last chip added.
        /// </summary>
        public Dictionary<string, int> seatBetDict { get; set; }
        public Dictionary<string, int> groupBetDict { get; set; }

        /// <summary>
        /// Layout that Repeat re-places. It is refreshed from the current dictionaries when bets
        /// are sent or a reset arrives, and only when the round had bets.
        /// </summary>
        public Dictionary<string, int> previousBet { get; set; }
        public Dictionary<string, int> previousGroupBet { get; set; }

        /// <summary>
        /// UpdateDeleteResponse removes entries from this list by matching ticketID.
        /// </summary>
        public LinkedList<MultiBet> multiBetHistory = new LinkedList<MultiBet>();
        /// <summary>
        /// PrintAllTickets walks these ticket ids in order and uses each list index as the print
        /// key.
        /// </summary>
        public List<int> allClaimTickets = new List<int>();//this is used for printing Tickets

        /// <summary>
        /// Returns null when no Result text is assigned; Unity's bool conversion on the component
        /// makes that check.
        /// </summary>
        public Transform GetResult()
        {
            Transform container = null;
            if (Result)
            {
                container = Result.transform;
            }
            return container;
        }

        public bool startG { get; set; }
        public string gameNameR
        {
            get { return gameName; }
        }
        /// <summary>
        /// Opens a new betting round. It is called by name through Invoke one second after
        /// HighLightWonNumber, so renaming it breaks that call silently. By the time
        /// SendClearRequest runs, inPlay is already zero, so that call leaves the balance unchanged
        /// and only empties the board again.
        /// </summary>
        private void EnableBettingState()
        {
            UpdateBalance(balance);
            winMarker.SetActive(false);
            UpdateMsg();
            UpdateStatusMsg(Constants_RT.PLACE_YOUR_CHIPS);
            audioManager.PlayMusic(Music.PLACE_BETS);
            // Repeat is offered only if an earlier round left a layout to copy.
            if (previousBet.Count > 0)
            {
                EnablePlayButton(ButtonType.REPEAT, true);
            }
            seatBetDict.Clear();
            groupBetDict.Clear();
            UpdateInPlayChips(inPlay);
            ClrAction();
            inPlay = 0;
            Clear();
            EnableBlocker(false);
            ShowPowerModeOnReset(powerSpinMode, powerSpinValue);
            SendClearRequest();

            gameSpinState = GameSpinState.SESSION;
        }

        /// <summary>
        /// Prepares the table for play and must be called once per instance before any server
        /// response: it creates the four bet dictionaries that every other method uses. Each call
        /// adds another click listener to every button, so calling it twice makes each click fire
        /// twice.
        /// </summary>
        public void InitGame(string gID, GameDeviceType gt)
        {
            audioManager.Mute(UIManager.Instance.muteB);
            deviceType = gt;
            gameID = gID;
            gameSpinState = GameSpinState.SESSION;
            // The Bet button exists only for printer devices, where chips are committed
            // explicitly; normal devices send bets automatically when betting stops.
            switch (deviceType)
            {
                case GameDeviceType.NORMAL:
                    betButton.gameObject.SetActive(false);
                    break;

                case GameDeviceType.PRINT:
                    betButton.gameObject.SetActive(true);
                    break;
            }

            bonusSlot.Init();
            drawTimePanel.SetActive(true);
            gameID = gID;
            seatBetDict = new Dictionary<string, int>();
            groupBetDict = new Dictionary<string, int>();
            previousBet = new Dictionary<string, int>();
            previousGroupBet = new Dictionary<string, int>();
            winMarker.SetActive(false);
            version.text = "V " + Application.version;
            clearBtn.onClick.AddListener(() => { ClearBtnPressed(); PlayMusic(Music.UNDO); });
            repeatBtn.onClick.AddListener(() => { RepeatBtnpressed(); PlayMusic(Music.CHIPS); });
            doubleBtn.onClick.AddListener(() => { DoubleBtnPressed(); PlayMusic(Music.CHIPS); });
            infoBtn.onClick.AddListener(() => { InfoBtnPressed(); PlayMusic(Music.CHIPS); });
            refreshBtn.onClick.AddListener(() => { RefreshBtnPressed(); PlayMusic(Music.CHIPS); });
            muteBtn.onClick.AddListener(() => { MutebtnPressed(); });
            betButton.onClick.AddListener(() => { OnBetBtnClick(); PlayMusic(Music.BUTTON); });

            // Starts with the chip at index 0 selected; SendBetRequest reads curSelectedChip from
            // this controller.
            betChipsController.ResetChips();
            betChipsController.SelectChip(0);

            // Every play button starts disabled; later bets, server responses and the end of a
            // spin turn them back on.
            EnablePlayButton(ButtonType.REPEAT, false);
            EnablePlayButton(ButtonType.DOUBLE, false);
            EnablePlayButton(ButtonType.CLEAR, false);
            EnablePlayButton(ButtonType.REPEAT, false);
            EnablePlayButton(ButtonType.BET, false);
            balanceAnim.SetActive(false);
            coinPS.gameObject.SetActive(false);

            powerspinImage.gameObject.SetActive(false);
            MuteB = true;
            // The spin script sits on a separate object; StartWheelRotation drives it through this
            // reference.
            spinScriptCS = spinWheelCtrl.GetComponent<SpinWheelRoulette_RT>();
            EnableWinLabel(false);
            infoPanel.gameObject.SetActive(false);
            wheel.ball.gameObject.SetActive(false);
            winDialog.gameObject.SetActive(false);
            DisableInputFields();
        }


        /// <summary>
        /// Closes the numeric entry field on every bet button. The keyboard handler in Update calls
        /// this when focus moves to anything that is not an InputField.
        /// </summary>
        public void DisableInputFields()
        {
            foreach (Button_RT btn in BetButtons)
            {
                btn.GetComponent<Button_RT>().DisableInputField();
            }
        }
        #region Button State Control Functions

        public void OpenUrl()
        {
            Application.OpenURL(websiteUrl);            
        }

        /// <summary>
        /// Refunds and clears the table through SendClearRequest, which acts only during COUNTDOWN;
        /// the Clear button is disabled in every state. Res also calls this after a round with no
        /// win.
        /// </summary>
        public void ClearBtnPressed()
        {
            SendClearRequest();
            EnablePlayButton(ButtonType.CLEAR, false);
        }

        public void RefreshBtnPressed()
        {
        }

        #endregion


        #region Button Controllers

        public void SplitIndicatorTxtUpdate(string data)
        {
            splitIndicator.text = data;
        }

        /// <summary>
        /// Printer commit path. The bets are serialized before the table is emptied, and betClr =
        /// true drops inPlay without returning it, because those chips now belong to the sent
        /// ticket.
        /// </summary>
        public void OnBetBtnClick()
        {
            SendAllBetRequest();
            SendClearRequest(true);
        }

        /// <summary>
        /// UNIQUE tables show their own history panel; other tables open the shared info panel with
        /// this game's rules page.
        /// </summary>
        public void InfoBtnPressed()
        {
            if (infoPanelType == InfoPanelType.UNIQUE)
            {
                infoPanel.OnHistoryPressed();
            }
            else
            {
                UIManager.Instance.EnableInfoPanel(gameID, rulesPage);
            }
        }

        public void EnableTimerBlink()
        {
            TimerAnimImage.gameObject.SetActive(true);
        }

        public void DisableTimerBlink()
        {
            TimerAnimImage.gameObject.SetActive(false);
        }

        /// <summary>
        /// Any exception from the rebet path, including a max-limit one, ends in OnError's
        /// not-enough-points message.
        /// </summary>
        public void RepeatBtnpressed()
        {
            SendRebetRequest(OnError);
        }



        /// <summary>
        /// Errors go through OnError, which shows the not-enough-points message whatever the
        /// exception was.
        /// </summary>
        public void DoubleBtnPressed()
        {
            SendDoubleRequest(OnError);
        }

        /// <summary>
        /// Flips MuteB and the button's sprite and label only; the audio manager's mute state is
        /// set in InitGame and StopGame.
        /// </summary>
        public void MutebtnPressed()
        {
            MuteB = !MuteB;
            if (MuteB)
            {
                muteBtn.GetComponent<Image>().sprite = muteEnabled;
                muteBtn.transform.GetChild(0).GetComponent<Text>().text = "Sound On";
            }
            else
            {
                muteBtn.GetComponent<Image>().sprite = muteDisabled;
                muteBtn.transform.GetChild(0).GetComponent<Text>().text = "Sound Off";
            }
        }

        public void UpdateResult(string data)
        {
            Result.text = data;
        }

        public void GameHistoryItemClicked(string a)
        {
            infoPanel.GHClicked(a);
        }

        /// <summary>
        /// Button types that have no case here are ignored.
        /// </summary>
        public void EnablePlayButton(ButtonType buttonType, bool enable)
        {
            switch (buttonType)
            {
                case ButtonType.BET:
                    betButton.interactable = enable;
                    break;
                case ButtonType.CLEAR:
                    clearBtn.interactable = enable;
                    break;
                case ButtonType.DOUBLE:
                    doubleBtn.interactable = enable;
                    break;
                case ButtonType.REPEAT:
                    repeatBtn.interactable = enable;
                    break;
                case ButtonType.INFO:
                    infoBtn.interactable = enable;
                    break;
            }
        }

        /// <summary>
        /// Maps every failure from the double and repeat paths to one status message; the exception
        /// itself is not inspected.
        /// </summary>
        private void OnError(Exception obj)
        {
            UpdateStatusMsg(Constants_RT.NOT_ENOUGH_POINTS);
        }

        #endregion

        #region Update Json Response From Server

        public int singleBetWinChips { get; set; }
        public int doubleBetWinChips { get; set; }
        public int tripleBetWinChips { get; set; }
        public float totalBetWinChips { get; set; }


        /// <summary>
        /// Finishes the highlight phase of a spin. GameObject.Find must locate an object named
        /// after the number, otherwise the .gameObject access throws before any later step runs. A
        /// win of 900 or more also triggers the coin burst, and the next betting round opens one
        /// second later.
        /// </summary>
        public void HighLightWonNumber(string number, float totalWin, float s, float d, float t)
        {
            totalBetWinChips = 0;
            GameObject outer = GameObject.Find(number).gameObject;
            totalBetWinChips = totalWin;

            if (totalBetWinChips > 0)
            {
                winText.text = totalBetWinChips.ToString();

                balanceAnim.SetActive(true);
                if (totalBetWinChips >= 900)
                    ThrowCoins();
            }
            else
            {
                winText.text = string.Empty;
            }
            UpdateBalance(balance);
            Invoke("EnableBettingState", 1f);
        }

        /// <summary>
        /// Activates and plays the coin particle system with its sound; nothing here turns it off
        /// again.
        /// </summary>
        public void ThrowCoins()
        {
            coinPS.gameObject.SetActive(true);
            coinPS.Play();

            PlayMusic(Music.COIN_ANIMATION);
        }

        /// <summary>
        /// Payout multiplier by how many numbers a bet covers: 1→35, 2→17, 3→11, 4→8, 5→6, 6→5,
        /// 12→2, 18→1, and any other count gives 0. For example, a split on two numbers returns 17.
        /// </summary>
        private int winPrizes(int length)
        {
            int val = 0;
            switch (length)
            {
                case 1:
                    val = 35;
                    break;
                case 2:
                    val = 17;
                    break;
                case 3:
                    val = 11;
                    break;
                case 4:
                    val = 8;
                    break;
                case 5:
                    val = 6;
                    break;
                case 6:
                    val = 5;
                    break;
                case 12:
                    val = 2;
                    break;
                case 18:
                    val = 1;
                    break;
            }
            return val;
        }

        /// <summary>
        /// Replaces the stored history, numbering the entries from 0 in the order the server sent
        /// them.
        /// </summary>
        private void UpdateSpinHistory(List<SpinHistory> dt)
        {
            spinHistoryDict.Clear();
            int key = 0;
            foreach (SpinHistory spinh in dt)
            {
                spinHistoryDict.Add(key, spinh);
                key = key + 1; ;
            }
        }


        /// <summary>
        /// Pushes every stored spin to the score card, using its dictionary key as the slot index.
        /// </summary>
        public void ShowSpinHistory()
        {
            string luckyString;
            foreach (KeyValuePair<int, SpinHistory> spinh in spinHistoryDict)
            {
                luckyString = spinh.Value.luckyNo;
                scoreCard.UpdateGamePlayHistory(spinh.Key, luckyString, spinh.Value.bonusSpin, spinh.Value.drawTime);
            }
        }
        #endregion

        /// <summary>
        /// Refreshes the clock text every frame in a 12-hour format with AM/PM and, when keyboard
        /// input is selected, handles arrow-key movement across the bet buttons.
        /// </summary>
        void Update()
        {
            currentTime.text = System.DateTime.Now.ToString("dd-MM-yyyy") + "  " + System.DateTime.Now.ToString("hh:mm:ss tt");


            if (UIManager.Instance.inputType == InputType.KEYBOARD)
            {
                // If focus lands on anything other than an InputField, every open bet input field
                // is closed.
                if (EventSystem.current.currentSelectedGameObject != null && !EventSystem.current.currentSelectedGameObject.gameObject.GetComponent<InputField>())
                {
                    DisableInputFields();
                }
                // Arrow keys move between bet buttons only while betting is open. Each arrow
                // follows Unity's explicit or automatic navigation from the selected object and
                // selects the neighbour only when it carries a Button_RT.
                if (gameState == GameState.COUNTDOWN)
                {
                    if (Input.GetKeyUp(KeyCode.LeftArrow))
                    {
                        Selectable tempSelect = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnLeft();

                        if (!Equals(tempSelect, null))
                        {
                            if (tempSelect.GetComponent<Button_RT>())
                            {
                                tempSelect.GetComponent<Button_RT>().numberSelection();
                            }
                        }
                    }
                    else if (Input.GetKeyUp(KeyCode.RightArrow))
                    {
                        Selectable tempSelect = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnRight();
                        if (!Equals(tempSelect, null))
                        {
                            if (tempSelect.GetComponent<Button_RT>())
                            {
                                tempSelect.GetComponent<Button_RT>().numberSelection();
                            }
                        }
                    }
                    else if (Input.GetKeyUp(KeyCode.UpArrow))
                    {
                        Selectable tempSelect = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnUp();
                        if (!Equals(tempSelect, null))
                        {
                            if (tempSelect.GetComponent<Button_RT>())
                            {
                                tempSelect.GetComponent<Button_RT>().numberSelection();
                            }
                        }
                    }
                    else if (Input.GetKeyUp(KeyCode.DownArrow))
                    {
                        Selectable tempSelect = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnDown();
                        if (!Equals(tempSelect, null))
                        {
                            if (tempSelect.GetComponent<Button_RT>())
                            {
                                tempSelect.GetComponent<Button_RT>().numberSelection();
                            }
                        }
                    }
                }

            }

            // GetKey reports true on every frame the key is held, so Quit runs once per frame
            // while Escape is down.
            if (Input.GetKey(KeyCode.Escape))
            {
                Quit();
            }
        }

        /// <summary>
        /// Shows or hides the win amount and its caption together.
        /// </summary>
        public void EnableWinLabel(bool enable)
        {
            winText.enabled = enable;
            winNameText.enabled = enable;
        }

        public void CloseWinDialog()
        {

        }

        /// <summary>
        /// Holds the running status-message coroutine so a newer message can stop the older one's
        /// timed hide.
        /// </summary>
        IEnumerator messageIenum;

        #region UI Updates
        #region Panel 1
        /// <summary>
        /// The power-mode display hooks below have empty bodies; the spin flow calls them at fixed
        /// points (before the spin, on the spin, after the spin and on reset).
        /// </summary>
        public void CancelTweens()
        {
        }

        public void ShowPowerModeAfterSpin(bool powerSpinMode, int powerSpinValue)
        {
        }

        public void ShowPowerModeOnReset(bool powerSpinMode, int powerSpinValue)
        {
        }

        public void ShowPowerModeBeforeSpin(bool powerSpinMode, int powerSpinValue)
        {
        }

        public void ScalePowerModeOnSpin(bool powerSpinMode, int powerSpinValue)
        {
        }
        #endregion

        private void UpdateNextSpinTxt(string data)
        {
            drawTime.text = data;
        }
        /// <summary>
        /// Shows a message for three seconds. The previous timer is stopped first, so with quick
        /// successive calls the last message wins and the panel stays up three seconds from the
        /// last call.
        /// </summary>
        public void UpdateStatusMsg(string data)
        {
            if (messageIenum != null)
            {
                StopCoroutine(messageIenum);
            }
            txtMsg.text = data;
            messageIenum = ShowInstructionPanel();
            StartCoroutine(messageIenum);
        }

        IEnumerator ShowInstructionPanel()
        {
            instructionPanel.SetActive(true);
            yield return new WaitForSeconds(3);
            hideIns();
        }

        void hideIns()
        {
            instructionPanel.SetActive(false);
        }

        void Quit()
        {
        }

        /// <summary>
        /// The dialog is hidden by name through Invoke after three seconds, so DisableWinD must
        /// keep its name.
        /// </summary>
        public void ShowWindialog(string win)
        {

            winDialog.gameObject.SetActive(true);
            winDialog.SetWinAmount(win);
            Invoke("DisableWinD", 3);

        }

        void DisableWinD()
        {
            winDialog.gameObject.SetActive(false);
        }

        public void UpdateWonChips(string chips)
        {
            winText.text = chips;
        }



        /// <summary>
        /// Updates the shared header and this table's label. The "F" format gives two decimals in
        /// the current culture, e.g. 1250 → "1250.00".
        /// </summary>
        public void UpdateBalance(float bal)
        {
            UIManager.Instance.UpdateBalance(bal);
            balanceTxt.text = bal.ToString("F");
        }

        /// <summary>
        /// Inserts gameIDMark at the midpoint of the id. For "12345", mid = 2, giving "12" + mark +
        /// "345". A one-character id gets the mark appended, an empty id shows only the mark, and a
        /// null id throws on Length.
        /// </summary>
        public void UpdateRoomID(string roomid)
        {
            if (roomid.Length >= 2)
            {
                int mid = roomid.Length / 2;
                string first = roomid.Substring(0, mid);
                string last = roomid.Substring(mid, roomid.Length - mid);
                roomid = first + gameIDMark + last;
            }
            else
            {
                roomid = roomid + gameIDMark;
            }
            txtRoomID.text = roomid;
        }

        /// <summary>
        /// Blinking starts at exactly 15 and stops only above 15, so it stays on for the rest of
        /// the round. Text is white above 15, yellow from 15 to 6, and red with an outline at 5 or
        /// below; for example, 10 shows yellow with no outline.
        /// </summary>
        public void UpdateTimer(int sec)
        {
            if (sec == 15)
            {
                EnableTimerBlink();
            }
            if (sec > 15)
            {
                DisableTimerBlink();
            }
            if (sec <= 5)
            {
                TimerTxt.color = Color.red;
                TimerTxt.GetComponent<Outline>().enabled = true;
            }
            else if (sec <= 15 && sec > 5)
            {
                TimerTxt.color = Color.yellow;
                TimerTxt.GetComponent<Outline>().enabled = false;
            }
            else
            {
                TimerTxt.color = Color.white;
                TimerTxt.GetComponent<Outline>().enabled = false;
            }
            TimerTxt.text = sec.ToString("D");


            TimerProgress(sec);
        }

        /// <summary>
        /// The fill grows as the round runs down. With totalGameTime 60 and progress 45, the fill
        /// is (60 − 45) / 60 = 0.25; it reaches 0 at the full count and 1 at zero.
        /// </summary>
        public void TimerProgress(int progress)
        {
            float timeLeft = ((float)totalGameTime - (float)progress);
            TimerImage.fillAmount = timeLeft / totalGameTime;
        }


        /// <summary>
        /// Skipped when no in-play label is assigned.
        /// </summary>
        public void UpdateInPlayChips(int inp)
        {
            if (txtInPlay != null)
                txtInPlay.text = Convert.ToString(inp);
        }

        #endregion
        /// <summary>
        /// In STOP_BETTING it plays the no-more-bets sound and raises the blocker; other states
        /// change nothing.
        /// </summary>
        public void UpdateMsg()
        {
            switch (gameState)
            {
                case GameState.STOP_BETTING:
                    PlayMusic(Music.NO_MORE_BET);
                    ButtonBlocker.gameObject.SetActive(true);
                    break;
                case GameState.COUNTDOWN:
                    break;
            }
        }

        /// <summary>
        /// The blocker image covers the betting area so the buttons beneath it get no clicks.
        /// </summary>
        public void EnableBlocker(bool enabled)
        {
            if (enabled)
            {
                ButtonBlocker.gameObject.SetActive(true);
            }
            else
            {
                ButtonBlocker.gameObject.SetActive(false);
            }

        }

        #region Wheel Controller
        public GameObject GetWinImageTray { get { return winNumberI.transform.parent.gameObject; } }
        #endregion

        #region Audio

        /// <summary>
        /// Sounds are suppressed while gameState is NONE.
        /// </summary>
        public void PlayMusic(Music music)
        {
            if (gameState != GameState.NONE)
            {
                audioManager.PlayMusic(music);
            }
        }

        #endregion

        /// <summary>
        /// Applies a reset that UpdateResetResponse stored during a spin; StartWheelRotation calls
        /// it once the wheel is turning. It repeats the immediate branch of UpdateResetResponse,
        /// except that it never calls EnableBettingState.
        /// </summary>
        public void PopulateResetData()
        {
            UpdateNextSpinTxt(resetData.nextSpin);
            if (countdownTimerCo != null)
            {
                StopCoroutine(countdownTimerCo);
            }
            countdownTimerCo = StartCountdown();
            UIManager.Instance.header.EnableCloseGameBtn(true);
            // An empty round keeps the older repeat layout.
            if (seatBetDict.Count > 0 || groupBetDict.Count > 0)
            {
                previousBet.Clear();
                previousGroupBet.Clear();
            }
            // The current stakes are copied into the repeat layout before the new round starts.
            if (seatBetDict.Count > 0)
            {
                foreach (KeyValuePair<string, int> item in seatBetDict)
                {
                    previousBet.Add(item.Key, item.Value);
                }
            }
            if (groupBetDict.Count > 0)
            {
                foreach (KeyValuePair<string, int> item in groupBetDict)
                {
                    previousGroupBet.Add(item.Key, item.Value);
                }
            }

            startG = true;
            Debug.Log("reset powerSpinMode: " + powerSpinMode);
            Debug.Log("reset powerSpinValue: " + powerSpinValue);
            // Reads the stored resetData, whose fields were set when the reset arrived.
            UpdateRoomID(resetData.gameID);
            gameTime = resetData.gameTime;
            gameState = GameState.COUNTDOWN;
            GameController.Instance.lagProcessed = false;
            UIManager.Instance.header.EnableCloseGameBtn(true);
            CloseWinDialog();
            UpdateTimer(gameTime);
            // The enumerator created above is only started here, after gameTime and gameState are
            // set. Its loop exits at once unless gameTime is above zero and the state is COUNTDOWN
            // or STOP_BETTING.
            StopCoroutine(countdownTimerCo);
            StartCoroutine(countdownTimerCo);
            // Asks the server for the true remaining seconds; UpdateCurrentTimeResponse then
            // overwrites the local count.
            SendCurrentTimeRequest();
        }

        #region UpdateResponseFromServer
        /// <summary>
        /// Deducts an admin adjustment. If the balance covers it, it is subtracted directly. If
        /// only balance plus in-play covers it, the bets are cleared first. Example: balance 100,
        /// inPlay 50, data 120 gives an alert, a refund to 150 (normal device, during COUNTDOWN),
        /// then 30. If even the sum falls short, nothing is deducted, but the status message is
        /// still shown.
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
        /// Credits a transfer to the shared balance and announces the amount.
        /// </summary>
        public void UpdateTransferPointResponse(float data)
        {
            balance += data;
            UpdateBalance(balance);
            Debug.Log(data);
            UpdateStatusMsg("Rs." + data + " has been added to your balance.");
        }

        /// <summary>
        /// Reset received while the wheel was busy. StartWheelRotation checks hasData and replays
        /// it through PopulateResetData.
        /// </summary>
        GameUtil.ResetData resetData;
        /// <summary>
        /// firstGame is true from init until the first lucky response and makes the next reset open
        /// betting with EnableBettingState. betSaved records at stop-betting time whether any bets
        /// existed; at three seconds it chooses the accepted or not-accepted message.
        /// </summary>
        bool firstGame =false, betSaved = false;
        /// <summary>
        /// Rebuilds table state when joining a round: it clears all bet dictionaries (including the
        /// repeat layout), loads spin history, and chooses the open or closed state from the
        /// seconds left. It then shows balance, room id, timer and in-play count and starts the
        /// countdown coroutine. The displayed balance comes from the shared GameController value.
        /// </summary>
        public void UpdateInitResponse(float bal, int inplay, string roomID, int gTime, string rules, int singleBetL, int doubleBetL, int tripleBetL, bool powerSpinM, int powerSpinV, List<SpinHistory> spinHistory, bool gameStarted, PreviousSpinDetails psd, string spinID, string nextSpin, int totalGameT, string cardData, int roundData)
        {
            firstGame = true;
            totalGameTime = totalGameT;
            UpdateNextSpinTxt(nextSpin);
            inPlay = inplay;
            gameTime = gTime;
            Debug.Log(gameTime + " game Timer init");
            int key = 0;
            seatBetDict.Clear();
            groupBetDict.Clear();
            spinHistoryDict.Clear();

            previousBet.Clear();
            previousGroupBet.Clear();
            foreach (SpinHistory spinh in spinHistory)
            {
                spinHistoryDict.Add(key, spinh);
                key = key + 1; ;
            }
            ShowSpinHistory();
            // Joining with five seconds or less left puts the table straight into the closed state
            // behind the blocker.
            if (gameTime <= 5)
            {
                gameState = GameState.STOP_BETTING;
                DisableUI(false);
            }
            else
            {
                gameState = GameState.COUNTDOWN;
                EnableBettingState();
            }
            UpdateBalance(balance);
            UpdateRoomID(spinID);
            UpdateTimer(gameTime);
            UpdateInPlayChips(inplay);
            UpdateMsg();

            // When power mode is off, the value is forced to 1, so later sprite lookups use the
            // first image.
            powerSpinMode = powerSpinM;
            if (powerSpinMode)
            {
                powerSpinValue = powerSpinV;
            }
            else
            {
                powerSpinValue = 1;
            }
            Debug.Log("powerSpinMode: " + powerSpinMode);
            Debug.Log("powerSpinValue: " + powerSpinValue);

            ShowPowerModeBeforeSpin(powerSpinMode, powerSpinValue);
            UpdateBalance(balance);
            countdownTimerCo = StartCountdown();
            StartCoroutine(countdownTimerCo);
            gameSpinState = GameSpinState.SESSION;
        }

        /// <summary>
        /// The countdown coroutine keeps ticking from this corrected value.
        /// </summary>
        public void UpdateCurrentTimeResponse(int sec)
        {
            gameTime = sec;
            UpdateTimer(sec);
        }

        public void UpdateRoundTwoResponse(int sec, Dictionary<string, int> seatBet)
        {

        }

        /// <summary>
        /// Result of the round. The reveal is deferred through WaitForGameOver until the countdown
        /// reaches zero, and any earlier wait is stopped so only one reveal runs. SPINNING makes
        /// resets that arrive meanwhile wait in resetData.
        /// </summary>
        public void UpdateLuckyResponse(string luckyNumber, bool hasWin, float betAmount, float winAmount, TotalWinAmount totalWinValue, List<SpinHistory> spinHistory, float bal, string gID, bool powerSpinM, int powerSpinV)
        {
            firstGame = false;
            powerSpinMode = powerSpinM;
            powerSpinValue = powerSpinV;
            UpdateSpinHistory(spinHistory);
            if (waitForGame != null)
            {
                StopCoroutine(waitForGame);
            }
            waitForGame =
                WaitForGameOver(luckyNumber, winAmount,
                  totalWinValue.singleWin, totalWinValue.doubleWin, totalWinValue.tripleWin, hasWin, bal, powerSpinV);
            StartCoroutine(waitForGame);
            gameSpinState = GameSpinState.SPINNING;
        }

        public void UpdateCheckNetworkResponse(string cmd, SFSObject obj)
        {

        }

        /// <summary>
        /// The server payload carries the seat and its total, and UIUpdate copies it onto the board
        /// and the bet dictionary.
        /// </summary>
        public void UpdateBettingResponse(ISFSObject dt, float bal, int betInplay)
        {
            UIUpdate(dt);
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        /// <summary>
        /// Each array element is a single-key object mapping a seat name to its new chip total; the
        /// first key is taken as the seat. Remove followed by Add replaces any earlier total.
        /// </summary>
        public void UpdateDoubleResponse(float bal, int betInplay, ISFSArray seatsChipsDoubeArr)
        {
            if (seatsChipsDoubeArr != null && seatsChipsDoubeArr.Count > 0)
            {
                foreach (ISFSObject dt in seatsChipsDoubeArr)
                {
                    string[] keys = dt.GetKeys();
                    string seat = keys[0];
                    int bet = dt.GetInt(seat);
                    UpdateChipsOnSeat(seat, bet);
                    seatBetDict.Remove(seat);
                    seatBetDict.Add(seat, bet);
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        /// <summary>
        /// Uses the server's figures for balance and in-play, then empties the board and both bet
        /// dictionaries.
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
        }

        /// <summary>
        /// A reset is applied now when the timer has run out or no spin is in progress. Otherwise
        /// it is stored, and PopulateResetData applies it once the wheel starts. Example: SPINNING
        /// with gameTimeR 2 stores it; SPINNING with 0 applies it.
        /// </summary>
        public void UpdateResetResponse(ResetData rData)
        {
            if (gameTimeR == 0 || gameSpinState == GameSpinState.SESSION)
            {
                // Only before the first result does a reset also open betting here; after results,
                // HighLightWonNumber schedules that step instead.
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
                UIManager.Instance.header.EnableCloseGameBtn(true);
                // The bets of the round that just ended become the repeat layout before the timer
                // restarts.
                // An empty round keeps the older repeat layout.
                if (seatBetDict.Count > 0 || groupBetDict.Count > 0)
                {
                    previousBet.Clear();
                    previousGroupBet.Clear();
                }
                if (seatBetDict.Count > 0)
                {
                    foreach (KeyValuePair<string, int> item in seatBetDict)
                    {
                        previousBet.Add(item.Key, item.Value);
                    }
                }
                if (groupBetDict.Count > 0)
                {
                    foreach (KeyValuePair<string, int> item in groupBetDict)
                    {
                        previousGroupBet.Add(item.Key, item.Value);
                    }
                }

                startG = true;
                Debug.Log("reset powerSpinMode: " + powerSpinMode);
                Debug.Log("reset powerSpinValue: " + powerSpinValue);
                UpdateRoomID(rData.gameID);
                gameTime = rData.gameTime;
                CloseWinDialog();
                gameState = GameState.COUNTDOWN;
                GameController.Instance.lagProcessed = false;
                UIManager.Instance.header.EnableCloseGameBtn(true);
                UpdateTimer(gameTime);
                StopCoroutine(countdownTimerCo);
                StartCoroutine(countdownTimerCo);
                SendCurrentTimeRequest();
            }
            else
            {
                // The object is kept as received and flagged, so StartWheelRotation can consume it
                // exactly once by clearing hasData.
                resetData = rData;
                resetData.hasData = true;
            }
        }


        public void UpdateHistoryResponse(string cmd, SFSObject obj)
        {

        }

        /// <summary>
        /// A ticket id of "0" means the server rejected the ticket. The balance parameter hides the
        /// balance property, so only the display is refreshed here and the shared balance is not
        /// assigned.
        /// </summary>
        public void UpdateBetSavedResponse(GameHistory ticketData, float balance, string ticketID, string nextSpinHis)
        {
            if (ticketID == "0")
            {
                UpdateStatusMsg(Constants_RT.TICKET_SAVED_FAILED);
            }
            else
            {
                UpdateStatusMsg(Constants_RT.TICKET_SAVED + ticketID);

                // Printing happens only when ticket printing is switched on in UIManager.
                if (UIManager.Instance.printTicket)
                {
                    UIManager.Instance.printJob.CreateData(ticketData, PrinterComponents.PrintType.BETSAVED);
                }
            }
            UpdateBalance(balance);

        }

        /// <summary>
        /// "0" means the claim was refused. On success the balance is set from the server, and each
        /// history entry whose ticket id matches is printed when claim printing is on.
        /// </summary>
        public void UpdateClaimTicketResponse(string ticketID, float bal)
        {
            if (ticketID == "0")
            {
                UpdateStatusMsg(Constants_RT.INVALID_CLAIM);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_RT.INVALID_CLAIM);
            }
            else
            {
                balance = bal;
                UpdateBalance(bal);
                UpdateStatusMsg(Constants_RT.TICKET_CLAIMED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_RT.TICKET_CLAIMED);

                if (UIManager.Instance.printTicket && UIManager.Instance.claimPrint)
                {
                    foreach (GameUtil.GameHistory history in GameController.Instance.gameHistory)
                    {
                        if (history.ticketId.ToString() == ticketID)
                        {
                            UIManager.Instance.printJob.CreateData(history, PrinterComponents.PrintType.CLAIM);
                        }
                    }
                }
            }
            // Refreshes whichever history view is open so the claimed ticket shows its new state;
            // the printer panel is refreshed only on normal devices.
            switch (infoPanelType)
            {
                case InfoPanelType.UNIQUE:
                    if (infoPanel.gameHistoryCont.activeSelf)
                    {
                        infoPanel.OnHistoryPressed(true);
                    }
                    break;
                case InfoPanelType.COMMON:
                    if (deviceType == GameDeviceType.NORMAL)
                    {
                        if (UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
                        {
                            UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel(true);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Only reports the new auto-claim setting; no local state changes.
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
        /// The claim receipts are printed after LoadHistory reloads the ticket list, through the
        /// ALL_CLAIM path that walks allClaimTickets.
        /// </summary>
        public void UpdateClaimTodayTicketResponse(float bal)
        {
            UpdateBalance(bal);
            if (UIManager.Instance.printTicket && UIManager.Instance.claimPrint)
            {
                LoadHistory(PrinterComponents.PrintType.ALL_CLAIM);
            }
            UpdateStatusMsg(Constants_RT.ALL_TICKETS_CLAIMED);
            UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_RT.ALL_TICKETS_CLAIMED);
            switch (infoPanelType)
            {
                case InfoPanelType.UNIQUE:
                    if (infoPanel.gameHistoryCont.activeSelf)
                    {
                        infoPanel.OnHistoryPressed(true);
                    }
                    break;
                case InfoPanelType.COMMON:
                    if (deviceType == GameDeviceType.NORMAL)
                    {
                        if (UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
                        {
                            UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel(true);
                        }
                    }
                    break;
            }
        }

        public void UpdateNotClaimedResponse(string cmd, SFSObject obj)
        {

        }

        /// <summary>
        /// "0" means cancellation failed. On success the parameter is written to the shared
        /// balance, open history views are refreshed, and matching tickets are printed when cancel
        /// printing is on.
        /// </summary>
        public void UpdateDeleteResponse(string tid, float balance)
        {
            if (tid == "0")
            {
                UpdateStatusMsg(Constants_RT.TICKET_CANCEL_FAILED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_RT.TICKET_CANCEL_FAILED);
            }
            else
            {
                this.balance = balance;
                UpdateBalance(balance);
                UpdateStatusMsg(Constants_RT.TICKET_CANCELED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_RT.TICKET_CANCELED);

                switch (infoPanelType)
                {
                    case InfoPanelType.UNIQUE:
                        if (infoPanel.gameHistoryCont.activeSelf)
                        {
                            infoPanel.OnHistoryPressed(true);
                        }
                        break;
                    case InfoPanelType.COMMON:
                        if (deviceType == GameDeviceType.NORMAL)
                        {
                            if (UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
                            {
                                UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel(true);
                            }
                        }
                        break;
                }

                if (UIManager.Instance.printTicket && UIManager.Instance.cancelPrint)
                {
                    foreach (GameUtil.GameHistory history in GameController.Instance.gameHistory)
                    {
                        if (history.ticketId.ToString() == tid)
                        {
                            UIManager.Instance.printJob.CreateData(history, PrinterComponents.PrintType.CANCEL);
                        }
                    }
                }
            }
            Debug.Log(balance);
            Debug.Log(tid + " delete ticket");
            // Runs on success and failure alike. The last entry with this ticket id is removed;
            // when none matches, toRemove stays null and Remove finds nothing.
            MultiBet toRemove = null;
            foreach (MultiBet mb in multiBetHistory)
            {
                if (mb.ticketID == tid)
                {
                    toRemove = mb;
                }
            }
            multiBetHistory.Remove(toRemove);
        }

        /// <summary>
        /// Each element carries "seat" and "bet", and each seat's total is replaced with the
        /// server's value.
        /// </summary>
        public void UpdateRebetResponse(ISFSArray seatsChipsArr, float bal, int betInplay)
        {
            if (seatsChipsArr != null && seatsChipsArr.Count > 0)
            {
                foreach (ISFSObject dt in seatsChipsArr)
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

        /// <summary>
        /// Server view of undoing one seat. A lastBet of zero or less removes the seat from the
        /// dictionary; a positive value becomes the seat's new total and is redrawn through OnUndo.
        /// Example: ("17", 30) leaves seat 17 at 30.
        /// </summary>
        public void UpdateClrSbResponse(float bal, string seatNo, int lastBet, int betInplay)
        {
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
            if (seatBetDict.ContainsKey(seatNo))
            {
                if (lastBet <= 0)
                {
                    seatBetDict.Remove(seatNo);
                }
            }
            if (lastBet > 0)
            {
                seatBetDict.Remove(seatNo);
                seatBetDict.Add(seatNo, lastBet);
                OnUndo(seatNo, lastBet);
            }
        }

        /// <summary>
        /// Overwrites each listed seat with the server's total and redraws it.
        /// </summary>
        public void UpdateBetArrResponse(ISFSArray bets, int betInplay, float bal)
        {
            if (bets != null && bets.Count > 0)
            {
                foreach (ISFSObject dt in bets)
                {
                    int bet = dt.GetInt("bet");
                    string seat = dt.GetText("seat");
                    UpdateChipsOnSeat(seat, bet);

                    seatBetDict.Remove(seat);
                    seatBetDict.Add(seat, bet);
                }
            }

            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        /// <summary>
        /// Seats returned with zero chips are dropped from the dictionary. When no seat bets
        /// remain, Clear and Double are disabled. The balance and in-play display is refreshed
        /// twice with the same values.
        /// </summary>
        public void UpdateClrMbResponse(ISFSArray undobets, float bal, int betInplay)
        {
            if (undobets != null && undobets.Count > 0)
            {
                foreach (ISFSObject dt in undobets)
                {
                    int bet = dt.GetInt("bet");
                    string seat = dt.GetText("seat");
                    UpdateChipsOnSeat(seat, bet);
                    seatBetDict.Remove(seat);
                    if (bet > 0)
                    {
                        seatBetDict.Add(seat, bet);
                    }
                }
            }

            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
            if (seatBetDict.Count <= 0)
            {
                EnablePlayButton(ButtonType.CLEAR, false);
                EnablePlayButton(ButtonType.DOUBLE, false);
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        /// <summary>
        /// Places the server-chosen random bets, replacing any totals already on those seats.
        /// </summary>
        public void UpdateRandomBetResponse(ISFSArray randomBets, float bal, int betInplay)
        {
            if (randomBets != null && randomBets.Count > 0)
            {
                foreach (ISFSObject dt in randomBets)
                {
                    int bet = dt.GetInt("bet");
                    string seat = dt.GetText("seat");
                    UpdateChipsOnSeat(seat, bet);
                    seatBetDict.Remove(seat);
                    seatBetDict.Add(seat, bet);
                }
            }

            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        public void UpdatePaySlipResponse(string cmd, SFSObject obj)
        {

        }

        /// <summary>
        /// Acts only when the server reports nothing in play, in which case the local table is
        /// cleared to match.
        /// </summary>
        public void UpdateBetResponse(float bal, int betInplay)
        {
            if (betInplay <= 0)
            {
                SendClearRequest();
            }
        }

        /// <summary>
        /// A refused bet clears the local table, which during COUNTDOWN refunds in-play, and then
        /// shows the server balance.
        /// </summary>
        public void UpdateBetNotSavedResponse(float bal)
        {
            UpdateStatusMsg(Constants_RT.BET_NOT_ACCEPTED);
            SendClearRequest();
            UpdateBalance(bal);
        }

        public void UpdateBetErrorResponse()
        {
        }


        /// <summary>
        /// Closes betting. On a normal device it records whether any bets exist and sends them. On
        /// a printer device it only locks the UI, because bets there are sent through the Bet
        /// button.
        /// </summary>
        public void UpdateStopBettingResponse()
        {
            DisableUI(false);
            switch (deviceType)
            {
                case GameDeviceType.NORMAL:
                    if ((seatBetDict.Count > 0) || (groupBetDict.Count > 0))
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
                case GameDeviceType.PRINT:
                    break;
            }
        }
        #endregion

        #region RequestToServer

        /// <summary>
        /// Local undo of one chip. Example: seat "17" holds 50 and lastBet is 20, so the balance
        /// rises by 20, inPlay falls by 20, and the seat drops to 30 through OnUndo. A positive
        /// lastBet on a key missing from the chosen dictionary throws KeyNotFoundException. A
        /// lastBet of zero changes nothing, and a negative one moves balance and inPlay but leaves
        /// the seats untouched.
        /// </summary>
        public void SendClearSingleBetRequest(int lastBet, string seat, bool Group = false)
        {
            SFSObject obj = new SFSObject();
            obj.PutText("seatno", seat);
            obj.PutInt("lastbet", lastBet);
            obj.PutUtfString("cmd", "clrsb");
            balance += lastBet;
            inPlay -= lastBet;

            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);
            if (lastBet > 0)
            {
                if (Group)
                {
                    int netChip = groupBetDict[seat];
                    Debug.Log(netChip + " netCHip" + seat + " " + groupBetDict[seat]);
                    netChip = netChip - lastBet;
                    groupBetDict[seat] = netChip;
                    OnUndo(seat, netChip);
                }
                else
                {
                    int netChip = seatBetDict[seat];
                    netChip = netChip - lastBet;
                    seatBetDict[seat] = netChip;
                    OnUndo(seat, netChip);
                }
            }
        }

        public void SendUndoGroupBetRequest(ISFSArray betArray)
        {
        }

        /// <summary>
        /// Doubles stakes locally while betting is open. Seats and then groups are walked in
        /// dictionary order with a running total, and a key qualifies only while that total is
        /// within the balance. Example: balance 100 with A=30, B=50, C=40 gives running totals 30,
        /// 80, 120, so A and B double to 60 and 100, 80 chips move from balance to in-play, and the
        /// not-enough message appears because 120 &gt; 100.
        /// </summary>
        public void SendDoubleRequest(Action<Exception> onError)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                    // Throws NotEnoughCoinsException when not even the first stake fits or there
                    // are no bets; the catch passes it to onError.
                    ValidateDoubleBet();
                    SFSObject dt = new SFSObject();
                    dt.PutUtfString("cmd", "double");

                    int chipsRequired = 0;
                    List<string> keys = new List<string>();
                    foreach (KeyValuePair<string, int> item in seatBetDict)
                    {
                        chipsRequired = chipsRequired + item.Value;
                        if (chipsRequired <= balance)
                        {
                            keys.Add(item.Key);
                        }
                    }
                    foreach (KeyValuePair<string, int> item in groupBetDict)
                    {
                        chipsRequired = chipsRequired + item.Value;
                        if (chipsRequired <= balance)
                        {
                            keys.Add(item.Key);
                        }
                    }
                    Debug.Log("chipsRequired after: " + chipsRequired);
                    int chips = 0;
                    bool maxBetReachedB = false;
                    foreach (string seat in keys)
                    {
                        bool maxBetReached = false;
                        int chipInfo = 0;
                        if (seatBetDict.ContainsKey(seat))
                        {
                            chipInfo = seatBetDict[seat];
                        }
                        else
                        {
                            chipInfo = groupBetDict[seat];
                        }

                        // A stake whose doubled value exceeds 5000 is left as it is and only
                        // raises the max-limit message; e.g. 3000 stays 3000 because 6000 > 5000.
                        int chipsToPut = (chipInfo * 2);
                        if (chipsToPut > 5000)
                        {
                            maxBetReached = true;
                        }

                        if (!maxBetReached)
                        {
                            UpdateChipsOnSeat(seat, chipsToPut);
                            // The key alone decides which dictionary gets the doubled value, so
                            // group keys must never look like a seat number.
                            if (isGroupKey(seat))
                            {
                                groupBetDict[seat] = chipsToPut;
                            }
                            else
                            {
                                seatBetDict[seat] = chipsToPut;
                            }
                            chips = chips + chipInfo;
                        }
                        else
                        {
                            maxBetReachedB = maxBetReached;
                        }
                    }
                    Debug.Log("chipsRequired: " + chipsRequired + ", balance: " + balance);

                    // Both messages can fire; the second call replaces the first, so max-limit is
                    // the one left showing.
                    if (chipsRequired > balance)
                    {
                        UpdateStatusMsg(Constants_RT.NOT_ENOUGH_POINTS);
                    }
                    if (maxBetReachedB)
                    {
                        UpdateStatusMsg(Constants_RT.MAX_LIMIT_REACHED);
                    }

                    // Only the original stakes of the doubled spots are charged, since doubling
                    // adds exactly that amount again.
                    balance = balance - chips;
                    inPlay = inPlay + chips;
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
        /// Keys "0" through "36" and "37" are single seats; any other key, e.g. "00" or a group
        /// button name, counts as a group.
        /// </summary>
        bool isGroupKey(string key)
        {
            bool isGroup = false;
            if (key == "0" || key == "37" || key == "1" || key == "2" || key == "3" || key == "4"
                || key == "5" || key == "6" || key == "7" || key == "8" || key == "9" || key == "10" || key == "11" || key == "12" || key == "13" || key == "14" ||
                key == "15" || key == "16" || key == "17" || key == "18" || key == "19" || key == "20" || key == "21" || key == "22" || key == "23" || key == "24" ||
                key == "25" || key == "26" || key == "27" || key == "28" || key == "29" || key == "30" || key == "31" || key == "32" || key == "33" || key == "34" || key == "35" || key == "36")
            {
                isGroup = false;
            }
            else
            {
                isGroup = true;
            }
            return isGroup;
        }

        public void SendHistoryRequest()
        {

        }

        public void SendPaySlipRequest()
        {

        }



        #region Controls


        /// <summary>
        /// Re-places the previous round's layout. ValidateRebet checks the saved total against the
        /// balance. SendClearRequest(false) then refunds and empties the current table, so the old
        /// layout replaces the board rather than adding to it. Repeat is disabled afterwards so it
        /// cannot be applied twice in one round.
        /// </summary>
        public void SendRebetRequest(Action<Exception> onError)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                    ValidateRebet();
                    int chips = 0;
                    ValidateRebet();

                    SendClearRequest(false);

                    foreach (KeyValuePair<string, int> item in previousBet)
                    {

                        int chip = item.Value;
                        string name = item.Key;
                        UpdateChipsOnSeat(name, chip);
                        seatBetDict[name] = chip;
                        chips = chips + chip;
                    }
                    foreach (KeyValuePair<string, int> item in previousGroupBet)
                    {
                        int chip = item.Value;
                        string name = item.Key;
                        UpdateChipsOnSeat(name, chip);
                        groupBetDict[name] = chip;
                        chips = chips + chip;
                    }
                    balance = balance - chips;
                    inPlay = inPlay + chips;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                    EnablePlayButton(ButtonType.REPEAT, false);

                }
                catch (Exception e)
                {
                    onError(e);
                }
            }

        }

        /// <summary>
        /// Adds the selected chip to the seat's running total. Example: chip 10 on a seat holding
        /// 40 checks 10 against the balance and 50 against the 5000 cap, then charges 10 and shows
        /// 50.
        /// </summary>
        public void SendBetRequest(string seat, Action<Exception> onError)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                    int currentBet = betChipsController.curSelectedChip;
                    ValidateSingleBet(currentBet, seat);
                    inPlay = inPlay + currentBet;
                    balance = balance - currentBet;

                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                    int bet = 0;
                    if (seatBetDict.ContainsKey(seat))
                    {
                        bet = seatBetDict[seat];
                    }
                    bet = bet + currentBet;
                    seatBetDict[seat] = bet;
                    UpdateChipsOnSeat(seat, bet);
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    onError(e);
                }
            }
        }

        /// <summary>
        /// Sets the seat to an exact total rather than adding to it. The old stake is refunded and
        /// the new one charged, and validation receives only the difference. Example: seat at 40
        /// and currentBet 100 checks 60 against the balance; the cap check adds back 40 and tests
        /// 100, so the cap applies to the new total.
        /// </summary>
        public void SendBetRequest(string seat, int currentBet, Action<Exception> onError)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                    ValidateSingleBet(currentBet - (seatBetDict.ContainsKey(seat) ? seatBetDict[seat] : 0), seat);

                    if (seatBetDict.ContainsKey(seat))
                    {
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
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    onError(e);
                }
            }
        }

        /// <summary>
        /// seat is the group key stored in groupBetDict, and GroupName is the scene object redrawn
        /// with the new total. The button sound plays even when betting is closed.
        /// </summary>
        public void SendGroupBetRequest(string seat, string GroupName, Action<Exception> onError)
        {
            PlayMusic(Music.BUTTON);
            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                    int currentBet = betChipsController.curSelectedChip;
                    ValidateSingleBet(betChipsController.curSelectedChip, seat, true);

                    inPlay = inPlay + currentBet;
                    balance = balance - currentBet;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                    int bet = 0;
                    if (groupBetDict.ContainsKey(seat))
                    {
                        bet = groupBetDict[seat];
                    }
                    bet = bet + currentBet;
                    groupBetDict[seat] = bet;
                    UpdateChipsOnSeat(GroupName, bet);
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    onError(e);
                }
            }
        }


        public void SendBetArrayRequest(int section, bool row, int tab, string name, Action<Exception> onError)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    onError(e);
                }
            }

        }
        #endregion


        /// <summary>
        /// Both the extension name and the cmd field are "current_time".
        /// </summary>
        public void SendCurrentTimeRequest()
        {
            SFSObject obj = new SFSObject();
            obj.PutUtfString("cmd", "current_time");
            SFSConnect.Instance.SendExtensionRequest("current_time", obj);
        }

        /// <summary>
        /// Serializes all stakes into one "bets" array for the server. Each single-seat stake
        /// becomes an entry with group_id "R_GRP1" and a one-seat list. Nothing is sent when both
        /// dictionaries are empty.
        /// </summary>
        public void SendAllBetRequest()
        {
            ISFSArray bets = new SFSArray();
            if ((groupBetDict.Count > 0) || (seatBetDict.Count > 0))
            {
                foreach (KeyValuePair<string, int> item in seatBetDict)
                {
                    ISFSObject x = new SFSObject();
                    ISFSObject data = new SFSObject();
                    ISFSArray seatsArrayTemp = new SFSArray();
                    data.PutText("group_id", "R_GRP1");

                    x.PutText("seat", item.Key);
                    seatsArrayTemp.AddSFSObject(x);

                    data.PutSFSArray("seats", seatsArrayTemp);
                    data.PutInt("bet", item.Value);
                    bets.AddSFSObject(data);
                }
                // Each group key must match the name of a scene object carrying GroupButton_RT,
                // because its ConnectButtons supply the covered seats and their count.
                if (groupBetDict.Count > 0)
                {
                    foreach (KeyValuePair<string, int> item in groupBetDict)
                    {
                        GroupButton_RT btn_RT = GameObject.Find(item.Key).GetComponent<GroupButton_RT>();
                        ISFSObject data = new SFSObject();
                        ISFSArray seatsArray = new SFSArray();
                        // The group id comes from how many seats the button covers. Twelve seats
                        // are a column (C1–C3) or row (R1–R3) set, eighteen are a half, colour or
                        // parity. Any other count gives "R_GRP" plus the count, e.g. a two-number
                        // split gives "R_GRP2".
                        if (btn_RT.ConnectButtons.Length == 12)
                        {
                            if (btn_RT._groupBetTypes == GroupButton_RT.GroupBetType.C1 || btn_RT._groupBetTypes == GroupButton_RT.GroupBetType.C2 || btn_RT._groupBetTypes == GroupButton_RT.GroupBetType.C3)
                            {
                                data.PutText("group_id", "R_GRPC12");
                            }
                            else if (btn_RT._groupBetTypes == GroupButton_RT.GroupBetType.R1 || btn_RT._groupBetTypes == GroupButton_RT.GroupBetType.R2 || btn_RT._groupBetTypes == GroupButton_RT.GroupBetType.R3)
                            {
                                data.PutText("group_id", "R_GRPR12");
                            }                            
                        }
                        else if (btn_RT.ConnectButtons.Length == 18)
                        {
                            if (btn_RT._groupBetTypes == GroupButton_RT.GroupBetType.FH)
                            {
                                data.PutText("group_id", "R_GRP1-18");
                            }
                            else if (btn_RT._groupBetTypes == GroupButton_RT.GroupBetType.SH)
                            {
                                data.PutText("group_id", "R_GRP19-36");
                            }
                            else if (btn_RT._groupBetTypes == GroupButton_RT.GroupBetType.RED)
                            {
                                data.PutText("group_id", "R_GRPR");
                            }
                            else if (btn_RT._groupBetTypes == GroupButton_RT.GroupBetType.BLACK)
                            {
                                data.PutText("group_id", "R_GRPB");
                            }
                            else if (btn_RT._groupBetTypes == GroupButton_RT.GroupBetType.ODD)
                            {
                                data.PutText("group_id", "R_GRPO");
                            }
                            else if (btn_RT._groupBetTypes == GroupButton_RT.GroupBetType.EVEN)
                            {
                                data.PutText("group_id", "R_GRPE");
                            }
                        }
                        else
                        {
                            data.PutText("group_id", "R_GRP" + btn_RT.ConnectButtons.Length);
                        }

                        foreach (string seat in btn_RT.ConnectButtons)
                        {
                            ISFSObject seatsObj = new SFSObject();
                            seatsObj.PutText("seat", seat);
                            seatsArray.AddSFSObject(seatsObj);
                        }

                        data.PutSFSArray("seats", seatsArray);
                        data.PutInt("bet", item.Value);
                        bets.AddSFSObject(data);
                    }
                }
                SFSObject dataTemp = new SFSObject();
                dataTemp.PutSFSArray("bets", bets);
                dataTemp.PutUtfString("cmd", "bet");
                // spinID must hold a plain integer; long.Parse throws FormatException otherwise.
                dataTemp.PutLong("game_id", long.Parse(GameController.Instance.spinID));

                switch (deviceType)
                {
                    case GameDeviceType.NORMAL:
                    case GameDeviceType.PRINT:
                        // The repeat layout is recorded at send time: the table is cleared before the
                        // reset handlers run (Bet on a printer, the five-second close on a normal device).
                        previousBet.Clear();
                        previousGroupBet.Clear();
                        if (seatBetDict.Count > 0)
                        {
                            EnablePlayButton(ButtonType.REPEAT, true);
                            foreach (KeyValuePair<string, int> item in seatBetDict)
                            {
                                previousBet.Add(item.Key, item.Value);
                            }
                        }
                        if (groupBetDict.Count > 0)
                        {
                            EnablePlayButton(ButtonType.REPEAT, true);
                            foreach (KeyValuePair<string, int> item in groupBetDict)
                            {
                                previousGroupBet.Add(item.Key, item.Value);
                            }
                        }
                        // Normal and printer devices send the same payload under different
                        // extension names.
                        SFSConnect.Instance.SendExtensionRequest(deviceType == GameDeviceType.NORMAL ? "bet" : "PRINTER_BET", dataTemp);
                        break;
                }
                Debug.Log("bet sent");

            }
            else
            {
                // With no stakes, no request is sent and the repeat layout is left as it was.
                Debug.Log("No Bets Found");
            }
        }

        #region PayslipGeneration
        /// <summary>
        /// Applies one seat's server state: the "bet", "seatno", "balance" and "inplay" fields.
        /// Only seats carrying Button_RT are redrawn; group objects keep their current visuals.
        /// </summary>
        public void UIUpdate(ISFSObject dt)
        {
            int chipsOnSeat = dt.GetInt("bet");
            string seat = dt.GetText("seatno");
            balance = dt.GetInt("balance");
            UpdateBalance(balance);
            UpdateInPlayChips(dt.GetInt("inplay"));
            seatBetDict[seat] = chipsOnSeat;
            if (GameObject.Find(seat).GetComponent<Button_RT>())
            {
                Button_RT chipBtn = GameObject.Find(seat).GetComponent<Button_RT>();
                chipBtn.valueUpdates(chipsOnSeat, false, false);
            }
        }
        #endregion

        /// <summary>
        /// Local clear, only during COUNTDOWN; outside it nothing happens, not even the board
        /// clear. Normal devices return inPlay to the balance. Printer devices do the same unless
        /// betClr is set, in which case the chips have gone with a printed ticket and are dropped.
        /// The board and both current dictionaries are then emptied.
        /// </summary>
        public void SendClearRequest(bool betClr = false)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                switch (deviceType)
                {
                    case GameDeviceType.NORMAL:
                        balance = balance + inPlay;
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
        #endregion

        #region Validations
        /// <summary>
        /// The balance check covers only the new amount, while the 5000 cap covers the new amount
        /// plus what is already on the spot. Example: balance 200, seat at 4900, chip 200 passes
        /// the balance check, then 5100 &gt; 5000 throws MaxLimitReachedException.
        /// </summary>
        public void ValidateSingleBet(int bet, string seat, bool groupB = false)
        {
            int chipsRequired = bet;
            if (chipsRequired > balance)
            {
                throw new NotEnoughCoinsException();
            }
            // For group bets, seat is the group key and the lookup is in groupBetDict. The cap
            // therefore applies to the new chip plus the group's current total.
            Dictionary<string, int> betDict = groupB ? groupBetDict : seatBetDict;
            if (betDict.ContainsKey(seat))
            {
                chipsRequired = chipsRequired + betDict[seat];
            }
            if (chipsRequired > 5000)
            {
                throw new MaxLimitReachedException();
            }

        }

        /// <summary>
        /// not in use
        /// </summary>
        void ValidateOEBet(int section, bool row, int tab, string name)
        {
            // Requires five chips' worth of balance, then checks one selected chip against each of
            // the seats "0" through "9" and rethrows the first failure.
            int chipsRequired = betChipsController.curSelectedChip * 5;
            if (chipsRequired > balance)
            {
                throw new NotEnoughCoinsException();
            }
            List<string> btnNames = new List<string>();
            btnNames.Clear();
            for (int i = 0; i < 10; i++)
            {
                string betname = null;
                if (name == "E")
                {
                    betname = i.ToString();
                    btnNames.Add(betname);
                }
                else
                {
                    betname = i.ToString();
                    btnNames.Add(betname);
                }
            }

            foreach (string btnName in btnNames)
            {
                int chips = betChipsController.curSelectedChip;
                try
                {
                    ValidateSingleBet(chips, btnName, false);
                }
                catch (Exception ex)
                {
                    Debug.Log(ex.ToString());
                    throw ex;
                }
            }
        }


        public void ValidateMultiBet(int section, bool row, int tab, string seatName)
        {
        }

        /// <summary>
        /// Uses the same running-total rule as SendDoubleRequest and throws NotEnoughCoinsException
        /// when no spot qualifies. That includes an empty table, so doubling with no bets reports
        /// not enough points.
        /// </summary>
        public void ValidateDoubleBet()
        {
            int chipsRequired = 0;
            List<string> keys = new List<string>();
            foreach (KeyValuePair<string, int> item in seatBetDict)
            {
                chipsRequired = chipsRequired + item.Value;
                if (chipsRequired <= balance)
                {
                    keys.Add(item.Key);
                }
            }
            foreach (KeyValuePair<string, int> item in groupBetDict)
            {
                chipsRequired = chipsRequired + item.Value;
                if (chipsRequired <= balance)
                {
                    keys.Add(item.Key);
                }
            }
            if (keys.Count <= 0)
            {
                throw new NotEnoughCoinsException();
            }
        }

        /// <summary>
        /// Only the saved layout's total (previousBet plus previousGroupBet) is compared with the
        /// balance. The comparison uses the balance as it stands before SendRebetRequest refunds
        /// the current table.
        /// </summary>
        public void ValidateRebet()
        {
            int chipsRequired = 0;
            foreach (KeyValuePair<string, int> item in seatBetDict)
            {
                chipsRequired = chipsRequired + item.Value;
            }
            int chips = 0;
            foreach (KeyValuePair<string, int> item in previousBet)
            {
                chips = chips + item.Value;
            }
            foreach (KeyValuePair<string, int> item in groupBetDict)
            {
                chipsRequired = chipsRequired + item.Value;
            }
            foreach (KeyValuePair<string, int> item in previousGroupBet)
            {
                chips = chips + item.Value;
            }
            if (chips > balance)
            {
                throw new NotEnoughCoinsException();
            }
        }
        #endregion

        #region Countdown
        /// <summary>
        /// One tick per second while time remains and the round is open or closing. Example from
        /// 20: the display counts 19 down to 0, last chance comes at 15, betting closes at 5, the
        /// acceptance message shows at 3, and STOP_COUNTDOWN at 0 ends the loop.
        /// </summary>
        public IEnumerator StartCountdown()
        {
            while (gameTime > 0 && (gameState == GameState.COUNTDOWN || gameState == GameState.STOP_BETTING))
            {
                yield return new WaitForSeconds(1);
                UpdateGameTimer(1, false);
                UpdateTimer(gameTime);
                if (gameTime == 15)
                {
                    PlayMusic(Music.FINAL_CHANCE);
                    UpdateStatusMsg(Constants_RT.LAST_CHANCE);
                }
                if (gameTime <= 5)
                {
                    // Betting closes on the tick that lands exactly on five. On a normal device
                    // any chips still charged locally are handed back and the board cleared; after
                    // UpdateStopBettingResponse has sent the bets, inPlay is already zero.
                    if (gameTime == 5)
                    {
                        gameState = GameState.STOP_BETTING;
                        wheel.StopWheelSpin();
                        PlayMusic(Music.NO_MORE_BET);
                        UpdateStatusMsg(Constants_RT.NO_MORE_PLAY);
                        switch (deviceType)
                        {
                            case GameDeviceType.NORMAL:
                                balance = balance + inPlay;// it's because user is not confirming online bets
                                seatBetDict.Clear();
                                inPlay = 0;
                                UpdateInPlayChips(inPlay);
                                UpdateBalance(balance);
                                Clear();
                                break;
                        }
                    }

                }

                // Reports at three seconds whether the bets captured at stop-betting time existed.
                if(gameTime == 3)
                {
                    if (deviceType == GameDeviceType.NORMAL)
                    {
                        if (betSaved)
                        {
                            UpdateStatusMsg(Constants_RT.BET_ACCEPTED);
                        }else
                        {
                            UpdateStatusMsg(Constants_RT.BET_NOT_ACCEPTED);
                        }
                    }
                }

                if (gameTime <= 0)
                {
                    gameState = GameState.STOP_COUNTDOWN;
                }
            }
        }

        /// <summary>
        /// Guards the read-modify-write of gameTime in UpdateGameTimer.
        /// </summary>
        readonly object lock_ = new object();
        /// <summary>
        /// Lowers the timer by the given seconds and clamps at zero, e.g. 1 − 3 gives 0. hide skips
        /// the display refresh.
        /// </summary>
        public void UpdateGameTimer(int seconds, bool hide)
        {
            lock (lock_)
            {
                gameTime -= seconds;
                if (gameTime < 0)
                    gameTime = 0;
                if (!hide)
                {
                    UpdateTimer(gameTime);
                }
            }
        }
        #endregion

        #region Game Screen Update
        /// <summary>
        /// Locks the table for the closing phase and sets STOP_BETTING. With notification,
        /// UpdateMsg plays no-more-bets and raises the blocker; without it, only the blocker is
        /// raised. It then slides the win tray down to −250, hides the result, resets the wheel and
        /// disables Clear, Double and Repeat.
        /// </summary>
        void DisableUI(bool notification = true)
        {
            DisableInputFields();
            powerspinImage.gameObject.SetActive(false);
            gameState = GameState.STOP_BETTING;
            if (notification)
            {
                UpdateMsg();
            }
            else
            {
                EnableBlocker(true);
            }
            UIManager.Instance.header.EnableCloseGameBtn(false);
            infoPanel.OnCloseInfoDialog();
            UIManager.Instance.EnablePanelContainer();
            LeanTween.moveLocalY(GetWinImageTray, -250f, 1f);
            Result.transform.parent.gameObject.SetActive(false);
            Result.text = string.Empty;
            wheel.ResetWheel();

            EnableWinLabel(false);
            infoPanel.OnCloseInfoDialog();
            EnablePlayButton(ButtonType.CLEAR, false);
            EnablePlayButton(ButtonType.DOUBLE, false);
            EnablePlayButton(ButtonType.REPEAT, false);

        }

        /// <summary>
        /// Tweens the image colour over 0.3 seconds; a null image is skipped.
        /// </summary>
        public void UpdateTxtColor(Image text, Color32 color)
        {
            if (text != null)
            {
                LeanTween.color(text.GetComponent<RectTransform>(), color, 0.3f);
            }
        }

        /// <summary>
        /// Redraws a spot after an undo. The name is looked up as a Button_RT first and then as a
        /// GroupButton_RT. A name with no scene object throws, because Find returns null.
        /// </summary>
        void OnUndo(string seatNo, int chip)
        {
            if (GameObject.Find(seatNo).GetComponent<Button_RT>())
            {
                Button_RT btn_RT = GameObject.Find(seatNo).GetComponent<Button_RT>();
                Debug.Log(btn_RT.name + " undoButton");
                btn_RT.OnUndo(chip);
            }
            else if (GameObject.Find(seatNo).GetComponent<GroupButton_RT>())
            {
                GroupButton_RT btn_RT = GameObject.Find(seatNo).GetComponent<GroupButton_RT>();
                Debug.Log(btn_RT.seat + " undoButton group " + chip);
                btn_RT.OnUndo(chip);
            }
        }

        /// <summary>
        /// Hides any win label and marker left from the previous result, then redraws the spot with
        /// the same lookup order as OnUndo; an unknown name throws.
        /// </summary>
        public void UpdateChipsOnSeat(string seatNo, int chip)
        {
            EnableWinLabel(false);
            winMarker.SetActive(false);
            if (GameObject.Find(seatNo).GetComponent<Button_RT>())
            {
                Button_RT btn_RT = GameObject.Find(seatNo).GetComponent<Button_RT>();
                btn_RT.valueUpdates(chip, false);
            }
            else if (GameObject.Find(seatNo).GetComponent<GroupButton_RT>())
            {
                GroupButton_RT btn_RT = GameObject.Find(seatNo).GetComponent<GroupButton_RT>();
                btn_RT.valueUpdates(chip, false);
            }
        }
        #endregion

        /// <summary>
        /// Empties history, board and chip selection; ClearHistory resets the score card.
        /// </summary>
        public void ClearGame()
        {
            ClearHistory();
            Clear();
            Reset();
        }

        /// <summary>
        /// Clears every entry of BetButtons and every GroupButton_RT that FindObjectsOfType returns
        /// from active objects, then the current dictionaries. previousBet and previousGroupBet are
        /// kept, so Repeat still works afterwards.
        /// </summary>
        public void Clear()
        {
            ClrAction();
            for (int i = 0; i < BetButtons.Length; i++)
            {
                BetButtons[i].Clear();
            }
            GroupButton_RT[] grpBets = FindObjectsOfType<GroupButton_RT>() as GroupButton_RT[];
            for (int i = 0; i < grpBets.Length; i++)
            {
                grpBets[i].Clear();
            }
            seatBetDict.Clear();
            groupBetDict.Clear();
        }


        /// <summary>
        /// Polls once per frame until the countdown reaches zero, then starts the reveal. With a
        /// player bonus the bonus slot lands on bonus − 1 (power value 3 gives 2); otherwise it
        /// lands on 0.
        /// </summary>
        IEnumerator WaitForGameOver(string lucky, float winAmount, float singleWin, float doubleWin, float tripleWin, bool hasWin, float balance, int bonus)
        {
            while (gameTime > 0)
            {
                yield return null;
            }
            if (hasWin)
            {
                UpdateWonChips(winAmount.ToString());
            }
            else
            {
                UpdateWonChips(string.Empty);
            }
            bonusSlot.EnablePanel(true);
            bonusSlot.spin = true;
            if (GameController.Instance.playerBonus)
            {
                bonusSlot.luckyNum = bonus - 1;
            }
            else
            {
                bonusSlot.luckyNum = 0;
            }
            StartWheelRotation(lucky, winAmount, singleWin, doubleWin, tripleWin);
        }

        /// <summary>
        /// "00" is turned into 37 for the spin script and the index lookups, while the wheel
        /// sequence gets the original string. int.Parse throws on anything non-numeric. Once the
        /// wheel is turning, any stored reset is applied so the next round's countdown can run
        /// during the reveal.
        /// </summary>
        public void StartWheelRotation(string luckyNo, float totalWon, float single, float doubleW, float triple)
        {
            string outer = luckyNo;

            if (outer == "00")
            {
                outer = "37";
            }

            int parseOuter = int.Parse(outer);
            wheel.SpinWheelSeq1(luckyNo, totalWon);
            audioManager.StartWheelSpin();
            Debug.Log("wheelSpinning");
            spinScriptCS.temp = parseOuter;
            spinScriptCS.startRotationImmediate(parseOuter.ToString(), 1);

            Result.text = " ";
            ShowResultTxt(outer, totalWon);
            StartCoroutine(Highlight(parseOuter.ToString(), string.Empty, string.Empty, totalWon, single, doubleW, triple));

            if (resetData != null)
            {
                if (resetData.hasData)
                {
                    resetData.hasData = false;
                    PopulateResetData();
                }
            }
        }

        /// <summary>
        /// After 3 seconds the power mode is scaled; after 7 more (10 in all), Repeat is re-enabled
        /// if a saved layout exists, the number is highlighted and any win is shown.
        /// </summary>
        IEnumerator Highlight(string outer, string mid, string inner, float totalWon, float single, float doubleW, float triple)
        {
            yield return new WaitForSeconds(3);
            ScalePowerModeOnSpin(powerSpinMode, powerSpinValue);
            yield return new WaitForSeconds(7);
            if (previousBet.Count > 0 || previousGroupBet.Count > 0)
            {
                EnablePlayButton(ButtonType.REPEAT, true);
            }
            HighLightWonNumber(outer, totalWon, single, doubleW, triple);
            if (totalWon > 0)
            {
                UpdateWonChips(totalWon.ToString());
                EnableWinLabel(true);
            }
            ShowPowerModeAfterSpin(powerSpinMode, powerSpinValue);
            ShowSpinHistory();
        }
        /// <summary>
        /// The sprite is chosen from the numeric string first, then "37" is shown as "00". Black
        /// numbers get yellow text, red numbers red, and 0 or 00 green. The text stays hidden until
        /// Res scales it in.
        /// </summary>
        private void ShowResultTxt(string number, float totalWin = 0.0f)
        {
            winNumberI.sprite = winImages[ParseString(number)];
            if (number == "37")
            {
                Debug.Log("37");
                number = "00";
            }
            for (int i = 0; i < blackButtonID.Length; i++)
            {
                if (number == blackButtonID[i])
                    Result.color = Color.yellow;
            }
            for (int i = 0; i < redButtonID.Length; i++)
            {
                if (number == redButtonID[i])
                    Result.color = Color.red;
            }
            if (number == "0" || number == "00" || number == "37")
            {
                Result.color = Color.green;
            }
            Result.gameObject.SetActive(false);

            Result.text = number;
            EnableWinLabel(false);
            StartCoroutine(Res(number, totalWin));
        }

        /// <summary>
        /// Returns 0 for text that is not an integer, so an unparsable result shows sprite 0.
        /// </summary>
        static int ParseString(string data)
        {
            int n;
            int.TryParse(data, out n);
            return n;
        }

        /// <summary>
        /// Uses realtime waits, so time scale does not stretch them: 7 seconds, stop the bonus
        /// slot, 2 more. A round without a win clears the table through ClearBtnPressed, which acts
        /// only during COUNTDOWN. "00" becomes "37" for the number sound and the BetButtons index,
        /// so BetButtons must be ordered by number with 00 at index 37.
        /// </summary>
        IEnumerator Res(string number, float totalWon = 0f)
        {
            yield return new WaitForSecondsRealtime(7);
            bonusSlot.stop = true;
            yield return new WaitForSecondsRealtime(2);

            if (totalWon <= 0)
            {
                ClearBtnPressed();
            }
            if (number == "00")
            {
                number = "37";
            }
            audioManager.PlayNumberSounds(int.Parse(number));
            bonusSlot.EnablePanel(false);
            bonusSlot.Reset();
            LeanTween.moveLocalY(GetWinImageTray, -35f, 1f).setOnComplete(() =>
            {
                winMarker.SetActive(true);
                Result.transform.parent.gameObject.SetActive(true);
                if (number == "00")
                {
                    number = "37";
                }
                Debug.Log(number);
                // Parenting to the winning button snaps the marker to its centre. Assigning parent
                // directly keeps the world position, so the marker stays over the button after it
                // moves under the container's parent.
                winMarker.transform.parent = BetButtons[int.Parse(number)].transform;                
                winMarker.transform.localPosition = new Vector3(0f, 0f, 0f);
                winMarker.transform.parent = buttonContainer.parent;
            });

            audioManager.wheelSpinSound.Stop();
            yield return new WaitForSeconds(1);
            for (int i = 0; i < blackButtonID.Length; i++)
            {
                if (number == blackButtonID[i])
                    PlayMusic(Music.BLACK);
            }
            for (int i = 0; i < redButtonID.Length; i++)
            {
                if (number == redButtonID[i])
                    PlayMusic(Music.RED);
            }
            // Here "00" has already become "37", so both greens are matched by "0" or "37".
            if (number == "0" || number == "37")
            {
                PlayMusic(Music.GREEN);
            }

            // With power mode and a player bonus, the sprite at powerSpinValue − 1 is shown (value
            // 2 → second sprite). Otherwise the value falls back to 1.
            if (powerSpinMode && GameController.Instance.playerBonus)
            {
                powerspinImage.sprite = powerSpinImages[powerSpinValue - 1];
                powerspinImage.gameObject.SetActive(true);
            }
            else
            {
                powerSpinValue = 1;
                powerspinImage.gameObject.SetActive(false);
            }

            LeanTween.cancel(Result.gameObject);
            // Snaps the result to zero scale, then pops it to full size over 0.3 seconds once it
            // is active.
            LeanTween.scale(Result.gameObject, new Vector3(0f, 0f, 0f), 0f).setOnComplete(() =>
            {
                Result.gameObject.SetActive(true);
                LeanTween.scale(Result.gameObject, new Vector3(1f, 1f, 1f), 0.3f);
            });
            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);
        }

        public void ClearHistory()
        {
            scoreCard.Reset();
            spinHistoryDict.Clear();
        }

        public void Reset()
        {
            betChipsController.ResetChips();
        }

        /// <summary>
        /// Stops every coroutine on this component (countdown, result wait, highlight and reveal)
        /// and mutes audio; STOP_COUNTDOWN also keeps any restarted countdown loop from running.
        /// </summary>
        public void StopGame()
        {
            wheel.ResetWheel();
            StopAllCoroutines();

            audioManager.StopWheelSpin();
            audioManager.Mute(true);
            gameState = GameState.STOP_COUNTDOWN;
        }

        /// <summary>
        /// Builds the history query for today. epoch is the milliseconds from the Unix epoch to
        /// local midnight: a whole number of days, so a multiple of 86,400,000. "####" prints it
        /// without decimals, and it serves as both fromDate and toDate. The time field is the
        /// current UTC time with milliseconds.
        /// </summary>
        public void LoadHistory(PrinterComponents.PrintType printType)
        {
            DateTime time1 = new DateTime(1970, 1, 1);
            DateTime time2 = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            TimeSpan span = time2 - time1;
            string epoch = span.TotalMilliseconds.ToString("####");
            string datetime = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture);
            string url = GameController.baseURL
            + "printerGameResultREST/index?username=" + GameController.Instance.userName
            + "&game=" + gameID
            + "&gametype=" + UIManager.Instance.gameTimerIndex
            + "&fromDate=" + epoch + "&toDate=" + epoch + "&time=" + datetime;

            Debug.Log(url);
            StartCoroutine(LoadData(url, printType));
        }

        /// <summary>
        /// Returns "not loaded" while the request is still running; LoadData calls it only after
        /// isDone, so it gets the response text.
        /// </summary>
        string jsonData(WWW url)
        {
            if (url.isDone)
            {
                return url.text;
            }
            return "not loaded";
        }

        /// <summary>
        /// Waits frame by frame for the request, then replaces GameController's history with the
        /// parsed tickets. Each explicit LitJson cast expects its field to hold that JSON type.
        /// Every ticket's draw time is the nextSpinHis field rather than a value from the response.
        /// </summary>
        IEnumerator LoadData(string url, PrinterComponents.PrintType printType)
        {
            string data = string.Empty;
            WWW query = new WWW(url);
            while (query.isDone == false)
            {
                yield return null;
            }
            data = jsonData(query);

            var jsonData1 = JsonMapper.ToObject(data);

            var jsonData2 = jsonData1["data"];

            GameController.Instance.gameHistory.Clear();

            for (int i = 0; i < jsonData2.Count; i++)
            {
                int tId = (int)jsonData2[i]["ticketId"];
                int pCs = (int)jsonData2[i]["playedChips"];
                int wCs = (int)jsonData2[i]["winChips"];
                bool claimedd = (bool)jsonData2[i]["claimed"];
                int gameIdd = (int)jsonData2[i]["gameId"];
                double comm = (double)jsonData2[i]["stokezPoints"];
                string LN = (string)jsonData2[i]["luckyNo"];
                int PSV = (int)jsonData2[i]["bonusSpinVal"];
                string drawTime = nextSpinHis;
                string ticketTime = (string)jsonData2[i]["ticketTime"];
                bool canceled = (bool)jsonData2[i]["cancelled"];
                bool hasBonus = (bool)jsonData2[i]["bonusSpin"];

                int sPoint = (int)jsonData2[i]["startChips"];
                int ePoint = (int)jsonData2[i]["endChips"];

                List<Bets> l1 = new List<Bets>();
                List<Bets> l2 = new List<Bets>();
                List<Bets> l3 = new List<Bets>();
                List<GroupBets> l4 = new List<GroupBets>();

                // Same midpoint insertion as UpdateRoomID, e.g. 12345 becomes "12" + mark + "345".
                string gId = gameIdd.ToString();
                int mid = gId.Length / 2;
                string first = gId.Substring(0, mid);
                string last = gId.Substring(mid, gId.Length - mid);
                gId = first + gameIDMark + last;


                for (int j = 0; j < jsonData2[i]["bets"].Count; j++)
                {
                    string sNo = (string)jsonData2[i]["bets"][j]["seatNo"];
                    int ch = (int)jsonData2[i]["bets"][j]["chips"];
                    Debug.Log(jsonData2[i]["bets"][j]);
                    double pz = (double)jsonData2[i]["bets"][j]["prize"];

                    Bets t = new Bets(sNo, ch, pz);

                    // Bets are bucketed by the length of the seat string, and seats of any other
                    // length are dropped. Within one bucket all strings are the same length, so
                    // the ordinal sort matches numeric order (e.g. "09" before "10").
                    if (sNo.Length == 1)
                    {
                        l1.Add(t);
                    }
                    else if (sNo.Length == 2)
                    {
                        l2.Add(t);
                    }
                    else if (sNo.Length == 3)
                    {
                        l3.Add(t);
                    }

                }

                l1.Sort(delegate (Bets x, Bets y)
                {
                    return x.seatNo.CompareTo(y.seatNo);
                });
                l2.Sort(delegate (Bets x, Bets y)
                {
                    return x.seatNo.CompareTo(y.seatNo);
                });
                l3.Sort(delegate (Bets x, Bets y)
                {
                    return x.seatNo.CompareTo(y.seatNo);
                });


                for (int j = 0; j < jsonData2[i]["groupBets"].Count; j++)
                {
                    string g = (string)jsonData2[i]["groupBets"][j]["group"];
                    string sNo = (string)jsonData2[i]["groupBets"][j]["seatNo"];
                    int ch = (int)jsonData2[i]["groupBets"][j]["chips"];

                    double pz = (double)jsonData2[i]["groupBets"][j]["prize"];

                    GroupBets t = new GroupBets(g, sNo, ch, pz);
                    l4.Add(t);
                }
                GameHistory t2 = new GameHistory(gId, pCs, wCs, claimedd, tId, l1, l2, l3, LN, PSV, drawTime, ticketTime, canceled, comm, l4, hasBonus, sPoint, ePoint);
                GameController.Instance.gameHistory.Add(t2);
            }

            // BETSAVED prints the ticket whose id equals the ticketID field. AUTO_CLAIM prints
            // every ticket of this game. ALL_CLAIM prints the tickets listed in allClaimTickets.
            if (UIManager.Instance.printTicket)
            {
                switch (printType)
                {
                    case PrinterComponents.PrintType.BETSAVED:
                        foreach (GameUtil.GameHistory history in GameController.Instance.gameHistory)
                        {
                            if (history.ticketId.ToString() == ticketID)
                            {
                                UIManager.Instance.printJob.CreateData(history, printType);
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
        /// Print keys count only the printed tickets, starting at 0.
        /// </summary>
        private void PrintTickets(PrinterComponents.PrintType printType)
        {
            int key = 0;
            foreach (GameUtil.GameHistory history in GameController.Instance.gameHistory)
            {
                if (history.gameId == gameID)
                {
                    UIManager.Instance.printJob.CreateData(history, printType, key);
                    key++;
                }
            }
        }
        /// <summary>
        /// The print key is the position in allClaimTickets, so an id with no loaded history entry
        /// leaves a gap in the keys.
        /// </summary>
        private void PrintAllTickets(PrinterComponents.PrintType printType)
        {
            for (int i = 0; i < allClaimTickets.Count; i++)
            {
                foreach (GameUtil.GameHistory history in GameController.Instance.gameHistory)
                {
                    if (history.ticketId == allClaimTickets[i])
                    {
                        UIManager.Instance.printJob.CreateData(history, printType, i);
                    }
                }
            }
        }

        /// <summary>
        /// Re-enables the info button; EnableBettingState and Clear call it.
        /// </summary>
        public void ClrAction()
        {
            EnablePlayButton(ButtonType.INFO, true);
        }

        #region Countdown
        /// <summary>
        /// The running countdown, kept so a reset can stop it before starting a fresh one;
        /// waitForGame likewise holds the pending result reveal.
        /// </summary>
        IEnumerator countdownTimerCo;
        IEnumerator waitForGame;

        #endregion
    }
}
