/*
 * Runs one client of a 38-pocket roulette table (0, 00 and 1–36) as a Unity component. InitGame
 * wires the buttons. The client then takes bets locally during a countdown, sends them to a
 * SmartFoxServer extension, and reacts to the server's Update*Response callbacks. Stakes are kept
 * as chip totals in seatBetDict (single pockets) and groupBetDict (named group buttons), and chips
 * move between the shared balance and inPlay as they are placed, doubled, repeated or cleared. A
 * coroutine counts gameTime down once per second, closes betting at five seconds and ends the
 * round at zero. The lucky-number response waits for that zero before spinning the wheel, and
 * staged coroutines then reveal the number, play sounds and mark the winning pocket. Printer
 * terminals also save, claim and cancel tickets and fetch the day's tickets over HTTP to print
 * them.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Aptitude;
using System;
using System.Collections;
using PrinterComponents;
using System.Globalization;
using Sfs2X.Logging;
using LitJson;
using GameUtil;

namespace RT3
{
    public class GameR3 : MonoBehaviour, GameCentre
    {
        /// <summary>
        /// gameState gates play: SendBetRequest, SendGroupBetRequest, SendClearRequest,
        /// SendRebetRequest and SendDoubleRequest act only in COUNTDOWN, and PlayMusic stays silent
        /// in STOP_COUNTDOWN.
        /// </summary>
        GameState gameState;
        /// <summary>
        /// InitGame sets deviceType. NORMAL terminals send their bets when betting stops and get
        /// chips back on clear; PRINT terminals send bets with the Bet button and keep them after
        /// submitting.
        /// </summary>
        GameDeviceType deviceType;
        GameSpinState gameSpinState;
        public InfoPanelType infoPanelType;
        /// <summary>
        /// Set from the previous-spin details in UpdateInitResponse.
        /// </summary>
        public string currentSpinID;
        public bool firstRun;
        /// <summary>
        /// Spliced into the middle of game and room ids before they are shown or stored; see
        /// UpdateRoomID for the split rule.
        /// </summary>
        public string gameIDMark;

        [HideInInspector]
        public string nextSpin;
        [HideInInspector]
        public string nextSpinHis;
        [HideInInspector]
        public string ticketID;
        /// <summary>
        /// PrintAllTickets prints the ticket ids listed here, in list order, after a claim-all.
        /// </summary>
        public List<int> allClaimTickets = new List<int>();
        /// <summary>
        /// Guards the decrement and clamp of gameTime in UpdateGameTimer.
        /// </summary>
        object lock_ = new object();

        /// <summary>
        /// Seconds left in the current round. totalGameTime is the full round length and serves as
        /// the denominator of the timer fill in TimerProgress.
        /// </summary>
        int gameTime;
        public int totalGameTime;


        #region PowerSpin
        /// <summary>
        /// res indexes this array with powerSpinValue - 1, so a power spin value of 1 shows the
        /// first sprite.
        /// </summary>
        public Sprite[] powerSpinImages;
        public Image powerspinImage;
        #endregion
        #region WinNumberImages
        public Sprite[] winImages;
        public Image winNumberI;
        #endregion PowerSpin

        // VERSION
        public Text version;

        #region Declarations
        #region Bet_Chips
        [Header("Bet Chips")]
        public BetChipController_RT3 betChipsController;
        [Space]
        #endregion
        #region prefab
       
        public GameObject betChipPrefab;
        #endregion
        #region Text Components
        public Text txtRoomID;
        public Text TimerTxt;
        public Text timeLeftTxt;
        public Text txtMsg;
        public Text txtInPlay;
        public Text resultTxt;
        public Text balanceTxt;
        public Text splitIndicator;
        public Text nameTxt;
        #endregion
        #region PlayerButtons
        [Header("Bet Button Container")]
        public Transform buttonContainer;
        public Transform leftButtonContainer;
        public Transform midButtonContainer;
        public Transform rightButtonContainer;

        [Space]
        public GameObject gameHistoryPanel;
        public GameObject rulesPanel;
        public Button clearBtn;
        public Button repeatBtn;
        public Button doubleBtn;

        public Button infoBtn;
        public Button refreshBtn;
        public Button exitBtn;
        public Button muteBtn;
        public Button betBtn;

        public Sprite muteEnabled;
        public Sprite muteDisabled;
        public bool muteB;
        #endregion
        #region GAMEELEMENTS
        public ScoreCard_RT3 scoreCard;
        public Image timerImage;
        public Wheel_RT3 wheel;

        public InfoPanel_RT3 infoPanel;
        public GameObject winMarker;
        public GameObject instructionPanel;
        public Image buttonBlocker;
        public Text winText;
        #endregion

        public float gameTimer;

        /// <summary>
        /// Static, so every GameR3 instance shares these lists. res indexes betButtons by pocket
        /// number (0 to 37, with 37 standing for 00), so the list order must match the pocket
        /// numbers.
        /// </summary>
        public static List<Button_RT3> betButtons = new List<Button_RT3>();
        public static List<GroupButton_RT3> grpButtons = new List<GroupButton_RT3>();

        public GameObject spinWheelCtrl;
        [HideInInspector]
        public SpinWheelRoulette_RT3 spinScriptCS;
        public Transform rightPlaceHolder;
        public float SpinTime = 15f;
        public GameAlertPopup_RT3 gameAlert;
        public string gameName;
        public string gameID;
        [Header("Printer Components")]
        public GameObject drawTimePanel;
        public Text drawTime;
        public GameObject printerToggles;
        public Toggle autoClaimToggle;
        public Toggle printT;

        #endregion
        #region HistoryPanel
        [Space]
        public Sprite rulesPage;
        #endregion
        #region windialog
        public Windialog_RT3 winDialog;
        public GameObject balanceAnim;
        public ParticleSystem coinPS;
        #endregion

        /// <summary>
        /// Pocket colour sets used for the result text colour and the colour sounds. 00 appears
        /// here as "00", while the arithmetic code carries it as 37.
        /// </summary>
        public string[] redButtonID = { "1", "3", "5", "7", "9", "12", "14", "16", "18", "19", "21", "23", "25", "27", "30", "32", "34", "36" };
        public string[] blackButtonID = { "2", "4", "6", "8", "10", "11", "13", "15", "17", "20", "22", "24", "26", "28", "29", "31", "33", "35" };
        public string[] greenButtonID = { "0", "00" };

        /// <summary>
        /// Holds the running StartCountdown enumerator so UpdateResetResponse can stop it before it
        /// starts the next round's countdown. waitForGame plays the same role for WaitForGameOver
        /// in UpdateLuckyResponse.
        /// </summary>
        private IEnumerator countdownTimerCo;
        private IEnumerator waitForGame;
        /// <summary>
        /// Maps list position (0 for the first entry the server sent) to a past spin. The
        /// dictionary is rebuilt whole on init and on every lucky-number response.
        /// </summary>
        Dictionary<int, SpinHistory> spinHistoryDict = new Dictionary<int, SpinHistory>();
        /// <summary>
        /// UpdateDeleteResponse removes entries from this list by ticket id.
        /// </summary>
        public LinkedList<MultiBet> multiBetHistory = new LinkedList<MultiBet>();


        #region Getter_Setter
        /// <summary>
        /// Fetched with GetComponent on every access, so an AudioManager_RT3 must sit on the same
        /// GameObject.
        /// </summary>
        internal AudioManager_RT3 audioManager
        {
            get { return GetComponent<AudioManager_RT3>(); }
        }
        /// <summary>
        /// Chips currently on the table. Placing a stake moves chips from balance to inPlay, and
        /// clearing on a normal terminal moves them back.
        /// </summary>
        public int inPlay { get; set; }
        public int gameTimeR { get { return gameTime; } set { gameTime = value; } }
        /// <summary>
        /// Reads and writes GameController's playerBalance directly, so the balance is shared with
        /// the rest of the app and is not cached here.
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

        public bool powerSpinMode { get; set; }
        public int powerSpinValue { get; set; }

        /// <summary>
        /// Keys are seat or group names, which are also the scene object names that GameObject.Find
        /// looks up; values are the accumulated chips. InitGame creates these dictionaries, so they
        /// are null before it runs.
        /// </summary>
        public Dictionary<string, int> seatBetDict { get; set; }
        public Dictionary<string, int> groupBetDict { get; set; }


        /// <summary>
        /// Snapshot of the last sent or reset round. SendRebetRequest lays it back on the board for
        /// the Repeat button.
        /// </summary>
        public Dictionary<string, int> previousBet { get; set; }
        public Dictionary<string, int> previousGroupBet { get; set; }

        public bool startG { get; set; }

        public string gameNameR
        {
            get
            {
                return gameName;
            }
        }

        #endregion

        #region Print_Option
        /// <summary>
        /// The toggle stays locked until UpdateAutoClaimResponse re-enables it, which keeps one
        /// request pending at a time. UIManager.autoClaim stores the inverse of the toggle and
        /// SendAutoClaimRequest inverts it again, so a toggle switched on stores false and sends
        /// auto_claim = true.
        /// </summary>
        public void AutoClaimToggle(bool enable)
        {
            Debug.Log("autoclim");
            UIManager.Instance.autoClaim = !enable;
            autoClaimToggle.interactable = false;
            SendAutoClaimRequest();
        }

        public void SendAutoClaimRequest()
        {
            Debug.Log("SendAutoClaimRequest: ");
            SFSObject sfso = new SFSObject();
            bool enable = !UIManager.Instance.autoClaim;
            sfso.PutBool("auto_claim", enable);
            sfso.PutUtfString("cmd", "auto_claim");
            SFSConnect.Instance.SendExtensionRequest("PRINTER_AUTO_CLAIM", sfso);
            Debug.Log("end: ");
        }

        /// <summary>
        /// Flips the stored print flag and forces the toggle to match it, ignoring the toggle's own
        /// value. SaveUserDetails then keeps the choice.
        /// </summary>
        public void PrintToggle()
        {
            if (UIManager.Instance.printTicket)
            {
                printT.isOn = false;
                UIManager.Instance.printTicket = false;
            }
            else
            {
                printT.isOn = true;
                UIManager.Instance.printTicket = true;
            }
            UIManager.Instance.SaveUserDetails();
        }
        #endregion

        #region PunctionExecution
        /// <summary>
        /// Must run before any other method. It creates the four bet dictionaries, wires the button
        /// listeners and caches spinScriptCS, which StartWheelRotation needs. The session starts
        /// with Clear, Double, Repeat and Bet disabled.
        /// </summary>
        public void InitGame(string gID, GameDeviceType gt)
        {
            audioManager.Mute(UIManager.Instance.muteB);
            deviceType = gt;
            gameID = gID;
            gameSpinState = GameSpinState.SESSION;
            // Only printer terminals show the Bet button and the print and auto-claim toggles.
            switch (deviceType)
            {
                case GameDeviceType.NORMAL:
                    betBtn.gameObject.SetActive(false);
                    printerToggles.SetActive(false);
                    break;
                case GameDeviceType.PRINT:
                    betBtn.gameObject.SetActive(true);
                    printerToggles.SetActive(true);
                    autoClaimToggle.onValueChanged.RemoveAllListeners();
                    // RemoveAllListeners before AddListener leaves exactly one auto-claim handler
                    // on the toggle, even if InitGame runs again.
                    autoClaimToggle.onValueChanged.AddListener((bool changed) => { AutoClaimToggle(changed); });
                    // The print toggle is set from the stored flag before its listener is
                    // attached, so this assignment does not call PrintToggle.
                    if (UIManager.Instance.printTicket){
                        printT.isOn = true;
                    }
                    else{
                        printT.isOn = false;
                    }
                    printT.onValueChanged.AddListener((bool changed) => { PrintToggle(); });
                    break;
            }
            drawTimePanel.SetActive(true);

            gameAlert.gameObject.SetActive(false);
            balanceAnim.SetActive(false);
            coinPS.gameObject.SetActive(false);
            winDialog.DisablePanel();

            seatBetDict = new Dictionary<string, int>();
            groupBetDict = new Dictionary<string, int>();
            previousBet = new Dictionary<string, int>();
            previousGroupBet = new Dictionary<string, int>();
            nameTxt.text = GameController.Instance.userName;
            GameController.Instance.gameHistory.Clear();
            winMarker.SetActive(false);

            version.text = "V " + Application.version;

            //Assign button click
            clearBtn.onClick.AddListener(() =>
            {
                ClearBtnPressed();
                PlayMusic(Music.UNDO);
            });
            repeatBtn.onClick.AddListener(() =>
            {
                RepeatBtnpressed();
                PlayMusic(Music.CHIPS);
            });
            doubleBtn.onClick.AddListener(() =>
            {
                DoubleBtnPressed();
                PlayMusic(Music.CHIPS);
            });
            infoBtn.onClick.AddListener(() =>
            {
                InfoBtnPressed();
                PlayMusic(Music.CHIPS);
            });
            refreshBtn.onClick.AddListener(() =>
            {
                RefreshBtnPressed();
                PlayMusic(Music.CHIPS);
            });
            instructionPanel.SetActive(true);
            exitBtn.onClick.AddListener(() =>
            {
                Quit();
            });
            betBtn.onClick.AddListener(() =>
            {
                OnBetBtnClick();
                PlayMusic(Music.BUTTON);
            });
            // The session starts with the first chip denomination selected.
            betChipsController.SelectChip(0);

            exitBtn.gameObject.SetActive(true);
            gameHistoryPanel.SetActive(false);
            rulesPanel.SetActive(false);

            EnablePlayButton(ButtonType.DOUBLE, false);
            EnablePlayButton(ButtonType.CLEAR, false);
            EnablePlayButton(ButtonType.REPEAT, false);
            EnablePlayButton(ButtonType.BET, false);
            // Alpha 0 makes the power-spin badge invisible. res sets alpha back when a power spin
            // result arrives.
            powerspinImage.color = new Color(255, 255, 255, 0);

            muteB = true;

            spinScriptCS = spinWheelCtrl.GetComponent<SpinWheelRoulette_RT3>();
            wheel.ball.gameObject.SetActive(false);
        }
        public void ClearBtnPressed()
        {
            SendClearRequest(false);
        }
        /// <summary>
        /// Sends the table, then clears with betClr true. On a printer this zeroes inPlay without
        /// refunding the submitted chips; a normal terminal refunds inPlay whatever the flag.
        /// </summary>
        public void OnBetBtnClick()
        {
            SendAllBetRequest();
            SendClearRequest(true);
        }
        public void RefreshBtnPressed()
        {
        }
        public void SplitIndicatorTxtUpdate(string data)
        {
            splitIndicator.text = data;
        }
        /// <summary>
        /// UNIQUE opens this game's own history panel. Otherwise the shared info panel opens with
        /// this game's rules sprite.
        /// </summary>
        public void InfoBtnPressed()
        {
            if (infoPanelType == InfoPanelType.UNIQUE)
            {
                gameHistoryPanel.GetComponent<GameHistoryPanel_RT3>().OnHistoryPressed();
            }
            else
            {
                UIManager.Instance.EnableInfoPanel(gameID,rulesPage);
            }
        }
        public void EnableExitButton(bool enable)
        {
            exitBtn.gameObject.SetActive(enable);
        }
        /// <summary>
        /// Hiding the timer also hides Clear, Double and Repeat; showing the timer does not bring
        /// them back.
        /// </summary>
        public void EnableTimedButtons(bool enable)
        {
            TimerTxt.gameObject.SetActive(enable);
            timeLeftTxt.gameObject.SetActive(enable);
            if (!enable)
            {
                EnablePlayButton(ButtonType.CLEAR, false);
                EnablePlayButton(ButtonType.DOUBLE, false);
                EnablePlayButton(ButtonType.REPEAT, false);
            }
        }
        /// <summary>
        /// Double is offered right after a repeat. Failures, such as NotEnoughCoinsException from
        /// ValidateRebet, reach OnError.
        /// </summary>
        public void RepeatBtnpressed()
        {
            SendRebetRequest(OnError);//re-send old bet
            EnablePlayButton(ButtonType.DOUBLE, true);

        }
        public void DoubleBtnPressed()
        {
            SendDoubleRequest(OnError);//Send double bet
        }
      
        /// <summary>
        /// Each case sets interactable and also shows or hides the button. The exceptions are INFO,
        /// which only greys out, and BET on printers.
        /// </summary>
        public void EnablePlayButton(ButtonType buttonType, bool enable)
        {
            switch (buttonType)
            {
                case ButtonType.CLEAR:
                    clearBtn.interactable = enable;
                    clearBtn.gameObject.SetActive(enable);
                    break;
                // On PRINT the Bet button stays visible from InitGame, and only its interactable
                // flag changes.
                case ButtonType.BET:
                    betBtn.interactable = enable;
                    {
                        switch (deviceType)
                        {
                            case GameDeviceType.NORMAL:
                                { betBtn.gameObject.SetActive(enable); }
                                break;
                            case GameDeviceType.PRINT:
                                break;
                        }
                    }
                    break;
                case ButtonType.DOUBLE:
                    doubleBtn.interactable = enable;
                    doubleBtn.gameObject.SetActive(enable);
                    break;
                case ButtonType.REPEAT:
                    repeatBtn.interactable = enable;
                    repeatBtn.gameObject.SetActive(enable);
                    break;
                case ButtonType.INFO:
                    infoBtn.interactable = enable;
                    break;
                case ButtonType.EXIT:
                    exitBtn.interactable = enable;
                    exitBtn.gameObject.SetActive(enable);
                    break;

            }
        }
        /// <summary>
        /// Shows NOT_ENOUGH_POINTS whatever the exception type.
        /// </summary>
        void OnError(Exception obj)
        {
            UpdateStatusMsg(Constants_RT3.NOT_ENOUGH_POINTS);
        }

        public float totalBetWinChips { get; set; }
        /// <summary>
        /// Spawns a chip showing value at the winning button and sends it to rightPlaceHolder. The
        /// chip is first created under the button so it can copy the scale, rotation and size of
        /// that button's chip view. SetParent keeps its world position, so MoveToParent starts from
        /// the button. key must name an active scene object.
        /// </summary>
        public void CreateWinChips(string key, int value, bool groupBet)
        {
            if (!groupBet)
            {
                Button_RT3 w = GameObject.Find(key).GetComponent<Button_RT3>();
                var BetChip = Instantiate(betChipPrefab, w.transform) as GameObject;
                transform.localPosition = new Vector3(0, 0, 0);
                BetChip.transform.GetChild(0).GetComponent<Text>().text = value.ToString();
                BetChip.transform.localScale = w.chipV.transform.localScale;
                BetChip.transform.localRotation = w.chipV.transform.localRotation;
                BetChip.GetComponent<RectTransform>().sizeDelta = w.chipV.GetComponent<RectTransform>().sizeDelta;
                BetChip.transform.SetParent(rightPlaceHolder);

                // Takes the sprite of the last denomination in array order whose chips value is at
                // most value. With denominations 10, 50 and 100 in that order and a value of 70,
                // the 50 chip's sprite wins. If none fit, the prefab's sprite stays.
                for (int i = 0; i < betChipsController.betChips.Length; i++)
                {
                    if (value >= betChipsController.betChips[i].chips)
                    {
                        BetChip.GetComponent<Image>().sprite = betChipsController.betChips[i].GetComponent<Image>().sprite;

                    }
                }
                Debug.Log("Created");
                StartCoroutine(BetChip.GetComponent<BetHightlight_RT3>().MoveToParent());
            }
            else
            {
                GroupButton_RT3 w = GameObject.Find(key).GetComponent<GroupButton_RT3>();
                var BetChip = Instantiate(betChipPrefab, w.transform) as GameObject;
                transform.localPosition = new Vector3(0, 0, 0);
                BetChip.transform.GetChild(0).GetComponent<Text>().text = value.ToString();
                BetChip.transform.localScale = w.chipV.transform.localScale;
                BetChip.transform.localRotation = w.chipV.transform.localRotation;
                BetChip.GetComponent<RectTransform>().sizeDelta = w.chipV.GetComponent<RectTransform>().sizeDelta;

                for (int i = 0; i < betChipsController.betChips.Length; i++)
                {
                    if (value >= betChipsController.betChips[i].chips)
                    {
                        BetChip.GetComponent<Image>().sprite = betChipsController.betChips[i].GetComponent<Image>().sprite;

                    }
                }
                BetChip.transform.SetParent(rightPlaceHolder);
                StartCoroutine(BetChip.GetComponent<BetHightlight_RT3>().MoveToParent());
            }
        }

        /// <summary>
        /// Places the ball and writes the number into the result text. 37 is renamed "00" only for
        /// the colour lookup, so it gets the zero-pocket green. Black pockets show yellow and red
        /// pockets a dark red.
        /// </summary>
        public void SetBallPos(int num)
        {
            wheel.SetBallToPos(num);
            string res = num.ToString();
            resultTxt.text = res;
            if (num.ToString() == "37")
            {
                res = "00";
            }
            for (int i = 0; i < blackButtonID.Length; i++)
            {
                if (res == blackButtonID[i])
                {
                    resultTxt.color = Color.yellow;
                }
            }
            for (int i = 0; i < redButtonID.Length; i++)
            {
                if (res == redButtonID[i])
                {
                    resultTxt.color = new Color32(206, 4, 5, 255);
                }
            }
            if (res == "0" || res == "00")
            {
                resultTxt.color = new Color32(0, 170, 0, 255);
            }
        }
        /// <summary>
        /// Highlight calls this after the wheel has run. totalWin drives the win label, the win
        /// dialog and balance animation, and from 900 upward the coin burst. number must name an
        /// active scene object.
        /// </summary>
        public void HighLightWonNumber(string number, float totalWin, float s, float d, float t)
        {
            totalBetWinChips = 0;
            Debug.Log("Highlight won Chips");
            exitBtn.gameObject.SetActive(true);

            GameObject go = GameObject.Find(number).gameObject;
            resultTxt.text = number;
            totalBetWinChips = totalWin;

            if (totalBetWinChips > 0)
            {
                UpdateWonChips(totalBetWinChips);
                winDialog.SetWinData(totalBetWinChips);
                balanceAnim.SetActive(true);
                if (totalBetWinChips >= 900)
                {
                    ThrowCoins();
                }
            }
            else
            {
                UpdateWonChips(0);
            }
        }

        public void ThrowCoins()
        {
            coinPS.gameObject.SetActive(true);
            coinPS.Play();
            PlayMusic(Music.COIN_ANIMATION);
        }

        /// <summary>
        /// Payout multiple for a stake covering length pockets: 1 gives 35, 2 gives 17, 3 gives 11,
        /// 4 gives 8, 5 gives 6, 6 gives 5, 12 gives 2 and 18 gives 1. Any other count pays 0.
        /// </summary>
        int winPrizes(int length)
        {
            int pay = 0;
            switch (length)
            {
                case 1:
                    pay = 35;
                    break;
                case 2:
                    pay = 17;
                    break;
                case 3:
                    pay = 11;
                    break;
                case 4:
                    pay = 8;
                    break;
                case 5:
                    pay = 6;
                    break;
                case 6:
                    pay = 5;
                    break;
                case 12:
                    pay = 2;
                    break;
                case 18:
                    pay = 1;
                    break;
            }
            return pay;
        }
        public void UpdateGamePlayHistory(int index, string data, int bonus, string time)
        {
            scoreCard.UpdateGamePlayHistory(index, data, bonus, time);
        }
        /// <summary>
        /// Inserts gameIDMark at the middle of the id, as UpdateRoomID does, then appends an entry
        /// to the shared game history list.
        /// </summary>
        void UpdateGameHistory(string gameId, float bet, float win, string str)
        {
            if (gameId.Length >= 2)
            {
                var halfLength = gameId.Length / 2;
                var str1 = gameId.Substring(0, halfLength);
                var str2 = gameId.Substring(halfLength, gameId.Length - halfLength);
                gameId = str1 + gameIDMark + str2;
            }
            else
            {
                gameId = gameId + gameIDMark;
            }
            GameHistory ghg = new GameHistory(
                gameId,
                bet,
                win,
                str
            );
            GameController.Instance.gameHistory.Add(ghg);
        }
        public void UpdateBalance(float balance)
        {
            balanceTxt.text = balance.ToString();
        }
        public void EnableWinLabel(bool enable)
        {
            winText.enabled = enable;
        }

        /// <summary>
        /// Fills in proportion to time used. With totalGameTime 60 and progress 15 (seconds left),
        /// ft is 45 and the fill is 0.75. ft is a float, so the division is not integer division.
        /// </summary>
        public void TimerProgress(int progress)
        {
            float ft = (totalGameTime - progress);
            timerImage.fillAmount = ft / totalGameTime;
        }
        void UpdateNextSpinTxt(string data)
        {
            drawTime.text = data;
        }
        /// <summary>
        /// Every status message also shows the instruction panel, which hides itself three seconds
        /// later.
        /// </summary>
        public void UpdateStatusMsg(string data)
        {
            txtMsg.text = data;
            ShowInstructionPanel();
        }
        void ShowInstructionPanel()
        {
            instructionPanel.SetActive(true);
            // Invoke works by method name, and each call schedules its own hide. With calls at 0 s
            // and 2 s, the panel closes at 3 s and again at 5 s.
            Invoke("hideIns", 3f);
        }
        void hideIns()
        {
            instructionPanel.SetActive(false);
        }
        /// <summary>
        /// Input.GetKey is true on every frame the key is held, so Quit runs once for each such
        /// frame.
        /// </summary>
        void Update()
        {
            if (Input.GetKey(KeyCode.Escape))
            {
                Quit();
            }
        }

        void Quit()
        {
            UIManager.Instance.CloseGameRoom();
        }

        /// <summary>
        /// A zero amount blanks the label instead of showing 0.
        /// </summary>
        public void UpdateWonChips(float chips)
        {
            winText.text = chips == 0 ? string.Empty : chips.ToString();
        }
        /// <summary>
        /// Splits the id in half and inserts gameIDMark. "123456" becomes "123", the mark, then
        /// "456". An odd length puts the extra character in the second half ("12345" becomes "12",
        /// mark, "345"). A one-character id gets the mark appended.
        /// </summary>
        public void UpdateRoomID(string roomid)
        {
            if (roomid.Length >= 2)
            {
                var halfLength = roomid.Length / 2;
                var str1 = roomid.Substring(0, halfLength);
                var str2 = roomid.Substring(halfLength, roomid.Length - halfLength);

                roomid = str1 + gameIDMark + str2;
            }
            else
            {
                roomid = roomid + gameIDMark;
            }
            txtRoomID.text = roomid;
        }
        /// <summary>
        /// Colour bands: above 15 seconds green, 6 to 15 yellow, 5 or fewer red, all at alpha 160.
        /// </summary>
        public void UpdateTimer(int sec)
        {
            if (sec <= 15 && sec > 5)
            {
                timerImage.color = new Color32(255, 255, 0, 160);
            }
            else if (sec <= 5)
            {
                timerImage.color = new Color32(255, 0, 0, 160);
            }
            else
            {
                timerImage.color = new Color32(0, 255, 0, 160);
            }

            TimerTxt.text = sec.ToString();
            TimerProgress(sec);
        }
        public void UpdateInPlayChips(int inp)
        {
            txtInPlay.text = Convert.ToString(inp);
        }
        /// <summary>
        /// Applies the UI for the current gameState. STOP_BETTING raises the button blocker;
        /// COUNTDOWN lowers it, plays the prompt and asks for chips. Other states change nothing.
        /// </summary>
        public void UpdateMsg()
        {
            switch (gameState)
            {
                case GameState.STOP_BETTING:
                    EnableBlocker(true);
                    break;
                case GameState.COUNTDOWN:
                    PlayMusic(Music.PLAY_PLEASE);
                    UpdateStatusMsg(Constants_RT3.PLACE_YOUR_CHIPS);
                    EnableBlocker(false);
                    break;
            }
        }
        public void EnableBlocker(bool enabled)
        {
            buttonBlocker.gameObject.SetActive(enabled);
        }
        /// <summary>
        /// The tray is the parent object of winNumberI.
        /// </summary>
        public GameObject GetWinImageTray
        {
            get
            {
                return winNumberI.transform.parent.gameObject;
            }
        }
        /// <summary>
        /// All game sounds pass through here. They are suppressed while gameState is
        /// STOP_COUNTDOWN, which the countdown sets at zero and StopGame sets on exit.
        /// </summary>
        public void PlayMusic(Music music)
        {
            if (gameState != GameState.STOP_COUNTDOWN)
            {
                audioManager.PlayMusic(music);
            }
        }
        /// <summary>
        /// Ticks once per second through UpdateGameTimer until gameTime reaches 0 or the state
        /// becomes STOP_COUNTDOWN. At 15 seconds it gives the last-chance message and sounds; at 5
        /// or fewer betting is closed; at 4 it shows the no-more-play message. At 0 it hides the
        /// timed buttons and sets STOP_COUNTDOWN, which ends the loop.
        /// </summary>
        public IEnumerator StartCountdown()
        {
            while (gameTime > 0 && gameState != GameState.STOP_COUNTDOWN)
            {
                yield return new WaitForSeconds(1);
                UpdateGameTimer(1, false);
                // These equality checks rely on one-second steps. A time that
                // UpdateCurrentTimeResponse sets past 15, 5 or 4 skips that milestone.
                if (gameTime == 15)
                {
                    PlayMusic(Music.FINAL_CHANCE);
                    UpdateStatusMsg(Constants_RT3.LAST_CHANCE);
                    PlayMusic(Music.SEC30);
                }
                if (gameTime <= 5)
                {
                    gameState = GameState.STOP_BETTING;
                    // Only at exactly five seconds. A normal terminal returns whatever inPlay
                    // still holds to balance and clears the board; a printer keeps its table.
                    // DisableUI then locks the board on either terminal.
                    if (gameTime == 5)
                    {
                        switch (deviceType)
                        {
                            case GameDeviceType.NORMAL:
                                balance += inPlay;
                                seatBetDict.Clear();
                                inPlay = 0;
                                UpdateInPlayChips(inPlay);
                                UpdateBalance(balance);
                                Clear();
                                break;
                        }
                        DisableUI();
                    }
                }
                if (gameTime == 4)
                {
                    UpdateStatusMsg(Constants_RT3.NO_MORE_PLAY);
                }
                if (gameTime <= 0)
                {
                    EnableTimedButtons(false);
                    gameState = GameState.STOP_COUNTDOWN;
                }
            }
        }
        /// <summary>
        /// Subtracts under lock_ and clamps at zero. With hide set, only the value changes and the
        /// display is left alone.
        /// </summary>
        public void UpdateGameTimer(int seconds, bool hide)
        {
            lock (lock_)
            {
                gameTime -= seconds;
                if (gameTime < 0) gameTime = 0;
                if (hide == false) UpdateTimer(gameTime);
            }
        }
        /// <summary>
        /// Server deduction of data. If balance alone covers it, it is subtracted. If only balance
        /// plus inPlay covers it, an alert shows and SendClearRequest first returns the table chips
        /// during COUNTDOWN. For example, balance 100, inPlay 50 and data 120 give 150 after the
        /// refund and 30 after the deduction.
        /// </summary>
        public void UpdateAdjustPointResponse(float data)
        {
            if (balance >= data)
            {
                balance -= data;
            }
            else if ((balance < data) && ((balance + inPlay) >= data))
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
        /// Credits data to balance, then shows the new total and a message.
        /// </summary>
        public void UpdateTransferPointResponse(float data)
        {
            balance += data;
            UpdateBalance(balance);
            Debug.Log(data);
            UpdateStatusMsg("Rs." + data + " has been added to your balance.");
        }
        /// <summary>
        /// Restores a joined session from the server: timer, in-play chips, spin history,
        /// power-spin state and room id. All four local bet dictionaries are emptied, and the
        /// countdown is started at the end.
        /// </summary>
        public void UpdateInitResponse(float bal, int inplay, string roomID, int gTime,
            string rules, int singleBetL, int doubleBetL, int tripleBetL, bool powerSpinM, int powerSpinV,
            List<SpinHistory> spinHistory, bool gameStarted, PreviousSpinDetails psd, string spinID, string nextSpin,
            int totalGameT, string cardData, int roundData)
        {
            totalGameTime = totalGameT;
            if (UIManager.Instance.autoClaim == false)
            {
                autoClaimToggle.isOn = false;
            }
            UpdateNextSpinTxt(nextSpin);
            inPlay = inplay;
            gameTime = gTime;
            currentSpinID = psd.currentGameID.ToString();
            Debug.Log(gameTime + " game Timer init");
            int i = 0;

            seatBetDict.Clear();
            groupBetDict.Clear();
            spinHistoryDict.Clear();
            previousBet.Clear();
            previousGroupBet.Clear();
            // Entries are stored by position. Only the first entry's number sets the ball and
            // result text, and luckyNo must parse as an int.
            foreach (SpinHistory sh in spinHistory)
            {
                string luckyNum = sh.luckyNo;
                if ((i) == 0) SetBallPos(int.Parse(luckyNum));
                spinHistoryDict.Add(i, sh);
                ++i;
            }
            ShowSpinHistory();
            // Joining with five seconds or less means betting is already closed. DisableUI(false)
            // raises the blocker directly instead of going through UpdateMsg.
            if (gameTime <= 5)
            {
                gameState = GameState.STOP_BETTING;
                DisableUI(false);
            }
            else
            {
                gameState = GameState.COUNTDOWN;
            }

            UpdateBalance(balance);
            UpdateRoomID(spinID);
            UpdateTimer(gameTime);
            UpdateInPlayChips(inplay);
            UpdateMsg();
            powerSpinMode = powerSpinM;
            if (powerSpinMode)
            {
                powerSpinValue = powerSpinV;
            }
            else
            {
                // Without power mode the multiplier falls back to 1, which the power-spin badge
                // index in res relies on.
                powerSpinValue = 1;
            }
            Debug.Log("powerSpinMode: " + powerSpinMode);
            Debug.Log("powerSpinValue: " + powerSpinValue);
            UpdateBalance(balance);

            // The enumerator is kept in countdownTimerCo so UpdateResetResponse can stop it later.
            countdownTimerCo = StartCountdown();
            StartCoroutine(countdownTimerCo);

            gameSpinState = GameSpinState.SESSION;
        }
        public void UpdateCurrentTimeResponse(int sec)
        {
            gameTime = sec;
            UpdateTimer(sec);
        }
        public void UpdateRoundTwoResponse(int sec, Dictionary<string, int> seatBet)
        {
        }
        /// <summary>
        /// Records the result in the game history, then waits for the countdown to end before
        /// spinning. Any earlier WaitForGameOver is stopped first, so only one pending result
        /// drives the wheel.
        /// </summary>
        public void UpdateLuckyResponse(string luckyNumber,
            bool hasWin, float betAmount, float winAmount, TotalWinAmount totalWinValue,
            List<SpinHistory> spinHistory, float bal, string gID, bool powerSpinM, int powerSpinV)
        {
            UpdateGameHistory(gID, betAmount, winAmount, luckyNumber);
            powerSpinMode = powerSpinM;
            powerSpinValue = powerSpinV;
            UpdateSpinHistory(spinHistory);
            if (waitForGame != null)
            {
                StopCoroutine(waitForGame);
            }
            Debug.Log(winAmount);
            waitForGame = WaitForGameOver(luckyNumber, winAmount, totalWinValue.singleWin,
                totalWinValue.doubleWin, totalWinValue.tripleWin, hasWin, bal);
            StartCoroutine(waitForGame);
            gameSpinState = GameSpinState.SPINNING;
        }
        public void UpdateCheckNetworkResponse(string cmd, SFSObject obj)
        {

        }
        public void UpdateBettingResponse(ISFSObject dt, float bal, int betInplay)
        {

            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }
        /// <summary>
        /// Each array element holds a single key, the seat, whose int value is the new doubled
        /// total. The local dictionary takes the server value.
        /// </summary>
        public void UpdateDoubleResponse(float bal, int betInplay, ISFSArray seatsChipsDoubeArr)
        {
            if (seatsChipsDoubeArr != null && seatsChipsDoubeArr.Count>0){
                foreach (SFSObject obj in seatsChipsDoubeArr){
                    string[] keys = obj.GetKeys();
                    string seatNo = keys[0];
                    int chip = obj.GetInt(seatNo);
                    UpdateChipsOnSeat(seatNo, chip);
                    //update latest bet
                    seatBetDict.Remove(seatNo);
                    // Remove before Add because Add throws on a key that is already present.
                    seatBetDict.Add(seatNo, chip);
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }
        /// <summary>
        /// Shows the server's totals, then Clear empties the board and both bet dictionaries.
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


        #region One_By_One_Methods
        public void UpdateBonusResponse(bool powerMode, int powerValue)
        {

        }



        /// <summary>
        /// Starts a new round. Order matters: the last round's stakes are copied into previousBet
        /// and previousGroupBet for Repeat before Clear empties the dictionaries.
        /// </summary>
        public void UpdateResetResponse(ResetData rData)
        {
            UpdateNextSpinTxt(rData.nextSpin);
            if (countdownTimerCo != null)
            {
                StopCoroutine(countdownTimerCo);
            }
            // The enumerator is created here but only started at the end, after gameTime and
            // gameState hold the new round's values, so its loop condition reads them.
            countdownTimerCo = StartCountdown();

            EnableTimedButtons(true);
            UpdateBalance(balance);
            UIManager.Instance.header.EnableCloseGameBtn(true);
            inPlay = 0;
            // An empty round keeps the older repeat layout.
            if (seatBetDict.Count > 0 || groupBetDict.Count > 0)
            {
                previousBet.Clear();
                previousGroupBet.Clear();
            }
            winMarker.SetActive(false);

            // A round that had seat or group stakes also shows Repeat and an alert pointing to it.
            if (seatBetDict.Count > 0)
            {
                EnablePlayButton(ButtonType.REPEAT, true);
                gameAlert.UpdateMsg("Please click on replay button");
                foreach (var seat in seatBetDict)
                {
                    previousBet.Add(seat.Key, seat.Value);
                }
            }
            if (groupBetDict.Count > 0)
            {
                EnablePlayButton(ButtonType.REPEAT, true);
                gameAlert.UpdateMsg("Please click on replay button");
                foreach (var seat in groupBetDict)
                {
                    previousGroupBet.Add(seat.Key, seat.Value);
                }
            }
            startG = true;
            Clear();
            Debug.Log("reset powerSpinMode: " + powerSpinMode);
            Debug.Log("reset powerSpinValue: " + powerSpinValue);
            ClrAction();
            winMarker.SetActive(false);
            UpdateRoomID(rData.gameID);
            gameTime = rData.gameTime;
            gameState = GameState.COUNTDOWN;
            UpdateMsg();
            // Resets GameController's lagProcessed flag for the new round.
            GameController.Instance.lagProcessed = false;
            UIManager.Instance.header.EnableCloseGameBtn(true);


            seatBetDict.Clear();
            groupBetDict.Clear();

            UpdateInPlayChips(inp: inPlay);
            UpdateTimer(gameTime);
            // inPlay was zeroed above, so this returns nothing to balance and only clears the
            // board again.
            SendClearRequest();
            exitBtn.gameObject.SetActive(true);
            // StopCoroutine on an enumerator that has not started does nothing. StartCoroutine
            // then runs the fresh countdown.
            StopCoroutine(countdownTimerCo);
            StartCoroutine(countdownTimerCo);
            gameSpinState = GameSpinState.SESSION;
        }
        public void UpdateHistoryResponse(string cmd, SFSObject obj){
        }




        /// <summary>
        /// A ticket id of "0" means the server did not save the ticket. Otherwise the ticket is
        /// printed from ticketData when printing is on. The parameters balance and ticketID hide
        /// the fields of the same names.
        /// </summary>
        public void UpdateBetSavedResponse(GameUtil.GameHistory ticketData, float balance, string ticketID, string nextSpinHis)
        {
            if (ticketID == "0")
            {
                UpdateStatusMsg(Constants_RT3.TICKET_SAVED_FAILED);
            }
            else
            {
                UpdateStatusMsg(Constants_RT3.TICKET_SAVED + ticketID);
                if (UIManager.Instance.printTicket)
                {
                    UIManager.Instance.printJob.CreateData(ticketData, PrintType.BETSAVED);
                }
            }
            UpdateBalance(balance);
        }
        /// <summary>
        /// A ticket id of "0" means an invalid claim. Otherwise the server balance replaces the
        /// local one, and if print and claim-print are both on, the matching history entries are
        /// printed. Either way any open history view is refreshed.
        /// </summary>
        public void UpdateClaimTicketResponse(string ticketID, float bal)
        {


            if (ticketID == "0")
            {
                UpdateStatusMsg(Constants_RT3.INVALID_CLAIM);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_RT3.INVALID_CLAIM);
            }
            else
            {
                balance = bal;
                UpdateBalance(bal);
                UpdateStatusMsg(Constants_RT3.TICKET_CLAIMED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_RT3.TICKET_CLAIMED);
                if (UIManager.Instance.printTicket && UIManager.Instance.claimPrint)
                {
                    // Compares each ticketId as text with the id, so every matching history entry
                    // is printed.
                    foreach (var item in GameController.Instance.gameHistory)
                    {
                        if (item.ticketId.ToString() == ticketID)
                        {
                            UIManager.Instance.printJob.CreateData(item, PrintType.CLAIM);
                        }
                    }
                }
            }
            // UNIQUE refreshes this game's panel if its history content is visible. COMMON
            // refreshes the shared printer panel only on a normal terminal with that panel open.
            switch (infoPanelType)
            {
                case InfoPanelType.UNIQUE:
                    if (infoPanel.gameHistoryContants.activeSelf)
                    {
                        infoPanel.OnHistoryPressed(true);
                    }
                    break;
                case InfoPanelType.COMMON:
                    if (deviceType == GameDeviceType.NORMAL && UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
                    {
                        UIManager.Instance.infoPanelContainer.printerPanel.OnHistoryPressed(true);
                    }
                    break;
            }
        }

        /// <summary>
        /// Unlocks the toggle that AutoClaimToggle locked, then reports the server's state.
        /// </summary>
        public void UpdateAutoClaimResponse(bool autoC)
        {
            autoClaimToggle.interactable = true;
            if (autoC)
                UpdateStatusMsg("AUTO CLAIM ENABLED");
            else
                UpdateStatusMsg("AUTO CLAIM DISABLED");
        }
        /// <summary>
        /// With print and claim-print on, LoadHistory(ALL_CLAIM) refetches the day's tickets, then
        /// prints those listed in allClaimTickets.
        /// </summary>
        public void UpdateClaimTodayTicketResponse(float bal)
        {
            UpdateBalance(bal);
            if (UIManager.Instance.printTicket && UIManager.Instance.claimPrint)
            {
                LoadHistory(PrintType.ALL_CLAIM);
            }

            UpdateStatusMsg(Constants_RT3.ALL_TICKETS_CLAIMED);
            UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_RT3.ALL_TICKETS_CLAIMED);
            switch (infoPanelType)
            {
                case InfoPanelType.UNIQUE:
                    if (infoPanel.gameObject.activeSelf)
                    {
                        infoPanel.OnHistoryPressed(true);
                    }
                    break;
                case InfoPanelType.COMMON:
                    if (deviceType == GameDeviceType.NORMAL && UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
                    {
                        UIManager.Instance.infoPanelContainer.printerPanel.OnHistoryPressed(true);
                    }
                    break;
            }
        }
        public void UpdateNotClaimedResponse(string cmd, SFSObject obj)
        {
        }
        /// <summary>
        /// A ticket id of "0" means the cancel failed. On success the server balance is applied,
        /// history views are refreshed, and with cancel printing on the ticket is printed. In every
        /// case matching MultiBet history is looked up and removed afterwards.
        /// </summary>
        public void UpdateDeleteResponse(string tid, float balance)
        {

            if (tid == "0")
            {
                UpdateStatusMsg(Constants_RT3.TICKET_CANCEL_FAILED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_RT3.TICKET_CANCEL_FAILED);
            }
            else
            {
                this.balance = balance;
                UpdateBalance(balance);
                UpdateStatusMsg(Constants_RT3.TICKET_CANCELED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_RT3.TICKET_CANCELED);

                switch (infoPanelType)
                {
                    case InfoPanelType.UNIQUE:
                        if (infoPanel.gameHistoryContants.activeSelf)
                        {
                            infoPanel.OnHistoryPressed(true);
                        }
                        break;
                    case InfoPanelType.COMMON:
                        if (deviceType == GameDeviceType.NORMAL && UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
                        {
                            UIManager.Instance.infoPanelContainer.printerPanel.OnHistoryPressed(true);
                        }
                        break;
                }
                if (UIManager.Instance.printTicket && UIManager.Instance.cancelPrint)
                {
                    foreach (var item in GameController.Instance.gameHistory)
                    {
                        if (item.ticketId.ToString() == tid)
                        {
                            UIManager.Instance.printJob.CreateData(item, PrintType.CANCEL);
                        }
                    }
                }
            }
            Debug.Log(balance);
            Debug.Log(tid + " delete ticket");
            MultiBet delData = null;
            // The loop keeps overwriting delData, so the last matching entry is the one removed.
            foreach (MultiBet savedHistory in multiBetHistory)
            {
                if (savedHistory.ticketID == tid)
                {
                    delData = savedHistory;
                }
            }
            multiBetHistory.Remove(delData);
        }
        /// <summary>
        /// Server confirmation of a repeat. Each element carries "seat" and "bet", and the drawn
        /// chips and seatBetDict take the server totals.
        /// </summary>
        public void UpdateRebetResponse(ISFSArray seatsChipsArr, float bal, int betInplay)
        {
            //Update seats bet data
            if (seatsChipsArr != null && seatsChipsArr.Count>0){
                foreach (SFSObject obj in seatsChipsArr){
                    string seatNo = obj.GetText("seat");
                    int chip = obj.GetInt("bet");
                    UpdateChipsOnSeat(seatNo, chip);

                    //update latest bet
                    seatBetDict.Remove(seatNo);
                    // Remove then Add replaces an existing key, since Add alone would throw on a
                    // duplicate.
                    seatBetDict.Add(seatNo, chip);
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }
        /// <summary>
        /// Server result of undoing one stake, where lastBet is the seat's remaining total. Zero or
        /// less drops the seat; a positive value keeps the seat at lastBet and redraws its chip.
        /// </summary>
        public void UpdateClrSbResponse(float bal, string seatNo, int lastBet, int betInplay)
        {
            if (lastBet <= 0)
            {
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);

            if (seatBetDict.ContainsKey(seatNo) && lastBet <= 0)
            {
                seatBetDict.Remove(seatNo);
            }
            if (lastBet > 0)
            {
                seatBetDict.Remove(seatNo);
                seatBetDict.Add(seatNo, lastBet);
                OnUndo(seatNo, lastBet);
            }
        }
        /// <summary>
        /// Bulk bet result with "bet" and "seat" in each entry. Local totals take the server
        /// values.
        /// </summary>
        public void UpdateBetArrResponse(ISFSArray bets, int betInplay, float bal)
        {
            if (bets != null && bets.Count>0){
                foreach (SFSObject obj in bets){
                    int chip = obj.GetInt("bet");
                    string seatNo = obj.GetText("seat");
                    UpdateChipsOnSeat(seatNo, chip);

                    //update latest bet

                    seatBetDict.Remove(seatNo);
                    seatBetDict.Add(seatNo, chip);
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }
        /// <summary>
        /// Undo across many seats. Entries whose total is zero are dropped from seatBetDict, and
        /// when no seats remain, Clear and Double are hidden.
        /// </summary>
        public void UpdateClrMbResponse(ISFSArray undobets, float bal, int betInplay)
        {
            if (undobets != null && undobets.Count>0){
                foreach (SFSObject obj in undobets){
                    int chip = obj.GetInt("bet");
                    string seatNo = obj.GetText("seat");
                    UpdateChipsOnSeat(seatNo, chip);

                    //update latest bet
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
                EnablePlayButton(ButtonType.CLEAR, false);
                EnablePlayButton(ButtonType.DOUBLE, false);
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }
        /// <summary>
        /// Same entry shape and handling as UpdateBetArrResponse.
        /// </summary>
        public void UpdateRandomBetResponse(ISFSArray randomBets, float bal, int betInplay)
        {
            if (randomBets != null && randomBets.Count>0){
                foreach (SFSObject obj in randomBets){
                    int chip = obj.GetInt("bet");
                    string seatNo = obj.GetText("seat");
                    UpdateChipsOnSeat(seatNo, chip);

                    //update latest bet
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
        /// A betInplay above zero means the bets were accepted. Zero or less shows the rejection
        /// and returns table chips through SendClearRequest.
        /// </summary>
        public void UpdateBetResponse(float bal, int betInplay)
        {
            if (betInplay > 0)
            {
                UpdateStatusMsg(Constants_RT3.BET_ACCEPTED);
            }
            else
            {
                UpdateStatusMsg(Constants_RT3.BET_NOT_ACCEPTED);
                SendClearRequest();
            }
        }
        public void UpdateBetErrorResponse()
        {
            UpdateStatusMsg(Constants_RT3.BET_NOT_ACCEPTED);
        }


        public void UpdateBetNotSavedResponse(float bal)
        {
            UpdateStatusMsg(Constants_RT3.BET_NOT_ACCEPTED);
            SendClearRequest();
            UpdateBalance(bal);
        }


        /// <summary>
        /// Only normal terminals send here; printer terminals send with the Bet button.
        /// </summary>
        public void UpdateStopBettingResponse()
        {
            switch (deviceType)
            {
                case GameDeviceType.NORMAL:
                    SendAllBetRequest();
                    // The chips are sent, so the local close at five seconds gives none of them back.
                    inPlay = 0;
                    break;
            }
        }
        #endregion
        #endregion

        #region CHECK_CRITERIA
        /// <summary>
        /// Throws NotEnoughCoinsException when this chip alone exceeds balance. Then throws
        /// MaxLimitReachedException when the seat's total would pass 5000; for example, 4900
        /// already on the seat plus 200 gives 5100. Nothing is changed here, so callers apply the
        /// stake only after this returns.
        /// </summary>
        public void ValidateSingleBet(int bet, string seat, bool groupB = false)
        {
            int singleChip = bet;
            if (singleChip > balance)
            {
                throw new NotEnoughCoinsException();
            }
            else
            {
                if (seatBetDict.ContainsKey(seat))
                {
                    singleChip += seatBetDict[seat];
                }
                if (singleChip > 5000)
                {
                    throw new MaxLimitReachedException();
                }
            }
        }

        /// <summary>
        /// Same checks as ValidateSingleBet, made against groupBetDict with a limit of 50000 for
        /// each group.
        /// </summary>
        public void ValidateGroupBet(int bet, string seat, bool groupB = false)
        {
            int singleChip = bet;
            if (singleChip > balance)
            {
                throw new NotEnoughCoinsException();
            }
            else
            {
                if (groupBetDict.ContainsKey(seat))
                {
                    singleChip += groupBetDict[seat];
                }
                if (singleChip > 50000)
                {
                    throw new MaxLimitReachedException();
                }
            }
        }
        /// <summary>
        /// Throws NotEnoughCoinsException when five of the selected chip exceed balance.
        /// </summary>
        void ValidateOEBet(int section, bool row, int tab, string name)
        {
            int curChip = betChipsController.curSelectedChip * 5;
            if (curChip > balance)
            {
                throw new NotEnoughCoinsException();
            }
            List<string> seats = new List<string>();
            seats.Clear();
            foreach (string s in seats)
            {
                int chip = betChipsController.curSelectedChip;
                try
                {
                    ValidateSingleBet(chip, s);
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    throw e;
                }
            }
        }

        /// <summary>
        /// Checks a ten-seat line of the selected chip. Balance must cover ten chips, then each
        /// generated seat goes through ValidateSingleBet. In section 2 a row gives name*10+i ("3"
        /// gives "30" to "39") and a column gives i*10+name ("03", "13" up to "93"). Section 3 adds
        /// tab*100 and pads to three digits (tab 2, row "3" gives "230" to "239").
        /// </summary>
        public void ValidateMultiBet(int section, bool row, int tab, string name)
        {
            int curChip = betChipsController.curSelectedChip * 10;
            if (curChip > balance)
            {
                throw new NotEnoughCoinsException();
            }
            for (int i = 0; i < 10; ++i)
            {
                int chip = betChipsController.curSelectedChip;
                string str = null;
                if (row)
                {
                    if (section == (2))
                    {
                        str = ((i) + Convert.ToInt32(name) * 10).ToString("D2");
                    }
                    else if (section == (3))
                    {
                        int tab1 = tab == 0 ? 0 : tab * 100;
                        str = (tab1 + ((i) + Convert.ToInt32(name) * 10)).ToString("D3");
                    }
                }
                else
                {
                    if (section == (2))
                    {
                        str = ((i) * 10 + Convert.ToInt32(name)).ToString("D2");
                    }
                    else if (section == (3))
                    {
                        int tab1 = tab == 0 ? 0 : tab * 100;
                        str = (tab1 + (i * 10 + Convert.ToInt32(name))).ToString("D3");
                    }
                }
                try
                {
                    ValidateSingleBet(chip, str);
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    throw e;
                }
            }
        }

        /// <summary>
        /// Adds each seat stake, then each group stake, to a running total and keeps those seen
        /// while the total still fits balance. It throws NotEnoughCoinsException only if not even
        /// the first fits. With balance 100 and stakes 60, 30 and 20, the first two qualify.
        /// </summary>
        public void ValidateDoubleBet()
        {
            int temp = 0;
            List<string> availableSeatNos = new List<string>();
            foreach (KeyValuePair<string, int> seat in seatBetDict)
            {
                temp += seat.Value;
                if (temp <= balance)
                {
                    availableSeatNos.Add(seat.Key);
                }
            }
            foreach (KeyValuePair<string, int> seat in groupBetDict)
            {
                temp += seat.Value;
                if (temp <= balance)
                {
                    availableSeatNos.Add(seat.Key);
                }
            }
            if (availableSeatNos.Count <= 0)
            {
                throw new NotEnoughCoinsException();
            }
        }
        /// <summary>
        /// Compares the combined total of previousBet and previousGroupBet with balance.
        /// SendRebetRequest runs this check before it refunds the current table.
        /// </summary>
        public void ValidateRebet()
        {
            int chipsRequired = 0;

            foreach (KeyValuePair<string, int> seat in seatBetDict)
            {
                chipsRequired += seat.Value;
            }
            int valueforRebet = 0;
            foreach (var item in previousBet)
            {
                valueforRebet += item.Value;
            }

            foreach (KeyValuePair<string, int> seat in groupBetDict)
            {
                chipsRequired += seat.Value;
            }
            foreach (var item in previousGroupBet)
            {
                valueforRebet += item.Value;
            }

            if (valueforRebet > balance)
            {
                throw new NotEnoughCoinsException();
            }
        }
        #endregion


        #region RequestHandlers
        /// <summary>
        /// Adds the selected chip to one seat locally: it validates, moves the chip from balance to
        /// inPlay, adds it to the seat total and redraws the seat. Nothing is sent here;
        /// SendAllBetRequest sends the table later. Outside COUNTDOWN the click is ignored, and a
        /// failed check reaches onError with nothing changed.
        /// </summary>
        public void SendBetRequest(string seat, Action<Exception> onError)
        {

            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                    int chip = betChipsController.curSelectedChip;
                    ValidateSingleBet(chip, seat);
                    //Fill the bet in.
                    inPlay += chip;
                    balance -= chip;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                    var totalChips = 0;
                    if (seatBetDict.ContainsKey(seat))
                    {
                        totalChips = seatBetDict[seat];
                    }
                    totalChips += chip;
                    seatBetDict[seat] = totalChips;
                    UpdateChipsOnSeat(seat, totalChips);
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    onError?.Invoke(e);
                    return;
                }
            }
        }

        /// <summary>
        /// Group version of SendBetRequest. The total is stored under seat in groupBetDict but
        /// drawn on the button named GroupName.
        /// </summary>
        public void SendGroupBetRequest(string seat, string GroupName, Action<Exception> onError)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                    int chip = betChipsController.curSelectedChip;
                    ValidateGroupBet(betChipsController.curSelectedChip, seat, true);
                    //Fill the bet in.
                    inPlay += chip;
                    balance -= chip;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                    var totalChips = 0;
                    if (groupBetDict.ContainsKey(seat))
                    {
                        totalChips = groupBetDict[seat];
                    }
                    totalChips += chip;
                    groupBetDict[seat] = totalChips;
                    UpdateChipsOnSeat(GroupName, totalChips);
                }
                catch (Exception e)
                {
                    Debug.Log("single Bet request" + e.ToString());
                    onError?.Invoke(e);
                    return;
                }
            }

        }
        /// <summary>
        /// Builds one bet payload. Each single seat becomes an entry with group_id "R_GRP1" and a
        /// one-seat list. Each group becomes an entry whose group_id comes from its connected-seat
        /// count and type, with every connected seat in its list.
        /// </summary>
        public void SendAllBetRequest(bool printerBet = false)
        {
            Debug.Log("betting send");
            ISFSArray betArray = new SFSArray();


            foreach (KeyValuePair<string, int> seat in seatBetDict)
            {
                ISFSObject data = new SFSObject();
                ISFSObject bets = new SFSObject();
                ISFSArray seats = new SFSArray();

                bets.PutText("group_id", "R_GRP1");
                data.PutText("seat", seat.Key);

                seats.AddSFSObject(data);
                bets.PutSFSArray("seats", seats);
                bets.PutInt("bet", seat.Value);

                betArray.AddSFSObject(bets);
            }

            if (groupBetDict.Count > 0)
            {
                foreach (KeyValuePair<string, int> seat in groupBetDict)
                {
                    // Each group key must name an active scene object carrying GroupButton_RT3.
                    GroupButton_RT3 gb = GameObject.Find(seat.Key).GetComponent<GroupButton_RT3>();
                    ISFSObject bets = new SFSObject();
                    ISFSArray seats = new SFSArray();

                    // With twelve connected seats, types C1 to C3 map to R_GRPC12 and R1 to R3 to
                    // R_GRPR12. Eighteen-seat types map by halves, colours or parity. Any other
                    // size is named by its count, so four seats give "R_GRP4".
                    if (gb.ConnectButtons.Length == 12)
                    {
                        if (gb._groupBetTypes == GroupButton_RT3.GroupBetType.C1 || gb._groupBetTypes == GroupButton_RT3.GroupBetType.C2
                            || gb._groupBetTypes == GroupButton_RT3.GroupBetType.C3)
                        {
                            bets.PutText("group_id", "R_GRPC12");
                        }
                        else if (gb._groupBetTypes == GroupButton_RT3.GroupBetType.R1 || gb._groupBetTypes == GroupButton_RT3.GroupBetType.R2
                            || gb._groupBetTypes == GroupButton_RT3.GroupBetType.R3)
                        {
                            bets.PutText("group_id", "R_GRPR12");
                        }
                    }
                    else if (gb.ConnectButtons.Length == 18)
                    {
                        if (gb._groupBetTypes == GroupButton_RT3.GroupBetType.FH)
                        {
                            bets.PutText("group_id", "R_GRP1-18");
                        }
                        else if (gb._groupBetTypes == GroupButton_RT3.GroupBetType.SH)
                        {
                            bets.PutText("group_id", "R_GRP19-36");
                        }
                        else if (gb._groupBetTypes == GroupButton_RT3.GroupBetType.RED)
                        {
                            bets.PutText("group_id", "R_GRPR");
                        }
                        else if (gb._groupBetTypes == GroupButton_RT3.GroupBetType.BLACK)
                        {
                            bets.PutText("group_id", "R_GRPB");
                        }
                        else if (gb._groupBetTypes == GroupButton_RT3.GroupBetType.ODD)
                        {
                            bets.PutText("group_id", "R_GRPO");
                        }
                        else if (gb._groupBetTypes == GroupButton_RT3.GroupBetType.EVEN)
                        {
                            bets.PutText("group_id", "R_GRPE");
                        }
                    }
                    else
                    {
                        bets.PutText("group_id", "R_GRP" + gb.ConnectButtons.Length);
                    }
                    Debug.Log(bets.GetText("group_id"));

                    foreach (string ST in gb.ConnectButtons)
                    {
                        ISFSObject Seat = new SFSObject();
                        Seat.PutText("seat", ST);
                        seats.AddSFSObject(Seat);
                    }

                    bets.PutSFSArray("seats", seats);
                    bets.PutInt("bet", seat.Value);
                    Debug.Log(bets.GetInt("bet"));
                    betArray.AddSFSObject(bets);
                }

            }

            ISFSObject dData = new SFSObject();
            dData.PutSFSArray("bets", betArray);
            dData.PutUtfString("cmd", "bet");
            // spinID must parse as a long, or long.Parse throws before anything is sent.
            dData.PutLong("game_id", long.Parse(GameController.Instance.spinID));
            switch (deviceType)
            {
                case GameDeviceType.NORMAL:
                case GameDeviceType.PRINT:
                    // Both terminals save the sent bets as the repeat source at send time: the
                    // table is cleared before the reset (Bet on a printer, the five-second close
                    // on a normal terminal).
                    previousBet.Clear();
                    previousGroupBet.Clear();
                    if (seatBetDict.Count > 0)
                    {
                        EnablePlayButton(ButtonType.REPEAT, true);
                        foreach (var seat in seatBetDict)
                        {
                            previousBet.Add(seat.Key, seat.Value);
                        }
                    }
                    if (groupBetDict.Count > 0)
                    {
                        EnablePlayButton(ButtonType.REPEAT, true);
                        foreach (var seat in groupBetDict)
                        {
                            previousGroupBet.Add(seat.Key, seat.Value);
                        }
                    }

                    // Normal terminals use the "bet" command and printers use "PRINTER_BET".
                    SFSConnect.Instance.SendExtensionRequest(deviceType == GameDeviceType.NORMAL ? "bet" : "PRINTER_BET", dData);
                    break;
            }
        }
        /// <summary>
        /// Acts only during COUNTDOWN. A normal terminal, or a printer with betClr false, returns
        /// inPlay to balance. A printer with betClr true, as after Bet, only zeroes inPlay because
        /// those chips were submitted. Clear then empties the board and both dictionaries.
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
            }
        }
        /// <summary>
        /// Validates against the saved stakes, then clears the current table with a refund. It lays
        /// the previous seat and group stakes back on the board and moves their total from balance
        /// to inPlay; a saved {"7": 50, "12": 20} costs 70. No request is sent here.
        /// </summary>
        public void SendRebetRequest(Action<Exception> onError)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                    List<string> availableSeatNos = new List<string>();
                    List<string> availableGroupSeatNos = new List<string>();
                    int chipsRequired = 0;

                    ValidateRebet();

                    // clear all previous seats
                    SendClearRequest();


                    foreach (KeyValuePair<string, int> seat in previousBet)
                    {
                        int chip = seat.Value;
                        string seatNo = seat.Key;

                        UpdateChipsOnSeat(seatNo, chip, false);
                        seatBetDict[seatNo] = chip;
                        chipsRequired += chip;
                    }
                    foreach (KeyValuePair<string, int> seat in previousGroupBet)
                    {
                        int chip = seat.Value;
                        string seatNo = seat.Key;

                        UpdateChipsOnSeat(seatNo, chip, false);
                        groupBetDict[seatNo] = chip;
                        chipsRequired += chip;
                    }

                    balance -= chipsRequired;
                    inPlay += chipsRequired;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                }
                catch (Exception e)
                {
                    onError?.Invoke(e);
                    return;
                }
            }
        }


        /// <summary>
        /// Local undo on one seat. lastBet goes back to balance and is taken off the seat total,
        /// then the button redraws with the remainder (a seat of 100 with lastBet 25 leaves 75).
        /// When lastBet is positive, the seat must already be in the chosen dictionary, or the
        /// indexer throws KeyNotFoundException.
        /// </summary>
        public void SendClearSingleBetRequest(int lastBet, string seat, bool Group = false)
        {
            SFSObject data = new SFSObject();
            data.PutText("seatno", seat);
            data.PutInt("lastbet", lastBet);
            data.PutUtfString("cmd", "clrsb");
            balance += lastBet;
            inPlay -= lastBet;
            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);

            if (lastBet > 0)
            {
                if (Group)
                {
                    int groupChips = groupBetDict[seat];
                    Debug.Log(groupChips + " netCHip" + seat + " " + groupBetDict[seat]);
                    groupChips -= lastBet;
                    groupBetDict[seat] = groupChips;

                    OnUndo(seat, groupChips);
                }
                else
                {
                    int net = seatBetDict[seat];
                    net -= lastBet;
                    seatBetDict[seat] = net;
                    OnUndo(seat, net);
                }
            }
        }


        /// <summary>
        /// Doubles stakes in dictionary order while their running original total fits balance. A
        /// stake whose doubled value passes 5000 is left alone and flagged, group stakes included.
        /// Only the doubled stakes' original amounts move from balance to inPlay; with balance 100
        /// and stakes 60 and 30, both double to 120 and 60, and 90 moves to inPlay.
        /// </summary>
        public void SendDoubleRequest(Action<Exception> onError)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                    // ValidateDoubleBet throws before any stake or balance changes.
                    ValidateDoubleBet();
                    SFSObject dData = new SFSObject();
                    dData.PutUtfString("cmd", "double");

                    int chipsRequired = 0;
                    List<string> availableSeatNos = new List<string>();
                    foreach (KeyValuePair<string, int> seat in seatBetDict)
                    {
                        chipsRequired += seat.Value;
                        if (chipsRequired <= balance)
                        {
                            availableSeatNos.Add(seat.Key);
                        }
                    }
                    foreach (KeyValuePair<string, int> seat in groupBetDict)
                    {
                        chipsRequired += seat.Value;
                        if (chipsRequired <= balance)
                        {
                            availableSeatNos.Add(seat.Key);
                        }
                    }

                    Debug.Log("chipsRequired after: " + chipsRequired);
                    int inPlayDeduced = 0;
                    bool maxLimitReached = false;
                    foreach (string seatNo in availableSeatNos)
                    {
                        bool maxLimit = false;
                        int chip = 0;
                        if (seatBetDict.ContainsKey(seatNo))
                        {
                            chip = seatBetDict[seatNo];
                        }
                        else
                        {
                            chip = groupBetDict[seatNo];
                        }
                        int doubleChip = chip * 2;

                        if (doubleChip > 5000)
                        {
                            maxLimit = true;
                        }

                        if (!maxLimit)
                        {
                            UpdateChipsOnSeat(seatNo, doubleChip);
                            // Decides which dictionary receives the doubled value, since a key
                            // found only in groupBetDict was read from there above.
                            if (isGroupKey(seatNo))
                            {
                                groupBetDict[seatNo] = doubleChip;
                            }
                            else
                            {
                                seatBetDict[seatNo] = doubleChip;
                            }
                            inPlayDeduced += chip;
                        }
                        else
                        {
                            maxLimitReached = maxLimit;
                        }
                    }

                    Debug.Log("chipsRequired: " + chipsRequired + ", balance: " + balance);

                    //Not Enough Points
                    if (chipsRequired > balance)
                    {
                        UpdateStatusMsg(Constants_RT3.NOT_ENOUGH_POINTS);
                    }

                    //Any limit reached
                    if (maxLimitReached)
                    {
                        UpdateStatusMsg(Constants_RT3.MAX_LIMIT_REACHED);
                    }

                    // inPlayDeduced holds only the added half of each doubled stake, which is the
                    // amount that leaves balance.
                    balance -= inPlayDeduced;
                    inPlay += inPlayDeduced;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                }
                catch (Exception e)
                {
                    onError?.Invoke(e);
                }

            }

        }
        /// <summary>
        /// Keys "0" to "37" are pockets and return false. Any other key, such as a group button
        /// name, counts as a group key.
        /// </summary>
        private bool isGroupKey(string key)
        {
            bool isGroupKeyBool = false;

            if (key == 0.ToString() ||
            key == 37.ToString() ||
            key == 1.ToString() ||
            key == 2.ToString() ||
            key == 3.ToString() ||
            key == 4.ToString() ||
            key == 5.ToString() ||
            key == 6.ToString() ||
            key == 7.ToString() ||
            key == 8.ToString() ||
            key == 9.ToString() ||
            key == 10.ToString() ||
            key == 11.ToString() ||
            key == 12.ToString() ||
            key == 13.ToString() ||
            key == 14.ToString() ||
            key == 15.ToString() ||
            key == 16.ToString() ||
            key == 17.ToString() ||
            key == 18.ToString() ||
            key == 19.ToString() ||
            key == 20.ToString() ||
            key == 21.ToString() ||
            key == 22.ToString() ||
            key == 23.ToString() ||
            key == 24.ToString() ||
            key == 25.ToString() ||
            key == 26.ToString() ||
            key == 27.ToString() ||
            key == 28.ToString() ||
            key == 29.ToString() ||
            key == 30.ToString() ||
            key == 31.ToString() ||
            key == 32.ToString() ||
            key == 33.ToString() ||
            key == 34.ToString() ||
            key == 35.ToString() ||
            key == 36.ToString()
            )
            {
                isGroupKeyBool = false;
            }
            else
            {
                isGroupKeyBool = true;
            }

            return isGroupKeyBool;
        }
        #endregion

        #region Utility_Methods
        /// <summary>
        /// Rebuilds the position-keyed history from the server list in list order.
        /// </summary>
        void UpdateSpinHistory(List<SpinHistory> objArray)
        {
            spinHistoryDict.Clear();
            int i = 0;
            foreach (SpinHistory sh in objArray)
            {
                spinHistoryDict.Add(i, sh);
                ++i;
            }
        }
        void UpdateGameHistory(ISFSObject dt)
        {
            string gameId = dt.GetInt("gid").ToString();
            if (gameId.Length >= 2)
            {
                var halfLength = gameId.Length / 2;
                var str1 = gameId.Substring(0, halfLength);
                var str2 = gameId.Substring(halfLength, gameId.Length - halfLength);
                gameId = str1 + gameIDMark + str2;
            }
            else
            {
                gameId = gameId + gameIDMark;
            }
            int winAmount = dt.GetInt("win");
            int betAmount = dt.GetInt("bet");
            string det = dt.GetText("tc");
        }

        /// <summary>
        /// Passes each stored spin to the score card at its list position, with its bonus value and
        /// draw time.
        /// </summary>
        public void ShowSpinHistory()
        {
            foreach (KeyValuePair<int, SpinHistory> sh in spinHistoryDict)
            {
                SpinHistory data = sh.Value;
                string luckyNumber = data.luckyNo;
                UpdateGamePlayHistory(sh.Key, luckyNumber, data.bonusSpin, data.drawTime);
            }
        }
        /// <summary>
        /// Closes betting. It sets STOP_BETTING, raises the blocker, hides the exit and close
        /// buttons, resets the wheel, closes panels and disables Clear, Double, Info and Repeat.
        /// </summary>
        private void DisableUI(bool notification = true)
        {
            gameState = GameState.STOP_BETTING;
            if (notification == true)
                UpdateMsg();
            else
                EnableBlocker(true);
            UIManager.Instance.header.EnableCloseGameBtn(false);
            EnableExitButton(false);
            PlayMusic(Music.NO_MORE_BET_2);
            wheel.Reset();
            UIManager.Instance.EnablePanelContainer();
            gameHistoryPanel.SetActive(false);
            rulesPanel.SetActive(false);
            powerspinImage.gameObject.SetActive(false);
            EnablePlayButton(ButtonType.CLEAR, false);
            EnablePlayButton(ButtonType.DOUBLE, false);
            EnablePlayButton(ButtonType.INFO, false);
            EnablePlayButton(ButtonType.REPEAT, false);
        }
        /// <summary>
        /// Full wipe: history slots, then the board and dictionaries, then the chip selection back
        /// to the first denomination.
        /// </summary>
        public void ClearGame()
        {
            ClearHistory();
            Clear();
            Reset();
        }
        /// <summary>
        /// dontClearSeat is passed to each button's Clear, and when true the two bet dictionaries
        /// are kept; res passes true after a win. ClrAction first re-enables Info.
        /// </summary>
        public void Clear(bool timeOver = false,bool dontClearSeat = false)
        {
            ClrAction();
            for (int i = 0; i < betButtons.Count; i++)
            {
                betButtons[i].Clear(dontClearSeat);
            }
            for (int j = 0; j < grpButtons.Count; j++)
            {
                grpButtons[j].Clear(dontClearSeat);
            }
            if (!dontClearSeat){
                seatBetDict.Clear();
                groupBetDict.Clear();
            }
        }
        public void ClrAction()
        {
            EnablePlayButton(ButtonType.INFO, true);
        }
        /// <summary>
        /// Waits frame by frame until the countdown brings gameTime to zero, then sets the win
        /// label and starts the wheel.
        /// </summary>
        private IEnumerator WaitForGameOver(string lucky, float winAmount,
            float singleWin, float doubleWin, float tripleWin, bool hasWin, float balance)
        {
            int timeDelay = gameTime;

            while (gameTime > 0)
            {
                yield return null;
            }
            if (hasWin)
            {
                UpdateWonChips(winAmount);
            }
            else
            {
                UpdateWonChips(0);
            }
            StartWheelRotation(lucky, winAmount, singleWin, doubleWin, tripleWin);
        }
        /// <summary>
        /// seatNo must name an active scene object. Pocket buttons are tried before group buttons.
        /// </summary>
        private void OnUndo(string seatNo, int chip)
        {
            if (GameObject.Find(seatNo).GetComponent<Button_RT3>())
            {
                Button_RT3 b = GameObject.Find(seatNo).GetComponent<Button_RT3>();
                b.OnUndo(chip);
            }
            else if (GameObject.Find(seatNo).GetComponent<GroupButton_RT3>())
            {
                GroupButton_RT3 b = GameObject.Find(seatNo).GetComponent<GroupButton_RT3>();
                b.OnUndo(chip);
            }
        }
        /// <summary>
        /// Unless initBet is true, the win label is hidden before the chip total is redrawn. seatNo
        /// must name an active scene object.
        /// </summary>
        private void UpdateChipsOnSeat(string seatNo, int chip, bool initBet = false)
        {
            if (initBet == false)
            {
                EnableWinLabel(false);
            }

            if (GameObject.Find(seatNo).GetComponent<Button_RT3>())
            {
                Button_RT3 b = GameObject.Find(seatNo).GetComponent<Button_RT3>();
                b.valueUpdates(chip, false, false);
            }
            else if (GameObject.Find(seatNo).GetComponent<GroupButton_RT3>())
            {
                GroupButton_RT3 b = GameObject.Find(seatNo).GetComponent<GroupButton_RT3>();
                
                b.valueUpdates(chip, false, false);
            }
        }
        /// <summary>
        /// "00" becomes 37 for the numeric pocket index used by the spin script and the highlight.
        /// The result reveal in ShowResultTxt runs alongside Highlight, which fires after 9.8
        /// seconds.
        /// </summary>
        public void StartWheelRotation(string luckyNo, float totalWon, float single, float doubleW, float triple)
        {
            string num = luckyNo;
            if (num == "00")
            {
                num = "37";
            }
            int a = int.Parse(num);
            audioManager.wheelSpinSound.Play();
            spinScriptCS.temp = a;
            spinScriptCS.StartRotation(a.ToString(), 1);
            wheel.SpinWheelSeq1(luckyNo, totalWon);
            audioManager.StartWheelSpin();
            ShowResultTxt(num, totalWon, powerSpinValue);
            StartCoroutine(Highlight(a.ToString(), string.Empty, string.Empty, totalWon, single, doubleW, triple));
        }
        /// <summary>
        /// After 9.8 seconds it shows the win, turns the win label on and refreshes the score card.
        /// </summary>
        private IEnumerator Highlight(string outer, string mid, string inner, float totalWon, float single, float doubleW, float triple)
        {
            yield return new WaitForSeconds(9.8f);
            HighLightWonNumber(outer, totalWon, single, doubleW, triple);
            UpdateWonChips(totalWon);
            EnableWinLabel(true);
            ShowSpinHistory();
        }
        /// <summary>
        /// Colours the result text before it is revealed (black pockets yellow, red pockets red,
        /// zeros green), hides the win label and starts the reveal coroutine.
        /// </summary>
        private void ShowResultTxt(string number, float totalWin, int powerS)
        {
            if (number == "37")
            {
                Debug.Log("37");
                number = "00";
            }
            for (int i = 0; i < blackButtonID.Length; i++)
            {
                if (number == blackButtonID[i])
                {
                    resultTxt.color = Color.yellow;
                }
            }
            for (int i = 0; i < redButtonID.Length; i++)
            {
                if (number == redButtonID[i])
                {
                    resultTxt.color = Color.red;
                }
            }
            if (number == "0" || number == "00" || number == "37")
            {
                resultTxt.color = Color.green;
            }
            EnableWinLabel(false);
            StartCoroutine(res(number, totalWin));
        }

        /// <summary>
        /// Staged reveal. A loss clears the table at once. Then 6 seconds of spin pass before the
        /// number sound, 1 second before the number shows, 1 second before the colour sound and 2
        /// seconds before the parity sound, about 10 seconds in all. After that, winning chips fly
        /// and the marker is placed.
        /// </summary>
        private IEnumerator res(string number, float totalWon)
        {
            // SendClearRequest acts only during COUNTDOWN, so outside it this only skips straight
            // to the reveal.
            if (totalWon <= 0)
            {
                ClearBtnPressed();
            }
            // The int.Parse calls below need the numeric form of 00.
            if (number == "00")
            {
                number = "37";
            }
            resultTxt.text = string.Empty;
            yield return new WaitForSeconds(6);
            audioManager.StopWheelSpin();
            audioManager.PlayNumberSounds(int.Parse(number));
            yield return new WaitForSeconds(1);
            resultTxt.text = number;
            yield return new WaitForSeconds(1);
            for (int i = 0; i < blackButtonID.Length; i++)
            {
                if (number == blackButtonID[i])
                {
                    PlayMusic(Music.BLACK);
                }
            }
            for (int i = 0; i < redButtonID.Length; i++)
            {
                if (number == redButtonID[i])
                {
                    PlayMusic(Music.RED);
                }
            }
            // Here "37" stands for 00.
            if (number == "0" || number == "37")
            {
                PlayMusic(Music.GREEN);

            }
            yield return new WaitForSeconds(2);
            // By this test 0 counts as even and 00, carried as 37, as odd.
            if (int.Parse(number) % 2 == 0)
            {
                PlayMusic(Music.EVEN);
            }
            else
            {
                PlayMusic(Music.ODD);
            }
            // Winning stakes fly first. Clear(false, true) then empties the buttons but keeps the
            // dictionaries.
            if (totalWon > 0)
            {
                MoveChipsToRightPos(number);
                Clear(false,true);
            }

            powerspinImage.color = new Color(255, 255, 255, 0);
            winMarker.SetActive(true);
            if (number == "00")
            {
                number = "37";
            }
            // Parenting to the pocket button and setting a local offset places the marker at that
            // button. Assigning transform.parent keeps world position, so moving it to the
            // container's parent leaves it where it is.
            winMarker.transform.parent = betButtons[int.Parse(number)].transform;
            winMarker.transform.localPosition = new Vector3(-30, 25, 0);
            winMarker.transform.parent = buttonContainer.parent;
            if (powerSpinMode == false)
            {
                powerSpinValue = 1;
            }
            else
            {
                powerspinImage.gameObject.SetActive(true);
                powerspinImage.sprite = powerSpinImages[powerSpinValue - 1];
                powerspinImage.color = new Color(255, 255, 255, 255);
            }

            audioManager.wheelSpinSound.Stop();
            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);

        }
        /// <summary>
        /// Sends a chip for the seat that matches the result and for every group whose connected
        /// seats include it, each with its own stake.
        /// </summary>
        void MoveChipsToRightPos(string seat)
        {
            foreach (KeyValuePair<string, int> item1 in seatBetDict)
            {
                if (item1.Key == seat)
                {
                    CreateWinChips(item1.Key, item1.Value, false);
                }
            }
            if (groupBetDict.Count > 0)
            {
                foreach (KeyValuePair<string, int> item1 in groupBetDict)
                {
                    GroupButton_RT3 gb = GameObject.Find(item1.Key).GetComponent<GroupButton_RT3>();
                    foreach (string item in gb.ConnectButtons)
                    {
                        if (item == seat)
                        {
                            CreateWinChips(item1.Key, item1.Value, true);
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Blanks the ten score-card slots with a bonus of 1, then empties both history stores.
        /// </summary>
        public void ClearHistory()
        {
            for (int i = 0; i < 10; i++)
            {
                UpdateGamePlayHistory(i, string.Empty, 1, string.Empty);
            }
            GameController.Instance.gameHistory.Clear();
            spinHistoryDict.Clear();
        }
        /// <summary>
        /// Stops every coroutine on this component (countdown, wait, highlight and reveal), mutes
        /// audio, and sets STOP_COUNTDOWN so PlayMusic goes silent.
        /// </summary>
        public void StopGame()
        {
            wheel.ResetWheel();
            StopAllCoroutines();
            audioManager.StopWheelSpin();
            audioManager.Mute(true);
            gameState = GameState.STOP_COUNTDOWN;
        }
        public void Reset()
        {
            betChipsController.curSelectedChip = betChipsController.betChips[0].chips;
        }

        #endregion

        #region Printing
        /// <summary>
        /// Builds the ticket-history request for today. fromDate and toDate are both today's local
        /// midnight as milliseconds since 1970, and time is the current UTC time in invariant
        /// culture.
        /// </summary>
        public void LoadHistory(PrintType printType)
        {
            var epochStart = new System.DateTime(1970, 1, 1);
            var currentEpochTime = new System.DateTime(System.DateTime.Now.Year,
                System.DateTime.Now.Month, System.DateTime.Now.Day) - epochStart;
            // The span is whole days, so TotalMilliseconds has no fraction, and "####" writes
            // plain digits with no separators.
            string unixTime = currentEpochTime.TotalMilliseconds.ToString("####");
            string str_date = DateTime.UtcNow.ToString(@"yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            string url = GameController.baseURL + "printerGameResultREST/index?username=" + GameController.Instance.userName
                + "&game=" + gameID + "&gametype=" + UIManager.Instance.gameTimerIndex + "&fromDate=" + unixTime
                + "&toDate=" + unixTime + "&time=" + str_date;
            Debug.Log(url);
            StartCoroutine(LoadData(url, printType));
        }
        /// <summary>
        /// LoadData calls this only after isDone, so it returns the body text.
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
        /// Replaces the shared game history with the fetched tickets. Each ticket's seat bets are
        /// split by seat length (one, two or three characters) into three lists sorted by seat
        /// string; group bets keep server order. With printing on, it then prints the ticket
        /// matching ticketID, this game's tickets, or those in allClaimTickets.
        /// </summary>
        IEnumerator LoadData(string url, PrintType printType)
        {
            string data = string.Empty;
            WWW www = new WWW(url);
            while (!www.isDone)
            {
                yield return null;
            }
            data = jsonData(www);
            JsonData jsonvale = JsonMapper.ToObject(data);
            JsonData dataArray = jsonvale["data"];
            GameController.Instance.gameHistory.Clear();
            for (int i = 0; i < dataArray.Count; i++)
            {
                int tId = (int)dataArray[i]["ticketId"];
                int pCs = (int)dataArray[i]["playedChips"];
                int wCs = (int)dataArray[i]["winChips"];
                bool claimedd = (bool)dataArray[i]["claimed"];
                int gameIdd = (int)dataArray[i]["gameId"];
                double comm = (double)dataArray[i]["stokezPoints"];
                string LN = (string)dataArray[i]["luckyNo"];
                int PSV = (int)dataArray[i]["bonusSpinVal"];
                string drawTime = nextSpinHis;
                string ticketTime = (string)dataArray[i]["ticketTime"];
                bool canceled = (bool)dataArray[i]["cancelled"];
                bool hasBonus = (bool)dataArray[i]["bonusSpin"];
                int sPoint = (int)dataArray[i]["startChips"];
                int ePoint = (int)dataArray[i]["endChips"];
                List<Bets> RBets = new List<Bets>();
                List<Bets> MBets = new List<Bets>();
                List<Bets> CBets = new List<Bets>();
                List<GroupBets> GBets = new List<GroupBets>();
                string gameId = gameIdd.ToString();
                // Same mid-id mark as UpdateRoomID, except that a one-digit id gets the mark in
                // front because the half length is 0.
                var halfLength = gameId.Length / 2;
                var str1 = gameId.Substring(0, halfLength);
                var str2 = gameId.Substring(halfLength, gameId.Length - halfLength);
                gameId = str1 + gameIDMark + str2;

                for (int j = 0; j < dataArray[i]["bets"].Count; j++)
                {
                    string seatNo = (string)dataArray[i]["bets"][j]["seatNo"];
                    int chips = (int)dataArray[i]["bets"][j]["chips"];
                    Debug.Log(dataArray[i]["bets"][j]);
                    double pri = (double)dataArray[i]["bets"][j]["prize"];
                    Bets betObj = new Bets(seatNo, chips, pri);
                    if (seatNo.Length == 1)
                    {
                        RBets.Add(betObj);
                    }
                    else if (seatNo.Length == 2)
                    {
                        MBets.Add(betObj);
                    }
                    else if (seatNo.Length == 3)
                    {
                        CBets.Add(betObj);
                    }
                }

                RBets.Sort(delegate (Bets x, Bets y)
                {
                    return x.seatNo.CompareTo(y.seatNo);
                });
                MBets.Sort(delegate (Bets x, Bets y)
                {
                    return x.seatNo.CompareTo(y.seatNo);
                });
                CBets.Sort(delegate (Bets x, Bets y)
                {
                    return x.seatNo.CompareTo(y.seatNo);
                });

                for (int j = 0; j < dataArray[i]["groupBets"].Count; j++)
                {
                    string group = (string)dataArray[i]["groupBets"][j]["group"];
                    string seatNo = (string)dataArray[i]["groupBets"][j]["seatNo"];
                    int chips = (int)dataArray[i]["groupBets"][j]["chips"];
                    double pri = (double)dataArray[i]["groupBets"][j]["prize"];
                    GroupBets betObj = new GroupBets(group, seatNo, chips, pri);
                    GBets.Add(betObj);
                }

                GameHistory GHobj = new GameHistory(gameId, pCs, wCs, claimedd, tId,
                    RBets, MBets, CBets, LN, PSV, drawTime, ticketTime, canceled, comm,
                    GBets, hasBonus, sPoint, ePoint);
                GameController.Instance.gameHistory.Add(GHobj);
            }
            if (UIManager.Instance.printTicket)
            {
                if (printType == PrintType.BETSAVED)
                {
                    foreach (var item in GameController.Instance.gameHistory)
                    {
                        if (item.ticketId.ToString() == ticketID)
                        {
                            UIManager.Instance.printJob.CreateData(item, printType);
                        }
                    }
                }
                else if (printType == PrintType.AUTO_CLAIM)
                {
                    PrintTickets(printType);
                }
                else if (printType == PrintType.ALL_CLAIM)
                {
                    PrintAllTickets(printType);
                }
            }
        }
        /// <summary>
        /// j numbers only the tickets printed for this game, starting at 0.
        /// </summary>
        private void PrintTickets(PrintType printType)
        {
            int j = 0;
            foreach (var item in GameController.Instance.gameHistory)
            {
                if (item.gameId == gameID)
                {
                    UIManager.Instance.printJob.CreateData(item, printType, j);
                    j++;
                }
            }
        }
        /// <summary>
        /// The index passed to CreateData is the ticket's position in allClaimTickets.
        /// </summary>
        private void PrintAllTickets(PrintType printType)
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
        #endregion
    }
}
