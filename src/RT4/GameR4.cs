/*
 * Runs the client side of one roulette table in Unity. The Update…Response methods take server
 * data for init, reset, lucky number, bets, claims and cancels; the class keeps the round's chips
 * per seat and per group in dictionaries and moves chips between balance and inPlay as the player
 * bets, doubles, repeats or clears. A countdown coroutine takes one second off gameTime per tick
 * and moves the state from COUNTDOWN to STOP_BETTING to STOP_COUNTDOWN. WaitForGameOver waits for
 * that count to reach zero, then spins the wheel and highlights the winner. InitGame must run
 * before any response, because it creates the bet dictionaries and wires the buttons. Printer
 * devices also send all bets as one batch, print tickets and load the day's ticket history over
 * HTTP.
 */
using Aptitude;
using Sfs2X.Entities.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

namespace RT4
{
    public class GameR4 : MonoBehaviour, GameUtil.GameCentre    {
        /// <summary>
        /// Filled by AllClaimTicket with the ids of winning tickets that are neither claimed nor
        /// cancelled. PrintAllTickets later walks it in order and uses each id's list index as the
        /// print sort position.
        /// </summary>
        public List<int> allClaimTickets = new List<int>();
        /// <summary>
        /// Static, so every GameR4 shares one list. HighLightWonNumber matches entries by
        /// GameObject name, and Clear, DisableBetButtonAnim and DisableWinButtonGlow loop over
        /// every entry.
        /// </summary>
        public static List<Button_RT4> betButtons = new List<Button_RT4>();
        public static List<GroupButton_RT4> grpButtons = new List<GroupButton_RT4>();
         /// <summary>
         /// ShowResultTxt compares the displayed result against these arrays to pick the text
         /// colour: red for this list, yellow for the black list, and green for 0 and 00.
         /// </summary>
         public string[] redButtonID = new string[] { "1", "3", "5", "7", "9", "12", "14", "16", "18", "19", "21", "23", "25", "27", "30", "32", "34", "36" };
         public string[] blackButtonID = new string[] { "2", "4", "6", "8", "10", "11", "13", "15", "17", "20", "22", "24", "26", "28", "29", "31", "33", "35" };
         public string[] greenButtonID = new string[] { "0", "00" };
         public float SpinTime = 15f;
        private GameUtil.GameState gameState;
        private GameUtil.GameDeviceType deviceType;
        private GameUtil.GameSpinState gameSpinState;
        /// <summary>
        /// Guards the read-modify-write of gameTime in UpdateGameTimer, so the decrement and the
        /// clamp at zero happen as one step.
        /// </summary>
        private readonly object lock_ = new object();
        /// <summary>
        /// Keyed by each entry's position in the server's list, starting at 0. ShowSpinHistory
        /// passes that key to the score card as the row index, so the first server entry fills row
        /// 0.
        /// </summary>
        private Dictionary<int, GameUtil.SpinHistory> spinHistoryDict = new Dictionary<int, GameUtil.SpinHistory>();
        /// <summary>
        /// UpdateDeleteResponse removes the entry whose ticketID equals a cancelled ticket's id.
        /// </summary>
        public LinkedList<GameUtil.MultiBet> multiBetHistory = new LinkedList<GameUtil.MultiBet>();
        public GameUtil.InfoPanelType infoPanelType;
        public string currentSpinID;
         public bool firstRun;
        public string gameIDMark;

        [HideInInspector]
        public string nextSpin;
        [HideInInspector]
        public string nextSpinHis;
        [HideInInspector]
        public string ticketID;
        /// <summary>
        /// Calls GetComponent on every access, so an AudioManager_RT4 must sit on the same
        /// GameObject as this script; otherwise every sound call throws.
        /// </summary>
        internal AudioManager_RT4 audioManager { get { return this.GetComponent<AudioManager_RT4>(); } }
        /// <summary>
        /// Chips placed on the table this round and already taken off balance. SendClearRequest and
        /// the printer branch at five seconds give them back; the reset and stop-betting handlers
        /// set the value to zero without a refund.
        /// </summary>
        public int inPlay { get; set; }
        private int gameTime;
        public int gameTimeR
        {
            get { return this.gameTime; }
            set { this.gameTime = value; }
        }
        /// <summary>
        /// Reads and writes GameController.Instance.playerBalance, so the value is shared beyond
        /// this table. Assigning it does not redraw anything, which is why each change is followed
        /// by UpdateBalance.
        /// </summary>
        public float balance
        {
            get { return GameController.Instance.playerBalance; }
            set { GameController.Instance.playerBalance = value; }
        }
        /// <summary>
        /// Length of a full round, set by UpdateInitResponse. TimerProgress divides by it, so it
        /// must be set before the first timer update.
        /// </summary>
        public int totalGameTime;

        public Sprite[] powerSpinImages;
        public Image powerspinImage;
        public Sprite[] winImages;
        public Image winNumberI;
        public Text version;

        [Header("Bet Chips")]
        public BetChipController_RT4 betChipsController;
        [Space]
        public GameObject betChipPrefab;
        public Text winNumberTxt;
        public Text txtRoomID;
        public Text TimerTxt;
        public Text txtMsg;
        public Text txtInPlay;
        public Text resultTxt;
        public Text balanceTxt;
        public Text splitIndicator;

        [Header("Bet Button Container")]
        public Transform buttonContainer;
        public Transform leftButtonContainer;
        public Transform midButtonContainer;
        public Transform rightButtonContainer;

        [Space]
        public Button clearBtn;
        public Button repeatBtn;
        public Button betBtn;
        public Button doubleBtn;
        public Button infoBtn;
        public Button refreshBtn;
        public Button exitBtn;
        public Button muteBtn;
        public Button takeBtn;
        public Sprite muteEnabled;
        public Sprite muteDisabled;
        public bool MuteB;
        public ScoreCard_RT4 scoreCard;
        public Image timerImage;
        public Wheel_RT4 wheel;
        public InfoPanel_RT4 infoPanel;
        public GameObject winMarker;
        public GameObject instructionPanel;
        public Animator pillerAnim;
        public Image buttonBlocker;
        public Text winText;
        public float gameTimer;
        public int powerSpinValue { get; set; }
        public bool powerSpinMode { get; set; }
        /// <summary>
        /// Maps a single-seat GameObject name to the total chips placed on it this round.
        /// UpdateChipsOnSeat and OnUndo look the seat up with GameObject.Find, so every key must be
        /// the name of a scene object.
        /// </summary>
        public Dictionary<string, int> seatBetDict { get; set; }
        /// <summary>
        /// Same as seatBetDict but for group bets. The key is the group button's name, which
        /// SendAllBetRequest finds to read that button's connected seats and bet type.
        /// </summary>
        public Dictionary<string, int> groupBetDict { get; set; }
        /// <summary>
        /// Copy of the last bets that were sent or carried into a reset, used by SendRebetRequest
        /// to place the same bets again. Highlight reads whether it has entries to decide whether
        /// the player had a bet in the finished round.
        /// </summary>
        public Dictionary<string, int> previousBet { get; set; }
        public Dictionary<string, int> previousGroupBet { get; set; }
        public bool startG { get; set; }

        public string gameName;
        public string gameID;
        public string gameNameR
        {
            get { return this.gameName; }
        }

        [Header("Printer Components")]
        public GameObject drawTimePanel;
        public Text drawTime;
        public GameObject printerToggles;
        public Toggle autoClaimToggle;
        public Toggle printT;

        [Space]
        public Sprite rulesPage;

        public Windialog_RT4 winDialog;
        public GameObject balanceAnim;
        public ParticleSystem coinPS;

        /// <summary>
        /// Handle to the running StartCountdown iterator. It is kept so that the next init or reset
        /// can stop it before a new one starts.
        /// </summary>
        IEnumerator countdownTimerCo;
        /// <summary>
        /// Handle to the pending WaitForGameOver, so a newer lucky-number response can replace an
        /// older one that has not finished waiting.
        /// </summary>
        IEnumerator waitForGame;


        /// <summary>
        /// Stores the inverse of the toggle in UIManager.autoClaim, and SendAllAutoClaimRequest
        /// negates it again, so the server gets the toggle's own value: toggle on gives autoClaim
        /// false and then auto_claim true. The toggle stays locked until UpdateAutoClaimResponse
        /// makes it interactable again.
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

            // The request carries only the negated flag and the command name.
            // UpdateAutoClaimResponse handles the reply.
            SFSObject dt = new SFSObject();
            bool val = !UIManager.Instance.autoClaim;
            dt.PutBool("auto_claim", val);
            dt.PutUtfString("cmd", "auto_claim");
            SFSConnect.Instance.SendExtensionRequest("PRINTER_AUTO_CLAIM", dt);
            Debug.Log("end: ");


        }
        /// <summary>
        /// Flips UIManager.printTicket and sets the toggle to the new value, then saves the user
        /// details. When the user changes the toggle, isOn already holds the new value, so setting
        /// it again changes nothing and does not fire the listener a second time.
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

        // game init
        public void InitGame(string gID, GameUtil.GameDeviceType gt)
        {
            // Applies the saved mute state first, then records the device type. SwitchBet, the
            // stop-betting handlers and SendAllBetRequest read the device type later to decide
            // printer or normal behaviour.
            audioManager.Mute(UIManager.Instance.muteB);
            deviceType = gt;
            gameID = gID;
            gameSpinState = GameUtil.GameSpinState.SESSION;
            // NORMAL devices hide the bet button and printer toggles, because their bets are sent
            // when betting stops. PRINT devices show both and wire the toggles.
            switch (deviceType)
            {
                case GameUtil.GameDeviceType.NORMAL:
                    betBtn.gameObject.SetActive(false);
                    printerToggles.SetActive(false);
                    break;
                case GameUtil.GameDeviceType.PRINT:
                    betBtn.gameObject.SetActive(true);
                    printerToggles.SetActive(true);
                    // Listeners are removed before being added, so repeated init does not send the
                    // request twice or run a handler more than once.
                    autoClaimToggle.onValueChanged.RemoveAllListeners();
                    autoClaimToggle.onValueChanged.AddListener((bool changed) =>
                    {
                        AutoClaimToggle(changed);
                    });
                    // Sets the print toggle to match the saved flag so the toggle and flag start
                    // equal, which PrintToggle relies on to keep them in step.
                    if (UIManager.Instance.printTicket)
                        printT.isOn = true;
                    else
                        printT.isOn = false;

                    printT.onValueChanged.RemoveAllListeners();
                    printT.onValueChanged.AddListener((bool changed) =>
                    {
                        PrintToggle();
                    });


                    break;
            }
            
            winDialog.DisablePanel();
            balanceAnim.SetActive(false);
            coinPS.gameObject.SetActive(false);
            drawTimePanel.SetActive(true);
            // The bet dictionaries are created here. Until InitGame has run they are null, and any
            // response handler that clears or reads them would throw.
            seatBetDict = new Dictionary<string, int>();
            groupBetDict = new Dictionary<string, int>();
            previousBet = new Dictionary<string, int>();
            previousGroupBet = new Dictionary<string, int>();

            seatBetDict = new Dictionary<string, int>();
            groupBetDict = new Dictionary<string, int>();
            previousBet = new Dictionary<string, int>();
            previousGroupBet = new Dictionary<string, int>();
            winMarker.SetActive(false);
            version.text = "V " + Application.version;
            clearBtn.onClick.RemoveAllListeners();
            // Each button follows the same remove-then-add pattern as the toggles. Clear, repeat,
            // double, refresh, bet and take run their action before the sound, while info plays
            // the sound first.
            clearBtn.onClick.AddListener(() =>
            {
                ClearBtnPressed();
                PlayMusic(GameUtil.Music.UNDO);
            });

            repeatBtn.onClick.RemoveAllListeners();
            repeatBtn.onClick.AddListener(() =>
            {
                RepeatBtnpressed();
                PlayMusic(GameUtil.Music.CHIPS);
            });

            doubleBtn.onClick.RemoveAllListeners();
            doubleBtn.onClick.AddListener(() =>
            {
                DoubleBtnPressed();
                PlayMusic(GameUtil.Music.CHIPS);
            });

            infoBtn.onClick.RemoveAllListeners();
            infoBtn.onClick.AddListener(() =>
            {
                PlayMusic(GameUtil.Music.CHIPS);
                InfoBtnPressed();
            });


            refreshBtn.onClick.RemoveAllListeners();
            refreshBtn.onClick.AddListener(() =>
            {
                RefreshBtnPressed();
                PlayMusic(GameUtil.Music.CHIPS);
            });

            exitBtn.onClick.RemoveAllListeners();
            exitBtn.onClick.AddListener(() =>
            {
                Quit();
            });
            betBtn.onClick.RemoveAllListeners();
            // On printers the bet button sends every local bet to the server and then refunds and
            // clears the table locally; see Button_RT4Pressed.
            betBtn.onClick.AddListener(() => { Button_RT4Pressed(); PlayMusic(GameUtil.Music.CHIPS); });
            takeBtn.onClick.RemoveAllListeners();
            takeBtn.onClick.AddListener(() => { TakeButtonPressed(); PlayMusic(GameUtil.Music.CHIPS); });

            // Printer devices start with the bet button visible and repeat hidden. Every action
            // button starts disabled and not blinking until bets or a round make it useful.
            SwitchBet(true);
            DisableTimerBlink();
            betChipsController.SelectChip(0);
            EnablePlayButton(GameUtil.ButtonType.BET, false);
            EnablePlayButton(GameUtil.ButtonType.TAKE, false);
            EnablePlayButton(GameUtil.ButtonType.REPEAT, false);
            EnablePlayButton(GameUtil.ButtonType.DOUBLE, false);
            EnablePlayButton(GameUtil.ButtonType.CLEAR, false);
            EnablePlayButton(GameUtil.ButtonType.REPEAT, false);
            // An alpha of zero hides the power-spin image until res shows it for a power spin.
            powerspinImage.color = new Color(255f, 255f, 255f, 0f);
            DisableBetButtonAnim();
            MuteB = true;
            infoPanel.gameObject.SetActive(false);
            wheel.ball.gameObject.SetActive(false);
        }
        public void SetBallPos(int num)
        {
            wheel.SetBallToPos(num);
        }
        /// <summary>
        /// Asks the server to claim all of today's winnings and disables the take button until
        /// UpdateNotClaimedResponse enables it again.
        /// </summary>
        public void TakeButtonPressed()
        {
            AllClaimTicket();
            EnablePlayButton(GameUtil.ButtonType.TAKE, false);

        }

        /// <summary>
        /// Builds allClaimTickets from GameController's history: winChips above zero, not claimed
        /// and not cancelled. The request holds only the command, so the server chooses which
        /// tickets to claim; the local list is used only for printing after
        /// UpdateClaimTodayTicketResponse reloads the history.
        /// </summary>
        public void AllClaimTicket()
        {
            allClaimTickets.Clear();
            foreach (GameUtil.GameHistory i in GameController.Instance.gameHistory)
            {
                if (i.winChips > 0 && !i.claimed)
                {
                    if (!i.cancelled)
                    {
                        allClaimTickets.Add(i.ticketId);
                    }
                }
            }
            Debug.Log(allClaimTickets.Count + " all claim length");
            SFSObject dt = new SFSObject();

            dt.PutUtfString("cmd", "claim_today_tickets");
            SFSConnect.Instance.SendExtensionRequest("PRINTER_CLAIM_TODAY_TICKETS", dt);
        }

        /// <summary>
        /// Does nothing on NORMAL devices. On any other device the bet and repeat buttons share one
        /// slot: true shows bet and hides repeat, and false does the opposite.
        /// </summary>
        public void SwitchBet(bool enable)
        {
            switch (deviceType)
            {
                case GameUtil.GameDeviceType.NORMAL:
                    break;
               
                default:
                    if (enable)
                    {
                        betBtn.gameObject.SetActive(true);
                        repeatBtn.gameObject.SetActive(false);
                    }
                    else
                    {
                        betBtn.gameObject.SetActive(false);
                        repeatBtn.gameObject.SetActive(true);
                    }
                    break;
            }
        }
        

        public void ClearBtnPressed()
        {
            SendClearRequest();
            EnablePlayButton(GameUtil.ButtonType.CLEAR, false);
        }
        public void RefreshBtnPressed()
        {
        }
        public void SplitIndicatorTxtUpdate(string data)
        {
            splitIndicator.text = data;
        }
        /// <summary>
        /// Order matters. SendAllBetRequest reads seatBetDict and groupBetDict to build the request
        /// and snapshot previousBet; SendClearRequest then gives inPlay back to balance and empties
        /// the dictionaries. The refund is local only, and UpdateBetSavedResponse later takes the
        /// balance from the server.
        /// </summary>
        public void Button_RT4Pressed()
        {
            SendAllBetRequest();
            SendClearRequest(true);
        }
        /// <summary>
        /// With a UNIQUE info panel the history view opens on this table's own panel; otherwise
        /// UIManager shows its shared panel with this game's rules sprite.
        /// </summary>
        public void InfoBtnPressed()
        {
            if (infoPanelType == GameUtil.InfoPanelType.UNIQUE)
            {
                infoPanel.OnHistoryPressed(false);

            }
            else
            {
                UIManager.Instance.EnableInfoPanel(gameID, rulesPage);

            }
        }

        /// <summary>
        /// The blinking overlay is the timer image's first child. Invoke calls DisableTimerBlink by
        /// name after eight seconds, so renaming that method stops the blink from ever turning off.
        /// </summary>
        public void EnableTimerBlink()
        {
            timerImage.transform.GetChild(0).GetComponent<Animator>().enabled = true;
            Invoke("DisableTimerBlink", 8f);
        }

        /// <summary>
        /// Turns off both the animator and the image. If only the animator stopped, the overlay
        /// would stay frozen on whatever frame it showed last.
        /// </summary>
        public void DisableTimerBlink()
        {
            timerImage.transform.GetChild(0).GetComponent<Animator>().enabled = false;
            timerImage.transform.GetChild(0).GetComponent<Image>().enabled = false;
        }

        #region PRE-INIT BETTING
        // send rebet request to server
        public void RepeatBtnpressed()
        {
            // Replays previousBet locally, then shows the bet button again on printers so the
            // repeated bets can be sent.
            SendRebetRequest(OnError);
            SwitchBet(true);
        }
        public void DoubleBtnPressed()
        {
            SendDoubleRequest(OnError);
        }
        /// <summary>
        /// Sets interactable and starts or stops the blink on the matching button. INFO only
        /// changes interactable and never blinks. Any other button type is ignored.
        /// </summary>
        public void EnablePlayButton(GameUtil.ButtonType buttonType, bool enable)
        {
            switch (buttonType)
            {
                case GameUtil.ButtonType.CLEAR:
                    clearBtn.interactable = enable;
                    if (enable)
                        EnableBlink(clearBtn.transform);
                    else
                        DisableBlink(clearBtn.transform);
                    break;
                case GameUtil.ButtonType.DOUBLE:
                    doubleBtn.interactable = enable;
                    if (enable)
                        EnableBlink(doubleBtn.transform);
                    else
                        DisableBlink(doubleBtn.transform);
                    break;
                case GameUtil.ButtonType.REPEAT:
                    repeatBtn.interactable = enable;
                    if (enable)
                        EnableBlink(repeatBtn.transform);
                    else
                        DisableBlink(repeatBtn.transform);
                    break;
                case GameUtil.ButtonType.INFO:
                    infoBtn.interactable = enable;
                    break;
                case GameUtil.ButtonType.BET:
                    betBtn.interactable = enable;
                    if (enable)
                        EnableBlink(betBtn.transform);
                    else
                        DisableBlink(betBtn.transform);
                    break;
                case GameUtil.ButtonType.TAKE:
                    takeBtn.interactable = enable;
                    if (enable)
                        EnableBlink(takeBtn.transform);
                    else
                        DisableBlink(takeBtn.transform);
                    break;

            }
        }
        #endregion
        #region BUTTON BLINK
        /// <summary>
        /// The blink lives on the button's first child, which must carry an Animator and an Image
        /// for both this method and DisableBlink.
        /// </summary>
        public void EnableBlink(Transform button)
        {
            button.GetChild(0).gameObject.SetActive(true);
            button.GetChild(0).GetComponent<Animator>().enabled = true;
        }

        public void DisableBlink(Transform button)
        {
            button.GetChild(0).GetComponent<Animator>().enabled = false;
            button.GetChild(0).GetComponent<Image>().enabled = false;
        }
        #endregion

        /// <summary>
        /// Passed as the error callback to rebet and double. Any exception passed in, including a
        /// max-limit one, shows the same not-enough-points message.
        /// </summary>
        private void OnError(Exception obj)
        {
            UpdateStatusMsg(Constants_RT4.NOT_ENOUGH_POINTS);
        }
        //Game Logic after result...
        #region Result
        public int singleBetWinChips { get; set; }
        public int doubleBetWinChips { get; set; }
        public int tripleBetWinChips { get; set; }
        public float totalBetWinChips { get; set; }
        /// <summary>
        /// A GameObject named number must exist in the scene, or the .gameObject access on the null
        /// result of Find throws. The win total decides the effects: above zero it fills the win
        /// text and dialog and starts the balance animation, and 900 or more also throws coins, so
        /// 1200 throws coins while 500 does not.
        /// </summary>
        public void HighLightWonNumber(string number, float totalWin, float s, float d, float t)
        {
            totalBetWinChips = 0;
            GameObject winGam = GameObject.Find(number).gameObject;
            totalBetWinChips = totalWin;

            // Double zero's button is named 37, so "00" must be mapped before comparing against
            // button names.
            string temp = number == "00" ? "37" : number;
            foreach (Button_RT4 button in betButtons)
            {
                if (button.name == temp)
                {
                    // The glow is the first child of the button's parent, a sibling slot, not a
                    // child of the button itself.
                    button.transform.parent.GetChild(0).GetComponent<Image>().enabled = true;
                    button.transform.parent.GetChild(0).GetComponent<Animator>().enabled = true;
                }
            }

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
            PlayMusic(GameUtil.Music.COIN_ANIMATION);

        }

        /// <summary>
        /// Stops only the animators and leaves the images as they are. DisableWinButtonGlow hides
        /// the images and cancels any LeanTween running on each button's RectTransform.
        /// </summary>
        public void DisableBetButtonAnim()
        {
            foreach (Button_RT4 button in betButtons)
            {
                button.transform.parent.GetChild(0).GetComponent<Animator>().enabled = false;
            }
        }

        public void DisableWinButtonGlow()
        {
            foreach (Button_RT4 button in betButtons)
            {
                button.transform.parent.GetChild(0).GetComponent<Image>().enabled = false;
                LeanTween.cancel(button.GetComponent<RectTransform>());
            }
        }

        /// <summary>
        /// Maps how many numbers a bet covers to the multiple it pays: 1 gives 35, 2 gives 17, 3
        /// gives 11, 6 gives 5, 12 gives 2 and 18 gives 1. Any count not listed, such as 7, falls
        /// through and returns 0.
        /// </summary>
        private int winPrizes(int length)
        {
            int lossstatus = 0;
            switch (length)
            {
                case 1:
                    lossstatus = 35;
                    break;
                case 2:
                    lossstatus = 17;
                    break;
                case 3:
                    lossstatus = 11;
                    break;
                case 4:
                    lossstatus = 8;
                    break;
                case 5:
                    lossstatus = 6;
                    break;
                case 6:
                    lossstatus = 5;
                    break;
                case 12:
                    lossstatus = 2;
                    break;
                case 18:
                    lossstatus = 1;
                    break;
            }
            return lossstatus;
        }
        public void UpdateGamePlayHistory(int index, string data, int b, string time)
        {
            scoreCard.UpdateGamePlayHistory(index, data, b, time);
        }
        #endregion
        /// <summary>
        /// GetKey is true on every frame while Escape is held, so Quit can be called on several
        /// frames in a row.
        /// </summary>
        private void Update()
        {
            if (Input.GetKey(KeyCode.Escape))
            {
                Quit();
            }
        }
        #region UI COMPONENTS OF NORMAL GAME
        public void UpdateBalance(float balance)
        {
            balanceTxt.text = balance.ToString();
        }

        public void EnableWinLabel(bool enable)
        {
            winText.enabled = enable;
        }
        /// <summary>
        /// Fills the timer ring with the share of time left. With totalGameTime 60 and 45 seconds
        /// remaining, sec is 15 and the fill is 15 / 60 = 0.25. sec is a float, so the division
        /// keeps the fraction.
        /// </summary>
        public void TimerProgress(int progress)
        {
            float sec = totalGameTime - progress;
            timerImage.fillAmount = sec / totalGameTime;
        }
        private void UpdateNextSpinTxt(string data)
        {
            drawTime.text = data;
        }
        public void UpdateStatusMsg(string data)
        {
            txtMsg.text = data;
        }

        private void ShowInstructionPanel()
        {
            instructionPanel.SetActive(true);
            Invoke("hideIns", 3f);
        }
        private void hideIns()
        {
            instructionPanel.SetActive(false);
        }
        #endregion
        #region GENERAL
        private void Quit()
        {
            UIManager.Instance.CloseGameRoom();
        }
        public void UpdateWonChips(float chips)
        {
            winText.text = chips == 0 ? string.Empty : chips.ToString();
        }
        /// <summary>
        /// Puts gameIDMark in the middle of the id. With "12345", half is 2, giving "12" + mark +
        /// "345". A one-character or empty id gets the mark appended instead, and a null id throws
        /// on Length.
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
                roomid = roomid + gameIDMark;

            txtRoomID.text = roomid;
        }
        /// <summary>
        /// The blink starts only when exactly 16 is passed, so a jump straight from 17 to 15 never
        /// blinks. The "00" format pads single digits, so 7 shows as "07".
        /// </summary>
        public void UpdateTimer(int sec)
        {
            if (sec == 16)
            {
                EnableTimerBlink();
            }
            TimerTxt.text = sec.ToString("00");
            TimerProgress(sec);
        }
        public void UpdateInPlayChips(int inp)
        {
            txtInPlay.text = Convert.ToString(inp);
        }
        public void UpdateMsg()
        {
            // Only STOP_BETTING and COUNTDOWN have a message or sound. In every other state
            // nothing happens and the blocker is left as it is.
            switch (gameState)
            {

                case GameUtil.GameState.STOP_BETTING:
                    PlayMusic(GameUtil.Music.NO_MORE_BET);
                    EnableBlocker(true);
                    break;
                case GameUtil.GameState.COUNTDOWN:
                    UpdateStatusMsg(Constants_RT4.PLEASE_YOUR_MIN_BET);
                    PlayMusic(GameUtil.Music.PLACE_BETS);
                    EnableBlocker(false);
                    break;
            }
        }
        public void EnableBlocker(bool enabled)
        {
            buttonBlocker.gameObject.SetActive(enabled);
        }
        public GameObject GetWinImageTray
        {
            get { return winNumberI.transform.parent.gameObject; }
        }
        #endregion
        #region Game Logic
        /// <summary>
        /// Sounds are dropped only while the state is STOP_BETTING. In COUNTDOWN and in
        /// STOP_COUNTDOWN, which covers the spin and the result, they play.
        /// </summary>
        public void PlayMusic(GameUtil.Music music)
        {
            if (gameState != GameUtil.GameState.STOP_BETTING)
            {
                audioManager.PlayMusic(music);
            }
        }
        /// <summary>
        /// Ticks once per second until gameTime reaches zero or another path sets STOP_COUNTDOWN.
        /// From 20 seconds: at 15 the last-chance sound and message play; from 5 down the state is
        /// STOP_BETTING on every tick; at exactly 5 the printer refund and DisableUI run once; at 4
        /// the no-more-play message shows; at 0 the state becomes STOP_COUNTDOWN, which ends the
        /// loop and releases WaitForGameOver.
        /// </summary>
        public IEnumerator StartCountdown()
        {
            while (gameTime > 0 && gameState != GameUtil.GameState.STOP_COUNTDOWN)
            {
                yield return new WaitForSeconds(1);
                UpdateGameTimer(1, false);
                if (gameTime == 15)
                {
                    PlayMusic(GameUtil.Music.FINAL_CHANCE);
                    UpdateStatusMsg(Constants_RT4.LAST_CHANCE);

                }
                if (gameTime <= 5)
                {
                    gameState = GameUtil.GameState.STOP_BETTING;
                    if (gameTime == 5)
                    {
                        // On printers any chips still on the table at five seconds were never
                        // sent, so they go back to balance and the table is cleared before betting
                        // closes. NORMAL devices skip this branch.
                        switch (deviceType)
                        {
                            case GameUtil.GameDeviceType.PRINT:
                                balance = balance + inPlay;
                                seatBetDict.Clear();
                                inPlay = 0;
                                UpdateInPlayChips(inPlay);
                                UpdateBalance(balance);
                                Clear(false, false);
                                break;
                        }
                        DisableUI();
                    }
                }
                if (gameTime == 4)
                {
                    UpdateStatusMsg(Constants_RT4.NO_MORE_PLAY);

                }
                if (gameTime <= 0)
                {
                    gameState = GameUtil.GameState.STOP_COUNTDOWN;
                }
            }
        }
        /// <summary>
        /// Subtracts and clamps at zero, so a request larger than the time left, such as 3 off 1,
        /// gives 0 and never a negative. hide true changes the value without redrawing the timer.
        /// </summary>
        public void UpdateGameTimer(int seconds, bool hide)
        {
            lock (lock_)
            {
                gameTime -= seconds;
                if (gameTime < 0)
                    gameTime = 0;
                if (!hide)
                    UpdateTimer(gameTime);
            }
        }


        /// <summary>
        /// Deducts only when balance alone covers the amount, or when balance plus inPlay covers
        /// it. In the second case SendClearRequest first gives the in-play chips back: balance 100,
        /// inPlay 50, amount 120 gives 150 − 120 = 30, along with an alert. If neither covers it,
        /// balance is unchanged, but the status message is shown whichever branch ran.
        /// </summary>
        public void UpdateAdjustPointResponse(float data)
        {
            if (balance >= data)
            {
                balance = balance - data;
            }
            else if (balance < data)
            {
                if (balance + inPlay >= data)
                {
                    UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, "Insufficient Balance..\nContact admin.");
                    SendClearRequest();
                    balance = balance - data;
                }
            }
            UpdateBalance(balance);
            Debug.Log(data);
            UpdateStatusMsg("Rs." + data + " has been deducted from your balance.");
        }

        public void UpdateTransferPointResponse(float data)
        {
            balance = balance + data;
            UpdateBalance(balance);
            Debug.Log(data);
            UpdateStatusMsg("Rs." + data + " has been added to your balance.");
        }
        //After Login event... read user details from here and fill the details accordingly ...
        public void UpdateInitResponse(float bal, int inplay, string roomID, int gTime, string rules, int singleBetL, int doubleBetL, int tripleBetL,
             bool powerSpinM, int powerSpinV, List<GameUtil.SpinHistory> spinHistory, bool gameStarted, GameUtil.PreviousSpinDetails psd,
            string spinID, string nextSpin, int totalGameT, string cardData, int roundData)
        {
            totalGameTime = totalGameT;
            // Turns the toggle off only when UIManager.autoClaim is false; when it is true the
            // toggle keeps its current state.
            if (!UIManager.Instance.autoClaim)
            {
                autoClaimToggle.isOn = false;
            }
            UpdateNextSpinTxt(nextSpin);
            DisableBetButtonAnim();
            inPlay = inplay;
            gameTime = gTime;
            currentSpinID = psd.currentGameID.ToString();

            Debug.Log(gameTime + " game Timer init");
            int i = 0;

            // Every bet dictionary is cleared without a refund: after an init the server's inplay
            // value is what the label shows, not locally placed chips.
            seatBetDict.Clear();
            groupBetDict.Clear();
            spinHistoryDict.Clear();
            previousBet.Clear();
            previousGroupBet.Clear();

            foreach (GameUtil.SpinHistory j in spinHistory)
            {
                string lucky = j.luckyNo;
                // The first history entry sets the wheel ball's resting position. Double zero
                // "00" is mapped to 37, as in StartWheelRotation.
                if (i == 0)
                {
                    SetBallPos(int.Parse(lucky == "00" ? "37" : lucky));
                }
                spinHistoryDict.Add(i, j);
                i++;
            }
            ShowSpinHistory();
            // With 5 seconds or fewer left, as in a join at 4, the table opens straight into
            // STOP_BETTING with the blocker and no sound. Above 5 it opens in COUNTDOWN and
            // UpdateMsg plays the place-bets prompt.
            if (gameTime <= 5)
            {
                gameState = GameUtil.GameState.STOP_BETTING;
                DisableUI(false);
            }
            else
            {
                gameState = GameUtil.GameState.COUNTDOWN;

            }
            UpdateBalance(balance);
            UpdateRoomID(spinID);
            UpdateTimer(gameTime);
            UpdateInPlayChips(inplay);
            UpdateMsg();

            // Outside power-spin mode the multiplier is forced to 1, so res never picks a
            // power-spin sprite from a stale value.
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
            UpdateBalance(balance);
            // Starts a new countdown each time init arrives. Any coroutine started earlier is
            // stopped first, so only one countdown runs.
            if (countdownTimerCo != null)
            {
                StopCoroutine(countdownTimerCo);
            }
            countdownTimerCo = StartCountdown();
            StartCoroutine(countdownTimerCo);
            gameSpinState = GameUtil.GameSpinState.SESSION;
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
        /// Stores the power-spin data and history, then replaces any pending WaitForGameOver so
        /// only the latest result will spin. The spin itself waits until the countdown has reached
        /// zero.
        /// </summary>
        public void UpdateLuckyResponse(string luckyNumber, bool hasWin, float betAmount, float winAmount, GameUtil.TotalWinAmount totalWinValue,
            List<GameUtil.SpinHistory> spinHistory, float bal, string gID, bool powerSpinM, int powerSpinV)
        {
            powerSpinMode = powerSpinM;
            powerSpinValue = powerSpinV;
            UpdateSpinHistory(spinHistory);
            if (waitForGame != null)
            {
                StopCoroutine(waitForGame);
            }

            waitForGame = WaitForGameOver(luckyNumber, winAmount, totalWinValue.singleWin, totalWinValue.doubleWin, totalWinValue.tripleWin, hasWin, bal);
            StartCoroutine(waitForGame);
            gameSpinState = GameUtil.GameSpinState.SPINNING;
        }
        public void UpdateCheckNetworkResponse(string cmd, SFSObject obj)
        {

        }

        // after bet event read result save from here...
        public void UpdateBettingResponse(Sfs2X.Entities.Data.ISFSObject dt, float bal, int betInplay)
        {
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        // post double event
        public void UpdateDoubleResponse(float bal, int betInplay, Sfs2X.Entities.Data.ISFSArray seatsChipsDoubeArr)
        {
            if (seatsChipsDoubeArr != null && seatsChipsDoubeArr.Count > 0)
            {
                foreach (SFSObject arr in seatsChipsDoubeArr)
                {
                    string[] seatDataKey = arr.GetKeys();
                    string val = seatDataKey[0];
                    int bet = arr.GetInt(val);

                    UpdateChipsOnSeat(val, bet);
                    seatBetDict.Remove(val);
                    seatBetDict.Add(val, bet);
                }
            }



            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }
        // operator clear
        public void UpdateClearResponse(float bal, int betInplay)
        {
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
            Clear(false, false);
        }

        // response before last 5 seconds event
        public void UpdateStopResponse(string cmd, SFSObject obj)
        {

        }

        // responses extra spin from server
        public void UpdateBonusResponse(bool powerMode, int powerValue)
        {

        }

        // update game for next wheel spin
        public void UpdateResetResponse(GameUtil.ResetData rData)
        {

            UpdateNextSpinTxt(rData.nextSpin);
            if (countdownTimerCo != null)
            {
                StopCoroutine(countdownTimerCo);
            }

            // The new iterator is created here but only started at the end, after gameTime holds
            // the new round length; starting it earlier would see the old, zero time and exit at
            // once.
            countdownTimerCo = StartCountdown();
            UpdateBalance(balance);
            UIManager.Instance.header.EnableCloseGameBtn(true);
            inPlay = 0;
            winMarker.SetActive(false);
            if (seatBetDict.Count > 0)
            {
                EnablePlayButton(GameUtil.ButtonType.REPEAT, true);
                previousBet.Clear();
                foreach (KeyValuePair<string, int> entry in seatBetDict)
                {
                    previousBet.Add(entry.Key, entry.Value);
                }
            }
            if (groupBetDict.Count > 0)
            {
                EnablePlayButton(GameUtil.ButtonType.REPEAT, true);
                previousGroupBet.Clear();
                foreach (KeyValuePair<string, int> entry in groupBetDict)
                {
                    previousGroupBet.Add(entry.Key, entry.Value);
                }
            }
            startG = true;
            Debug.Log("reset powerSpinMode: " + powerSpinMode);
            Debug.Log("reset powerSpinValue: " + powerSpinValue);

            winMarker.SetActive(false);
            UpdateRoomID(rData.gameID);
            // COUNTDOWN is set before SendClearRequest below, since that method does nothing in
            // any other state.
            gameState = GameUtil.GameState.COUNTDOWN;
            UpdateMsg();

            gameTime = rData.gameTime;
            GameController.Instance.lagProcessed = false;

            UIManager.Instance.header.EnableCloseGameBtn(true);
            seatBetDict.Clear();
            groupBetDict.Clear();

            UpdateInPlayChips(inPlay);
            UpdateTimer(gameTime);
            SendClearRequest();
            StopCoroutine(countdownTimerCo);
            StartCoroutine(countdownTimerCo);
            gameSpinState = GameUtil.GameSpinState.SESSION;
        }
        #endregion
        public void UpdateHistoryResponse(string cmd, SFSObject obj)
        {

        }

        // update card as saved events response
        public void UpdateBetSavedResponse(GameUtil.GameHistory ticketData, float bal, string ticketID, string nextSpinHis)
        {
            if (ticketID == "0")
            {
                UpdateStatusMsg(Constants_RT4.TICKET_SAVED_FAILED);
            }
            else
            {
                UpdateStatusMsg(Constants_RT4.TICKET_SAVED + ticketID);
                if (UIManager.Instance.printTicket)
                {

                    UIManager.Instance.printJob.CreateData(ticketData, PrinterComponents.PrintType.BETSAVED);
                }

            }
            balance = bal;
            UpdateBalance(balance);
        }

        // post claim ticket event
        public void UpdateClaimTicketResponse(string ticketID, float bal)
        {
            if (ticketID == "0")
            {
                UpdateStatusMsg(Constants_RT4.INVALID_CLAIM);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_RT4.INVALID_CLAIM);
            }
            else
            {
                balance = bal;
                UpdateBalance(bal);
                UpdateStatusMsg(Constants_RT4.TICKET_CLAIMED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_RT4.TICKET_CLAIMED);
                if (UIManager.Instance.printTicket && UIManager.Instance.claimPrint)
                {
                    foreach (GameUtil.GameHistory i in GameController.Instance.gameHistory)
                    {

                        if (i.ticketId.ToString() == ticketID)
                        {
                            UIManager.Instance.printJob.CreateData(i, PrinterComponents.PrintType.CLAIM);
                        }
                    }
                }
            }


            // The history list is refreshed only if it is already open: the table's own panel for
            // UNIQUE, or the printer panel for COMMON on printer devices. Closed panels are left
            // closed.
            switch (infoPanelType)
            {
                case GameUtil.InfoPanelType.UNIQUE:
                    if (infoPanel.gameHistoryContants.activeSelf)
                    {
                        infoPanel.OnHistoryPressed(true);
                    }
                    break;
                case GameUtil.InfoPanelType.COMMON:
                    if (deviceType == GameUtil.GameDeviceType.PRINT)
                    {
                        if (UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
                        {
                            UIManager.Instance.infoPanelContainer.printerPanel.OnHistoryPressed(true);
                        }
                    }
                    break;
            }


        }
        //update autoclaim toggle
        public void UpdateAutoClaimResponse(bool autoC)
        {
            autoClaimToggle.interactable = true;
            if (autoC)
            {
                UpdateStatusMsg("AUTO CLAIM ENABLED");

            }
            else
            {
                UpdateStatusMsg("AUTO CLAIM DISABLED");
            }
        }
        //after claim all event
        public void UpdateClaimTodayTicketResponse(float bal)
        {
            UpdateBalance(bal);
            if (UIManager.Instance.printTicket && UIManager.Instance.claimPrint)
            {
                LoadHistory(PrinterComponents.PrintType.ALL_CLAIM);
            }
            UpdateStatusMsg(Constants_RT4.ALL_TICKETS_CLAIMED);
            UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_RT4.ALL_TICKETS_CLAIMED);

            switch (infoPanelType)
            {
                case GameUtil.InfoPanelType.UNIQUE:
                    if (infoPanel.gameObject.activeSelf)
                    {
                        infoPanel.OnHistoryPressed(true);
                    }
                    break;
                case GameUtil.InfoPanelType.COMMON:
                    if (deviceType == GameUtil.GameDeviceType.PRINT)
                    {
                        if (UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
                        {
                            UIManager.Instance.infoPanelContainer.printerPanel.OnHistoryPressed(true);
                        }
                    }
                    break;
            }

        }

        // event not claimed...show take option to player
        public void UpdateNotClaimedResponse(string cmd, SFSObject obj)
        {
            SendClearRequest();
            EnablePlayButton(GameUtil.ButtonType.TAKE, true);
        }

        //event delete ticket
        public void UpdateDeleteResponse(string tid, float bal)
        {
            if (tid == "0")
            {
                UpdateStatusMsg(Constants_RT4.TICKET_CANCEL_FAILED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_RT4.TICKET_CANCEL_FAILED);

            }
            else
            {
                // The balance is taken from the server after a cancel.
                balance = bal;
                UpdateBalance(balance);
                UpdateStatusMsg(Constants_RT4.TICKET_CANCELED);
                UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_RT4.TICKET_CANCELED);
                switch (infoPanelType)
                {
                    case GameUtil.InfoPanelType.UNIQUE:
                        if (infoPanel.gameHistoryContants.activeSelf)
                        {
                            infoPanel.OnHistoryPressed(true);
                        }
                        break;
                    case GameUtil.InfoPanelType.COMMON:
                        if (deviceType == GameUtil.GameDeviceType.PRINT)
                        {
                            if (UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
                            {
                                UIManager.Instance.infoPanelContainer.printerPanel.OnHistoryPressed(true);
                            }
                        }
                        break;
                }
                if (UIManager.Instance.printTicket && UIManager.Instance.cancelPrint)
                {
                    foreach (GameUtil.GameHistory i in GameController.Instance.gameHistory)
                    {
                        if (i.ticketId.ToString() == tid)
                        {
                            UIManager.Instance.printJob.CreateData(i, PrinterComponents.PrintType.CANCEL);
                        }
                    }
                }
            }
            Debug.Log(balance);

            Debug.Log(tid + " delete ticket");
            // Runs whether or not the cancel worked. If several entries match, the last one is
            // removed. With no match temp stays null, and LinkedList.Remove with null only
            // searches for a null entry and returns false.
            GameUtil.MultiBet temp = null;
            foreach (GameUtil.MultiBet i in multiBetHistory)
            {
                if (i.ticketID == tid)
                {
                    temp = i;
                }
            }
            multiBetHistory.Remove(temp);
        }
        // update rebet response
        public void UpdateRebetResponse(Sfs2X.Entities.Data.ISFSArray seatsChipsArr, float bal, int betInplay)
        {
            if (seatsChipsArr != null && seatsChipsArr.Count > 0)
            {
                foreach (SFSObject arr in seatsChipsArr)
                {
                    string seat = arr.GetText("seat");
                    int bet = arr.GetInt("bet");

                    UpdateChipsOnSeat(seat, bet);
                    seatBetDict.Remove(seat);
                    seatBetDict.Add(seat, bet);
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        //post clear single bet response
        public void UpdateClrSbResponse(float bal, string seatNo, int lastBet, int betInplay)
        {
            if (lastBet <= 0)
            {

            }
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
        //post betarr response
        public void UpdateBetArrResponse(Sfs2X.Entities.Data.ISFSArray bets, int betInplay, float bal)
        {
            if (bets != null && bets.Count > 0)
            {
                foreach (SFSObject arr in bets)
                {
                    int bet = arr.GetInt("bet");
                    string seat = arr.GetText("seat");
                    UpdateChipsOnSeat(seat, bet);
                    seatBetDict.Remove(seat);
                    seatBetDict.Add(seat, bet);
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        //post clear multiple bets response
        public void UpdateClrMbResponse(Sfs2X.Entities.Data.ISFSArray undobets, float bal, int betInplay)
        {
            if (undobets != null && undobets.Count > 0)
            {
                foreach (SFSObject arr in undobets)
                {
                    int bet = arr.GetInt("bet");
                    string seat = arr.GetText("seat");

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
                EnablePlayButton(GameUtil.ButtonType.CLEAR, false);
                EnablePlayButton(GameUtil.ButtonType.DOUBLE, false);
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        // post random bets response
        public void UpdateRandomBetResponse(Sfs2X.Entities.Data.ISFSArray randomBets, float bal, int betInplay)
        {
            if (randomBets != null && randomBets.Count > 0)
            {
                foreach (SFSObject arr in randomBets)
                {
                    int bet = arr.GetInt("bet");
                    string seat = arr.GetText("seat");

                    UpdateChipsOnSeat(seat, bet);
                    seatBetDict.Remove(seat);
                    seatBetDict.Add(seat, bet);
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }
        // called after bet event
        public void UpdatePaySlipResponse(string cmd, SFSObject obj)
        {
        }

        // bet request
        public void UpdateBetResponse(float bal, int betInplay)
        {
            if (betInplay > 0)
            {
                UpdateStatusMsg(Constants_RT4.BET_ACCEPTED);

            }
            else
            {
                UpdateStatusMsg(Constants_RT4.BET_NOT_ACCEPTED);
                SendClearRequest();

            }
        }
        // single bet failure
        public void UpdateBetErrorResponse()
        {
            UpdateStatusMsg(Constants_RT4.BET_NOT_ACCEPTED);
        }
        // game no more play
        public void UpdateBetNotSavedResponse(float bal)
        {
            UpdateStatusMsg(Constants_RT4.BET_NOT_ACCEPTED);
            SendClearRequest();
            UpdateBalance(bal);
        }
        // disable ui components not active as per new logic
        public void UpdateStopBettingResponse()
        {

            DisableUI(false);
            switch (deviceType)
            {
                case GameUtil.GameDeviceType.NORMAL:

                    SendAllBetRequest();
                    // The chips are sent, so the local close at five seconds gives none of them back.
                    inPlay = 0;
                    break;
            }
        }
        #region VALIDATE BETS BEFORE SENDING TO SERVER
        /// <summary>
        /// Only the new chip is checked against balance. The seat's running total is checked
        /// against the 5000 cap. A seat with 4800 plus a 500 chip gives 5300 and throws
        /// MaxLimitReachedException, while the same chip on an empty seat passes.
        /// </summary>
        public void ValidateSingleBet(int bet, string seat, bool groupB = false)
        {
            int totalBet = bet;
            if (totalBet > balance)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }
            if (seatBetDict.ContainsKey(seat))
            {
                totalBet += seatBetDict[seat];

            }

            if (totalBet > 5000)
            {
                throw new GameUtil.MaxLimitReachedException();
            }
        }


        /// <summary>
        /// Same rules as ValidateSingleBet, but the running total comes from groupBetDict.
        /// </summary>
        public void ValidateGroupBet(int bet, string seat, bool groupB = false)
        {
            int totalBet = bet;
            if (totalBet > balance)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }
            if (groupBetDict.ContainsKey(seat))
            {
                totalBet += groupBetDict[seat];

            }

            if (totalBet > 5000)
            {
                throw new GameUtil.MaxLimitReachedException();
            }
        }

        /// <summary>
        /// Needs five chips' worth of balance up front: a chip of 10 needs 50. The names build key
        /// lists: "E" and "O" both give "0" through "9", "L" gives "0" through "4", and "H" gives
        /// "5" through "9". Each key is then checked as a single bet. Any other name passes after
        /// the balance check alone.
        /// </summary>
        void ValidateOEBet(int section, bool row, int tab, string name)
        {
            int chipsRequired = betChipsController.curSelectedChip * 5;
            if (chipsRequired > balance)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }
            List<string> oeOrHLArray = new List<string>();
            oeOrHLArray.Clear();
            string keys = null;
            switch (name)
            {
                case "E":
                    for (int i = 0; i < 10; i++)
                    {
                        keys = i.ToString();
                        oeOrHLArray.Add(keys);
                    }
                    break;
                case "O":
                    for (int i = 0; i < 10; i++)
                    {
                        keys = i.ToString();
                        oeOrHLArray.Add(keys);
                    }
                    break;
                case "L":
                    for (int i = 0; i < 10; i++)
                    {
                        if (i < 5 && i >= 0)
                        {
                            keys = i.ToString();
                            oeOrHLArray.Add(keys);
                        }
                    }
                    break;
                case "H":
                    for (int i = 0; i < 10; i++)
                    {
                        if (i >= 5 && i <= 9)
                        {
                            keys = i.ToString();
                            oeOrHLArray.Add(keys);
                        }
                    }
                    break;
            }
            foreach (string element in oeOrHLArray)
            {
                int bet = betChipsController.curSelectedChip;

                try
                {
                    ValidateSingleBet(bet, element);
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    throw e;
                }

            }
        }
        /// <summary>
        /// Builds ten seat names from name and validates each as a single bet after checking ten
        /// chips' worth of balance. For a row in section 2 with name "3" they are "30" to "39"; for
        /// a column they are "03", "13" up to "93". Section 3 adds tab × 100 and pads to three
        /// digits, so a row with tab 2 and name "4" gives "240" to "249".
        /// </summary>
        public void ValidateMultiBet(int section, bool row, int tab, string name)
        {
            int chipsRequired = betChipsController.curSelectedChip * 10;
            string seatNo = null;
            if (chipsRequired > balance)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }
            for (int a = 0; a < 10; a++)
            {
                int bet = betChipsController.curSelectedChip;
                seatNo = null;
                if (row)
                {
                    if (section == 2)
                    {
                        // name must parse as an integer or Convert.ToInt32 throws FormatException.
                        // For any section other than 2 or 3, seatNo stays null and the ContainsKey
                        // call in ValidateSingleBet throws ArgumentNullException.
                        seatNo = (a + Convert.ToInt32(name) * 10).ToString("D2");
                    }
                    else if (section == 3)
                    {
                        int res = (tab == 0) ? 0 : tab * 100;
                        seatNo = (res + (a + Convert.ToInt32(name) * 10)).ToString("D3");
                    }
                }
                else
                {
                    if (section == 2)
                    {
                        seatNo = (a * 10 + Convert.ToInt32(name)).ToString("D2");
                    }
                    else if (section == 3)
                    {
                        int res = (tab == 0) ? 0 : tab * 100;
                        seatNo = (res + (a * 10 + Convert.ToInt32(name))).ToString("D3");
                    }
                }
                try
                {
                    ValidateSingleBet(bet, seatNo);
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    throw e;
                }
            }
        }

        // validate bet before double
        public void ValidateDoubleBet()
        {
            int chipsRequired = 0;
            List<string> doubleArray = new List<string>();
            foreach (KeyValuePair<string, int> item in seatBetDict)
            {
                chipsRequired += item.Value;
                if (chipsRequired <= balance)
                {
                    doubleArray.Add(item.Key);
                }
            }
            foreach (KeyValuePair<string, int> item in groupBetDict)
            {
                chipsRequired += item.Value;
                if (chipsRequired <= balance)
                {
                    doubleArray.Add(item.Key);
                }
            }

            if (doubleArray.Count <= 0)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }
        }

        /// <summary>
        /// Throws when the previous round's single and group totals together exceed the current
        /// balance. The check runs before SendClearRequest gives back the chips now in play, so
        /// those chips do not count toward the balance here.
        /// </summary>
        public void ValidateRebet()
        {
            int balAmt = 0;
            foreach (KeyValuePair<string, int> seat in seatBetDict)
            {
                balAmt += seat.Value;
            }
            int chipsRequired = 0;
            foreach (KeyValuePair<string, int> seat in previousBet)
            {
                chipsRequired += seat.Value;
            }
            foreach (KeyValuePair<string, int> seat in groupBetDict)
            {
                balAmt += seat.Value;
            }
            foreach (KeyValuePair<string, int> seat in previousGroupBet)
            {
                chipsRequired += seat.Value;
            }
            if (chipsRequired > balance)
            {
                throw new GameUtil.NotEnoughCoinsException();
            }
        }
        #endregion

        #region SEND EVENTS TO SERVER

        // single bet for normal game
        public void SendBetRequest(string seat, Action<Exception> onError)
        {

            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
                    int chipType = betChipsController.curSelectedChip;
                    ValidateSingleBet(chipType, seat);
                    inPlay += chipType;
                    balance -= chipType;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                    int netChipType = 0;
                    if (seatBetDict.ContainsKey(seat))
                    {
                        netChipType = seatBetDict[seat];
                    }
                    netChipType += chipType;
                    seatBetDict[seat] = netChipType;
                    UpdateChipsOnSeat(seat, netChipType);
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    onError(e);
                }
            }
        }

        /// <summary>
        /// Same flow for group bets. The dictionary is keyed by seat, but the chips are drawn on
        /// the object named GroupName.
        /// </summary>
        public void SendGroupBetRequest(string seat, string GroupName, Action<Exception> onError)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
                    int chipType = betChipsController.curSelectedChip;
                    ValidateGroupBet(betChipsController.curSelectedChip, seat, true);
                    inPlay += chipType;
                    balance -= chipType;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);
                    int netChipType = 0;
                    if (groupBetDict.ContainsKey(seat))
                    {
                        netChipType = groupBetDict[seat];
                    }
                    netChipType += chipType;
                    groupBetDict[seat] = netChipType;
                    UpdateChipsOnSeat(GroupName, netChipType);
                }
                catch (Exception e)
                {
                    Debug.Log("single Bet request" + e.ToString());
                    onError(e);
                }
            }
        }

        // bet all event with all targeted seats
        public void SendAllBetRequest()
        {
            ISFSArray finalArr = new SFSArray();
            if (groupBetDict.Count > 0 || seatBetDict.Count > 0)
            {
                // Snapshots the bets before sending, so the repeat button can replay them after a
                // reset.
                previousBet.Clear();
                previousGroupBet.Clear();
                if (seatBetDict.Count > 0)
                {
                    foreach (KeyValuePair<string, int> entry in seatBetDict)
                    {
                        previousBet.Add(entry.Key, entry.Value);
                    }
                }
                if (groupBetDict.Count > 0)
                {

                    foreach (KeyValuePair<string, int> entry in groupBetDict)
                    {
                        previousGroupBet.Add(entry.Key, entry.Value);

                    }
                }
                foreach (KeyValuePair<string, int> item in seatBetDict)
                {
                    ISFSObject forSeat = new SFSObject();
                    ISFSObject obj = new SFSObject();
                    ISFSArray seatKeyArr = new SFSArray();
                    obj.PutText("group_id", "R_GRP1");
                    forSeat.PutText("seat", item.Key);
                    seatKeyArr.AddSFSObject(forSeat);
                    obj.PutSFSArray("seats", seatKeyArr);
                    obj.PutInt("bet", item.Value);
                    finalArr.AddSFSObject(obj);

                }

                if (groupBetDict.Count > 0)
                {                  
                    foreach (KeyValuePair<string, int> item in groupBetDict)
                    {
                        // Each group key must name an active GameObject carrying GroupButton_RT4,
                        // or GetComponent on the null result of Find throws.
                        GroupButton_RT4 grp = GameObject.Find(item.Key).GetComponent<GroupButton_RT4>();
                        ISFSObject forSeat1 = new SFSObject();
                        ISFSArray seatKeyArr = new SFSArray();
                        // Groups of 12 or 18 get named ids from their bet type, and any other size
                        // gets R_GRP plus the count, so a four-seat group is sent as R_GRP4. A 12
                        // or 18 group whose type is not listed here gets no group_id.
                        if (grp.ConnectButtons.Length == 12)
                        {
                            if (grp._groupBetTypes == GroupButton_RT4.GroupBetType.C1 || grp._groupBetTypes == GroupButton_RT4.GroupBetType.C2 || grp._groupBetTypes == GroupButton_RT4.GroupBetType.C3)
                            {
                                forSeat1.PutText("group_id", "R_GRPC12");
                            }
                            else if (grp._groupBetTypes == GroupButton_RT4.GroupBetType.R1 || grp._groupBetTypes == GroupButton_RT4.GroupBetType.R2 || grp._groupBetTypes == GroupButton_RT4.GroupBetType.R3)
                            {
                                forSeat1.PutText("group_id", "R_GRPR12");
                            }
                        }
                        else if (grp.ConnectButtons.Length == 18)
                        {
                            if (grp._groupBetTypes == GroupButton_RT4.GroupBetType.FH)
                            {
                                forSeat1.PutText("group_id", "R_GRP1-18");
                            }
                            else if (grp._groupBetTypes == GroupButton_RT4.GroupBetType.SH)
                            {
                                forSeat1.PutText("group_id", "R_GRP19-36");
                            }
                            else if (grp._groupBetTypes == GroupButton_RT4.GroupBetType.RED)
                            {
                                forSeat1.PutText("group_id", "R_GRPR");
                            }
                            else if (grp._groupBetTypes == GroupButton_RT4.GroupBetType.BLACK)
                            {
                                forSeat1.PutText("group_id", "R_GRPB");
                            }
                            else if (grp._groupBetTypes == GroupButton_RT4.GroupBetType.ODD)
                            {
                                forSeat1.PutText("group_id", "R_GRPO");
                            }
                            else if (grp._groupBetTypes == GroupButton_RT4.GroupBetType.EVEN)
                            {
                                forSeat1.PutText("group_id", "R_GRPE");
                            }
                        }
                        else
                        {
                            forSeat1.PutText("group_id", "R_GRP" + grp.ConnectButtons.Length);
                        }
                        foreach (string i in grp.ConnectButtons)
                        {
                            ISFSObject forSeat = new SFSObject();
                            forSeat.PutText("seat", i);
                            seatKeyArr.AddSFSObject(forSeat);
                        }
                        forSeat1.PutSFSArray("seats", seatKeyArr);
                        forSeat1.PutInt("bet", item.Value);
                        finalArr.AddSFSObject(forSeat1);

                    }
                }
                SFSObject obj2 = new SFSObject();
                obj2.PutSFSArray("bets", finalArr);
                obj2.PutUtfString("cmd", "bet");
                obj2.PutLong("game_id", long.Parse(GameController.Instance.spinID));
                switch (deviceType)
                {
                    case GameUtil.GameDeviceType.NORMAL:
                        SFSConnect.Instance.SendExtensionRequest("bet", obj2);
                        break;

                    // Printers send on a separate extension. They also take the snapshot again and
                    // swap the bet button for repeat, because after a printed ticket the next
                    // action is a repeat.
                    case GameUtil.GameDeviceType.PRINT:
                        previousBet.Clear();
                        previousGroupBet.Clear();
                        if (seatBetDict.Count > 0)
                        {
                            EnablePlayButton(GameUtil.ButtonType.REPEAT, true);
                            SwitchBet(false);
                            foreach (KeyValuePair<string, int> entry in seatBetDict)
                            {
                                previousBet.Add(entry.Key, entry.Value);
                            }
                        }
                        if (groupBetDict.Count > 0)
                        {
                            EnablePlayButton(GameUtil.ButtonType.REPEAT, true);
                            SwitchBet(false);
                            foreach (KeyValuePair<string, int> entry in groupBetDict)
                            {
                                previousGroupBet.Add(entry.Key, entry.Value);
                            }
                        }

                        SFSConnect.Instance.SendExtensionRequest("PRINTER_BET", obj2);
                        break;
                }
                Debug.Log("Printer bet");
            }
            else
            {
                Debug.Log("No Bets Found");
            }
        }

        // clear local bets and return chips to balance
        public void SendClearRequest(bool betClr = false)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                balance = balance + inPlay;
                inPlay = 0;
                UpdateInPlayChips(inPlay);
                UpdateBalance(balance);
                Clear(false, false);
            }
        }

        // send re bet request 
        public void SendRebetRequest(Action<Exception> onError)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
                    List<string> seatForPort = new List<string>();
                    List<string> groupIdArrary = new List<string>();
                    int chipsRequired = 0;
                    ValidateRebet();
                    SendClearRequest();
                    foreach (KeyValuePair<string, int> item in previousBet)
                    {

                        int bet = item.Value;
                        string seat = item.Key;

                        UpdateChipsOnSeat(seat, bet);
                        seatBetDict[seat] = bet;
                        chipsRequired += bet;
                    }
                    foreach (KeyValuePair<string, int> item in previousGroupBet)
                    {
                        int bet = item.Value;
                        string seat = item.Key;

                        UpdateChipsOnSeat(seat, bet);
                        groupBetDict[seat] = bet;
                        chipsRequired += bet;
                    }
                    balance -= chipsRequired;
                    inPlay += chipsRequired;
                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);


                }
                catch (Exception e)
                {
                    onError(e);
                }
            }
        }
        // clear single bet
        public void SendClearSingleBetRequest(int lastBet, string seat, bool Group = false)
        {
            ISFSObject sendData = new SFSObject();
            sendData.PutText("seatno", seat);
            sendData.PutInt("lastbet", lastBet);
            sendData.PutUtfString("cmd", "clrsb");

            balance = balance + lastBet;
            inPlay = inPlay - lastBet;

            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);
            if (lastBet > 0)
            {
                if (Group)
                {
                    int netBet = groupBetDict[seat];

                    Debug.Log(netBet + " netCHip" + seat + " " + groupBetDict[seat]);
                    netBet = netBet - lastBet;
                    groupBetDict[seat] = netBet;
                    OnUndo(seat, netBet);

                }
                else
                {
                    int netBet = seatBetDict[seat];
                    netBet = netBet - lastBet;
                    seatBetDict[seat] = netBet;
                    OnUndo(seat, netBet);
                }
            }

        }
        // send double request
        public void SendDoubleRequest(Action<Exception> onError)
        {
            if (gameState == GameUtil.GameState.COUNTDOWN)
            {
                try
                {
                    ValidateDoubleBet();
                    SFSObject obj = new SFSObject();
                    obj.PutUtfString("cmd", "double");
                    int chipsRequired = 0;
                    List<string> doubleArray = new List<string>();
                    foreach (KeyValuePair<string, int> item in seatBetDict)
                    {
                        chipsRequired += item.Value;
                        if (chipsRequired <= balance)
                        {
                            doubleArray.Add(item.Key);
                        }
                    }
                    foreach (KeyValuePair<string, int> item in groupBetDict)
                    {
                        chipsRequired += item.Value;
                        if (chipsRequired <= balance)
                        {
                            doubleArray.Add(item.Key);
                        }
                    }

                    Debug.Log("chipsRequired after: " + chipsRequired);
                    int inP = 0;
                    bool isMaxReached = false;
                    foreach (string entry in doubleArray)
                    {
                        bool maxL = false;
                        int getChips = 0;

                        if (seatBetDict.ContainsKey(entry))
                        {
                            getChips = seatBetDict[entry];
                        }
                        else
                        {
                            getChips = groupBetDict[entry];
                        }

                        int doubleChips = getChips * 2;
                        if (doubleChips > 5000)
                        {
                            maxL = true;
                        }
                        if (!maxL)
                        {
                            UpdateChipsOnSeat(entry, doubleChips);

                            if (isGroupKey(entry))
                            {
                                groupBetDict[entry] = doubleChips;
                            }
                            else
                            {
                                seatBetDict[entry] = doubleChips;
                            }
                            inP += getChips;
                        }
                        else
                        {
                            isMaxReached = maxL;
                        }
                    }
                    Debug.Log("chipsRequired: " + chipsRequired + ", balance: " + balance);
                    if (chipsRequired > balance)
                    {
                        UpdateStatusMsg(Constants_RT4.NOT_ENOUGH_POINTS);
                    }
                    if (isMaxReached)
                    {
                        UpdateStatusMsg(Constants_RT4.MAX_LIMIT_REACHED);
                    }

                    balance -= inP;
                    inPlay += inP;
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
        /// Treats "0" through "37" as single seats and every other string as a group key. So "12"
        /// gives false and "00" gives true, which is why double zero is stored as "37" elsewhere.
        /// </summary>
        private bool isGroupKey(string key)
        {
            bool checkType = false;
            if (key == "0" || key == "37" || key == "1" ||
                key == "2" || key == "3" || key == "4" || key == "5" || key == "6" || key == "7" || key == "8"
                || key == "9" || key == "10" || key == "11" || key == "12" || key == "13" || key == "14" || key == "15"
                || key == "16" || key == "17" || key == "18" || key == "19" || key == "20" || key == "21" || key == "22" ||
                key == "23" || key == "24" || key == "25" || key == "26" || key == "27" || key == "28" || key == "29" ||
                key == "30" || key == "31" || key == "32" || key == "33" || key == "34" || key == "35" || key == "36")
            {
                checkType = false;
            }
            else
            {
                checkType = true;
            }
            return checkType;

        }
        #endregion
        #region DATA STORAGE FROM SERVER
        /// <summary>
        /// Replaces the whole history with the new list, keyed from 0 in list order.
        /// </summary>
        private void UpdateSpinHistory(List<GameUtil.SpinHistory> objArray)
        {
            spinHistoryDict.Clear();
            int i = 0;
            foreach (GameUtil.SpinHistory j in objArray)
            {
                spinHistoryDict.Add(i, j);
                i++;
            }
        }
        private void UpdateGameHistory(ISFSObject dt)
        {
            // Formats gid the same way UpdateRoomID formats the displayed room id, with gameIDMark
            // inserted at the middle.
            string roomId = dt.GetInt("gid").ToString();
            if (roomId.Length >= 2)
            {
                int half = roomId.Length / 2;
                string firstHalf = roomId.Substring(0, half);
                string secondHalf = roomId.Substring(half, roomId.Length - half);
                roomId = firstHalf + gameIDMark + secondHalf;
            }
            else
                roomId = roomId + gameIDMark;
            int win = dt.GetInt("win");
            int inp = dt.GetInt("bet");

            string time = dt.GetText("tc");
        }
        #endregion
        #region UPDATE PLAY HISTORY
        /// <summary>
        /// Sends each stored entry to the score card at the row given by its key, with its lucky
        /// number, bonus value and draw time.
        /// </summary>
        public void ShowSpinHistory()
        {
            foreach (KeyValuePair<int, GameUtil.SpinHistory> entry in spinHistoryDict)
            {
                string roomId = entry.Value.luckyNo;
                UpdateGamePlayHistory(entry.Key, roomId, entry.Value.bonusSpin, entry.Value.drawTime);
            }
        }
        #endregion

        #region Control Game
        /// <summary>
        /// Closes betting. With notification it shows the state's message and sound through
        /// UpdateMsg; without it only the blocker is shown. It also resets the wheel and
        /// highlights, lowers the win tray by 250 over one second and disables the bet-related
        /// buttons.
        /// </summary>
        private void DisableUI(bool notification = true)
        {
            gameState = GameUtil.GameState.STOP_BETTING;
            if (notification)
                UpdateMsg();
            else
                EnableBlocker(true);
            UIManager.Instance.header.EnableCloseGameBtn(false);
            DisableBetButtonAnim();
            LeanTween.moveLocalY(GetWinImageTray, -250, 1f);
            winNumberTxt.text = string.Empty;
            wheel.Reset();
            DisableWinButtonGlow();
            infoPanel.OnCloseInfoDialog();
            UIManager.Instance.EnablePanelContainer();
            powerspinImage.gameObject.SetActive(false);
            EnablePlayButton(GameUtil.ButtonType.CLEAR, false);
            EnablePlayButton(GameUtil.ButtonType.DOUBLE, false);
            EnablePlayButton(GameUtil.ButtonType.INFO, false);
            EnablePlayButton(GameUtil.ButtonType.REPEAT, false);

        }
       
        /// <summary>
        /// Empties the history and table, then resets the chip selector.
        /// </summary>
        public void ClearGame()
        {
            ClearHistory();
            Clear(false, false);
            Reset();

        }
        /// <summary>
        /// Clears every bet button and group button and both dictionaries, but leaves balance and
        /// inPlay alone. Callers that need a refund call SendClearRequest instead, which refunds
        /// and then calls this. The parameters are not read.
        /// </summary>
        public void Clear(bool timeOver = false, bool dontClearSeat = false)
        {
            ClrAction();
            for (int i = 0; i < betButtons.Count; i++)
            {
                betButtons[i].Clear();
            }
            for (int i = 0; i < grpButtons.Count; i++)
            {
                grpButtons[i].Clear();
            }
            seatBetDict.Clear();
            groupBetDict.Clear();

        }
        public void ClrAction()
        {
            EnablePlayButton(GameUtil.ButtonType.INFO, true);
        }
        #endregion
        #region Start Wheel And Update Results
        /// <summary>
        /// Polls gameTime every frame and starts the spin only once the countdown has reached zero,
        /// so a result that arrives early waits for the round to end. The win text is set before
        /// the wheel starts.
        /// </summary>
        IEnumerator WaitForGameOver(string lucky, float winAmount, float singleWin, float doubleWin, float tripleWin, bool hasWin, float balance)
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
        /// The seat must be an active GameObject; if Find returns null, the GetComponent call
        /// throws. Single-seat buttons are checked before group buttons.
        /// </summary>
        private void OnUndo(string seatNo, int chip)
        {
            if (GameObject.Find(seatNo).GetComponent<Button_RT4>())
            {
                Button_RT4 singleButton = GameObject.Find(seatNo).GetComponent<Button_RT4>();
                Debug.Log(singleButton.name + " undoButton");
                singleButton.OnUndo(chip);
            }
            else if (GameObject.Find(seatNo).GetComponent<GroupButton_RT4>())
            {
                GroupButton_RT4 multiButton = GameObject.Find(seatNo).GetComponent<GroupButton_RT4>();
                Debug.Log(multiButton.seat + " undoButton group " + chip);
                multiButton.OnUndo(chip);
            }


        }
        /// <summary>
        /// Redraws the chip count on a seat or group button. Unless initBet is true it hides the
        /// win label, because a new bet replaces the last round's win display.
        /// </summary>
        private void UpdateChipsOnSeat(string seatNo, int chip, bool initBet = false)
        {
            if (!initBet)
                EnableWinLabel(false);
            if (GameObject.Find(seatNo).GetComponent<Button_RT4>())
            {
                Button_RT4 singleButton = GameObject.Find(seatNo).GetComponent<Button_RT4>();
                if (initBet)
                    singleButton.valueUpdates(chip, false, initBet);
                else
                    singleButton.valueUpdates(chip);
            }
            else if (GameObject.Find(seatNo).GetComponent<GroupButton_RT4>())
            {
                GroupButton_RT4 multiButton = GameObject.Find(seatNo).GetComponent<GroupButton_RT4>();
                if (initBet)
                    multiButton.valueUpdates(chip, false, initBet);
                else
                    multiButton.valueUpdates(chip);
            }
        }
        #endregion
        public void StartWheelRotation(string luckyNo, float totalWon, float single, float doubleW, float triple)
        {
            // Double zero is stored as "37" so int.Parse can read it and the button name matches.
            if (luckyNo == "00")
            {
                luckyNo = "37";
            }
            int temp = int.Parse(luckyNo);

            {
                // The start message depends on whether any bets are on the table when the spin
                // starts.
                if (seatBetDict.Count > 0 || groupBetDict.Count > 0)
                {
                    UpdateStatusMsg(Constants_RT4.NOW_GAME_START);

                }
                else
                {
                    UpdateStatusMsg(Constants_RT4.DEMO_GAME_BETOK);
                }
                wheel.SpinWheelSeq1(luckyNo, totalWon);
                audioManager.StartWheelSpin();
                Debug.Log("wheelSpinning");
                resultTxt.text = " ";

                ShowResultTxt(luckyNo, totalWon, powerSpinValue);
                pillerAnim.Play("Diamond");

                // Highlight runs after a six-second delay, while ShowResultTxt starts its own
                // 5.5-second wait, so both run alongside the wheel animation.
                StartCoroutine(Highlight(temp.ToString(), string.Empty, string.Empty, totalWon, single, doubleW, triple));

            }
        }



        /// <summary>
        /// Waits six seconds before showing the result. A non-empty previousBet or previousGroupBet
        /// means this player sent bets; with no win, the local table is cleared. The take-win
        /// message replaces the congratulation at once, because both set the same text.
        /// </summary>
        IEnumerator Highlight(string outer, string mid, string inner, float totalWon, float single, float doubleW, float triple)
        {
            yield return new WaitForSeconds(6f);

            if (previousBet.Count > 0 || previousGroupBet.Count > 0)
            {
                if (totalWon > 0)
                {
                    UpdateStatusMsg(Constants_RT4.CONG_YOU_WIN);
                    UpdateStatusMsg(Constants_RT4.TAKE_WIN_AMOUNT);
                }
                else
                {
                    SendClearRequest();
                    UpdateStatusMsg(Constants_RT4.GAME_OVER_PREV_BET);
                }
            }
           

            HighLightWonNumber(outer, totalWon, single, doubleW, triple);
            UpdateWonChips(totalWon);
            EnableWinLabel(true);
            ShowSpinHistory();
        }

        private void ShowResultTxt(string number, float totalWin, int powerS)
        {
            // Shows double zero as "00" again and picks the text colour from the red and black
            // lists, with green for zeros. The text object is then hidden while its value is set.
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
            resultTxt.gameObject.SetActive(false);
            resultTxt.text = number.ToString();
            EnableWinLabel(false);

            StartCoroutine(res(number, totalWin));
        }
        /// <summary>
        /// With no win the table is cleared at once through ClearBtnPressed. The wheel sound stops
        /// as soon as this starts, and the win or no-win sound plays after 5.5 seconds. In
        /// power-spin mode the sprite at index powerSpinValue − 1 is shown, so powerSpinValue must
        /// be from 1 to powerSpinImages.Length, or the array index throws.
        /// </summary>
        IEnumerator res(string number, float totalWon)
        {
            if (totalWon <= 0)
            {
                ClearBtnPressed();
            }
            audioManager.StopWheelSpin();
            if (number == "00")
            {
                number = "37";
            }

            yield return new WaitForSeconds(5.5f);
            if (totalWon > 0)
            {
                PlayMusic(GameUtil.Music.WIN);
            }
            else
            {
                PlayMusic(GameUtil.Music.NO_WIN);
            }
            if (!powerSpinMode)
            {
                powerSpinValue = 1;
            }
            else
            {
                powerspinImage.gameObject.SetActive(true);
                powerspinImage.sprite = powerSpinImages[powerSpinValue - 1];
                powerspinImage.color = new Color(255f, 255f, 255f, 255f);
            }
            UpdateBalance(balance);
        }


        /// <summary>
        /// Blanks ten score-card rows with bonus value 1, then empties both the shared game history
        /// and the local spin history.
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
        /// StopAllCoroutines ends the countdown, any pending result and any highlight. Setting
        /// STOP_COUNTDOWN means a countdown loop started again later would exit at once, and sound
        /// is muted.
        /// </summary>
        public void StopGame()
        {
            wheel.ResetWheel();
            StopAllCoroutines();
            audioManager.StopWheelSpin();
            audioManager.Mute(true);
            gameState = GameUtil.GameState.STOP_COUNTDOWN;
        }
        public void Reset()
        {
            betChipsController.ResetChips();

        }


        /// <summary>
        /// fromDate and toDate are both the milliseconds from the epoch to local midnight today,
        /// formatted with "####", which rounds to a whole number. The time parameter is the current
        /// UTC time in a culture-invariant format.
        /// </summary>
        public void LoadHistory(PrinterComponents.PrintType printType)
        {

            System.DateTime epoch = new System.DateTime(1970, 1, 1);
            System.DateTime today = new System.DateTime(System.DateTime.Now.Year,System.DateTime.Now.Month,System.DateTime.Now.Day);
            var span = today - epoch;
            var formatted = span.TotalMilliseconds.ToString("####");

            string timeDate = System.DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture);

            string url = GameController.baseURL + "printerGameResultREST/index?username=" + GameController.Instance.userName +
            "&game=" + gameID + "&fromDate=" + formatted + "&toDate=" + formatted + "&time=" + timeDate;

            Debug.Log(url);
            StartCoroutine(LoadData(url, printType));

        }

        /// <summary>
        /// Returns the response body only when the request has finished. LoadData calls it only
        /// after isDone, so the fallback text is not reached from that path.
        /// </summary>
        string jsonData(UnityEngine.WWW url)
        {
            if (url.isDone)
            {
                return url.text;
            }

            return "not loaded";
        }

        /// <summary>
        /// Waits for the request, then replaces GameController's whole history with the parsed
        /// tickets. Each field is cast from LitJson data, so a missing key or a value of another
        /// type throws and stops the load partway, with the history already cleared.
        /// </summary>
        IEnumerator LoadData(string url, PrinterComponents.PrintType printType)
        {
            string data = string.Empty;
            WWW www = new WWW(url);
            while (!www.isDone)
            {
                yield return null;
            }
            data = jsonData(www);
            LitJson.JsonData jsonvale = LitJson.JsonMapper.ToObject(data);

            GameController.Instance.gameHistory.Clear();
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
                // Every loaded ticket gets the nextSpinHis field as its draw time, not a value
                // from the response.
                string drawTime = nextSpinHis;
                string ticketTime = (string)jsonvale[i]["ticketTime"];
                bool canceled = (bool)jsonvale[i]["cancelled"];
                bool hasBonus = (bool)jsonvale[i]["bonusSpin"];
                int sPoint = (int)jsonvale[i]["startChips"];
                int ePoint = (int)jsonvale[i]["endChips"];

                List<GameUtil.Bets> list_0 = new List<GameUtil.Bets>();
                List<GameUtil.Bets> list_1 = new List<GameUtil.Bets>();
                List<GameUtil.Bets> list_2 = new List<GameUtil.Bets>();
                List<GameUtil.GroupBets> list = new List<GameUtil.GroupBets>();

                //for Custom Header ID

                string roomId = gameIdd.ToString();
                // No length check is needed here: a one-digit id gives half 0, so the mark is put
                // in front of it. An empty id gives only the mark.
                int half = roomId.Length / 2;
                string firstHalf = roomId.Substring(0, half);
                string secondHalf = roomId.Substring(half, roomId.Length - half);
                roomId = firstHalf + gameIDMark + secondHalf;

                for (int j = 0; j < jsonvale[i]["bets"].Count; j++)
                {

                    string seatNo = (string)jsonvale[i]["bets"][j]["seatNo"];
                    int chipp = (int)jsonvale[i]["bets"][j]["chips"];
                    Debug.Log(jsonvale[i]["bets"][j]);
                    double prize = (double)jsonvale[i]["bets"][j]["prize"];
                    GameUtil.Bets loss = new GameUtil.Bets(seatNo, chipp, prize);
                    // Bets are split by seat-name length into one-, two- and three-character
                    // lists. A seat of any other length is dropped. Each list is then sorted by
                    // string comparison, so "07" comes before "10" within the two-character list.
                    if (seatNo.Length == 1)
                    {
                        list_0.Add(loss);
                    }
                    else if (seatNo.Length == 2)
                    {
                        list_1.Add(loss);
                    }
                    else if (seatNo.Length == 3)
                    {
                        list_2.Add(loss);
                    }
                }
                list_0.Sort((x, y) => x.seatNo.CompareTo(y.seatNo));
                list_1.Sort((x, y) => x.seatNo.CompareTo(y.seatNo));
                list_2.Sort((x, y) => x.seatNo.CompareTo(y.seatNo));

                for (int k = 0; k < jsonvale[i]["groupBets"].Count; k++)
                {
                    string group = (string)jsonvale[i]["groupBets"][k]["group"];
                    string seatNo = (string)jsonvale[i]["groupBets"][k]["seatNo"];
                    int chipp = (int)jsonvale[i]["groupBets"][k]["chips"];

                    double prize = (double)jsonvale[i]["groupBets"][k]["prize"];
                    GameUtil.GroupBets grp = new GameUtil.GroupBets(group, seatNo, chipp, prize);
                    list.Add(grp);
                }
                GameUtil.GameHistory historyData = new GameUtil.GameHistory(roomId, pCs, wCs, claimedd, tId,
                list_0, list_1, list_2, LN, PSV, drawTime, ticketTime, canceled, comm, list, hasBonus, sPoint, ePoint);
                GameController.Instance.gameHistory.Add(historyData);
            }
            // Printing runs only if printing is on. BETSAVED prints the ticket whose id equals the
            // ticketID field; AUTO_CLAIM prints this game's tickets; ALL_CLAIM prints the tickets
            // from the claim-all list.
            if (UIManager.Instance.printTicket)
            {
                switch (printType)
                {
                    case PrinterComponents.PrintType.BETSAVED:
                        foreach (GameUtil.GameHistory i in GameController.Instance.gameHistory)
                        {
                            if (i.ticketId.ToString() == ticketID)
                            {
                                UIManager.Instance.printJob.CreateData(i, printType);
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
        /// Prints only tickets whose gameId equals this table's gameID. sort counts only those
        /// tickets, so their positions are 0, 1, 2 whatever their place in the full history.
        /// </summary>
        void PrintTickets(PrinterComponents.PrintType printType)
        {

            int sort = 0;
            foreach (GameUtil.GameHistory i in GameController.Instance.gameHistory)
            {
                if (i.gameId == gameID)
                {
                    UIManager.Instance.printJob.CreateData(i, printType, sort);
                    sort++;
                }
            }
        }

        /// <summary>
        /// Follows the order of allClaimTickets and uses the list index as the sort position. An id
        /// missing from the reloaded history prints nothing but still uses up its index: with ids
        /// [5, 9, 7] and 9 missing, positions 0 and 2 are printed.
        /// </summary>
        void PrintAllTickets(PrinterComponents.PrintType printType)
        {
            for (int j = 0; j < allClaimTickets.Count; j++)
            {
                foreach (GameUtil.GameHistory i in GameController.Instance.gameHistory)
                {
                    if (i.ticketId == allClaimTickets[j])
                    {
                        UIManager.Instance.printJob.CreateData(i, printType, j);
                    }
                }
            }
        }
    }
}
