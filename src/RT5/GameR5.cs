/*
 * Runs one roulette table on the client. Chips are placed locally into per-seat and per-group
 * dictionaries, checked against the shared balance and per-seat limits, and moved from the balance
 * into an in-play total until they go to the server in one bet request. InitGame must run first,
 * because it creates those dictionaries and wires the buttons; UpdateInitResponse then starts the
 * StartCountdown coroutine, which closes betting at five seconds and stops at zero.
 * UpdateLuckyResponse queues WaitForGameOver, which spins the wheel once that countdown reaches
 * zero, and the Highlight and res coroutines then reveal the number, play sounds and move the
 * winning chips. UpdateResetResponse saves the round's bets for Repeat, clears the table and
 * restarts the countdown, while printer devices add ticket saving, claiming, cancelling and
 * printing, including history fetched over HTTP.
 */
namespace RT5 {
    using Aptitude;
    using Sfs2X.Entities.Data;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using GameUtil;
    using UnityEngine;
    using UnityEngine.UI;
    using System.Linq;
	using System.Globalization;
    using Constants_RT5 = RT3.Constants_RT3;
    using GameAlert_RT5 = RT3.GameAlertPopup_RT3;

    public class GameR5 : MonoBehaviour, GameCentre {
	    /// <summary>
	    /// Round phase that gates the table. Bet, clear, repeat and double requests act only in
	    /// COUNTDOWN. StartCountdown moves it to STOP_BETTING at five seconds and to STOP_COUNTDOWN
	    /// at zero, and HighLightWonNumber and UpdateResetResponse bring it back to COUNTDOWN.
	    /// </summary>
	    private GameState gameState;

	    /// <summary>
	    /// Set by InitGame. NORMAL tables send bets automatically when betting stops and hand back
	    /// unsent chips at five seconds; PRINT tables send them as a ticket through the bet button.
	    /// </summary>
	    private GameDeviceType deviceType;

	    private GameSpinState gameSpinState;

	    /// <summary>
	    /// Chooses between this game's own info panel (UNIQUE) and the shared one, for the Info
	    /// button and for history refreshes after claims and cancels.
	    /// </summary>
	    public GameUtil.InfoPanelType infoPanelType;

	    public string currentSpinID;

	    public bool firstRun;

	    /// <summary>
	    /// Inserted into the displayed round and game ids by UpdateRoomID, UpdateGameHistory and
	    /// LoadData.
	    /// </summary>
	    public string gameIDMark;

	    [HideInInspector]
	    public string nextSpin;

	    /// <summary>
	    /// Draw time that LoadData copies into every loaded history entry.
	    /// </summary>
	    [HideInInspector]
	    public string nextSpinHis;

	    /// <summary>
	    /// Compared with history ticket ids when LoadData runs a BETSAVED print.
	    /// </summary>
	    [HideInInspector]
	    public string ticketID;

	    /// <summary>
	    /// Ticket ids that PrintAllTickets prints in this order, each using its position in the
	    /// list as the print index.
	    /// </summary>
	    public List<int> allClaimTickets = new List<int>();

	    /// <summary>
	    /// Seconds left in the current round. The countdown coroutine lowers it by one per second,
	    /// server responses overwrite it, and WaitForGameOver waits for it to reach zero.
	    /// </summary>
	    private int gameTime;

	    /// <summary>
	    /// Full round length from the init response; TimerProgress divides by it to fill the timer
	    /// image.
	    /// </summary>
	    public int totalGameTime;

	    public UnityEngine.Sprite[] powerSpinImages;

	    public UnityEngine.UI.Image powerspinImage;

	    public UnityEngine.Sprite[] winImages;

	    public UnityEngine.UI.Image winNumberI;

	    public UnityEngine.UI.Text version;

	    [Header("Bet Chips")]
	    public BetChipController_RT5 betChipsController;

	    [Space]
	    public UnityEngine.GameObject betChipPrefab;

	    public UnityEngine.UI.Text txtRoomID;

	    public UnityEngine.UI.Text timerTxt;

	    public UnityEngine.UI.Text timeLeftTxt;

	    public UnityEngine.UI.Text txtMsg;

	    public UnityEngine.UI.Text txtInPlay;

	    public UnityEngine.UI.Text resultTxt;

	    public UnityEngine.UI.Text balanceTxt;

	    public UnityEngine.UI.Text splitIndicator;

	    public UnityEngine.UI.Text nameTxt;

	    [Header("Bet Button Container")]
	    public UnityEngine.Transform buttonContainer;

	    public UnityEngine.Transform leftButtonContainer;

	    public UnityEngine.Transform midButtonContainer;

	    public UnityEngine.Transform rightButtonContainer;

	    [Space]
	    public UnityEngine.GameObject gameHistoryPanel;

	    public UnityEngine.GameObject rulesPanel;

	    public UnityEngine.UI.Button clearBtn;

	    public UnityEngine.UI.Button repeatBtn;

	    public UnityEngine.UI.Button doubleBtn;

	    public UnityEngine.UI.Button infoBtn;

	    public UnityEngine.UI.Button refreshBtn;

	    public UnityEngine.UI.Button exitBtn;

	    public UnityEngine.UI.Button muteBtn;

	    public UnityEngine.UI.Button betBtn;

	    public UnityEngine.Sprite muteEnabled;

	    public UnityEngine.Sprite muteDisabled;

	    public bool muteB;

	    public ScoreCard_RT5 scoreCard;

	    public UnityEngine.UI.Image timerImage;

	    public Wheel_RT5 wheel;

	    public InfoPanel_RT5 infoPanel;

	    public UnityEngine.GameObject winMarker;

	    public UnityEngine.GameObject instructionPanel;

	    public UnityEngine.UI.Image buttonBlocker;

	    public UnityEngine.UI.Text winText;

	    /// <summary>
	    /// Seat names used to colour the result text and to pick the red or black sound; 0, 00 and
	    /// 37 are handled separately as green.
	    /// </summary>
	    public string[] redButtonID = new string[] {
	            "1",
	            "3",
	            "5",
	            "7",
	            "9",
	            "12",
	            "14",
	            "16",
	            "18",
	            "19",
	            "21",
	            "23",
	            "25",
	            "27",
	            "30",
	            "32",
	            "34",
	            "36"
	        };

	    public string[] blackButtonID = new string[] {
	            "2",
	            "4",
	            "6",
	            "8",
	            "10",
	            "11",
	            "13",
	            "15",
	            "17",
	            "20",
	            "22",
	            "24",
	            "26",
	            "28",
	            "29",
	            "31",
	            "33",
	            "35"
	        };

	    public string[] greenButtonID = new string[] {
	            "0",
	            "00"
	        };

	    public float GameTimer;

	    public float spinTime = 15f;

	    public string gameName;

	    public string gameID;

	    public UnityEngine.GameObject spinWheelCtrl;

	    [HideInInspector]
	    public SpinWheelRoulette_RT5 spinScriptCS;

	    public UnityEngine.Transform rightPlaceHolder;

	    public GameAlert_RT5 gameAlert;

	    [Header("Printer Components")]
	    public UnityEngine.GameObject drawTimePanel;

	    public UnityEngine.UI.Text drawTime;

	    public UnityEngine.GameObject printerToggles;

	    public UnityEngine.UI.Toggle autoClaimToggle;

	    public UnityEngine.UI.Toggle printT;

	    [Space]
	    public Sprite rulesPage;

	    public Windialog_RT5 winDialog;

	    public GameObject balanceAnim;

	    public ParticleSystem coinPS;


	    /// <summary>
	    /// Looked up with GetComponent on every access, so the AudioManager_RT5 must sit on the
	    /// same GameObject as this component.
	    /// </summary>
	    internal AudioManager_RT5 audioManager {
		    get { return GetComponent<AudioManager_RT5>(); }
	    }

	    /// <summary>
	    /// Chips taken from the balance for the current round but not yet settled. The Send methods
	    /// move amounts between it and balance, and the clear paths either refund it or drop it.
	    /// </summary>
	    public int inPlay {
		    get;
		    set;
	    }

	    public int gameTimeR {
		    get {
			    return this.gameTime;
		    }
		    set {
			    this.gameTime = value;
		    }
	    }

	    /// <summary>
	    /// Backed by GameController.Instance.playerBalance, so every change here is seen by the
	    /// rest of the client; UpdateBalance only refreshes the displays.
	    /// </summary>
	    public float balance {
		    get { return GameController.Instance.playerBalance; }
		    set { GameController.Instance.playerBalance = value; }
	    }

	    public bool powerSpinMode {
		    get;
		    set;
	    }

	    /// <summary>
	    /// Forced to 1 when power spin is off. When it is on, res shows powerSpinImages[value - 1],
	    /// so the value must stay between 1 and the array length.
	    /// </summary>
	    public int powerSpinValue {
		    get;
		    set;
	    }

	    /// <summary>
	    /// Current round's chips per single seat name. SendBetRequest fills it locally, server bet
	    /// responses overwrite entries, and SendAllBetRequest, doubling and the win-chip move all
	    /// read it.
	    /// </summary>
	    public Dictionary<string, int> seatBetDict {
		    get;
		    set;
	    }

	    /// <summary>
	    /// Current round's chips per group bet. SendAllBetRequest looks each key up as a GameObject
	    /// name to find the group's connected seats.
	    /// </summary>
	    public Dictionary<string, int> groupBetDict {
		    get;
		    set;
	    }

	    /// <summary>
	    /// Source for Repeat. It is refilled from the round's bets when they are sent and at reset,
	    /// and SendRebetRequest lays it back onto the table.
	    /// </summary>
	    public Dictionary<string, int> previousBet {
		    get;
		    set;
	    }

	    public Dictionary<string, int> previousGroupBet {
		    get;
		    set;
	    }

	    public bool startG {
		    get;
		    set;
	    }

	    public string gameNameR {
		    get {
			    return this.gameName;
		    }
	    }

	    /// <summary>
	    /// The stored autoClaim flag is kept as the opposite of the toggle, and
	    /// SendAutoClaimRequest negates it back, so the request carries the toggle's new state. The
	    /// toggle stays locked until UpdateAutoClaimResponse answers.
	    /// </summary>
	    public void AutoClaimToggle (bool enable) {
		    Debug.Log ("autoclim");
		    UIManager.Instance.autoClaim = !enable;
		    autoClaimToggle.interactable = false;
		    this.SendAutoClaimRequest ();
	    }

	    /// <summary>
	    /// Sends the negation of UIManager.Instance.autoClaim as auto_claim through the
	    /// PRINTER_AUTO_CLAIM extension; ticking the toggle stores false and sends true.
	    /// </summary>
	    public void SendAutoClaimRequest () {
		    Debug.Log ("SendAutoClaimRequest: ");
		    SFSObject sFSObject = new SFSObject ();
		    bool flag = !UIManager.Instance.autoClaim;
		    sFSObject.PutBool ("auto_claim", flag);
		    sFSObject.PutUtfString ("cmd", "auto_claim");
		    SFSConnect.Instance.SendExtensionRequest ("PRINTER_AUTO_CLAIM", sFSObject);
		    Debug.Log ("end: ");
	    }

	    /// <summary>
	    /// Flips the saved print setting and sets the toggle to match. It runs from the toggle's
	    /// value-changed listener, so it relies on printTicket agreeing with the toggle before the
	    /// click, as InitGame arranges; setting isOn to the value it already holds raises no new
	    /// event.
	    /// </summary>
	    public void PrintToggle () {
		    if (UIManager.Instance.printTicket) {
			    printT.isOn = false;
			    UIManager.Instance.printTicket = false;
		    } else {
			    printT.isOn = true;
			    UIManager.Instance.printTicket = true;
		    }

		    UIManager.Instance.SaveUserDetails ();
	    }

	    /// <summary>
	    /// Prepares the table and must run before any method that touches the bet dictionaries or
	    /// spinScriptCS, since both are created here. The device type picks the layout, and the
	    /// auto-claim listener is replaced rather than added to.
	    /// </summary>
	    public void InitGame (string gID, GameDeviceType gt) {
		    this.audioManager.Mute (UIManager.Instance.muteB);
		    this.deviceType = gt;
		    this.gameID = gID;
		    gameSpinState = GameSpinState.SESSION;

		    // NORMAL hides the bet button and printer toggles because its bets go out when betting
		    // stops; PRINT shows them so the player sends a ticket by hand.
		    switch (this.deviceType) {
		    case GameDeviceType.NORMAL:
			    this.betBtn.gameObject.SetActive (false);
			    this.printerToggles.SetActive (false);
			    break;
		    case GameDeviceType.PRINT:
			    this.betBtn.gameObject.SetActive (true);
			    this.printerToggles.SetActive (true);
			    this.autoClaimToggle.onValueChanged.RemoveAllListeners ();
			    this.autoClaimToggle.onValueChanged.AddListener (delegate (bool changed) {
				    this.AutoClaimToggle (changed);
			    });
			    // The toggle is set before its listener is attached, so this assignment does not
			    // reach PrintToggle.
			    if (UIManager.Instance.printTicket) {
				    printT.isOn = true;
			    } else {
				    printT.isOn = false;
			    }

			    this.printT.onValueChanged.AddListener (delegate (bool changed) {
				    this.PrintToggle ();
			    });
			    break;
		    default:
			    break;
		    }

		    this.drawTimePanel.SetActive (true);
		    this.gameAlert.gameObject.SetActive (false);
		    balanceAnim.SetActive (false);
		    coinPS.gameObject.SetActive (false);
		    seatBetDict = new Dictionary<string, int> ();
		    groupBetDict = new Dictionary<string, int> ();
		    previousBet = new Dictionary<string, int> ();
		    previousGroupBet = new Dictionary<string, int> ();
		    nameTxt.text = GameController.Instance.userName;
		    GameController.Instance.gameHistory.Clear ();
		    winMarker.SetActive (false);
		    this.version.text = "V " + UnityEngine.Application.version;
		    this.clearBtn.onClick.AddListener (delegate {
			    this.ClearBtnPressed ();
			    this.PlayMusic (GameUtil.Music.UNDO);
		    });
		    this.repeatBtn.onClick.AddListener (delegate {
			    this.RepeatBtnpressed ();
			    this.PlayMusic (GameUtil.Music.CHIPS);
		    });
		    this.doubleBtn.onClick.AddListener (delegate {
			    this.DoubleBtnPressed ();
			    this.PlayMusic (GameUtil.Music.CHIPS);
		    });
		    this.infoBtn.onClick.AddListener (delegate {
			    this.InfoBtnPressed ();
			    this.PlayMusic (GameUtil.Music.CHIPS);
		    });
		    this.refreshBtn.onClick.AddListener (delegate {
			    this.RefreshBtnPressed ();
			    this.PlayMusic (GameUtil.Music.CHIPS);
		    });
		    this.instructionPanel.SetActive (true);
		    this.exitBtn.onClick.AddListener (delegate {
			    this.Quit ();
		    });
		    this.betBtn.onClick.AddListener (delegate {
			    this.OnBetBtnClick ();
			    this.PlayMusic (GameUtil.Music.CHIPS);
		    });
		    this.betChipsController.SelectChip (0);
		    this.exitBtn.gameObject.SetActive (true);
		    this.gameHistoryPanel.SetActive (false);
		    this.rulesPanel.SetActive (false);
		    // Play buttons start hidden; later round events, such as a reset with saved bets
		    // enabling Repeat, reveal them.
		    this.EnablePlayButton (GameUtil.ButtonType.DOUBLE, false);
		    this.EnablePlayButton (GameUtil.ButtonType.CLEAR, false);
		    this.EnablePlayButton (GameUtil.ButtonType.BET, false);
		    this.EnablePlayButton (GameUtil.ButtonType.REPEAT, false);
		    this.powerspinImage.color = new Color (255f, 255f, 255f, 0f);
		    this.muteB = true;
		    this.spinScriptCS = this.spinWheelCtrl.GetComponent<SpinWheelRoulette_RT5> ();
		    this.infoPanel.gameObject.SetActive (false);
		    this.wheel.ball.gameObject.SetActive (false);
		    this.winDialog.DisablePanel ();
	    }

	    /// <summary>
	    /// Refunds and clears the table through SendClearRequest, which does nothing outside the
	    /// COUNTDOWN phase.
	    /// </summary>
	    public void ClearBtnPressed () {
		    this.SendClearRequest (false);
	    }

	    public void RefreshBtnPressed () {
	    }

	    public void SplitIndicatorTxtUpdate (string data) {
		    this.splitIndicator.text = data;
	    }

	    /// <summary>
	    /// UNIQUE opens this game's own history panel; any other type opens the shared info panel
	    /// with this game's rules page.
	    /// </summary>
	    public void InfoBtnPressed () {
		    if (infoPanelType == GameUtil.InfoPanelType.UNIQUE) {
			    this.gameHistoryPanel.GetComponent<GameHistoryPanel_RT5> ().OnHistoryPressed ();
		    } else {
			    UIManager.Instance.EnableInfoPanel (this.gameID, this.rulesPage);
		    }
	    }

	    public void EnableExitButton (bool enable) {
		    this.exitBtn.gameObject.SetActive (enable);
	    }

	    /// <summary>
	    /// Turning off hides both timer texts and the Clear, Double and Repeat buttons. Turning on
	    /// shows only the timer texts and leaves those buttons to later calls.
	    /// </summary>
	    public void EnableTimedButtons (bool enable) {
		    this.timerTxt.gameObject.SetActive (enable);
		    this.timeLeftTxt.gameObject.SetActive (enable);
		    if (!enable) {
			    this.EnablePlayButton (GameUtil.ButtonType.CLEAR, false);
			    this.EnablePlayButton (GameUtil.ButtonType.DOUBLE, false);
			    this.EnablePlayButton (GameUtil.ButtonType.REPEAT, false);
		    }
	    }

	    /// <summary>
	    /// Double is shown after every press, whatever the repeat's outcome.
	    /// </summary>
	    public void RepeatBtnpressed () {
		    this.SendRebetRequest (new Action<Exception> (this.OnError));
		    this.EnablePlayButton (GameUtil.ButtonType.DOUBLE, true);
	    }

	    public void DoubleBtnPressed () {
		    this.SendDoubleRequest (new Action<Exception> (this.OnError));
	    }

	    /// <summary>
	    /// Order matters. SendAllBetRequest reads the bet dictionaries and copies them for Repeat
	    /// before SendClearRequest(true) empties them, and the true flag drops the in-play chips
	    /// without a refund, because the balance was already lowered when each chip was placed.
	    /// </summary>
	    public void OnBetBtnClick () {
		    this.SendAllBetRequest ();
		    this.SendClearRequest (true);
	    }

	    /// <summary>
	    /// Most buttons are made interactable and also shown or hidden. On non-NORMAL devices the
	    /// bet button stays visible and only its interactable state changes, and INFO is never
	    /// hidden.
	    /// </summary>
	    public void EnablePlayButton (GameUtil.ButtonType buttonType, bool enable) {
		    switch (buttonType) {
		    case GameUtil.ButtonType.CLEAR:
			    this.clearBtn.interactable = enable;
			    this.clearBtn.gameObject.SetActive (enable);
			    break;
		    case GameUtil.ButtonType.BET:
			    this.betBtn.interactable = enable;
			    GameUtil.GameDeviceType gameDeviceType = this.deviceType;
			    if (gameDeviceType == GameDeviceType.NORMAL) {
				    this.betBtn.gameObject.SetActive (enable);
			    }
			    break;
		    case GameUtil.ButtonType.DOUBLE:
			    this.doubleBtn.interactable = enable;
			    this.doubleBtn.gameObject.SetActive (enable);
			    break;
		    case GameUtil.ButtonType.REPEAT:
			    this.repeatBtn.interactable = enable;
			    this.repeatBtn.gameObject.SetActive (enable);
			    break;
		    case GameUtil.ButtonType.INFO:
			    this.infoBtn.interactable = enable;
			    break;
		    case GameUtil.ButtonType.EXIT:
			    this.exitBtn.interactable = enable;
			    this.exitBtn.gameObject.SetActive (enable);
			    break;
		    default:
			    break;
		    }
	    }

	    /// <summary>
	    /// Shows the not-enough-points message for whatever exception is passed.
	    /// </summary>
	    private void OnError (Exception obj) {
		    this.UpdateStatusMsg (Constants_RT5.NOT_ENOUGH_POINTS);
	    }

	    /// <summary>
	    /// Win total of the last round, set by HighLightWonNumber.
	    /// </summary>
	    public float totalBetWinChips {
		    get;
		    set;
	    }

	    /// <summary>
	    /// Spawns a chip showing value at the seat or group button and copies the scale, rotation
	    /// and size of that button's chip view. It then reparents the chip to rightPlaceHolder;
	    /// SetParent keeps world position, so the chip starts on the button before MoveToParent
	    /// animates it. key must name an active GameObject.
	    /// </summary>
	    public void CreateWinChips (string key, int value, bool groupBet) {
		    if (!groupBet) {
			    Button_RT5 componentInChildren = GameObject.Find (key).GetComponent<Button_RT5> ();
			    GameObject gameObject = UnityEngine.Object.Instantiate (this.betChipPrefab, componentInChildren.transform);
			    base.transform.localPosition = new Vector3 (0f, 0f, 0f);
			    gameObject.transform.GetChild (0).GetComponent<Text> ().text = value.ToString ();
			    gameObject.transform.localScale = componentInChildren.chipV.transform.localScale;
			    gameObject.transform.localRotation = componentInChildren.chipV.transform.localRotation;
			    gameObject.GetComponent<RectTransform> ().sizeDelta = componentInChildren.chipV.GetComponent<RectTransform> ().sizeDelta;
			    gameObject.transform.SetParent (this.rightPlaceHolder);
			    // The sprite comes from the last betChips entry, in array order, whose chip value
			    // is at most value. With chips 10, 50, 100 and 500 and a value of 300, it is the
			    // 100 chip; below every chip the prefab's own sprite stays.
			    for (int i = 0; i < this.betChipsController.betChips.Length; i++) {
				    if (value >= this.betChipsController.betChips [i].chips) {
					    gameObject.GetComponent<Image> ().sprite = this.betChipsController.betChips [i].GetComponent<Image> ().sprite;
				    }
			    }
			    base.StartCoroutine (gameObject.GetComponent<BetHightlight_RT5> ().MoveToParent ());
		    } else {
			    GroupButton_RT5 componentInChildren2 = GameObject.Find (key).GetComponent<GroupButton_RT5> ();
			    GameObject gameObject2 = UnityEngine.Object.Instantiate (this.betChipPrefab, componentInChildren2.transform);
			    base.transform.localPosition = new Vector3 (0f, 0f, 0f);
			    gameObject2.transform.GetChild (0).GetComponent<Text> ().text = value.ToString ();
			    gameObject2.transform.localScale = componentInChildren2.chipV.transform.localScale;
			    gameObject2.transform.localRotation = componentInChildren2.chipV.transform.localRotation;
			    gameObject2.GetComponent<RectTransform> ().sizeDelta = componentInChildren2.chipV.GetComponent<RectTransform> ().sizeDelta;
			    for (int j = 0; j < this.betChipsController.betChips.Length; j++) {
				    if (value >= this.betChipsController.betChips [j].chips) {
					    gameObject2.GetComponent<Image> ().sprite = this.betChipsController.betChips [j].GetComponent<Image> ().sprite;
				    }
			    }
			    gameObject2.transform.SetParent (this.rightPlaceHolder);
			    base.StartCoroutine (gameObject2.GetComponent<BetHightlight_RT5> ().MoveToParent ());
		    }
	    }

	    /// <summary>
	    /// Places the ball and colours the result text. 37 stands for double zero, so it is
	    /// compared as "00" while the text still shows the number given. Black numbers show yellow,
	    /// red numbers dark red, and 0 or 00 green.
	    /// </summary>
	    public void SetBallPos (int num) {
		    this.wheel.SetBallToPos (num);
		    string text = num.ToString ();
		    this.resultTxt.text = text;
		    if (num.ToString () == "37") {
			    text = "00";
		    }
		    for (int i = 0; i < this.blackButtonID.Length; i++) {
			    if (text == this.blackButtonID [i]) {
				    this.resultTxt.color = Color.yellow;
			    }
		    }
		    for (int j = 0; j < this.redButtonID.Length; j++) {
			    if (text == this.redButtonID [j]) {
				    this.resultTxt.color = new Color32 (206, 4, 5, 255);
			    }
		    }
		    if (text == "0" || text == "00") {
			    this.resultTxt.color = new Color32 (0, 170, 0, 255);
		    }
	    }



	    /// <summary>
	    /// Shows the win at the end of a spin. A positive total fills the win dialog and starts the
	    /// balance animation, and 900 or more also throws coins. gameState returns to COUNTDOWN, so
	    /// bet and clear requests are accepted again from here. number must name an active
	    /// GameObject, and s, d and t are not read.
	    /// </summary>
	    public void HighLightWonNumber (string number, float totalWin, float s, float d, float t) {
		    this.totalBetWinChips = 0f;
		    this.exitBtn.gameObject.SetActive (true);
		    GameObject gameObject = GameObject.Find (number).gameObject;
		    this.resultTxt.text = number;
		    this.totalBetWinChips = totalWin;
		    if (this.totalBetWinChips > 0f) {
			    this.UpdateWonChips (this.totalBetWinChips);
			    this.winDialog.SetWinData (this.totalBetWinChips);
			    this.balanceAnim.SetActive (true);
			    if (totalBetWinChips >= 900f) {
				    ThrowCoins ();
			    }
		    } else {
			    this.UpdateWonChips (0f);
		    }
		    this.gameState = GameState.COUNTDOWN;
	    }

	    public void ThrowCoins () {
		    coinPS.gameObject.SetActive (true);
		    coinPS.Play ();
		    PlayMusic (Music.COIN_ANIMATION);
	    }

	    /// <summary>
	    /// Payout multiplier by the number of seats a bet covers; counts not listed, such as 7 or
	    /// 36, return 0.
	    /// </summary>
	    private int winPrizes (int length) {
		    int result = 0;
		    switch (length) {
			    case 1:
				    result = 35;
				    break;
			    case 2:
				    result = 17;
				    break;
			    case 3:
				    result = 11;
				    break;
			    case 4:
				    result = 8;
				    break;
			    case 5:
				    result = 6;
				    break;
			    case 6:
				    result = 5;
				    break;
			    case 12:
				    result = 2;
				    break;
			    case 18:
				    result = 1;
				    break;
		    }
		    return result;
	    }

	    public void UpdateGamePlayHistory (int index, string data, int b, string time) {
		    this.scoreCard.UpdateGamePlayHistory (index, data, b, time);
	    }

	    /// <summary>
	    /// Refreshes the balance text and the UIManager copy with the value given. It does not
	    /// write the balance property, so callers that change funds set balance first.
	    /// </summary>
	    public void UpdateBalance (float balance) {
		    this.balanceTxt.text = balance.ToString ();
		    UIManager.Instance.UpdateBalance (balance);
	    }

	    public void EnableWinLabel (bool enable) {
		    this.winText.enabled = enable;
	    }

	    /// <summary>
	    /// progress is the number of seconds remaining, so the image fills as time runs out. With
	    /// totalGameTime 60 and 45 seconds left, the fill is (60 - 45) / 60 = 0.25.
	    /// </summary>
	    public void TimerProgress (int progress) {
		    float num = ((float)this.totalGameTime - (float)progress);
		    this.timerImage.fillAmount = num / (float)this.totalGameTime;
	    }

	    private void UpdateNextSpinTxt (string data) {
		    this.drawTime.text = data;
	    }

	    /// <summary>
	    /// Each call shows the panel and schedules hideIns three seconds later. Earlier schedules
	    /// are not cancelled, so a second message inside three seconds hides when the first one's
	    /// timer fires.
	    /// </summary>
	    public void UpdateStatusMsg (string data) {
		    this.txtMsg.text = data;
		    this.ShowInstructionPanel ();
	    }

	    private void ShowInstructionPanel () {
		    this.instructionPanel.SetActive (true);
		    base.Invoke ("hideIns", 3f);
	    }

	    private void hideIns () {
		    this.instructionPanel.SetActive (false);
	    }

	    /// <summary>
	    /// GetKey is true on every frame the key is held, so Quit runs once per frame until the key
	    /// is released.
	    /// </summary>
	    private void Update () {
		    if (Input.GetKey (KeyCode.Escape)) {
			    this.Quit ();
		    }
	    }

	    private void Quit () {
		    UIManager.Instance.CloseGameRoom ();
	    }

	    public void UpdateWonChips (float chips) {
		    this.winText.text = chips.ToString ();
	    }

	    /// <summary>
	    /// Inserts gameIDMark in the middle of the id, with the shorter half first: "12345" becomes
	    /// "12" + mark + "345". Ids shorter than two characters get the mark appended.
	    /// </summary>
	    public void UpdateRoomID (string roomid) {
		    if (roomid.Length >= 2) {
			    int num = roomid.Length / 2;
			    string str = roomid.Substring (0, num);
			    string str2 = roomid.Substring (num, roomid.Length - num);
			    roomid = str + this.gameIDMark + str2;
		    } else {
			    roomid += this.gameIDMark;
		    }
		    this.txtRoomID.text = roomid;
	    }

	    /// <summary>
	    /// Colour bands: above 15 seconds green, 6 to 15 yellow, 5 or less red, all at alpha 160.
	    /// </summary>
	    public void UpdateTimer (int sec) {
		    if (sec <= 15 && sec > 5) {
			    this.timerImage.color = new Color32 (255, 255, 0, 160);
		    } else if (sec <= 5) {
			    this.timerImage.color = new Color32 (255, 0, 0, 160);
		    } else {
			    this.timerImage.color = new Color32 (0, 255, 0, 160);
		    }
		    this.timerTxt.text = sec.ToString ();
		    this.TimerProgress (sec);
	    }

	    public void UpdateInPlayChips (int inp) {
		    this.txtInPlay.text = Convert.ToString (inp);
	    }

	    /// <summary>
	    /// Only STOP_BETTING and COUNTDOWN act. STOP_BETTING plays the no-more-bets sound and
	    /// raises the button blocker; COUNTDOWN lowers the blocker and prompts for chips.
	    /// </summary>
	    public void UpdateMsg () {
		    switch (this.gameState) {
		    case GameState.STOP_BETTING:
			    this.PlayMusic (GameUtil.Music.NO_MORE_BET_2);
			    this.EnableBlocker (true);
			    break;
		    case GameState.COUNTDOWN:
			    this.EnableBlocker (false);
			    this.PlayMusic (GameUtil.Music.PLAY_PLEASE);
			    this.UpdateStatusMsg (Constants_RT5.PLACE_YOUR_CHIPS);
			    break;
		    default:
			    break;
		    }
	    }

	    public void EnableBlocker (bool enabled) {
		    this.buttonBlocker.gameObject.SetActive (enabled);
	    }



	    public GameObject GetWinImageTray {
		    get {
			    return this.winNumberI.transform.parent.gameObject;
		    }
	    }

	    /// <summary>
	    /// Silent while the state is UNINITIALIZED.
	    /// </summary>
	    public void PlayMusic (GameUtil.Music music) {
		    if (this.gameState != GameState.UNINITIALIZED) {
			    this.audioManager.PlayMusic (music);
		    }
	    }

	    /// <summary>
	    /// Handle to the running StartCountdown so that a reset can stop it; two running copies
	    /// would lower gameTime twice per second.
	    /// </summary>
	    IEnumerator countdownTimerCo;

	    /// <summary>
	    /// Ticks once per second while time remains and the state is not STOP_COUNTDOWN. Each wait
	    /// comes before its decrement, so a round starting at 30 ends about 30 seconds later. The
	    /// checks after each tick announce the last chance at 15, close betting at 5 and below, and
	    /// stop at 0.
	    /// </summary>
	    public IEnumerator StartCountdown () {
		    while (gameTime > 0 && gameState != GameUtil.GameState.STOP_COUNTDOWN) {

			    yield return new WaitForSeconds (1f);
			    this.UpdateGameTimer (1, false);

			    // These checks compare exact values, so if a server time update jumps past 15 or
			    // 5, the matching step is skipped for that round.
			    if (gameTime == 15) {
				    this.PlayMusic (GameUtil.Music.FINAL_CHANCE);
				    this.UpdateStatusMsg (Constants_RT5.LAST_CHANCE);
				    this.PlayMusic (GameUtil.Music.SEC30);
			    }
			    // Betting closes for every device type at 5 seconds or less. On NORMAL at exactly
			    // 5, whatever is still in play goes back to the balance, and the table and both
			    // dictionaries are cleared.
			    if (this.gameTime <= 5) {
				    this.gameState = GameUtil.GameState.STOP_BETTING;
				    if (this.gameTime == 5) {
					    GameDeviceType gameDeviceType = this.deviceType;
					    if (gameDeviceType != GameDeviceType.NORMAL) {
					    } else {
						    this.balance += (float)this.inPlay;
						    this.seatBetDict.Clear ();
						    this.inPlay = 0;
						    this.UpdateInPlayChips (this.inPlay);
						    this.UpdateBalance (this.balance);
						    this.Clear (false, false);
					    }
					    this.DisableUI (true);
				    }
			    }
			    if (this.gameTime == 4) {
				    this.UpdateStatusMsg (Constants_RT5.NO_MORE_PLAY);
			    }
			    // Reaching zero hides the timer and ends the loop; WaitForGameOver watches for
			    // this zero to start the spin.
			    if (gameTime <= 0) {
				    EnableTimedButtons (false);
				    this.gameState = GameUtil.GameState.STOP_COUNTDOWN;
			    }
		    }
	    }

	    /// <summary>
	    /// Lowers gameTime by seconds and clamps it at zero, so 2 minus 3 gives 0. The hide flag
	    /// skips the display refresh.
	    /// </summary>
	    public void UpdateGameTimer (int seconds, bool hide) {
		    lock (lock_) {
			    this.gameTime -= seconds;
			    if (this.gameTime < 0) {
				    this.gameTime = 0;
			    }
			    if (!hide) {
				    this.UpdateTimer (this.gameTime);
			    }
		    }
	    }

	    /// <summary>
	    /// The deduction comes from the balance when it covers the amount. Otherwise, if balance
	    /// plus in-play chips covers it, the table is refunded first: with balance 100, inPlay 50
	    /// and data 120 in COUNTDOWN, the refund gives 150 and the deduction leaves 30. When
	    /// neither holds, the balance is not touched.
	    /// </summary>
	    public void UpdateAdjustPointResponse (float data) {
		    if (this.balance >= data) {
			    this.balance -= data;
		    } else if (this.balance < data && this.balance + (float)this.inPlay >= data) {
				UIManager.Instance.ShowPopup (PopupManager.PopupType.ALERT, "Insufficient Balance..\nContact admin.");
				SendClearRequest (false);
				this.balance -= data;
		    }
		    this.UpdateBalance (this.balance);
		    Debug.Log (data);
		    this.UpdateStatusMsg ("Rs." + data + " has been deducted from your balance.");
	    }

	    /// <summary>
	    /// Adds the transferred amount to the stored balance before refreshing the display.
	    /// </summary>
	    public void UpdateTransferPointResponse (float data) {
		    this.balance += data;
		    this.UpdateBalance (this.balance);
		    Debug.Log (data);
		    this.UpdateStatusMsg ("Rs." + data + " has been added to your balance.");
	    }

	    /// <summary>
	    /// Loads the joined round. It resets the bet dictionaries and spin history, places the ball
	    /// from the first history entry, picks the phase from the time left, and starts the
	    /// countdown. Several parameters, including bal, are not read, so the display shows the
	    /// stored balance.
	    /// </summary>
	    public void UpdateInitResponse (float bal, int inplay, string roomID, int gTime, string rules, int singleBetL, int doubleBetL, int tripleBetL, bool powerSpinM, int powerSpinV, List<GameUtil.SpinHistory> spinHistory, bool gameStarted, GameUtil.PreviousSpinDetails psd, string spinID, string nextSpin, int totalGameT, string cardData, int roundData) {

		    this.totalGameTime = totalGameT;
		    if (!UIManager.Instance.autoClaim) {
			    this.autoClaimToggle.isOn = false;
		    }

		    this.UpdateNextSpinTxt (nextSpin);
		    this.inPlay = inplay;
		    this.gameTime = gTime;
		    int num = 0;
		    this.seatBetDict.Clear ();
		    this.groupBetDict.Clear ();
		    this.spinHistoryDict.Clear ();
		    this.previousBet.Clear ();
		    this.previousGroupBet.Clear ();
		    // luckyNo must parse as an int. Only the first entry moves the ball, and entries are
		    // keyed 0, 1, 2 in list order for ShowSpinHistory.
		    foreach (GameUtil.SpinHistory current in spinHistory) {
			    string luckyNo = current.luckyNo;
			    if (num == 0) {
				    this.SetBallPos (int.Parse (luckyNo));
			    }
			    this.spinHistoryDict.Add (num, current);
			    num++;
		    }
		    this.ShowSpinHistory ();
		    // Joining with 5 seconds or less goes straight to STOP_BETTING; DisableUI(false)
		    // raises the blocker without the no-more-bets sound.
		    if (this.gameTime <= 5) {
			    this.gameState = GameUtil.GameState.STOP_BETTING;
			    this.DisableUI (false);
		    } else {
			    this.gameState = GameUtil.GameState.COUNTDOWN;
		    }
		    this.UpdateBalance (balance);
		    this.UpdateRoomID (spinID);
		    this.UpdateTimer (this.gameTime);
		    this.UpdateInPlayChips (inplay);
		    this.UpdateMsg ();
		    this.powerSpinMode = powerSpinM;
		    if (this.powerSpinMode) {
			    this.powerSpinValue = powerSpinV;
		    } else {
			    this.powerSpinValue = 1;
		    }
		    Debug.Log ("powerSpinMode: " + this.powerSpinMode);
		    Debug.Log ("powerSpinValue: " + this.powerSpinValue);
		    this.UpdateBalance (balance);
		    // Starts a fresh countdown from the gameTime set above.
		    countdownTimerCo = StartCountdown ();
		    StartCoroutine (countdownTimerCo);
		    gameSpinState = GameSpinState.SESSION;
	    }

	    /// <summary>
	    /// Replaces the local clock with the server's value; the running countdown continues from
	    /// it.
	    /// </summary>
	    public void UpdateCurrentTimeResponse (int sec) {
		    this.gameTime = sec;
		    this.UpdateTimer (sec);
	    }

	    public void UpdateRoundTwoResponse (int sec, Dictionary<string, int> seatBet) {
	    }

	    /// <summary>
	    /// Arrives with the result, possibly while the countdown is still running, so the spin
	    /// itself is deferred to WaitForGameOver. Any pending wait is stopped first so that only
	    /// one spin is queued.
	    /// </summary>
	    public void UpdateLuckyResponse (string luckyNumber, bool hasWin, float betAmount, float winAmount, GameUtil.TotalWinAmount totalWinValue, List<GameUtil.SpinHistory> spinHistory, float bal, string gID, bool powerSpinM, int powerSpinV) {
		    this.UpdateGameHistory (gID, betAmount, winAmount, luckyNumber);
		    this.powerSpinMode = powerSpinM;
		    this.powerSpinValue = powerSpinV;
		    this.UpdateSpinHistory (spinHistory);
		    if (this.waitForGame != null) {
			    base.StopCoroutine (this.waitForGame);
		    }
		    // Only the single, double and triple parts of the total are passed on; hasWin decides
		    // whether the win label shows winAmount or 0.
		    this.waitForGame = this.WaitForGameOver (luckyNumber, winAmount, totalWinValue.singleWin, totalWinValue.doubleWin, totalWinValue.tripleWin, hasWin, bal);
		    base.StartCoroutine (this.waitForGame);
		    gameSpinState = GameSpinState.SPINNING;
	    }

	    public void UpdateCheckNetworkResponse (string cmd, SFSObject obj) {
	    }

	    /// <summary>
	    /// Refreshes only the displays from the server's figures; the stored balance is not changed
	    /// here.
	    /// </summary>
	    public void UpdateBettingResponse (ISFSObject dt, float bal, int betInplay) {
		    this.UpdateBalance (bal);
		    this.UpdateInPlayChips (betInplay);
	    }

	    /// <summary>
	    /// Each entry holds a single key, its seat name, mapped to the seat's new chip count.
	    /// Remove followed by Add overwrites the earlier amount.
	    /// </summary>
	    public void UpdateDoubleResponse (float bal, int betInplay, ISFSArray seatsChipsDoubeArr) {
		    if (seatsChipsDoubeArr != null && seatsChipsDoubeArr.Count > 0) {
			    foreach (SFSObject sFSObject in seatsChipsDoubeArr) {
				    string[] keys = sFSObject.GetKeys ();
				    string group = keys [0];
				    int @int = sFSObject.GetInt (group);
				    this.UpdateChipsOnSeat (group, @int, false);
				    this.seatBetDict.Remove (group);
				    this.seatBetDict.Add (group, @int);
			    }
		    }
		    this.UpdateBalance (bal);
		    this.UpdateInPlayChips (betInplay);
	    }

	    /// <summary>
	    /// Refreshes the displays, then clears the buttons and both dictionaries.
	    /// </summary>
	    public void UpdateClearResponse (float bal, int betInplay) {
		    this.UpdateBalance (bal);
		    this.UpdateInPlayChips (betInplay);
		    this.Clear (false, false);
	    }

	    public void UpdateStopResponse (string cmd, SFSObject obj) {
	    }

	    public void UpdateBonusResponse (bool powerMode, int powerValue) {
	    }

	    /// <summary>
	    /// Starts the next round. The old countdown must stop before a new one is built, the
	    /// round's bets must be captured for Repeat before Clear empties the dictionaries, and
	    /// gameTime must be set before the new countdown starts, because the loop exits at once
	    /// when gameTime is 0.
	    /// </summary>
	    public void UpdateResetResponse (ResetData rData) {
		    this.UpdateNextSpinTxt (rData.nextSpin);

		    // Without this stop, the old coroutine would keep ticking alongside the new one.
		    if (countdownTimerCo != null) {
			    StopCoroutine (countdownTimerCo);
		    }
		    // Built now, but started only at the end, once gameTime holds the new round's length.
		    countdownTimerCo = StartCountdown ();

		    this.UpdateBalance (balance);
		    UIManager.Instance.header.EnableCloseGameBtn (true);
		    this.inPlay = 0;
		    // An empty round keeps the older repeat layout.
		    if (this.seatBetDict.Count > 0 || this.groupBetDict.Count > 0) {
			    this.previousBet.Clear ();
			    this.previousGroupBet.Clear ();
		    }
		    this.winMarker.SetActive (false);

		    // Copied entry by entry, so later changes to the live dictionaries do not reach the
		    // Repeat source.
		    if (this.seatBetDict.Count > 0) {
			    this.EnablePlayButton (GameUtil.ButtonType.REPEAT, true);
			    this.gameAlert.UpdateMsg ("Please click on replay button");
			    foreach (KeyValuePair<string, int> current in this.seatBetDict) {
				    this.previousBet.Add (current.Key, current.Value);
			    }
		    }

		    if (this.groupBetDict.Count > 0) {
			    this.EnablePlayButton (GameUtil.ButtonType.REPEAT, true);
			    this.gameAlert.UpdateMsg ("Please click on replay button");
			    foreach (KeyValuePair<string, int> current2 in this.groupBetDict) {
				    this.previousGroupBet.Add (current2.Key, current2.Value);
			    }
		    }

		    this.startG = true;
		    // Clear already empties both dictionaries, which is why the copies above come first.
		    this.Clear (false, false);
		    Debug.Log ("reset powerSpinMode: " + this.powerSpinMode);
		    Debug.Log ("reset powerSpinValue: " + this.powerSpinValue);
		    this.ClrAction ();
		    this.winMarker.SetActive (false);
		    this.UpdateRoomID (rData.gameID);
		    this.gameState = GameUtil.GameState.COUNTDOWN;
		    this.UpdateMsg ();
		    this.gameTime = rData.gameTime;
		    GameController.Instance.lagProcessed = false;
		    UIManager.Instance.header.EnableCloseGameBtn (true);
		    this.seatBetDict.Clear ();
		    this.groupBetDict.Clear ();
		    this.UpdateInPlayChips (this.inPlay);
		    this.UpdateTimer (this.gameTime);
		    // inPlay is already 0 here, so this refund adds nothing; it clears the table again
		    // while the state is COUNTDOWN.
		    this.SendClearRequest ();
		    this.EnableTimedButtons (true);
		    this.exitBtn.gameObject.SetActive (true);

		    // StopCoroutine on the enumerator that has not started yet has no effect;
		    // StartCoroutine then runs it.
		    StopCoroutine (countdownTimerCo);
		    StartCoroutine (countdownTimerCo);
		    gameSpinState = GameSpinState.SESSION;
	    }

	    public void UpdateHistoryResponse (string cmd, SFSObject obj) {
	    }

	    /// <summary>
	    /// A ticket id of "0" means the ticket was not saved. Otherwise the id is shown and, when
	    /// printing is on, the ticket data is printed; the balance display is refreshed in both
	    /// cases.
	    /// </summary>
	    public void UpdateBetSavedResponse (GameUtil.GameHistory ticketData, float balance, string ticketID, string nextSpinHis) {
		    if (ticketID == "0") {
			    this.UpdateStatusMsg (Constants_RT5.TICKET_SAVED_FAILED);
		    } else {
			    this.UpdateStatusMsg (Constants_RT5.TICKET_SAVED + ticketID);
			    if (UIManager.Instance.printTicket) {
				    UIManager.Instance.printJob.CreateData (ticketData, PrinterComponents.PrintType.BETSAVED);
			    }

		    }
		    this.UpdateBalance (balance);
	    }

	    /// <summary>
	    /// "0" reports an invalid claim. A good claim sets the balance and, when both printing and
	    /// claim printing are on, prints every history entry whose ticket id matches. The open
	    /// history view is refreshed whatever the outcome.
	    /// </summary>
	    public void UpdateClaimTicketResponse (string ticketID, float bal) {
		    if (ticketID == "0") {
			    this.UpdateStatusMsg (Constants_RT5.INVALID_CLAIM);
			    UIManager.Instance.infoPanelContainer.UpdateMessage (Constants_RT5.INVALID_CLAIM);
		    } else {
			    this.balance = bal;
			    this.UpdateBalance (bal);
			    this.UpdateStatusMsg (Constants_RT5.TICKET_CLAIMED);
			    UIManager.Instance.infoPanelContainer.UpdateMessage (Constants_RT5.TICKET_CLAIMED);
			    if (UIManager.Instance.printTicket && UIManager.Instance.claimPrint) {
				    foreach (GameUtil.GameHistory current in GameController.Instance.gameHistory) {
					    if (current.ticketId.ToString () == ticketID) {
						    UIManager.Instance.printJob.CreateData (current, PrinterComponents.PrintType.CLAIM);
					    }
				    }
			    }
		    }
		    // UNIQUE refreshes this game's info panel only if its history is open; COMMON
		    // refreshes the shared printer panel only on NORMAL devices with that panel active.
		    switch (infoPanelType) {
			    case GameUtil.InfoPanelType.UNIQUE:
				    if (infoPanel.gameHistoryCont.activeSelf) {
					    infoPanel.OnHistoryPressed (true);
				    }
				    break;
			    case GameUtil.InfoPanelType.COMMON:
				    if (deviceType == GameDeviceType.NORMAL && UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf) {
					    UIManager.Instance.infoPanelContainer.printerPanel.OnHistoryPressed (true);
				    }
				    break;
		    }
	    }

	    /// <summary>
	    /// Unlocks the toggle that AutoClaimToggle locked and reports the server's setting.
	    /// </summary>
	    public void UpdateAutoClaimResponse (bool autoC) {
		    this.autoClaimToggle.interactable = true;
		    if (autoC) {
			    this.UpdateStatusMsg ("AUTO CLAIM ENABLED");
		    } else {
			    this.UpdateStatusMsg ("AUTO CLAIM DISABLED");
		    }
	    }

	    /// <summary>
	    /// When printing and claim printing are both on, claiming every ticket reloads today's
	    /// history over HTTP, and LoadData then prints the tickets listed in allClaimTickets.
	    /// </summary>
	    public void UpdateClaimTodayTicketResponse (float bal) {
		    this.UpdateBalance (bal);
		    if (UIManager.Instance.printTicket && UIManager.Instance.claimPrint) {
			    this.LoadHistory (PrinterComponents.PrintType.ALL_CLAIM);
		    }
		    this.UpdateStatusMsg (Constants_RT5.ALL_TICKETS_CLAIMED);
		    UIManager.Instance.infoPanelContainer.UpdateMessage (Constants_RT5.ALL_TICKETS_CLAIMED);
		    switch (infoPanelType) {
			    case GameUtil.InfoPanelType.UNIQUE:
				    if (infoPanel.gameHistoryCont.activeSelf) {
					    infoPanel.OnHistoryPressed (true);
				    }
				    break;
			    case GameUtil.InfoPanelType.COMMON:
				    if (deviceType == GameDeviceType.NORMAL && UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf) {
					    UIManager.Instance.infoPanelContainer.printerPanel.OnHistoryPressed (true);
				    }
				    break;
		    }
	    }

	    public void UpdateNotClaimedResponse (string cmd, SFSObject obj) {
	    }

	    /// <summary>
	    /// As with claims, "0" means the cancel failed. A successful cancel sets the balance,
	    /// refreshes the history view and, when cancel printing is on, prints the matching entries.
	    /// </summary>
	    public void UpdateDeleteResponse (string tid, float balance) {
		    if (tid == "0") {
			    this.UpdateStatusMsg (Constants_RT5.TICKET_CANCEL_FAILED);
			    UIManager.Instance.infoPanelContainer.UpdateMessage (Constants_RT5.TICKET_CANCEL_FAILED);
		    } else {
			    this.balance = balance;
			    this.UpdateBalance (balance);
			    this.UpdateStatusMsg (Constants_RT5.TICKET_CANCELED);
			    UIManager.Instance.infoPanelContainer.UpdateMessage (Constants_RT5.TICKET_CANCELED);
			    switch (infoPanelType) {
				    case GameUtil.InfoPanelType.UNIQUE:
					    if (infoPanel.gameHistoryCont.activeSelf) {
						    infoPanel.OnHistoryPressed (true);
					    }
					    break;
				    case GameUtil.InfoPanelType.COMMON:
					    if (deviceType == GameDeviceType.NORMAL && UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf) {
						    UIManager.Instance.infoPanelContainer.printerPanel.OnHistoryPressed (true);
					    }
					    break;
			    }
			    if (UIManager.Instance.printTicket && UIManager.Instance.cancelPrint) {
				    foreach (GameUtil.GameHistory current in GameController.Instance.gameHistory) {
					    if (current.ticketId.ToString () == tid) {
						    UIManager.Instance.printJob.CreateData (current, PrinterComponents.PrintType.CANCEL);
					    }
				    }
			    }
		    }
		    Debug.Log (balance);
		    Debug.Log (tid + " delete ticket");
		    // The last MultiBet with this ticket id is removed, and this runs for failed cancels
		    // too; with no match, Remove receives null and removes nothing.
		    GameUtil.MultiBet multiBet = null;
		    foreach (GameUtil.MultiBet current in this.multiBetHistory) {
			    if (current.ticketID == tid) {
				    multiBet = current;
			    }
		    }
		    this.multiBetHistory.Remove (multiBet);
	    }

	    /// <summary>
	    /// Seats and bets confirmed by the server overwrite the local amounts and the chips drawn
	    /// on each seat.
	    /// </summary>
	    public void UpdateRebetResponse (ISFSArray seatsChipsArr, float bal, int betInplay) {
		    if (seatsChipsArr != null && seatsChipsArr.Count > 0) {
			    foreach (SFSObject sFSObject in seatsChipsArr) {
				    string text = sFSObject.GetText ("seat");
				    int @int = sFSObject.GetInt ("bet");
				    this.UpdateChipsOnSeat (text, @int, false);
				    this.seatBetDict.Remove (text);
				    this.seatBetDict.Add (text, @int);
			    }
		    }
		    this.UpdateBalance (bal);
		    this.UpdateInPlayChips (betInplay);
	    }

	    /// <summary>
	    /// lastBet is the seat's remaining amount: 0 or less drops the seat, and a positive value
	    /// replaces the stored amount and redraws the seat through OnUndo.
	    /// </summary>
	    public void UpdateClrSbResponse (float bal, string seatNo, int lastBet, int betInplay) {
		    this.UpdateBalance (bal);
		    this.UpdateInPlayChips (betInplay);
		    if (this.seatBetDict.ContainsKey (seatNo) && lastBet <= 0) {
			    this.seatBetDict.Remove (seatNo);
		    }
		    if (lastBet > 0) {
			    this.seatBetDict.Remove (seatNo);
			    this.seatBetDict.Add (seatNo, lastBet);
			    this.OnUndo (seatNo, lastBet);
		    }
	    }

	    /// <summary>
	    /// Same overwrite pattern as UpdateRebetResponse, for a batch of placed bets.
	    /// </summary>
	    public void UpdateBetArrResponse (ISFSArray bets, int betInplay, float bal) {
		    if (bets != null && bets.Count > 0) {
			    foreach (SFSObject sFSObject in bets) {
				    int @int = sFSObject.GetInt ("bet");
				    string text = sFSObject.GetText ("seat");
				    this.UpdateChipsOnSeat (text, @int, false);
				    this.seatBetDict.Remove (text);
				    this.seatBetDict.Add (text, @int);
			    }
		    }
		    this.UpdateBalance (bal);
		    this.UpdateInPlayChips (betInplay);
	    }

	    /// <summary>
	    /// Seats whose remaining bet is 0 are removed rather than kept at zero; once no single-seat
	    /// bet is left, Clear and Double are hidden.
	    /// </summary>
	    public void UpdateClrMbResponse (ISFSArray undobets, float bal, int betInplay) {
		    if (undobets != null && undobets.Count > 0) {
			    foreach (SFSObject sFSObject in undobets) {
				    int @int = sFSObject.GetInt ("bet");
				    string text = sFSObject.GetText ("seat");
				    this.UpdateChipsOnSeat (text, @int, false);
				    this.seatBetDict.Remove (text);
				    if (@int > 0) {
					    this.seatBetDict.Add (text, @int);
				    }
			    }
		    }
		    this.UpdateBalance (bal);
		    this.UpdateInPlayChips (betInplay);
		    if (this.seatBetDict.Count <= 0) {
			    this.EnablePlayButton (GameUtil.ButtonType.CLEAR, false);
			    this.EnablePlayButton (GameUtil.ButtonType.DOUBLE, false);
		    }
		    this.UpdateBalance (bal);
		    this.UpdateInPlayChips (betInplay);
	    }

	    /// <summary>
	    /// Same overwrite pattern, applied to the server's randomly placed bets.
	    /// </summary>
	    public void UpdateRandomBetResponse (ISFSArray randomBets, float bal, int betInplay) {
		    if (randomBets != null && randomBets.Count > 0) {
			    foreach (SFSObject sFSObject in randomBets) {
				    int @int = sFSObject.GetInt ("bet");
				    string text = sFSObject.GetText ("seat");
				    this.UpdateChipsOnSeat (text, @int, false);
				    this.seatBetDict.Remove (text);
				    this.seatBetDict.Add (text, @int);
			    }
		    }
		    this.UpdateBalance (bal);
		    this.UpdateInPlayChips (betInplay);
	    }

	    public void UpdatePaySlipResponse (string cmd, SFSObject obj) {
	    }

	    /// <summary>
	    /// A positive in-play total confirms the bet. Zero or less means it was refused, and
	    /// SendClearRequest(false) refunds and clears the table if the state is still COUNTDOWN.
	    /// </summary>
	    public void UpdateBetResponse (float bal, int betInplay) {
		    if (betInplay > 0) {
			    this.UpdateStatusMsg (Constants_RT5.BET_ACCEPTED);
		    } else {
				this.UpdateStatusMsg (Constants_RT5.BET_NOT_ACCEPTED);
				this.SendClearRequest (false);
			}
	    }

	    public void UpdateBetErrorResponse () {
		    this.UpdateStatusMsg (Constants_RT5.BET_NOT_ACCEPTED);
	    }

	    /// <summary>
	    /// Refunds locally through SendClearRequest, then shows the server's balance.
	    /// </summary>
	    public void UpdateBetNotSavedResponse (float bal) {
		    this.UpdateStatusMsg (Constants_RT5.BET_NOT_ACCEPTED);
		    this.SendClearRequest (false);
		    this.UpdateBalance (bal);
	    }

	    /// <summary>
	    /// On PRINT devices bets leave through the bet button, so this response does nothing for
	    /// them.
	    /// </summary>
	    public void UpdateStopBettingResponse () {
		    GameDeviceType gameDeviceType = this.deviceType;
		    if (gameDeviceType == GameDeviceType.NORMAL) {
			    this.SendAllBetRequest ();
			    // The chips are sent, so the local close at five seconds gives none of them back.
			    this.inPlay = 0;
		    }
	    }

	    /// <summary>
	    /// Throws NotEnoughCoinsException when the new chip alone exceeds the balance, and
	    /// MaxLimitReachedException when the seat's total after adding it passes 5000. A seat at
	    /// 4800 plus a 300 chip gives 5100 and throws; groupB is not read.
	    /// </summary>
	    public void ValidateSingleBet (int bet, string seat, bool groupB = false) {
		    int num = bet;
		    if (((float)num > this.balance)) {
			    throw new GameUtil.NotEnoughCoinsException ();
		    }
		    if (this.seatBetDict.ContainsKey (seat)) {
			    num += this.seatBetDict [seat];
		    }
		    if (num > 5000) {
			    throw new GameUtil.MaxLimitReachedException ();
		    }
	    }

	    /// <summary>
	    /// Same checks against groupBetDict, with a cap of 50000 per group.
	    /// </summary>
	    public void ValidateGroupBet (int bet, string seat, bool groupB = false) {
		    int num = bet;
		    if (((float)num > this.balance)) {
			    throw new GameUtil.NotEnoughCoinsException ();
		    }
		    if (this.groupBetDict.ContainsKey (seat)) {
			    num += this.groupBetDict [seat];
		    }
		    if (num > (5000 * 10)) {
			    throw new GameUtil.MaxLimitReachedException ();
		    }
	    }

	    /// <summary>
	    /// Requires five selected chips' worth of balance, then checks the per-seat limit for each
	    /// seat of the named set. "L" covers seats 0 to 4 and "H" covers 5 to 9; an unknown name
	    /// leaves only the balance check.
	    /// </summary>
	    private void ValidateOEBet (int section, bool row, int tab, string name) {
		    int num = this.betChipsController.curSelectedChip * 5;
		    if ((float)num > this.balance) {
			    throw new GameUtil.NotEnoughCoinsException ();
		    }
		    List<string> list = new List<string> ();
		    list.Clear ();
		    string item = null;
		    switch (name) {
			    case "E":
				    for (int i = 0; i < 10; i++) {
					    item = i.ToString ();
					    list.Add (item);
				    }
				    break;
			    case "O":
				    for (int j = 0; j < 10; j++) {
					    item = j.ToString ();
					    list.Add (item);
				    }
				    break;
			    case "L":
				    for (int k = 0; k < 10; k++) {
					    if ((k < 5) && (k >= 0)) {
						    item = k.ToString ();
						    list.Add (item);
					    }
				    }
				    break;
			    case "H":
				    for (int l = 0; l < 10; l++) {
					    if ((l >= 5) && (l <= 9)) {
						    item = l.ToString ();
						    list.Add (item);
					    }
				    }
				    break;
		    }
		    // Each seat is checked with one chip, and the first failure is logged and rethrown.
		    foreach (string seat in list) {
			    int bet = this.betChipsController.curSelectedChip;
			    try {
				    this.ValidateSingleBet (bet, seat, false);
			    } catch (Exception ex) {
				    Debug.Log (ex.ToString ());
				    throw ex;
			    }
		    }
	    }

	    /// <summary>
	    /// Checks ten seats built from name, which must parse as an int. A row in section 2 gives i
	    /// + name*10 in two digits, so name "3" covers "30" to "39"; a column gives i*10 + name,
	    /// "03", "13" up to "93". Section 3 adds tab*100 and uses three digits, so a row with tab 2
	    /// and name "4" covers "240" to "249".
	    /// </summary>
	    public void ValidateMultiBet (int section, bool row, int tab, string name) {
		    int num = this.betChipsController.curSelectedChip * 10;
		    string seat = null;
		    if ((float)num > this.balance) {
			    throw new GameUtil.NotEnoughCoinsException ();
		    }
		    for (int i = 0; i < 10; i++) {
			    int bet = this.betChipsController.curSelectedChip;
			    // For any other section the seat stays null, and the dictionary lookup in
			    // ValidateSingleBet then throws ArgumentNullException, which is logged and
			    // rethrown like the limit errors.
			    seat = null;
			    if (row) {
				    if (section == 2) {
					    seat = (i + System.Convert.ToInt32 (name) * 10).ToString ("D2");
				    } else if (section == 3) {
					    int num2 = (tab == 0) ? 0 : (tab * 100);
					    seat = (num2 + (i + System.Convert.ToInt32 (name) * 10)).ToString ("D3");
				    }
			    } else if (section == 2) {
				    seat = ((i * 10) + System.Convert.ToInt32 (name)).ToString ("D2");
			    } else if (section == 3) {
				    int num3 = (tab == 0) ? 0 : (tab * 100);
				    seat = (num3 + ((i * 10) + System.Convert.ToInt32 (name))).ToString ("D3");
			    }
			    try {
				    this.ValidateSingleBet (bet, seat, false);
			    } catch (Exception ex) {
				    Debug.Log (ex.ToString ());
				    throw ex;
			    }
		    }
	    }

	    /// <summary>
	    /// Walks single seats, then groups, in dictionary order with a running total, keeping each
	    /// key while the sum so far fits the balance. With a balance of 150 and two seats at 100,
	    /// only the first is kept. Throws when no key fits.
	    /// </summary>
	    public void ValidateDoubleBet () {
		    int num = 0;
		    List<string> list = new List<string> ();
		    foreach (KeyValuePair<string, int> current in this.seatBetDict) {
			    num += current.Value;
			    if (num <= this.balance) {
				    list.Add (current.Key);
			    }
		    }
		    foreach (KeyValuePair<string, int> current2 in this.groupBetDict) {
			    num += current2.Value;
			    if (num <= this.balance) {
				    list.Add (current2.Key);
			    }
		    }
		    if (list.Count <= 0) {
			    throw new GameUtil.NotEnoughCoinsException ();
		    }
	    }

	    /// <summary>
	    /// Only the previous round's totals decide: the repeat is refused when previousBet plus
	    /// previousGroupBet exceeds the balance.
	    /// </summary>
	    public void ValidateRebet () {
		    int num = 0;
		    foreach (KeyValuePair<string, int> current in this.seatBetDict) {
			    num += current.Value;
		    }
		    int num2 = 0;
		    foreach (KeyValuePair<string, int> current2 in this.previousBet) {
			    num2 += current2.Value;
		    }
		    foreach (KeyValuePair<string, int> current3 in this.groupBetDict) {
			    num += current3.Value;
		    }
		    foreach (KeyValuePair<string, int> current4 in this.previousGroupBet) {
			    num2 += current4.Value;
		    }
		    if (num2 > this.balance) {
			    throw new GameUtil.NotEnoughCoinsException ();
		    }
	    }

	    /// <summary>
	    /// Places one chip of the selected value on a seat locally; nothing goes to the server
	    /// until SendAllBetRequest, and outside COUNTDOWN the call is ignored. The chip moves from
	    /// balance to inPlay, the seat total grows, and the button redraws; a failed validation
	    /// changes nothing and is passed to onError.
	    /// </summary>
	    public void SendBetRequest (string seat, Action<Exception> onError) {
		    if (gameState == GameState.COUNTDOWN) {
			    try {
				    int num = this.betChipsController.curSelectedChip;
				    this.ValidateSingleBet (num, seat, false);
				    this.inPlay += num;
				    this.balance -= num;
				    this.UpdateBalance (this.balance);
				    this.UpdateInPlayChips (this.inPlay);
				    int num2 = 0;
				    if (this.seatBetDict.ContainsKey (seat)) {
					    num2 = this.seatBetDict [seat];
				    }
				    num2 += num;
				    this.seatBetDict [seat] = num2;

				    this.UpdateChipsOnSeat (seat, num2, false);
			    } catch (Exception ex) {
				    Debug.Log (ex.ToString ());
				    onError (ex);
			    }
		    }
	    }

	    /// <summary>
	    /// Group version of SendBetRequest: the amount is stored under seat in groupBetDict, while
	    /// the chips are drawn on the object named GroupName.
	    /// </summary>
	    public void SendGroupBetRequest (string seat, string GroupName, Action<Exception> onError) {
		    if (gameState == GameState.COUNTDOWN) {
			    try {
				    int num = this.betChipsController.curSelectedChip;
				    this.ValidateGroupBet (this.betChipsController.curSelectedChip, seat, true);
				    this.inPlay += num;
				    this.balance -= num;
				    this.UpdateBalance (this.balance);
				    this.UpdateInPlayChips (this.inPlay);
				    int num2 = 0;
				    if (this.groupBetDict.ContainsKey (seat)) {
					    num2 = this.groupBetDict [seat];
				    }
				    num2 += num;
				    this.groupBetDict [seat] = num2;
				    this.UpdateChipsOnSeat (GroupName, num2, false);
			    } catch (Exception ex) {
				    Debug.Log ("single Bet request" + ex.ToString ());
				    onError (ex);
			    }
		    }
	    }

	    /// <summary>
	    /// Builds one bets array. Every single seat becomes an entry with group id R_GRP1, a
	    /// one-seat list and its amount, and every group becomes an entry listing all its connected
	    /// seats. game_id comes from GameController.Instance.spinID, which must parse as a long.
	    /// </summary>
	    public void SendAllBetRequest () {
		    Debug.Log ("betting send");
		    ISFSArray iSFSArray = new SFSArray ();
		    foreach (KeyValuePair<string, int> current in this.seatBetDict) {
			    ISFSObject iSFSObject = new SFSObject ();
			    ISFSObject iSFSObject2 = new SFSObject ();
			    ISFSArray iSFSArray2 = new SFSArray ();
			    iSFSObject2.PutText ("group_id", "R_GRP1");
			    iSFSObject.PutText ("seat", current.Key);
			    iSFSArray2.AddSFSObject (iSFSObject);
			    iSFSObject2.PutSFSArray ("seats", iSFSArray2);
			    iSFSObject2.PutInt ("bet", current.Value);
			    iSFSArray.AddSFSObject (iSFSObject2);
		    }
		    if (this.groupBetDict.Count > 0) {
			    foreach (KeyValuePair<string, int> current2 in this.groupBetDict) {
				    // The group key must name an active GroupButton_RT5 object, whose
				    // ConnectButtons gives the covered seats.
				    GroupButton_RT5 componentInChildren = GameObject.Find (current2.Key).GetComponent<GroupButton_RT5> ();
				    ISFSObject iSFSObject3 = new SFSObject ();
				    ISFSArray iSFSArray3 = new SFSArray ();

				    // Twelve-seat groups are the columns C1 to C3 or the rows R1 to R3, and
				    // eighteen-seat groups are the halves, the colours or odd and even. Any other
				    // size is named by its count, so a four-seat group becomes R_GRP4.
				    if (componentInChildren.ConnectButtons.Length == 12) {

					    if (componentInChildren._groupBetTypes == GroupButton_RT5.GroupBetType.C1 || componentInChildren._groupBetTypes == GroupButton_RT5.GroupBetType.C2 || componentInChildren._groupBetTypes == GroupButton_RT5.GroupBetType.C3) {
						    iSFSObject3.PutText ("group_id", "R_GRPC12");
					    } else if (componentInChildren._groupBetTypes == GroupButton_RT5.GroupBetType.R1 || componentInChildren._groupBetTypes == GroupButton_RT5.GroupBetType.R2 || componentInChildren._groupBetTypes == GroupButton_RT5.GroupBetType.R3) {
						    iSFSObject3.PutText ("group_id", "R_GRPR12");
					    }
				    } else if (componentInChildren.ConnectButtons.Length == 18) {

					    if (componentInChildren._groupBetTypes == GroupButton_RT5.GroupBetType.FH) {
						    iSFSObject3.PutText ("group_id", "R_GRP1-18");
					    } else if (componentInChildren._groupBetTypes == GroupButton_RT5.GroupBetType.SH) {
						    iSFSObject3.PutText ("group_id", "R_GRP19-36");
					    } else if (componentInChildren._groupBetTypes == GroupButton_RT5.GroupBetType.RED) {
						    iSFSObject3.PutText ("group_id", "R_GRPR");
					    } else if (componentInChildren._groupBetTypes == GroupButton_RT5.GroupBetType.BLACK) {
						    iSFSObject3.PutText ("group_id", "R_GRPB");
					    } else if (componentInChildren._groupBetTypes == GroupButton_RT5.GroupBetType.ODD) {
						    iSFSObject3.PutText ("group_id", "R_GRPO");
					    } else if (componentInChildren._groupBetTypes == GroupButton_RT5.GroupBetType.EVEN) {
						    iSFSObject3.PutText ("group_id", "R_GRPE");
					    }
				    } else {
					    iSFSObject3.PutText ("group_id", "R_GRP" + componentInChildren.ConnectButtons.Length);

				    }

				    Debug.Log (iSFSObject3.GetText ("group_id"));
				    string[] connectButtons = componentInChildren.ConnectButtons;
				    for (int i = 0; i < connectButtons.Length; i++) {
					    string text = connectButtons [i];
					    ISFSObject iSFSObject4 = new SFSObject ();
					    iSFSObject4.PutText ("seat", text);
					    iSFSArray3.AddSFSObject (iSFSObject4);
				    }
				    iSFSObject3.PutSFSArray ("seats", iSFSArray3);
				    iSFSObject3.PutInt ("bet", current2.Value);
				    Debug.Log (iSFSObject3.GetInt ("bet"));
				    iSFSArray.AddSFSObject (iSFSObject3);
			    }
		    }
		    ISFSObject iSFSObject5 = new SFSObject ();
		    iSFSObject5.PutSFSArray ("bets", iSFSArray);
		    iSFSObject5.PutUtfString ("cmd", "bet");
		    iSFSObject5.PutLong ("game_id", long.Parse (GameController.Instance.spinID));
		    switch (this.deviceType) {
		    case GameDeviceType.NORMAL:
		    case GameDeviceType.PRINT:
			    // The submitted bets become the source for Repeat straight away, because the
			    // table is cleared right after a printer's ticket is sent, and at the
			    // five-second close on a normal device.
			    this.previousBet.Clear ();
			    this.previousGroupBet.Clear ();
			    if (this.seatBetDict.Count > 0) {
				    this.EnablePlayButton (GameUtil.ButtonType.REPEAT, true);
				    foreach (KeyValuePair<string, int> current3 in this.seatBetDict) {
					    this.previousBet.Add (current3.Key, current3.Value);
				    }
			    }
			    if (this.groupBetDict.Count > 0) {
				    this.EnablePlayButton (GameUtil.ButtonType.REPEAT, true);
				    foreach (KeyValuePair<string, int> current4 in this.groupBetDict) {
					    this.previousGroupBet.Add (current4.Key, current4.Value);
				    }
			    }
			    // NORMAL sends under "bet" and PRINT under "PRINTER_BET"; other device types send
			    // nothing and keep the old Repeat source.
			    SFSConnect.Instance.SendExtensionRequest (this.deviceType == GameDeviceType.NORMAL ? "bet" : "PRINTER_BET", iSFSObject5);
			    break;
		    default:
			    break;
		    }
	    }

	    /// <summary>
	    /// Acts only in COUNTDOWN. NORMAL always returns in-play chips to the balance, and PRINT
	    /// does too unless betClr is set, which zeroes inPlay without a refund after a ticket was
	    /// sent. Every device type then clears the buttons and both dictionaries.
	    /// </summary>
	    public void SendClearRequest (bool betClr = false) {
		    if (this.gameState == GameState.COUNTDOWN) {
			    switch (this.deviceType) {
			    case GameDeviceType.NORMAL:
				    this.balance += (float)this.inPlay;
				    this.inPlay = 0;
				    this.UpdateInPlayChips (this.inPlay);
				    this.UpdateBalance (this.balance);
				    break;
			    case GameDeviceType.PRINT:
				    if (betClr) {
					    this.inPlay = 0;
					    this.UpdateInPlayChips (this.inPlay);
					    this.UpdateBalance (this.balance);
				    } else {
					    this.balance += (float)this.inPlay;
					    this.inPlay = 0;
					    this.UpdateInPlayChips (this.inPlay);
					    this.UpdateBalance (this.balance);
				    }

				    break;
			    default:
				    break;
			    }
			    this.Clear (false, false);
		    }
	    }

	    /// <summary>
	    /// Validates, refunds the current table through SendClearRequest, then lays the saved bets
	    /// back onto the buttons and dictionaries and charges their sum. With previousBet {"7":
	    /// 100, "12": 50} and one group at 200, the balance drops by 350 and inPlay becomes 350.
	    /// </summary>
	    public void SendRebetRequest (Action<Exception> onError) {
		    if (this.gameState == GameState.COUNTDOWN) {
			    try {
				    int num = 0;
				    this.ValidateRebet ();
				    this.SendClearRequest ();
				    foreach (KeyValuePair<string, int> current in this.previousBet) {
					    int value = current.Value;
					    string key = current.Key;
					    this.UpdateChipsOnSeat (key, value, false);
					    this.seatBetDict [key] = value;
					    num += value;
				    }
				    foreach (KeyValuePair<string, int> current2 in this.previousGroupBet) {
					    int value2 = current2.Value;
					    string key2 = current2.Key;
					    this.UpdateChipsOnSeat (key2, value2, false);
					    this.groupBetDict [key2] = value2;
					    num += value2;
				    }
				    this.balance -= (float)num;
				    this.inPlay += num;
				    this.UpdateBalance (this.balance);
				    this.UpdateInPlayChips (this.inPlay);
			    } catch (Exception obj) {
				    onError (obj);
			    }
		    }
	    }

	    /// <summary>
	    /// Takes lastBet off a seat locally: the amount goes back to the balance and out of inPlay.
	    /// For a positive lastBet, the stored total of the seat or group is lowered and the button
	    /// is redrawn with what remains, so the key must already be in the chosen dictionary.
	    /// </summary>
	    public void SendClearSingleBetRequest (int lastBet, string seat, bool Group = false) {
		    ISFSObject iSFSObject = new SFSObject ();
		    iSFSObject.PutText ("seatno", seat);
		    iSFSObject.PutInt ("lastbet", lastBet);
		    iSFSObject.PutUtfString ("cmd", "clrsb");

		    this.balance += (float)lastBet;
		    this.inPlay -= lastBet;
		    this.UpdateBalance (this.balance);
		    this.UpdateInPlayChips (this.inPlay);
		    if (lastBet > 0) {
			    if (Group) {
				    int num = this.groupBetDict [seat];
				    Debug.Log (num + " netCHip" + seat + " " + this.groupBetDict [seat]);
				    num -= lastBet;
				    this.groupBetDict [seat] = num;
				    this.OnUndo (seat, num);
			    } else {
				    int num2 = this.seatBetDict [seat];
				    num2 -= lastBet;
				    this.seatBetDict [seat] = num2;
				    this.OnUndo (seat, num2);
			    }
		    }
	    }

	    /// <summary>
	    /// Doubles the seats that the running total allows, charging each seat's current amount as
	    /// the extra. Any key, single or group, whose doubled amount would pass 5000 is skipped and
	    /// reported: a seat at 2000 becomes 4000 and costs 2000, while a seat at 3000 would reach
	    /// 6000 and stays as it is.
	    /// </summary>
	    public void SendDoubleRequest (Action<Exception> onError) {
		    if (this.gameState == GameState.COUNTDOWN) {
			    try {

				    this.ValidateDoubleBet ();
				    ISFSObject iSFSObject = new SFSObject ();
				    iSFSObject.PutUtfString ("cmd", "double");
				    int num = 0;
				    List<string> list = new List<string> ();
				    foreach (KeyValuePair<string, int> current in this.seatBetDict) {
					    num += current.Value;
					    if (num <= this.balance) {
						    list.Add (current.Key);
					    }
				    }
				    foreach (KeyValuePair<string, int> current2 in this.groupBetDict) {
					    num += current2.Value;
					    if (num <= this.balance) {
						    list.Add (current2.Key);
					    }
				    }
				    int num2 = 0;
				    bool flag = false;
				    foreach (string text in list) {
					    bool flag2 = false;
					    int num3 = 0;
					    if (this.seatBetDict.ContainsKey (text)) {
						    num3 = this.seatBetDict [text];
					    } else {
						    // Keys not found in seatBetDict are read from groupBetDict; isGroupKey
						    // decides where the doubled amount is written.
						    num3 = this.groupBetDict [text];
					    }
					    int num4 = num3 * 2;

					    if (num4 > 5000) {
						    flag2 = true;
					    }
					    if (!flag2) {
						    this.UpdateChipsOnSeat (text, num4, false);
						    if (this.isGroupKey (text)) {
							    this.groupBetDict [text] = num4;
						    } else {
							    this.seatBetDict [text] = num4;
						    }
						    num2 += num3;
					    } else {
						    flag = flag2;
					    }
				    }

				    // num is the running total of all bets, so this message means some bets were
				    // left out of the doubling.
				    if (num > this.balance) {
					    this.UpdateStatusMsg (Constants_RT5.NOT_ENOUGH_POINTS);
				    }
				    if (flag) {
					    this.UpdateStatusMsg (Constants_RT5.MAX_LIMIT_REACHED);
				    }
				    this.balance -= (float)num2;
				    this.inPlay += num2;
				    this.UpdateBalance (this.balance);
				    this.UpdateInPlayChips (this.inPlay);
			    } catch (Exception obj) {
				    onError (obj);
			    }
		    }
	    }

	    /// <summary>
	    /// True for every key except the exact strings "0" to "37", so a padded name such as "05",
	    /// or "00", counts as a group key.
	    /// </summary>
	    private bool isGroupKey (string key) {
		    bool result = false;
		    if (key != "0" && key != "37" && key != "1" && key != "2" && key != "3" && key != "4" && key != "5" && key != "6" && key != "7" && key != "8" && key != "9" && key != "10" && key != "11" && key != "12" && key != "13" && key != "14" && key != "15" && key != "16" && key != "17" && key != "18" && key != "19" && key != "20" && key != "21" && key != "22" && key != "23" && key != "24" && key != "25" && key != "26" && key != "27" && key != "28" && key != "29" && key != "30" && key != "31" && key != "32" && key != "33" && key != "34" && key != "35" && key != "36") {
			    result = true;
		    }
		    return result;
	    }

	    /// <summary>
	    /// Recent results keyed by list position, which ShowSpinHistory passes to the score card as
	    /// the slot index.
	    /// </summary>
	    private Dictionary<int, GameUtil.SpinHistory> spinHistoryDict = new Dictionary<int, GameUtil.SpinHistory> ();

	    private void UpdateSpinHistory (List<GameUtil.SpinHistory> objArray) {
		    this.spinHistoryDict.Clear ();
		    int num = 0;
		    foreach (GameUtil.SpinHistory current in objArray) {
			    this.spinHistoryDict.Add (num, current);
			    num++;
		    }
	    }

	    /// <summary>
	    /// Marks the game id the same way as UpdateRoomID before storing the round in the shared
	    /// history.
	    /// </summary>
	    private void UpdateGameHistory (string gameId, float bet, float win, string str) {
		    if (gameId.Length >= 2) {
			    int num = gameId.Length / 2;
			    string str2 = gameId.Substring (0, num);
			    string str3 = gameId.Substring (num, gameId.Length - num);
			    gameId = str2 + this.gameIDMark + str3;
		    } else {
			    gameId += this.gameIDMark;
		    }
		    GameUtil.GameHistory item = new GameUtil.GameHistory (gameId, bet, win, str);
		    GameController.Instance.gameHistory.Add (item);
	    }

	    public void ShowSpinHistory () {
		    foreach (KeyValuePair<int, GameUtil.SpinHistory> current in this.spinHistoryDict) {
			    string luckyNo = current.Value.luckyNo;
			    this.UpdateGamePlayHistory (current.Key, luckyNo, current.Value.bonusSpin, current.Value.drawTime);
		    }
	    }

	    /// <summary>
	    /// Closes betting and shuts the panels. notification chooses UpdateMsg, with the
	    /// no-more-bets sound and the blocker, over raising the blocker silently.
	    /// </summary>
	    private void DisableUI (bool notification = true) {
		    this.gameState = GameState.STOP_BETTING;
		    if (notification) {
			    this.UpdateMsg ();
		    } else {
			    this.EnableBlocker (true);
		    }
		    UIManager.Instance.header.EnableCloseGameBtn (false);
		    this.EnableExitButton (false);
		    this.gameHistoryPanel.SetActive (false);
		    this.rulesPanel.SetActive (false);
		    this.wheel.Reset ();
		    this.infoPanel.OnCloseInfoDialog ();
		    UIManager.Instance.EnablePanelContainer ();
		    this.powerspinImage.gameObject.SetActive (false);
		    this.EnablePlayButton (GameUtil.ButtonType.CLEAR, false);
		    this.EnablePlayButton (GameUtil.ButtonType.DOUBLE, false);
		    this.EnablePlayButton (GameUtil.ButtonType.INFO, false);
		    this.EnablePlayButton (GameUtil.ButtonType.REPEAT, false);
	    }

	    public void ClearGame () {
		    this.ClearHistory ();
		    this.Clear (false, false);
		    this.Reset ();
	    }

	    /// <summary>
	    /// Re-enables Info and clears every bet button and group button, passing them the same
	    /// flag; unless dontClearSeat is set, it also empties both bet dictionaries.
	    /// </summary>
	    public void Clear (bool timeOver = false, bool dontClearSeat = false) {
		    this.ClrAction ();
		    // betButtons and grpButtons are static, so this clears the buttons registered by every
		    // instance.
		    for (int i = 0; i < GameR5.betButtons.Count; i++) {
			    GameR5.betButtons [i].Clear (dontClearSeat);
		    }
		    for (int j = 0; j < GameR5.grpButtons.Count; j++) {
			    GameR5.grpButtons [j].Clear (dontClearSeat);
		    }
		    if (!dontClearSeat) {
			    this.seatBetDict.Clear ();
			    this.groupBetDict.Clear ();
		    }
	    }

	    public void ClrAction () {
		    this.EnablePlayButton (GameUtil.ButtonType.INFO, true);
	    }

	    /// <summary>
	    /// Polls each frame until the countdown brings gameTime to 0, then sets the win label and
	    /// spins; until something lowers gameTime to 0, the spin keeps waiting.
	    /// </summary>
	    private IEnumerator WaitForGameOver (string lucky, float winAmount, float singleWin, float doubleWin, float tripleWin, bool hasWin, float balance) {
		    int timeDelay = gameTime;

		    Debug.Log ("WaitForGameOver " + timeDelay);

		    while (this.gameTime > 0) {
			    yield return null;
		    }

		    if (hasWin) {
			    this.UpdateWonChips (winAmount);
		    } else {
			    this.UpdateWonChips (0f);
		    }
		    this.StartWheelRotation (lucky, winAmount, singleWin, doubleWin, tripleWin);
	    }

	    /// <summary>
	    /// seatNo must name an active GameObject; a Button_RT5 on it is used before a
	    /// GroupButton_RT5.
	    /// </summary>
	    private void OnUndo (string seatNo, int chip) {
		    if (GameObject.Find (seatNo).GetComponent<Button_RT5> ()) {
			    Button_RT5 componentInChildren = GameObject.Find (seatNo).GetComponent<Button_RT5> ();
			    Debug.Log (componentInChildren.name + " undoButton");
			    componentInChildren.OnUndo (chip);
		    } else if (GameObject.Find (seatNo).GetComponent<GroupButton_RT5> ()) {
			    GroupButton_RT5 componentInChildren2 = GameObject.Find (seatNo).GetComponent<GroupButton_RT5> ();
			    Debug.Log (componentInChildren2.seat + " undoButton group " + chip);
			    componentInChildren2.OnUndo (chip);
		    }
	    }

	    /// <summary>
	    /// Same lookup as OnUndo, drawing the new total; unless initBet is set, it also hides the
	    /// win label.
	    /// </summary>
	    private void UpdateChipsOnSeat (string seatNo, int chip, bool initBet = false) {
		    if (!initBet) {
			    this.EnableWinLabel (false);
		    }
		    if (GameObject.Find (seatNo).GetComponent<Button_RT5> ()) {
			    Button_RT5 componentInChildren = GameObject.Find (seatNo).GetComponent<Button_RT5> ();
			    componentInChildren.ValueUpdates (chip, false, false);
		    } else if (GameObject.Find (seatNo).GetComponent<GroupButton_RT5> ()) {
			    GroupButton_RT5 componentInChildren2 = GameObject.Find (seatNo).GetComponent<GroupButton_RT5> ();
			    componentInChildren2.ValueUpdates (chip, false, false);
		    }
	    }

	    /// <summary>
	    /// "00" becomes 37 for the spin scripts. The wheel, the spin sound and the result text
	    /// start now, and Highlight follows 9.8 seconds later, shortly before res finishes its 10
	    /// seconds of waits.
	    /// </summary>
	    public void StartWheelRotation (string luckyNo, float totalWon, float single, float doubleW, float triple) {
		    if (luckyNo == "00") {
			    luckyNo = "37";
		    }
		    int num = int.Parse (luckyNo);

		    this.audioManager.StartWheelSpin ();

		    this.spinScriptCS.temp = num;

		    this.spinScriptCS.startRotation (num.ToString (), 1);

		    this.wheel.SpinWheelSeq1 (luckyNo, totalWon);

		    this.audioManager.wheelSpinSound.Play ();

		    this.ShowResultTxt (luckyNo, totalWon, this.powerSpinValue);

		    base.StartCoroutine (this.Highlight (num.ToString (), string.Empty, string.Empty, totalWon, single, doubleW, triple));
	    }

	    private IEnumerator Highlight (string outer, string mid, string inner, float totalWon, float single, float doubleW, float triple) {
		    yield return new WaitForSeconds (9.8f);
		    this.HighLightWonNumber (outer, totalWon, single, doubleW, triple);
		    this.UpdateWonChips (totalWon);
		    this.EnableWinLabel (true);
		    this.ShowSpinHistory ();
	    }

	    /// <summary>
	    /// Picks the colour from the "00" form, hides the win label and hands over to res.
	    /// </summary>
	    private void ShowResultTxt (string number, float totalWin, int powerS) {
		    if (number == "37") {
			    Debug.Log ("37");
			    number = "00";
		    }
		    for (int i = 0; i < this.blackButtonID.Length; i++) {
			    if (number == this.blackButtonID [i]) {
				    this.resultTxt.color = Color.yellow;
			    }
		    }
		    for (int j = 0; j < this.redButtonID.Length; j++) {
			    if (number == this.redButtonID [j]) {
				    this.resultTxt.color = Color.red;
			    }
		    }
		    if (number == "0" || number == "00" || number == "37") {
			    this.resultTxt.color = Color.green;
		    }
		    this.EnableWinLabel (false);
		    base.StartCoroutine (this.res (number, totalWin));
	    }

	    /// <summary>
	    /// Reveals the result over about ten seconds: 6 to stop the spin sound and speak the
	    /// number, 1 more to show it, 1 more for the colour sound and 2 more for odd or even.
	    /// Double zero is handled as "37" throughout, so 0 sounds even and 37 odd.
	    /// </summary>
	    private IEnumerator res (string number, float totalWon) {
		    // A losing round clears and refunds the table at once, which takes effect only if the
		    // state is COUNTDOWN.
		    if (totalWon <= 0f) {
			    this.ClearBtnPressed ();
		    }
		    if (number == "00") {
			    number = "37";
		    }
		    this.resultTxt.text = string.Empty;
		    yield return new WaitForSeconds (6f);
		    this.audioManager.StopWheelSpin ();
		    this.audioManager.PlayNumberSounds (int.Parse (number));
		    yield return new WaitForSeconds (1f);
		    this.resultTxt.text = number.ToString ();
		    yield return new WaitForSeconds (1f);
		    for (int i = 0; i < this.blackButtonID.Length; i++) {
			    if (number == this.blackButtonID [i]) {
				    this.PlayMusic (GameUtil.Music.BLACK);
			    }
		    }
		    for (int j = 0; j < this.redButtonID.Length; j++) {
			    if (number == this.redButtonID [j]) {
				    this.PlayMusic (GameUtil.Music.RED);
			    }
		    }
		    if (number == "0" || number == "37") {
			    this.PlayMusic (GameUtil.Music.GREEN);
		    }
		    yield return new WaitForSeconds (2f);
		    if (int.Parse (number) % 2 == 0) {
			    this.PlayMusic (GameUtil.Music.EVEN);
		    } else {
			    this.PlayMusic (GameUtil.Music.ODD);
		    }
		    // Winning chips are moved first; Clear then keeps the dictionaries, which
		    // UpdateResetResponse later copies for Repeat.
		    if (totalWon > 0f) {
			    this.MoveChipsToRightPos (number);
			    this.Clear (false, true);
		    }
		    this.powerspinImage.color = new Color (255f, 255f, 255f, 0f);
		    this.winMarker.SetActive (true);
		    if (number == "00") {
			    number = "37";
		    }
		    // betButtons is indexed by the winning number, so it must be ordered with the index
		    // equal to the number, with 37 for double zero. The marker is placed relative to that
		    // button and then reparented, and the parent setter keeps world position, so it stays
		    // over the button.
		    this.winMarker.transform.parent = GameR5.betButtons [int.Parse (number)].transform;
		    this.winMarker.transform.localPosition = new Vector3 (-30f, 25f, 0f);
		    this.winMarker.transform.parent = this.buttonContainer.parent;
		    if (!this.powerSpinMode) {
			    this.powerSpinValue = 1;
		    } else {
			    this.powerspinImage.gameObject.SetActive (true);
			    // A power spin value of 1 uses the first image.
			    this.powerspinImage.sprite = this.powerSpinImages [this.powerSpinValue - 1];
			    this.powerspinImage.color = new Color (255f, 255f, 255f, 255f);
		    }
		    this.audioManager.wheelSpinSound.Stop ();
		    this.UpdateBalance (GameController.Instance.playerBalance);
		    this.UpdateInPlayChips (this.inPlay);
	    }

	    /// <summary>
	    /// Moves chips off the winning single seat and off every group whose ConnectButtons include
	    /// it; seat arrives in the "37" form for double zero.
	    /// </summary>
	    private void MoveChipsToRightPos (string seat) {
		    foreach (KeyValuePair<string, int> current in this.seatBetDict) {
			    if (current.Key == seat) {
				    this.CreateWinChips (current.Key, current.Value, false);
			    }
		    }
		    if (this.groupBetDict.Count > 0) {
			    foreach (KeyValuePair<string, int> current2 in this.groupBetDict) {
				    GroupButton_RT5 componentInChildren = GameObject.Find (current2.Key).GetComponent<GroupButton_RT5> ();
				    string[] connectButtons = componentInChildren.ConnectButtons;
				    for (int i = 0; i < connectButtons.Length; i++) {
					    string a = connectButtons [i];
					    if (a == seat) {
						    this.CreateWinChips (current2.Key, current2.Value, true);
					    }
				    }
			    }
		    }
	    }

	    /// <summary>
	    /// Blanks the first ten score card slots and empties both the shared history and the local
	    /// spin history.
	    /// </summary>
	    public void ClearHistory () {
		    for (int i = 0; i < 10; i++) {
			    this.UpdateGamePlayHistory (i, string.Empty, 1, string.Empty);
		    }
		    GameController.Instance.gameHistory.Clear ();
		    this.spinHistoryDict.Clear ();
	    }

	    /// <summary>
	    /// StopAllCoroutines ends the countdown, any pending spin and the result coroutines
	    /// together, and STOP_COUNTDOWN makes a countdown started without a new state exit at once.
	    /// </summary>
	    public void StopGame () {
		    this.wheel.ResetWheel ();
		    base.StopAllCoroutines ();
		    this.audioManager.StopWheelSpin ();
		    this.audioManager.Mute (true);
		    this.gameState = GameState.STOP_COUNTDOWN;
	    }

	    public void Reset () {
		    this.betChipsController.ResetChips ();
	    }

	    /// <summary>
	    /// Requests today's results. fromDate and toDate are both the local calendar date at
	    /// midnight, counted in whole milliseconds from 1970-01-01 with no time-zone shift, and
	    /// time is the current UTC time in a fixed, culture-independent format.
	    /// </summary>
	    public void LoadHistory (PrinterComponents.PrintType printType) {
		    DateTime t = new DateTime (1970, 1, 1);
		    DateTime value = new DateTime (System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
		    TimeSpan timeSpan = value - t;
		    string text = timeSpan.TotalMilliseconds.ToString ("####");
		    string time = DateTime.UtcNow.ToString ("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);

		    string url = GameController.baseURL + "printerGameResultREST/index?username=" + GameController.Instance.userName + "&game=" + this.gameID + "&gametype=" + UIManager.Instance.gameTimerIndex + "&fromDate=" + text + "&toDate=" + text + "&time=" + time;
		    Debug.Log (url);
		    base.StartCoroutine (this.LoadData (url, printType));
	    }

	    private string jsonData (WWW url) {
		    if (url.isDone) {
			    return url.text;
		    }
		    return "not loaded";
	    }

	    /// <summary>
	    /// Waits for the download, then rebuilds the shared game history from the data array and
	    /// prints according to printType. Every field must hold the JSON type its cast expects.
	    /// </summary>
	    private IEnumerator LoadData (string url, PrinterComponents.PrintType printType) {
		    string data = string.Empty;
		    WWW www = new WWW (url);
		    while (!www.isDone) {
			    yield return null;
		    }
		    data = this.jsonData (www);
		    LitJson.JsonData data2 = LitJson.JsonMapper.ToObject (data);
		    LitJson.JsonData jsonData = data2 ["data"];
		    GameController.Instance.gameHistory.Clear ();

		    for (int i = 0; i < jsonData.Count; i++) {
			    int tId = (int)jsonData [i] ["ticketId"];
			    int pCs = (int)jsonData [i] ["playedChips"];
			    int wCs = (int)jsonData [i] ["winChips"];
			    bool claimedd = (bool)jsonData [i] ["claimed"];
			    int gameIdd = (int)jsonData [i] ["gameId"];
			    double comm = (double)jsonData [i] ["stokezPoints"];
			    string LN = (string)jsonData [i] ["luckyNo"];
			    int PSV = (int)jsonData [i] ["bonusSpinVal"];
			    // Every entry takes the draw time held in nextSpinHis rather than a value from the
			    // response.
			    string drawTime = nextSpinHis;
			    string ticketTime = (string)jsonData [i] ["ticketTime"];
			    bool canceled = (bool)jsonData [i] ["cancelled"];
			    bool hasBonus = (bool)jsonData [i] ["bonusSpin"];

			    double sPoint = (int)jsonData [i] ["startChips"];
			    double ePoint = (int)jsonData [i] ["endChips"];

			    List<GameUtil.Bets> list2 = new List<GameUtil.Bets> ();
			    List<GameUtil.Bets> list3 = new List<GameUtil.Bets> ();
			    List<GameUtil.Bets> list4 = new List<GameUtil.Bets> ();
			    List<GameUtil.GroupBets> listGroupBets = new List<GameUtil.GroupBets> ();

			    // Marks the id like UpdateRoomID; a one-digit id splits into an empty first half,
			    // so the mark comes first.
			    string gameIDD = gameIdd.ToString ();
			    int num = gameIDD.Length / 2;
			    string str = gameIDD.Substring (0, num);
			    string str2 = gameIDD.Substring (num, gameIDD.Length - num);
			    gameIDD = str + this.gameIDMark + str2;


			    for (int j = 0; j < jsonData [i] ["bets"].Count; j++) {
				    string seat = (string)jsonData [i] ["bets"] [j] ["seatNo"];
				    int chips = (int)jsonData [i] ["bets"] [j] ["chips"];
				    Debug.Log (jsonData [i] ["bets"] [j]);
				    double prizes = (double)jsonData [i] ["bets"] [j] ["prize"];

				    GameUtil.Bets itm = new GameUtil.Bets (seat, chips, prizes);
				    // Bets are split by seat name length into one-, two- and three-character
				    // lists, and other lengths are dropped. Within each list the names have equal
				    // length, so the string sort matches numeric order for digit names.
				    if (seat.Length == 1) {
					    list2.Add (itm);
				    } else if (seat.Length == 2) {
					    list3.Add (itm);
				    } else if (seat.Length == 3) {
					    list4.Add (itm);
				    }

			    }
			    list2.Sort ((x, y) => x.seatNo.CompareTo (y.seatNo));

			    list3.Sort ((x, y) => x.seatNo.CompareTo (y.seatNo));

			    list4.Sort ((x, y) => x.seatNo.CompareTo (y.seatNo));
			    for (int j = 0; j < jsonData [i] ["groupBets"].Count; j++) {
				    string gName = (string)jsonData [i] ["groupBets"] [j] ["group"];
				    string sNo = (string)jsonData [i] ["groupBets"] [j] ["seatNo"];
				    int ch = (int)jsonData [i] ["groupBets"] [j] ["chips"];
				    double prize = (double)jsonData [i] ["groupBets"] [j] ["prize"];

				    GroupBets itm = new GroupBets (gName, sNo, ch, prize);

				    listGroupBets.Add (itm);
			    }

			    GameHistory itmGameHistory = new GameHistory (gameIDD, pCs, wCs, claimedd, tId, list2, list3, list4, LN, PSV, drawTime, ticketTime, canceled, comm, listGroupBets, hasBonus, sPoint, ePoint);

			    GameController.Instance.gameHistory.Add (itmGameHistory);
		    }

		    // BETSAVED prints the entry matching ticketID, AUTO_CLAIM prints this game's entries,
		    // and ALL_CLAIM prints those listed in allClaimTickets; other types print nothing.
		    if (UIManager.Instance.printTicket) {
			    if (printType == PrinterComponents.PrintType.BETSAVED) {
				    foreach (GameHistory current in GameController.Instance.gameHistory) {
					    if (current.ticketId.ToString () == this.ticketID) {
						    UIManager.Instance.printJob.CreateData (current, printType);
					    }
				    }
			    } else if (printType == PrinterComponents.PrintType.AUTO_CLAIM) {
				    this.PrintTickets (printType);
			    } else if (printType == PrinterComponents.PrintType.ALL_CLAIM) {
				    this.PrintAllTickets (printType);
			    }
		    }

	    }

	    /// <summary>
	    /// The index passed to CreateData counts the printed entries, 0, 1, 2, rather than
	    /// positions in the history.
	    /// </summary>
	    private void PrintTickets (PrinterComponents.PrintType printType) {
		    int py = 0;
		    foreach (GameHistory current3 in GameController.Instance.gameHistory) {
			    if (current3.gameId == this.gameID) {
				    UIManager.Instance.printJob.CreateData (current3, printType, py);
				    py++;
			    }
		    }
	    }

	    /// <summary>
	    /// Prints in allClaimTickets order, and the index is the position in that list.
	    /// </summary>
	    private void PrintAllTickets (PrinterComponents.PrintType printType) {
		    for (int i = 0; i < this.allClaimTickets.Count; i++) {
			    foreach (GameHistory current3 in GameController.Instance.gameHistory) {
				    if (current3.ticketId == allClaimTickets [i]) {
					    UIManager.Instance.printJob.CreateData (current3, printType, i);
				    }
			    }
		    }
	    }

	    /// <summary>
	    /// Static, so shared by every GameR5; res indexes it by the winning number.
	    /// </summary>
	    public static List<Button_RT5> betButtons = new List<Button_RT5> ();

	    public static List<GroupButton_RT5> grpButtons = new List<GroupButton_RT5> ();

	    /// <summary>
	    /// Guards the gameTime update in UpdateGameTimer.
	    /// </summary>
	    private readonly object lock_ = new object ();

	    /// <summary>
	    /// Multi-bet tickets; UpdateDeleteResponse removes the one whose ticket was cancelled.
	    /// </summary>
	    public LinkedList<MultiBet> multiBetHistory = new LinkedList<MultiBet> ();

	    /// <summary>
	    /// Handle to the pending WaitForGameOver so that a newer result can stop it.
	    /// </summary>
	    private IEnumerator waitForGame;
    }
}
