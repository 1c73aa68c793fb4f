/*
 * Runs one roulette table screen. Server replies arrive through the Update*Response methods. Local
 * bets live in seatBetDict for single numbers and groupBetDict for group buttons, and every chip
 * moved between the table and the shared player balance is mirrored in inPlay. A countdown
 * coroutine takes one second off gameTime per tick and closes betting when exactly ten seconds
 * remain. A lucky-number reply waits for gameTime to reach zero, then spins the wheel, reveals the
 * number and marks the winning button. InitGame must run before any reply is handled, because it
 * creates the bet dictionaries that the replies clear and fill.
 */
using Sfs2X.Entities.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using GameUtil;
using Aptitude;
namespace EuropeanRoulette {


	/// <summary>
	/// Its money state is split: balance reads and writes GameController.Instance.playerBalance,
	/// while inPlay, the bet dictionaries and the timer are held here. The audio helper is fetched
	/// from this same GameObject.
	/// </summary>
	public class GameR : MonoBehaviour,GameCentre {
		
		/// <summary>
		/// Gates the table. Bet, double, repeat and clear requests act only in COUNTDOWN. PlayMusic
		/// is silent in STOP. The countdown loop keeps running only while the state is COUNTDOWN or
		/// STOP_BETTING.
		/// </summary>
		private GameState gameState;
		/// <summary>
		/// NORMAL and PRINT decide whether the bet button is shown, whether clearing refunds
		/// inPlay, and which extension command carries the bets.
		/// </summary>
		private GameDeviceType deviceType;
		/// <summary>
		/// Set to SESSION on init and reset, and to SPINNING when a lucky-number reply starts the
		/// wait for the spin.
		/// </summary>
		private GameSpinState gameSpinState;
		public InfoPanelType infoPanelType;
		/// <summary>
		/// Inserted into the middle of room and game IDs before display, so "123456" is shown as
		/// "123", then the mark, then "456".
		/// </summary>
		public string gameIDMark; 
		[HideInInspector]

		public string nextSpin;

		[HideInInspector]

		public string nextSpinHis;

		[HideInInspector]

		public string ticketID;
		/// <summary>
		/// Seconds left in the current round. UpdateGameTimer decrements it under lock_ and never
		/// lets it go below 0. WaitForGameOver polls it to know when to spin.
		/// </summary>
		private int gameTime;
		/// <summary>
		/// Round length in seconds, used by TimerProgress as the denominator of the timer fill. It
		/// is set from the init reply.
		/// </summary>
		public int totalGameTime;

		public Sprite[] powerSpinImages;
		public Image powerspinImage;
		public Sprite[] winImages;

		public Sprite[] selectChipsSprites;
		/// <summary>
		/// Spin results keyed by their 0-based position in the server's list. The dictionary is
		/// rebuilt from scratch on every init and lucky reply.
		/// </summary>
		private Dictionary<int, SpinHistory> spinHistoryDict = new Dictionary<int, SpinHistory>();
		public Image winNumberI;
		public Text version;
		[Header("Bet Chips")]
		public BetChipController_RT betChipsController;
		[Space]
		public GameObject betChipPrefab;

		/// <summary>
		/// Plain string matches against these arrays pick the result colour in ShowResultTxt and
		/// the colour sound in Res. A number in neither array gets no colour from them.
		/// </summary>
		public String[] redButtonID = new string[]{"1", "3", "5", "7", "9",
		"12", "14", "16", "18", "19",
		"21", "23", "25", "27", "30",
		"32", "34", "36"};
		public String[] blackButtonID = new string[] { "2", "4", "6", "8", "10",
		"11", "13", "15", "17", "20",
		"22", "24", "26", "28", "29",
		"31", "33", "35"};
		/// <summary>
		/// Numbers in this array are shown green. ShowResultTxt and Res also compare against "0",
		/// "00" and "37" directly.
		/// </summary>
		public String[] greenButtonID = new string[] { "0","00" };

		public Text txtRoomID;
		public Text TimerTxt;
		public Text txtMsg;
		public Text txtInPlay;
		public GameObject balanceAnim;
		public ParticleSystem coinPS;
		public Text Result;
		public Text balanceTxt;
		public float SpinTime = 15f;
		public Text splitIndicator;

		[Header("Bet Button Container")]
		public Transform buttonContainer;
		public Transform leftButtonContainer;
		public Transform midButtonContainer;
		public Transform rightButtonContainer;

		[Space]
		public Button_RT[] BetButtons;

		[Space]
		public UnityEngine.UI.Button clearBtn, repeatBtn, betBtn, doubleBtn, infoBtn, refreshBtn, exitBtn, muteBtn, takeBtn;
		public Sprite muteEnabled, muteDisabled;
		public bool MuteB;
		public ScoreCard_RT scoreCard;
		public Image TimerImage, TimerAnimImage;
		public Wheel_RT wheel;
		public InfoPanel_RT infoPanel;
		public GameObject winMarker, instructionPanel;
		public Image ButtonBlocker;

		public Text winNameText;
		public Text winText;

		
		public float GameTimer = 0;

		/// <summary>
		/// GetComponent runs on every access, so an AudioManager_RT must sit on the same GameObject
		/// as this component.
		/// </summary>
		internal AudioManager_RT audioManager
		{
			get { return GetComponent<AudioManager_RT>(); }
		}
		/// <summary>
		/// Chips on the table that have already been taken out of balance but not yet settled.
		/// Every local bet moves the same amount out of balance and into inPlay, and clearing moves
		/// it back.
		/// </summary>
		public int inPlay { get; set; }
		public int gameTimeR { get { return gameTime; } set { gameTime = value; } }
		/// <summary>
		/// Proxies the shared controller value, so every balance change made here is seen by
		/// GameController and any other screen that reads it.
		/// </summary>
		public float balance { get { return GameController.Instance.playerBalance; } set { GameController.Instance.playerBalance = value; } }
		public bool powerSpinMode { get; set; }
		public int powerSpinValue { get; set; }
		/// <summary>
		/// Single-number stakes: seat name to total chips. The key must equal a scene object name,
		/// because UpdateChipsOnSeat and UIUpdate find buttons with GameObject.Find.
		/// </summary>
		public Dictionary<string, int> seatBetDict {get;set;}
		/// <summary>
		/// Group stakes keyed by group button object name. SendAllBetRequest looks each key up with
		/// GameObject.Find to read its GroupButton_RT.
		/// </summary>
		public Dictionary<string, int> groupBetDict {get; set;}
		/// <summary>
		/// Snapshot of the last sent or finished round's single stakes, replayed by Repeat. It is
		/// refilled when bets are sent and when a round resets with bets on the table.
		/// </summary>
		public Dictionary<string, int> previousBet { get; set; }
		public Dictionary<string, int> previousGroupBet { get; set; }
		/// <summary>
		/// Static, so one list is shared by every GameR instance and lives beyond any one scene
		/// object.
		/// </summary>
		public static List<Button_RT> betButtons = new List<Button_RT>();
		public static List<GroupButton_RT> grpBetButtons = new List<GroupButton_RT>();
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
		/// <summary>
		/// Returns null when no Result text is assigned.
		/// </summary>
		public Transform GetResult()

		{
			Transform rmgobj = null;
			if(Result) {
				rmgobj = Result.transform;
			}
			return rmgobj;
		}

		public bool startG { get; set;}

		/// <summary>
		/// Kept so a reset can stop the running countdown before it starts a fresh one.
		/// </summary>
		private  IEnumerator countdownTimerCo;
		/// <summary>
		/// Kept so a second lucky-number reply stops the earlier wait before starting another.
		/// </summary>
		private IEnumerator waitForGame;
		public string websiteUrl = "http://games.example/";

		/// <summary>
		/// Guards the read-modify-write of gameTime in UpdateGameTimer.
		/// </summary>
		private readonly object lock_ = new object();

		/// <summary>
		/// Entries are removed by ticket ID when a delete reply arrives.
		/// </summary>
		public LinkedList<MultiBet> multiBetHistory = new LinkedList<MultiBet>();
		/// <summary>
		/// The index of each ticket in this list becomes its print position in PrintAllTickets.
		/// </summary>
		public List<int> allClaimTickets = new List<int>(); 
     
		public string gameNameR { get { return gameName;} }



		/// <summary>
		/// Prepares the screen for one game. It sets the device type, creates the four bet
		/// dictionaries, wires button listeners, selects chip 0 and hides the win, wheel-ball and
		/// dialog objects. AddListener adds to existing listeners, so calling it a second time
		/// makes each button fire its handler twice.
		/// </summary>
		public  void InitGame(string gID,GameDeviceType gt) {
			audioManager.Mute(UIManager.Instance.muteB);
			deviceType = gt;
			gameID = gID;
			gameSpinState = GameSpinState.SESSION;
			// A PRINT terminal shows the bet button because its bets go out on OnBetBtnClick. A
			// NORMAL terminal sends them from UpdateStopBettingResponse.
			switch (deviceType) {

				case GameDeviceType.NORMAL:
					betBtn.gameObject.SetActive(false);
				break;
				case GameDeviceType.PRINT:
					betBtn.gameObject.SetActive(true);
				break;
			}
			drawTimePanel.SetActive(true);
			// Later replies call Clear on these dictionaries, so any reply that arrives before
			// this point throws a NullReferenceException.
			seatBetDict  = new Dictionary<string, int>();
			groupBetDict = new Dictionary<string, int>();
			previousBet  = new Dictionary<string, int>();
			previousGroupBet = new Dictionary<string, int>();
			winMarker.SetActive(false);
			balanceAnim.SetActive(false);
			coinPS.gameObject.SetActive (false);
			version.text = "V " + Application.version;
			clearBtn.onClick.AddListener (ClearBtnPressed);
			repeatBtn.onClick.AddListener (RepeatBtnpressed);
			doubleBtn.onClick.AddListener (DoubleBtnPressed);
			infoBtn.onClick.AddListener (InfoBtnPressed);
			refreshBtn.onClick.AddListener (RefreshBtnPressed);
			muteBtn.onClick.AddListener (MutebtnPressed);
			betBtn.onClick.AddListener (
					() => {
					OnBetBtnClick ();
				}
			);
			// Chip index 0 is selected, so curSelectedChip has a value before the first bet click.
			betChipsController.ResetChips ();
			betChipsController.SelectChip (0);

			EnablePlayButton(ButtonType.REPEAT,false);
			EnablePlayButton(ButtonType.DOUBLE,false);
			EnablePlayButton(ButtonType.CLEAR,false);
			EnablePlayButton(ButtonType.REPEAT,false);
			EnablePlayButton(ButtonType.BET,false);

			// Alpha 0 makes the power-spin image invisible while its GameObject stays active. Res
			// later raises the alpha when a power spin is shown.
			powerspinImage.color = new Color(255, 255, 255, 0);
			// True here matches the "Sound On" label and muteEnabled sprite that MutebtnPressed
			// uses for true.
			MuteB=true;
			spinScriptCS = spinWheelCtrl.GetComponent<SpinWheelRoulette_RT>();
			EnableWinLabel(false);
			infoPanel.gameObject.SetActive(false);
			wheel.ball.gameObject.SetActive(false);
			winDialog.gameObject.SetActive(false);
			DisableInputFields ();
		}

		/// <summary>
		/// Every entry in BetButtons must carry a Button_RT, or GetComponent returns null and the
		/// call throws.
		/// </summary>
		public void DisableInputFields(){
			foreach(var butn in BetButtons)
				butn.GetComponent<Button_RT> ().DisableInputField ();
		}



		public void OpenUrl() {
			Application.OpenURL(this.websiteUrl);
		}


		/// <summary>
		/// The refund and button wipe happen only in COUNTDOWN, because SendClearRequest checks the
		/// state. The clear button is disabled either way. Res calls this after a round with no
		/// win.
		/// </summary>
		public void ClearBtnPressed() {

			SendClearRequest ();
			EnablePlayButton(ButtonType.CLEAR, false);
			PlayMusic(Music.CHIPS);
		}
		public void RefreshBtnPressed() {

			PlayMusic(Music.CHIPS);
		}
		public void SplitIndicatorTxtUpdate(string data)
		{
			splitIndicator.text = data;
		}
		/// <summary>
		/// A UNIQUE panel opens this screen's own history view. Any other type hands the game ID
		/// and rules sprite to the shared UIManager panel.
		/// </summary>
		public void InfoBtnPressed() {

			if (infoPanelType == InfoPanelType.UNIQUE) {
				infoPanel.OnHistoryPressed(false);
			} else {
				UIManager.Instance.EnableInfoPanel (gameID,rulesPage);
			}
			PlayMusic(Music.CHIPS);
		}

		/// <summary>
		/// Started by UpdateTimer when 25 seconds remain, so the 25-second delay turns the blink
		/// off at about zero. The delayed call uses the method name as a string, so renaming
		/// DisableTimerBlink breaks it without a compile error.
		/// </summary>
		public void EnableTimerBlink() {

			TimerAnimImage.gameObject.SetActive (true);
			Invoke ("DisableTimerBlink", 25);
		}
		public void DisableTimerBlink() {

			TimerAnimImage.gameObject.SetActive (false);
		}
		/// <summary>
		/// A failed rebet reaches OnError, which reports not enough points for any exception, the
		/// max-limit exception included.
		/// </summary>
		public void RepeatBtnpressed() {

			SendRebetRequest(OnError);
			PlayMusic(Music.CHIPS);
		}
		public void DoubleBtnPressed() {

			SendDoubleRequest(OnError);

			PlayMusic(Music.CHIPS);
		}

		/// <summary>
		/// Bets are sent first, then the table is wiped with betClr true. On a PRINT terminal that
		/// clears inPlay without handing those chips back, since they now belong to the sent
		/// ticket.
		/// </summary>
		public void OnBetBtnClick() {

			SendAllBetRequest ();
			SendClearRequest (true);
			PlayMusic(Music.CHIPS);
		}
		/// <summary>
		/// Only the flag, sprite and label change here. True shows the muteEnabled sprite with
		/// "Sound On".
		/// </summary>
		public void MutebtnPressed() {

			MuteB = !MuteB;
			if (MuteB) {
				muteBtn.GetComponent<Image>().sprite = muteEnabled;
				muteBtn.transform.GetChild(0).GetComponent<Text>().text = "Sound On";

			}
			else {
				muteBtn.GetComponent<Image>().sprite = muteDisabled;
				muteBtn.transform.GetChild(0).GetComponent<Text>().text = "Sound Off";
			}
		}

		public void UpdateResult(string data) {

			Result.text = data;

		}

		public void GameHistoryItemClicked(string a) {

			infoPanel.GHClicked (a);
		}

		/// <summary>
		/// Only CLEAR, DOUBLE, REPEAT and INFO have cases. Any other value, such as BET, leaves
		/// every button unchanged.
		/// </summary>
		public void EnablePlayButton(ButtonType buttonType, bool enable) {

			switch (buttonType) {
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

		void OnError(System.Exception obj) {

			UpdateStatusMsg(Constants_RT.NOT_ENOUGH_POINTS);
		}

		public int singleBetWinChips { get; set; }
		public int doubleBetWinChips { get; set; }
		public int tripleBetWinChips { get; set; }
		public float totalBetWinChips { get; set; }
		/// <summary>
		/// Shows the win total on the win text and starts the balance animation when it is
		/// positive. Totals of 900 or more also throw coins. For example, 1000 gives the text
		/// "1000" plus the coin burst, while 0 empties the text.
		/// </summary>
		public void HighLightWonNumber(string number, float totalWin, float s, float d, float t) {

			totalBetWinChips = 0;
			GameObject outerNumberB = GameObject.Find (number).gameObject;
			totalBetWinChips = totalWin;

			if (totalBetWinChips > 0) {
				winText.text = totalBetWinChips.ToString ();
				balanceAnim.SetActive (true);
				if (totalBetWinChips >= 900)
					ThrowCoins ();
			} else {
				winText.text = string.Empty;
			}
		}


		public void ThrowCoins() {

			coinPS.gameObject.SetActive (true);
			coinPS.Play ();
			PlayMusic (Music.COIN_ANIMATION);
		}

		/// <summary>
		/// Maps how many numbers a bet covers to a payout multiplier: 1 gives 35, 2 gives 17, 3
		/// gives 11, 4 gives 8, 5 gives 6, 6 gives 5, 12 gives 2 and 18 gives 1. Any other count
		/// returns 0.
		/// </summary>
		private int winPrizes(int length) {

			int multiplier = 0;
			switch (length) {
			case 1:
				multiplier = 35;
				break;
			case 2:
				multiplier = 17;
				break;
			case 3:
				multiplier = 11;
				break;
			case 4:
				multiplier = 8;
				break;
			case 5:
				multiplier = 6;
				break;
			case 6:
				multiplier = 5;
				break;
			case 12:
				multiplier = 2;
				break;
			case 18:
				multiplier = 1;  
				break;
			}
			return multiplier;
		}

		/// <summary>
		/// Replaces the history with the server list, keying each entry by its position starting at
		/// 0.
		/// </summary>
		private void UpdateSpinHistory(List<SpinHistory> dt) {

			spinHistoryDict.Clear ();
			int index = 0;
			foreach (var data in dt) {
				spinHistoryDict.Add (index, data);
				index++;

			}
		}

		/// <summary>
		/// Passes each dictionary key to the score card as the display position, along with the
		/// lucky number, bonus flag and draw time.
		/// </summary>
		public void ShowSpinHistory() {

			foreach (var data in spinHistoryDict) {
				string data1 = data.Value.luckyNo;
				scoreCard.UpdateGamePlayHistory (data.Key, data1, data.Value.bonusSpin, data.Value.drawTime);
			}
		}

		/// <summary>
		/// Keyboard input only. Arrow keys move selection across the betting grid during COUNTDOWN,
		/// and each move calls numberSelection on the newly reached Button_RT. Escape is checked in
		/// every input mode.
		/// </summary>
		void Update(){
			if (UIManager.Instance.inputType == Aptitude.InputType.KEYBOARD) {
				// When focus lands on anything other than an InputField, all bet button input
				// fields are turned off so typed keys do not edit a stake.
				if (EventSystem.current.currentSelectedGameObject != null && !EventSystem.current.currentSelectedGameObject.gameObject.GetComponent<InputField> ()) {
					DisableInputFields ();
				}

				if (gameState == GameState.COUNTDOWN) {
		
					if (Input.GetKeyUp (KeyCode.LeftArrow)) {
						// Unity's navigation graph supplies the neighbour. A neighbour without a
						// Button_RT, such as a group button, is reached but not selected.
						var next = (EventSystem.current.currentSelectedGameObject.GetComponent<Selectable> ().FindSelectableOnLeft());
						if (next != null) {
							if (next.GetComponent<Button_RT> ()) {
								next.GetComponent<Button_RT> ().numberSelection ();
							}
						}
					} else if (Input.GetKeyUp (KeyCode.RightArrow)) {
						var next = (EventSystem.current.currentSelectedGameObject.GetComponent<Selectable> ().FindSelectableOnRight());
						if (next != null) {
							if (next.GetComponent<Button_RT> ()) {
								next.GetComponent<Button_RT> ().numberSelection ();
							}
						}
					} else if (Input.GetKeyUp (KeyCode.UpArrow)) {
						var next = (EventSystem.current.currentSelectedGameObject.GetComponent<Selectable> ().FindSelectableOnUp());
						if (next != null) {
							if (next.GetComponent<Button_RT> ()) {
								next.GetComponent<Button_RT> ().numberSelection ();
							}
						}
					} else if (Input.GetKeyUp (KeyCode.DownArrow)) {
						var next = (EventSystem.current.currentSelectedGameObject.GetComponent<Selectable> ().FindSelectableOnDown());
						if (next != null) {
							if (next.GetComponent<Button_RT> ()) {
								next.GetComponent<Button_RT> ().numberSelection ();
							}
						}
					}
				}
			}
			// GetKey is true on every frame the key is held, so Quit runs once per frame while
			// Escape stays down.
			if (Input.GetKey (KeyCode.Escape))
				Quit ();
		}
		public void EnableWinLabel(bool enable) {

			winText.enabled = enable;
			winNameText.enabled = enable;
		}

		/// <summary>
		/// Fills the timer image with the elapsed share of the round. With totalGameTime 60 and 15
		/// seconds left, temp is 45 and the fill is 0.75.
		/// </summary>
		public void TimerProgress(int progress) {

			float temp = ((float)totalGameTime - (float)progress);
			TimerImage.fillAmount = temp / totalGameTime;
		}

		public void CloseWinDialog() {

		}

		public void CancelTweens() {

		}

		public void ShowPowerModeAfterSpin(bool powerSpinMode, int powerSpinValue) {

		}

		public void ShowPowerModeOnReset(bool powerSpinMode, int powerSpinValue) {

		}

		public void ShowPowerModeBeforeSpin(bool powerSpinMode, int powerSpinValue)	{

		}

		public void ScalePowerModeOnSpin(bool powerSpinMode, int powerSpinValue) {

		}

		private void UpdateNextSpinTxt(string data) {

			drawTime.text = data;
		}
		/// <summary>
		/// Each call shows the panel and schedules its own hide three seconds later. A hide
		/// scheduled by an earlier message can therefore close a newer one early.
		/// </summary>
		public void UpdateStatusMsg(string data) {

			txtMsg.text = data;
			ShowInstructionPanel();
		}

		private void ShowInstructionPanel() {

			instructionPanel.SetActive(true);
			Invoke("hideIns", 3f);
		}

		void hideIns() {

			instructionPanel.SetActive(false);
		}

		private void Quit() {

		}

		/// <summary>
		/// The dialog closes itself three seconds later through a name-based Invoke.
		/// </summary>
		public void ShowWindialog(string win) {

			winDialog.gameObject.SetActive(true);
			winDialog.SetWinAmount(win);
			Invoke("DisableWinD", 3f);
		}

		private void DisableWinD() {

			winDialog.gameObject.SetActive(false);
		}

		public void UpdateWonChips(string chips) {

			winText.text = chips;
		}

		/// <summary>
		/// Only the display and UIManager are updated, so callers store the new balance themselves.
		/// The "F" format gives two decimals, turning 1234.5 into "1234.50".
		/// </summary>
		public void UpdateBalance(float bal) {
			UIManager.Instance.UpdateBalance (bal);
			balanceTxt.text = bal.ToString("F");
		}

		/// <summary>
		/// Splits the ID at half its length and puts gameIDMark between the halves. "12345" has mid
		/// 2 and becomes "12", the mark, then "345". A one-character ID just has the mark appended.
		/// </summary>
		public void UpdateRoomID(string roomid) {
			if (roomid.Length>=2) {
				int mid = roomid.Length / 2;
				string leftHalf = roomid.Substring (0, mid);
				string rightHalf = roomid.Substring (mid, roomid.Length - mid);

				roomid = leftHalf + gameIDMark + rightHalf;
			}
			else {
				roomid += gameIDMark;
			}

		
			txtRoomID.text = roomid;
		}

		/// <summary>
		/// The last-chance blink, sound and message fire only when sec equals 25 exactly, so a
		/// round joined below 25 seconds never shows them.
		/// </summary>
		public void UpdateTimer(int sec) {

			if (sec == 25) {
                
				EnableTimerBlink();
				PlayMusic(Music.FINAL_CHANCE);
				UpdateStatusMsg(Constants_RT.LAST_CHANCE);
			}
			TimerTxt.text = sec.ToString("D");
			TimerProgress(sec);
		}
		public void UpdateInPlayChips(int inp) {

			if (txtInPlay != null) {
				txtInPlay.text = Convert.ToString(inp);
			}
		}
		/// <summary>
		/// STOP_BETTING raises the click blocker. COUNTDOWN lowers it and prompts for chips with
		/// the place-bets sound. Other states change nothing.
		/// </summary>
		public void UpdateMsg() {

			switch (gameState) {
			case GameState.STOP_BETTING:
				ButtonBlocker.gameObject.SetActive (true);
				break;
			case GameState.COUNTDOWN:
					
				UpdateStatusMsg(Constants_RT.PLACE_YOUR_CHIPS);
				PlayMusic(Music.PLACE_BETS);
				ButtonBlocker.gameObject.SetActive(false);
				break;
			}
		}

		public void EnableBlocker(bool enabled) {

			if (enabled) {
				ButtonBlocker.gameObject.SetActive(true);
			} else {

				ButtonBlocker.gameObject.SetActive (false);
			}
		}

		/// <summary>
		/// The parent of the win number image. DisableUI tweens it down to -250 out of view, and
		/// Res brings it back to -35.
		/// </summary>
		public GameObject GetWinImageTray {
			get { return winNumberI.transform.parent.gameObject;
			}
		}

		/// <summary>
		/// Every game sound routed through here is muted only in the STOP state. Direct
		/// audioManager calls bypass this check.
		/// </summary>
		public void PlayMusic(Music music)	{

			if (gameState != GameState.STOP) {
				audioManager.PlayMusic (music);
			}
		}

		/// <summary>
		/// Deducts a server charge. If balance alone covers it, it is simply subtracted. Example:
		/// balance 100, inPlay 50, charge 120. The balance is short but 150 covers it, so an alert
		/// is shown and the table is cleared. On a NORMAL terminal in COUNTDOWN that refunds the
		/// 50, making 150, and then 120 comes off, leaving 30.
		/// </summary>
		public void UpdateAdjustPointResponse(float data) {
			if (balance >= data) {
				balance = balance - data;
			}
			else if (balance < data && balance + inPlay >= data) {
				// The clear must run before the subtraction, because it is what returns the table
				// chips to balance.
				UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT,"Insufficient Balance..\nContact admin.");
				SendClearRequest();
                balance = balance - data;
            }
			UpdateBalance(balance);
			Debug.Log(data);
			UpdateStatusMsg("Rs." + data + " has been deducted from your balance.");


		}

		/// <summary>
		/// Credits the transferred amount and refreshes the display and status message.
		/// </summary>
		public void UpdateTransferPointResponse(float data) {

			balance = balance + data;
			UpdateBalance(balance);
			Debug.Log(data);
			UpdateStatusMsg("Rs." + data + " has been added to your balance.");
		}

	

		/// <summary>
		/// Rebuilds the whole round from the server's init reply. It clears every bet dictionary
		/// and the history, loads and shows the new history, and picks the betting state from the
		/// seconds left. It then forces the power value to 1 when power mode is off and starts the
		/// countdown coroutine.
		/// </summary>
		public void UpdateInitResponse(float bal, int inplay, string roomID, int gTime, string rules,
			int singleBetL, int doubleBetL, int tripleBetL, bool powerSpinM, int powerSpinV, List<SpinHistory> spinHistory,
			bool gameStarted, PreviousSpinDetails psd, string spinID, string nextSpin,int totalGameT, string cardData,int roundData) {

			totalGameTime = totalGameT;

			UpdateNextSpinTxt(nextSpin);
			inPlay = inplay;
			gameTime = gTime;
			Debug.Log (gameTime + " game Timer init");
			int pos = 0;

			seatBetDict.Clear();
			groupBetDict.Clear();
			spinHistoryDict.Clear();
			previousBet.Clear();
			previousGroupBet.Clear();

			foreach (var data in spinHistory) {
                spinHistoryDict.Add(pos, data);
                pos++;
			}

			ShowSpinHistory();

			// With 5 seconds or fewer left, betting opens closed and the blocker is raised with no
			// prompt. With 6 or more, the state is COUNTDOWN and UpdateMsg prompts for chips.
			if (gameTime <= 5) {
				gameState = GameState.STOP_BETTING;
				DisableUI(false);
			} else {
				gameState = GameState.COUNTDOWN;
			}

			UpdateBalance(balance);
			UpdateRoomID(spinID);
			UpdateTimer(gameTime);
			UpdateInPlayChips(inplay);
			UpdateMsg();
			this.powerSpinMode = powerSpinM;
			// A value of 1 stands for no power spin. Res indexes powerSpinImages with value minus
			// 1 only when power mode is on.
			if (powerSpinMode) {
				powerSpinValue = powerSpinV;
			} else {
				powerSpinValue = 1;
			}

			Debug.Log ("powerSpinMode: " + powerSpinMode);
			Debug.Log ("powerSpinValue: " + powerSpinValue);

			ShowPowerModeBeforeSpin (powerSpinMode, powerSpinValue);

			UpdateBalance(balance);

			// The iterator is created after gameTime and gameState are set, because its loop
			// condition reads both on its first step.
			countdownTimerCo = StartCountdown ();
			StartCoroutine (countdownTimerCo);
			gameSpinState = GameSpinState.SESSION;
		}





		/// <summary>
		/// Resynchronises the local clock to the server's count without touching the betting state.
		/// </summary>
		public void UpdateCurrentTimeResponse(int sec) {

			gameTime = sec;
			UpdateTimer(sec);
		}

		public void UpdateRoundTwoResponse(int sec, Dictionary<string, int> seatBet) {

		}

		/// <summary>
		/// Stores the spin outcome but defers the animation. WaitForGameOver waits until the local
		/// countdown reaches zero, then starts the wheel with the lucky number and win amounts.
		/// </summary>
		public void UpdateLuckyResponse(string luckyNumber, bool hasWin, float betAmount, float winAmount,
			TotalWinAmount totalWinValue,List<SpinHistory> spinHistory, float bal, string gID, bool powerSpinM,
			int powerSpinV) {



			powerSpinMode = powerSpinM;
			powerSpinValue = powerSpinV;
			UpdateSpinHistory(spinHistory);
			// Stopping the old wait first keeps a repeated reply from spinning the wheel twice.
			if (waitForGame != null) {
				StopCoroutine (waitForGame);
			}
			waitForGame = WaitForGameOver(luckyNumber, winAmount, totalWinValue.singleWin, totalWinValue.doubleWin, totalWinValue.tripleWin, hasWin, bal);
			StartCoroutine(waitForGame);


			gameSpinState = GameSpinState.SPINNING;

		}

		public void UpdateCheckNetworkResponse(string cmd, SFSObject obj) {

		}


		public void UpdateBettingResponse(ISFSObject dt, float bal, int betInplay) {

			UIUpdate (dt);
			UpdateBalance (bal);

			UpdateInPlayChips (betInplay);
		}

		/// <summary>
		/// Each array element is an object whose first key is the seat and whose int under that key
		/// is the new stake. Remove then Add overwrites an existing entry without throwing.
		/// </summary>
		public void UpdateDoubleResponse(float bal, int betInplay, ISFSArray seatsChipsDoubeArr) {

			if (seatsChipsDoubeArr != null && seatsChipsDoubeArr.Count > 0) {


                foreach (SFSObject seats in seatsChipsDoubeArr)
                {
                    string[] keys = (seats.GetKeys());
                    string key = keys[0];
                    int val = seats.GetInt(key);
                    UpdateChipsOnSeat(key, val);

                    seatBetDict.Remove(key);
                    seatBetDict.Add(key, val);
                }

            }

			UpdateBalance(bal);
			UpdateInPlayChips(betInplay);
		}

		/// <summary>
		/// Applies the server's balance and inPlay, then wipes the buttons and both bet
		/// dictionaries locally.
		/// </summary>
		public void UpdateClearResponse(float bal, int betInplay) {

			UpdateBalance (bal);
			UpdateInPlayChips (betInplay);
			Clear ();
		}

		public void UpdateStopResponse(string cmd, SFSObject obj) {

		}
			
		public void UpdateBonusResponse(bool powerMode, int powerValue) {

		}


		/// <summary>
		/// Starts a new round. Bets still on the table are snapshotted for Repeat, and the buttons
		/// and dictionaries are wiped. The game ID and timer are taken from the reply, the state
		/// returns to COUNTDOWN, and a fresh countdown is started.
		/// </summary>
		public void UpdateResetResponse(ResetData rData) {

			UpdateNextSpinTxt(rData.nextSpin);

			if (countdownTimerCo != null) {
				StopCoroutine (countdownTimerCo);
			}

			// Building the iterator does not run any of its code. It is only started at the end,
			// after gameTime and gameState hold the new round's values.
			countdownTimerCo = StartCountdown ();
			UpdateBalance (balance);
			UIManager.Instance.header.EnableCloseGameBtn(true);

			inPlay = 0;
			// An empty round keeps the older repeat layout.
			if (seatBetDict.Count > 0 || groupBetDict.Count > 0)
			{
				previousBet.Clear ();
				previousGroupBet.Clear ();
			}
			winMarker.SetActive (false);
			// The copies must happen before the Clear call below, because Clear empties
			// seatBetDict and groupBetDict.
			if (seatBetDict.Count > 0) {
				EnablePlayButton(ButtonType.REPEAT,true);
				foreach (var m in seatBetDict)
					previousBet.Add(m.Key, m.Value);
			}
			if (groupBetDict.Count > 0) {
				EnablePlayButton(ButtonType.REPEAT, true);
				foreach (var m in groupBetDict)
					previousGroupBet.Add(m.Key, m.Value);
			}
			startG = true;
		
			// Clear resets the buttons and dictionaries but not money. inPlay was already set to 0
			// above.
			Clear ();
			Debug.Log ("reset powerSpinMode: " + powerSpinMode);
			Debug.Log ("reset powerSpinValue: " + powerSpinValue);

			ShowPowerModeOnReset (powerSpinMode, powerSpinValue);
			ClrAction ();
			winMarker.SetActive (false);
			UpdateRoomID (rData.gameID);
			gameTime = rData.gameTime;
			gameState = GameState.COUNTDOWN;
			UpdateMsg ();

			GameController.Instance.lagProcessed =false;

			UIManager.Instance.header.EnableCloseGameBtn(true);

			seatBetDict.Clear ();
			groupBetDict.Clear ();
			CloseWinDialog ();

			UpdateInPlayChips (inPlay);
			UpdateTimer (gameTime);
			// inPlay is 0 by now, so on a NORMAL terminal this clear adds nothing to balance and
			// only wipes the table again.
			SendClearRequest ();

			StopCoroutine (countdownTimerCo);
			// Stopping an iterator that never started does nothing, so this simply starts the
			// countdown built earlier.
			StartCoroutine (countdownTimerCo);
			gameSpinState = GameSpinState.SESSION;
		}

		public void UpdateHistoryResponse(string cmd, SFSObject obj) {

		}

		/// <summary>
		/// A ticket ID of "0" means the save failed. The balance parameter hides the property, so
		/// UpdateBalance shows the server's figure without writing it to playerBalance.
		/// </summary>
		public void UpdateBetSavedResponse(GameHistory ticketData, float balance, string ticketID, string nextSpinHis) {

			if (ticketID == "0") {
				UpdateStatusMsg(Constants_RT.TICKET_SAVED_FAILED);
			} else {
				UpdateStatusMsg(Constants_RT.TICKET_SAVED + ticketID);
				if (UIManager.Instance.printTicket) {
					UIManager.Instance.printJob.CreateData (ticketData, PrinterComponents.PrintType.BETSAVED,0);
				}
			}

			UpdateBalance(balance);
		}

		/// <summary>
		/// A ticket ID of "0" marks an invalid claim. Otherwise the claimed balance is stored, and
		/// when printing is enabled for claims, each history entry whose ticketId matches as text
		/// is printed.
		/// </summary>
		public void UpdateClaimTicketResponse(string ticketID, float bal) {

			if (ticketID == "0")
            {
				UpdateStatusMsg(Constants_RT.INVALID_CLAIM);
				UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_RT.INVALID_CLAIM);
			}
            else
            {
				this.balance = bal;
				UpdateBalance(bal);
				UpdateStatusMsg(Constants_RT.TICKET_CLAIMED);
				UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_RT.TICKET_CLAIMED);
				if (UIManager.Instance.printTicket && UIManager.Instance.claimPrint)
                {
					foreach (var m in GameController.Instance.gameHistory)
					{
						if (m.ticketId.ToString() == ticketID)
						{
							UIManager.Instance.printJob.CreateData(m, PrinterComponents.PrintType.CLAIM,0);
						}
					}
				}
			}
			// The open history view is refreshed. A UNIQUE panel refreshes only if its history
			// container is active. COMMON refreshes the shared printer panel only on NORMAL
			// terminals and only while that panel is visible.
			switch (infoPanelType) {
			case InfoPanelType.UNIQUE:
				if (infoPanel.gameHistoryCont.activeSelf) {
					infoPanel.OnHistoryPressed (true);	
				}
				break;
			case InfoPanelType.COMMON:
				if (deviceType == GameDeviceType.NORMAL) {
					if(UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
						UIManager.Instance.infoPanelContainer.printerPanel.OnHistoryPressed(true);
				}
				break;
			}
		}

		public void UpdateAutoClaimResponse(bool autoC) {
			if (autoC) {
				UpdateStatusMsg("AUTO CLAIM ENABLED");
			} else {
				UpdateStatusMsg("AUTO CLAIM DISABLED");
			}
		}


		/// <summary>
		/// Credits the claimed total. With claim printing on, the history is reloaded over HTTP so
		/// LoadData can print the tickets listed in allClaimTickets.
		/// </summary>
		public void UpdateClaimTodayTicketResponse(float bal) {

			UpdateBalance (bal);

			if (UIManager.Instance.printTicket && UIManager.Instance.claimPrint) {
				LoadHistory (PrinterComponents.PrintType.ALL_CLAIM);
			}
			UpdateStatusMsg(Constants_RT.ALL_TICKETS_CLAIMED);
			UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_RT.ALL_TICKETS_CLAIMED);
			switch (infoPanelType) {
			case InfoPanelType.UNIQUE:
				if (infoPanel.gameHistoryCont.activeSelf) {
					infoPanel.OnHistoryPressed (true);	
				}
				break;
			case InfoPanelType.COMMON:
				if (deviceType == GameDeviceType.NORMAL) {
					if(UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
						UIManager.Instance.infoPanelContainer.printerPanel.OnHistoryPressed(true);
				}
				break;
			}
		}

		public void UpdateNotClaimedResponse(string cmd, SFSObject obj) {

		}

		/// <summary>
		/// A tid of "0" reports a failed cancel. Otherwise the refunded balance is stored and the
		/// history view refreshed, and a matching history entry is printed when cancel printing is
		/// on. The ticket is dropped from multiBetHistory in either case.
		/// </summary>
		public void UpdateDeleteResponse(string tid, float balance) {

			if (tid == "0") {
				UpdateStatusMsg(Constants_RT.TICKET_CANCEL_FAILED);
				UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_RT.TICKET_CANCEL_FAILED);
			}
            else
            {

				this.balance = balance;
				UpdateBalance (balance);
				UpdateStatusMsg (Constants_RT.TICKET_CANCELED);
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
								UIManager.Instance.infoPanelContainer.printerPanel.OnHistoryPressed(true);
						}
						break;
				}

				if (UIManager.Instance.printTicket && UIManager.Instance.cancelPrint)
                {
					foreach (var m in GameController.Instance.gameHistory)
					{
						if (m.ticketId.ToString() == tid)
						{
							UIManager.Instance.printJob.CreateData(m, PrinterComponents.PrintType.CANCEL,0);
						}
					}
				}

			}

			Debug.Log(balance);
			Debug.Log (tid + " delete ticket");
			// When several entries share the ID, the last match wins. When none match, Remove
			// receives null, finds nothing and leaves the list unchanged.
			MultiBet multiBet = null;
			foreach (MultiBet bet in multiBetHistory) {
				if (bet.ticketID == tid) {
					multiBet = bet;
				       }
			}


			multiBetHistory.Remove (multiBet);

		}

		/// <summary>
		/// Each element carries "seat" and "bet". The stake replaces any existing one and the
		/// button is redrawn.
		/// </summary>
		public void UpdateRebetResponse(ISFSArray seatsChipsArr, float bal, int betInplay) {

			if (seatsChipsArr != null && seatsChipsArr.Count > 0) {
				foreach (SFSObject seats in seatsChipsArr)
                {
					string key = seats.GetText("seat");
					int val = seats.GetInt("bet");
					UpdateChipsOnSeat(key, val);
					seatBetDict.Remove(key);
					seatBetDict.Add(key, val);
				}
			}

			UpdateBalance(bal);
			UpdateInPlayChips(betInplay);
		
		}

		/// <summary>
		/// A lastBet of 0 or less removes the seat's stake entirely. A positive lastBet becomes the
		/// seat's new stake and redraws it through OnUndo. For example, seat "8" with lastBet 20
		/// ends at 20.
		/// </summary>
		public void UpdateClrSbResponse(float bal, string seatNo, int lastBet, int betInplay) {

			UpdateBalance(bal);
			UpdateInPlayChips(betInplay);

			if (seatBetDict.ContainsKey(seatNo) && lastBet <= 0) {
				seatBetDict.Remove(seatNo);
			}
			if (lastBet > 0) {
				seatBetDict.Remove(seatNo);
				seatBetDict.Add(seatNo, lastBet);
				OnUndo(seatNo, lastBet);
			}

		}

		public void UpdateBetArrResponse(ISFSArray bets, int betInplay, float bal) {

			if (bets != null && bets.Count > 0) {
				foreach (SFSObject bet in bets)
                {
					int val = bet.GetInt("bet");
					string key = bet.GetText("seat");
					UpdateChipsOnSeat(key, val);

					seatBetDict.Remove(key);
					seatBetDict.Add(key, val);
				}
	  
			}

			UpdateBalance(bal);
			UpdateInPlayChips(betInplay);

		}

		/// <summary>
		/// Each element's "bet" replaces the seat's stake. Zero or negative values remove the seat.
		/// Once no single stakes remain, clear and double are disabled; group stakes are not
		/// checked here.
		/// </summary>
		public void UpdateClrMbResponse(ISFSArray undobets, float bal, int betInplay) {

			if (undobets != null && undobets.Count > 0)
			{
				foreach (SFSObject bet in undobets)
				{
					int val = bet.GetInt("bet");
					string key = bet.GetText("seat");
					UpdateChipsOnSeat(key, val);
					seatBetDict.Remove(key);
					if (val > 0) {
						seatBetDict.Add(key, val);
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
		/// Places server-chosen stakes, overwriting any the seats already held.
		/// </summary>
		public void UpdateRandomBetResponse(ISFSArray randomBets, float bal, int betInplay) {

			if (randomBets != null && randomBets.Count > 0)
	
			{
				foreach (SFSObject bet in randomBets)
				{
					int val = bet.GetInt("bet" );
					string key = bet.GetText ("seat");
					UpdateChipsOnSeat (key, val);
					seatBetDict.Remove (key);
					seatBetDict.Add (key, val);
				}
			}

			UpdateBalance(bal);
			UpdateInPlayChips(betInplay);
		}

		public void UpdatePaySlipResponse(string cmd, SFSObject obj) {

		}

		/// <summary>
		/// A positive inPlay from the server means the bet was accepted. Otherwise the rejection is
		/// shown and the table is cleared, which refunds inPlay in COUNTDOWN.
		/// </summary>
		public void UpdateBetResponse(float bal, int betInplay) {

			if (betInplay > 0)
				UpdateStatusMsg (Constants_RT.BET_ACCEPTED);
			else {
				UpdateStatusMsg(Constants_RT.BET_NOT_ACCEPTED);
				SendClearRequest();
			}
		}

		public void UpdateBetErrorResponse() {

			UpdateStatusMsg(Constants_RT.BET_NOT_ACCEPTED);
		}

		public void UpdateBetNotSavedResponse(float bal) {

			UpdateStatusMsg(Constants_RT.BET_NOT_ACCEPTED);
			SendClearRequest ();
			UpdateBalance(bal);

		}

		/// <summary>
		/// Closes betting without the status prompt, raising the blocker instead.
		/// </summary>
		public void UpdateStopBettingResponse() {

			DisableUI(false);
			switch (this.deviceType) {
			case GameDeviceType.NORMAL:
				SendAllBetRequest ();
				// The chips are sent, so the local close at five seconds gives none of them back.
				inPlay = 0;
				break;
			}
		}

		////////////////////////// Network sends extension request  //////////////////////////// 

		public void SendClearSingleBetRequest(int lastBet,String seat, bool Group = false) {

			// Gives back one chip locally. Balance rises and inPlay falls by lastBet, and the seat
			// or group stake drops by the same amount. Example: seat "17" holds 50 and lastBet is
			// 10, so the stake becomes 40 and balance rises by 10. When lastBet is positive, the
			// seat must already be in the chosen dictionary or the indexer throws.
			SFSObject sfsObject = new SFSObject ();
			sfsObject.PutText ("seatno", seat);
			sfsObject.PutInt ("lastbet", lastBet);

			sfsObject.PutUtfString ("cmd", "clrsb");

			balance += lastBet;
			inPlay -= lastBet;

			UpdateBalance(balance);
			UpdateInPlayChips(inPlay);

			if (lastBet > 0) {
				if (Group) {
					var oldV = groupBetDict [seat];
					Debug.Log (oldV + " netCHip" + seat + " " + groupBetDict [seat]);
					oldV -= lastBet;
					groupBetDict [seat] = oldV;
					OnUndo(seat, oldV);
				}
				else {
					int oldValue = seatBetDict[seat];
					oldValue -= lastBet;

					seatBetDict[seat] = oldValue;
					OnUndo(seat, oldValue);
				}
			}
		}

		public void SendUndoGroupBetRequest(ISFSArray betArray)
        {
            SFSObject groupBetObject = new SFSObject();
		}

		/// <summary>
		/// Doubles as many stakes as the balance can fund, walking seats and then groups in
		/// dictionary order with a running total. Example: balance 100 and stakes A=30, B=50, C=40.
		/// The totals 30 and 80 fit but 120 does not, so A becomes 60 and B becomes 100. Balance
		/// drops by 80, and the not-enough message is shown because 120 exceeds 100.
		/// </summary>
		public void SendDoubleRequest( Action<Exception> onError) {

			if (gameState == GameState.COUNTDOWN) {
				try {
					ValidateDoubleBet ();
					SFSObject sfsObject = new SFSObject();
					sfsObject.PutUtfString("cmd","double");
					int chipsRequired = 0;
					List <string> doubleBetList = new List<string> ();
					// The running total only grows, so once one stake fails to fit, every later
					// stake is skipped as well.
					foreach (var seatBet in seatBetDict) {
						chipsRequired += seatBet.Value;
						if(chipsRequired <= balance){
							doubleBetList.Add(seatBet.Key);
						}

					}
					foreach (var group in groupBetDict) {
						chipsRequired += group.Value;
						if(chipsRequired <= balance){
							doubleBetList.Add(group.Key);
						}
					}
					Debug.Log("chipsRequired after: "+ chipsRequired);
					int totalCurBet = 0;
					bool isMaxBetReached = false;
					foreach(var bt in doubleBetList){
						bool isMaxBetReachedValue = false;
						int oldVal = 0;
						if(seatBetDict.ContainsKey(bt)) {
							oldVal = seatBetDict[bt];
						}else{
							oldVal = groupBetDict[bt];
						}
					
						// A doubled stake above 5000 is left unchanged and costs nothing. It only
						// sets the flag for the max-limit message.
						int val = oldVal * 2;
						if (val > 5000) {
							isMaxBetReachedValue = true;
						}
						if (!isMaxBetReachedValue) {
							UpdateChipsOnSeat (bt, val);
							if (isGroupKey (bt)) {
								groupBetDict [bt] = val;
							} else {
								seatBetDict [bt] = val;
							}
							totalCurBet += oldVal;
						}else{
							isMaxBetReached = isMaxBetReachedValue;
						}
						
					}
					Debug.Log("chipsRequired: "+chipsRequired +", balance: "+balance);
					if(chipsRequired > balance)
					{
						UpdateStatusMsg(Constants_RT.NOT_ENOUGH_POINTS);
					}
					if(isMaxBetReached){
						UpdateStatusMsg(Constants_RT.MAX_LIMIT_REACHED);
					}
					// Only the old value of each doubled stake is charged, because doubling adds
					// exactly that amount to the table.
					balance -= totalCurBet;
					inPlay += totalCurBet;
					UpdateBalance(balance);
					UpdateInPlayChips(inPlay);
				}
				catch (Exception e) {
					onError (e);
				}
			}
		}
		/// <summary>
		/// The strings "0" to "36" and "37" count as single seats. Any other string, "00" included,
		/// counts as a group key.
		/// </summary>
		private bool isGroupKey(string key){
			bool isGroupKey = false;
			if (key == "0" || key == "37" || key == "1" || key == "2" || key == "3" || key == "4" || key == "5" || key == "6" || key == "7" || key == "8" || key == "9" || key == "10" || key == "11" || key == "12" || key == "13" || key == "14" || key == "15" || key == "16" || key == "17" || key == "18" || key == "19" || key == "20" || key == "21" || key == "22" || key == "23" || key == "24" || key == "25" || key == "26" || key == "27" || key == "28" || key == "29" || key == "30" || key == "31" || key == "32" || key == "33" || key == "34" || key == "35" || key == "36") {
				isGroupKey = false;
			}else {
				isGroupKey = true;
			}
			return isGroupKey;

		}
		public void SendHistoryRequest() {

		}

		public void SendPaySlipRequest() {

		}

		/// <summary>
		/// Replays the previous round. The previous total is checked against balance, the table is
		/// cleared, and every saved stake is placed again. Example: previous {"5":20, "RED":30}
		/// with balance 100 and inPlay 0 leaves balance 50 and inPlay 50, and Repeat is then
		/// disabled.
		/// </summary>
		public void SendRebetRequest( Action<Exception> onError) {

			if (gameState == GameState.COUNTDOWN)
			{
				try
				{
					
					int total = 0;
					var bt_list = new List<string>();
					var bwd = new List<string>();
					// The check runs before the clear below, so chips currently on the table are
					// not counted toward the affordable amount.
					ValidateRebet();
					SendClearRequest();

					// The indexer sets each stake outright, so the replay yields exactly the saved
					// amounts after the clear.
					foreach (var dict in previousBet)
					{
                        int val = dict.Value;
                        string key = dict.Key;

                        UpdateChipsOnSeat(key, val);
                        seatBetDict[key] = val;

                        total += val;
                    }
					foreach (var dict in previousGroupBet )
                    {
						int val = dict.Value;
						string key = dict.Key;

						UpdateChipsOnSeat(key, val);
						groupBetDict[key] = val;

						total += val;
					}
			
					balance -= total;
					inPlay += total;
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
		/// Adds the selected chip to a single seat. Validation happens before any state changes, so
		/// a rejected chip leaves balance, inPlay and the stake untouched. Example: chip 10 on seat
		/// "7" holding 20 gives a stake of 30, balance down 10 and inPlay up 10.
		/// </summary>
		public void SendBetRequest(string seat, Action<Exception> onError) {

			if (gameState == GameState.COUNTDOWN) {
				try
				{
					int currentBet = betChipsController.curSelectedChip;

					ValidateSingleBet(currentBet,seat);
                    inPlay += currentBet;
					balance -= currentBet;
					UpdateBalance(balance);
					UpdateInPlayChips(inPlay);
					int updateBet = 0;

					if (seatBetDict.ContainsKey(seat)) {
						updateBet = seatBetDict[seat];
					}

                    updateBet += currentBet;
                    seatBetDict[seat] = updateBet;

					UpdateChipsOnSeat(seat, updateBet);

				}
				catch (Exception e)
				{
					Debug.Log(e.ToString());
					onError(e);
				}
			}

		}

		/// <summary>
		/// Sets a seat to an absolute amount instead of adding to it.
		/// </summary>
		public void SendBetRequest(string seat, int currentBet, Action<Exception> onError) {

			if (gameState == GameState.COUNTDOWN) {
				try {

					// Only the difference is validated. Going from 30 to 50 checks that balance
					// covers 20 and that 20 plus the existing 30 stays within 5000.
					ValidateSingleBet(currentBet - (seatBetDict.ContainsKey(seat) ? seatBetDict[seat] : 0), seat);

					// The old stake is refunded and the new one charged, so the net change equals
					// the difference, here a charge of 20.
					if (seatBetDict.ContainsKey (seat)) {
						
						inPlay -=  seatBetDict[seat];
						balance += seatBetDict[seat];
					}
                    inPlay += currentBet;
					balance -= currentBet;
					UpdateBalance (balance);
					UpdateInPlayChips (inPlay);

					seatBetDict [seat] = currentBet;

					UpdateChipsOnSeat (seat, currentBet);

				} catch (Exception e) {
					Debug.Log (e.ToString ());
					onError (e);
				}
			}

		}

        /// <summary>
        /// The button sound plays even when betting is closed.
        /// </summary>
        public void SendGroupBetRequest(string seat,string GroupName, Action<Exception> onError)
        {
			PlayMusic(Music.BUTTON);
			if (gameState == GameState.COUNTDOWN)
            {
                try
                {

					int currentBet = betChipsController.curSelectedChip;
                    // Group stakes are looked up in groupBetDict inside validation, so the 5000 cap
                    // counts earlier chips on the same group.
                    ValidateSingleBet(betChipsController.curSelectedChip, seat , true);
					inPlay += currentBet;
					balance -= currentBet;
					UpdateBalance(balance);
					UpdateInPlayChips(inPlay);
					int updateBet = 0;

					// The stake is stored under seat, while the chips are drawn on the object
					// named GroupName.
					if (groupBetDict.ContainsKey(seat))
					{
						updateBet = groupBetDict[seat];
					}

					updateBet += currentBet;
					groupBetDict[seat] = updateBet;

					UpdateChipsOnSeat(GroupName, updateBet);

				}
				catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    onError(e);
                }
            }
        }


        public void SendBetArrayRequest(int section, bool row, int tab, string name, Action<Exception> onError) {

			if (gameState == GameState.COUNTDOWN) {
				try {
					ISFSArray sfsArray = new SFSArray ();
                    int curBet = betChipsController.curSelectedChip;
                }
				catch (Exception e) {
					Debug.Log (e.ToString ());
					onError (e);
				}
			}
		}

		/// <summary>
		/// Packs every stake into one "bets" array of {group_id, seats, bet} objects and sends it
		/// with the spin ID as game_id. A single stake is "R_GRP1" with one seat. A group's ID
		/// comes from how many buttons it connects and its bet type. When both dictionaries are
		/// empty, nothing is sent and only a log line is written.
		/// </summary>
		public void SendAllBetRequest() {

			SFSArray allBetArray = new SFSArray();
			Debug.Log(groupBetDict.Count + " g s " + seatBetDict.Count);
		
			if (groupBetDict.Count > 0 || seatBetDict.Count > 0)
            {

                foreach (KeyValuePair<string,int> seatBetD in seatBetDict)
                {

                    ISFSObject bData = new SFSObject();
                    ISFSObject roundBetData = new SFSObject();
                    ISFSArray seatData = new SFSArray();

                    roundBetData.PutText("group_id", "R_GRP1");
                    bData.PutText("seat", seatBetD.Key);
                    seatData.AddSFSObject(bData);
                    roundBetData.PutSFSArray("seats", seatData);
                    roundBetData.PutInt("bet", seatBetD.Value);


                    allBetArray.AddSFSObject(roundBetData);

                }

				if (groupBetDict.Count > 0)
				{
				    foreach (KeyValuePair<string,int> groupbetData in groupBetDict)
                    {
						// The group key must name an active scene object with a GroupButton_RT,
						// otherwise Find or GetComponent yields null and the call throws.
						var data = GameObject.Find(groupbetData.Key).GetComponent<GroupButton_RT>();

						ISFSObject bData = new SFSObject();
						ISFSArray seatData = new SFSArray();

						// Twelve-button groups map column types C1 to C3 to "R_GRPC12" and row
						// types R1 to R3 to "R_GRPR12". Eighteen-button groups map halves, colours
						// and parity to their own IDs.
						if (data.ConnectButtons.Length == 12)
						{
							if (data._groupBetTypes == GroupButton_RT.GroupBetType.C1 || data._groupBetTypes == GroupButton_RT.GroupBetType.C2 || data._groupBetTypes == GroupButton_RT.GroupBetType.C3)
							{
								bData.PutText("group_id", "R_GRPC12");
							}
							else if (data._groupBetTypes == GroupButton_RT.GroupBetType.R1 || data._groupBetTypes == GroupButton_RT.GroupBetType.R2 || data._groupBetTypes == GroupButton_RT.GroupBetType.R3)
							{
								bData.PutText("group_id", "R_GRPR12");
							}
						}
						else if (data.ConnectButtons.Length == 18)
						{
							if (data._groupBetTypes == GroupButton_RT.GroupBetType.FH)
							{
								bData.PutText("group_id", "R_GRP1-18");
							}
							else if (data._groupBetTypes == GroupButton_RT.GroupBetType.SH)
							{
								bData.PutText("group_id", "R_GRP19-36");
							}
							else if (data._groupBetTypes == GroupButton_RT.GroupBetType.RED)
							{
								bData.PutText("group_id", "R_GRPR");
							}
							else if (data._groupBetTypes == GroupButton_RT.GroupBetType.BLACK)
							{
								bData.PutText("group_id", "R_GRPB");
							}
							else if (data._groupBetTypes == GroupButton_RT.GroupBetType.ODD)
							{
								bData.PutText("group_id", "R_GRPO");
							}
							else if (data._groupBetTypes == GroupButton_RT.GroupBetType.EVEN)
							{
								bData.PutText("group_id", "R_GRPE");
							}
						}
						else
						{
							// Any other size uses its count, so a four-number corner becomes
							// "R_GRP4".
							bData.PutText("group_id", "R_GRP" + data.ConnectButtons.Length);
						}
           		        // Every connected button name is sent as a seat of the group, and the
           		        // whole group shares the one stake.
           		        foreach (String connectedObjectName in data.ConnectButtons)
						{
							SFSObject seatWiseData = new SFSObject();
							seatWiseData.PutText("seat",connectedObjectName);
							seatData.AddSFSObject(seatWiseData);
						}
						bData.PutSFSArray("seats", seatData );
						bData.PutInt("bet",  groupbetData.Value);
						allBetArray.AddSFSObject(bData);
						
					} 
				}
				SFSObject outerData = new SFSObject();
                outerData.PutSFSArray("bets", allBetArray);

                outerData.PutUtfString("cmd", "bet");
                // spinID must be numeric text, or long.Parse throws a FormatException before
                // anything is sent.
                outerData.PutLong("game_id", long.Parse(GameController.Instance.spinID));

                switch (deviceType) {
                    case GameDeviceType.NORMAL:
                    case GameDeviceType.PRINT:
					    // The snapshot for Repeat is taken at send time, because the table is cleared
					    // right after this call by OnBetBtnClick on a printer, and at the five-second
					    // close on a normal terminal.
					    previousBet.Clear();
					    previousGroupBet.Clear();
					    if (seatBetDict.Count > 0) {
						    EnablePlayButton(ButtonType.REPEAT, true);
						    foreach (var m in seatBetDict)
							    previousBet.Add(m.Key, m.Value);
					    }
					    if (groupBetDict.Count > 0) {
						    EnablePlayButton(ButtonType.REPEAT, true);
						    foreach (var m in groupBetDict)
							    previousGroupBet.Add(m.Key, m.Value);
					    }
                        // NORMAL terminals send "bet" and PRINT terminals send "PRINTER_BET" with
                        // the same payload.
                        SFSConnect.Instance.SendExtensionRequest (deviceType == GameDeviceType.NORMAL ? "bet" : "PRINTER_BET", outerData);
                        break;
                }
                Debug.Log("bet sent");
            }
            else {
				Debug.Log("No Bets Found");
			}
		}

        /// <summary>
        /// Applies one server bet echo. The balance and inPlay come from the reply, the seat's
        /// stake is set and the seat button is redrawn. A seat that is not a Button_RT keeps its
        /// dictionary value without a redraw.
        /// </summary>
        public void UIUpdate(ISFSObject dt) {

			int bet = dt.GetInt ("bet");
			int sec = dt.GetInt ("section");
			string seatNo = dt.GetText ("seatno");
			balance = dt.GetInt ("balance");
			UpdateBalance (balance);
			UpdateInPlayChips (dt.GetInt("inplay"));

			seatBetDict[seatNo] = bet;

            if (GameObject.Find(seatNo).GetComponent<Button_RT>())
            {
                var currentObj = GameObject.Find(seatNo).GetComponent<Button_RT>();
                currentObj.valueUpdates(bet, false,false);
            }

        }


        /// <summary>
        /// Nothing happens outside COUNTDOWN, not even the button wipe. Example: on a NORMAL
        /// terminal with balance 200 and inPlay 50, the result is balance 250 and inPlay 0.
        /// </summary>
        public void SendClearRequest(bool betClr=false) {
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
                        // betClr marks chips already sent on a printed ticket. Those are dropped
                        // from inPlay without returning to balance.
                        if(betClr){
                            inPlay = 0;
                            UpdateInPlayChips(inPlay);
                            UpdateBalance(balance);
                        }else{
                            balance += inPlay;
                            inPlay = 0;
                            UpdateInPlayChips(inPlay);
                            UpdateBalance(balance);
                        }
                    break;
                }
                // Clear wipes buttons and dictionaries only, so the money was settled above before
                // it runs.
                Clear();
            }
		}

		/// <summary>
		/// Throws NotEnoughCoinsException when the new chips alone exceed balance. Throws
		/// MaxLimitReachedException when they push the seat's total past 5000. Example: an existing
		/// 4990 plus 20 gives 5010 and throws.
		/// </summary>
		public void ValidateSingleBet(int bet, String seat, bool groupB = false) {

			int currentBetValue = bet;

            if (currentBetValue > balance)
                throw new GameUtil.NotEnoughCoinsException();

            Dictionary<string, int> betDict = groupB ? groupBetDict : seatBetDict;
            if (betDict.ContainsKey(seat))
            {

                currentBetValue += betDict[seat];

            }

			// The cap applies per seat or per group key, not to the whole table.
			if (currentBetValue > 5000)
				throw new GameUtil.MaxLimitReachedException();

		}

		 /// Odd Even validation
        private void ValidateOEBet(int section, bool row, int tab, string name)
        {

			// Chip times five must fit the balance before any seat is checked.
			int curBet = (betChipsController.curSelectedChip * 5);

            if (curBet > balance)
                throw new GameUtil.NotEnoughCoinsException();

            List <string>btList = new List<string> ();
            btList.Clear();
            // Runs the single-bet check on seats "0" to "9", one selected chip each, and rethrows
            // the first failure.
            for (int i = 0; i < 10; i++)
            {
                string b = null;
                if (name == "E")
                {
                    b = (i).ToString();
                    btList.Add(b);
                }
                else
                {
                    b = (i).ToString();
                    btList.Add(b);
                }
            }

            foreach (string bt in btList)
            {
				
				int betValue = betChipsController.curSelectedChip;
                
                try
                {

					ValidateSingleBet(betValue,bt);
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    throw e;
                }
            }
        }

        public void ValidateMultiBet(int section, bool row, int tab, String seatName)
        {
			int curBet =  (betChipsController.curSelectedChip * 10);
		}

        /// <summary>
        /// Throws when no stake fits the balance, which also happens on an empty table. Because the
        /// totals only grow, it throws exactly when the first stake in order already exceeds
        /// balance. Example: balance 25 with a first stake of 30 throws.
        /// </summary>
        public void ValidateDoubleBet()
        {
			int bet = 0;
            List<string> btList = new List<string>();

            foreach (KeyValuePair<string,int> seatBetD in seatBetDict)
            {
                bet += seatBetD.Value;
                if (bet <= balance) {
					btList.Add(seatBetD.Key);
				}

            }
			foreach (KeyValuePair<string,int> groupbetData in groupBetDict)
			{
				bet += groupbetData.Value;
				if (bet <= balance) {
					btList.Add(groupbetData.Key);
				}

			}

			// An empty list means not even one stake could be doubled.
			if (btList.Count <= 0)
				throw new GameUtil.NotEnoughCoinsException();
        }

		/// <summary>
		/// Sums the previous single and group stakes and throws NotEnoughCoinsException when that
		/// total exceeds the current balance.
		/// </summary>
		public void ValidateRebet()
		{
			int currentBet = 0;
			foreach (KeyValuePair<string,int> seatBetD in seatBetDict)
			{
				currentBet += seatBetD.Value;

			}
			int previousBetTotal = 0;
			foreach (KeyValuePair<string,int> seatBetD in previousBet)
			{
				previousBetTotal += seatBetD.Value;

			}
			foreach (KeyValuePair<string,int> groupbetData in groupBetDict)
			{
				currentBet += groupbetData.Value;

			}
			foreach (KeyValuePair<string,int> groupbetData in previousGroupBet)
			{
				previousBetTotal += groupbetData.Value;

			}

			if (previousBetTotal > balance)
				throw new GameUtil.NotEnoughCoinsException();
		}
        
		/// <summary>
		/// Ticks once per second while time is left and the state is COUNTDOWN or STOP_BETTING. A
		/// reset or StopGame that changes the state ends the loop at its next check.
		/// </summary>
		public IEnumerator StartCountdown() {

			while (gameTime > 0 && (gameState == GameState.COUNTDOWN || gameState == GameState.STOP_BETTING)) {

				yield return new WaitForSeconds(1);

				UpdateGameTimer(1,false);

				UpdateTimer(gameTime);
				// Betting closes only when the tick lands exactly on 10 seconds. At that point the
				// state becomes STOP_BETTING, the wheel's idle spin stops and the no-more-bets
				// sound plays.
				if (gameTime <= 10)
					if (gameTime == 10) {

						gameState = GameState.STOP_BETTING;
						switch (deviceType) {
							case GameDeviceType.NORMAL:
							// A NORMAL terminal hands local chips back and wipes the table here.
							// Its bets were already sent by UpdateStopBettingResponse, which set
							// inPlay to 0.
							balance += inPlay; 
							seatBetDict.Clear ();
							inPlay = 0;
							UpdateInPlayChips (inPlay);
							UpdateBalance(balance);
							Clear();
						 	break;
						}
						wheel.StopWheelSpin ();
						PlayMusic (Music.NO_MORE_BET);
					}
				if (gameTime == 4) {
					UpdateStatusMsg(Constants_RT.NO_MORE_PLAY);
				}
				// Reaching zero sets STOP_COUNTDOWN, which ends the loop and lets WaitForGameOver
				// proceed.
				if (gameTime <= 0) {
					gameState = GameState.STOP_COUNTDOWN;
				}

			}
		}

		/// <summary>
		/// Clamps at zero, so gameTime 1 minus 3 seconds gives 0. hide skips the display refresh.
		/// </summary>
		public void UpdateGameTimer(int seconds, bool hide) {

			lock (lock_) {
				gameTime -= seconds;
				if (gameTime < 0)
					gameTime = 0;
				if (!hide)
					UpdateTimer (gameTime);
				               }

		}

		/// <summary>
		/// Locks the table for the spin. It sets STOP_BETTING, shows either the prompt or the
		/// blocker, hides the close button, drops the win tray, empties the result, resets the
		/// wheel and disables clear, double and repeat.
		/// </summary>
		private void DisableUI(bool notification = true)  	{
			DisableInputFields ();
			gameState = GameState.STOP_BETTING;
			if(notification)
				UpdateMsg();
			else {
				Debug.Log("Notification  " + notification);
				EnableBlocker (true);
			}
			UIManager.Instance.header.EnableCloseGameBtn(false);


			infoPanel.OnCloseInfoDialog();
            powerspinImage.gameObject.SetActive(false);
			// Moves the win tray to -250 over one second. Res moves it back to -35 to reveal the
			// result.
			LeanTween.moveLocalY (GetWinImageTray, -250,1);
			Result.transform.parent.gameObject.SetActive (false);
			Result.text = string.Empty;
			wheel.ResetWheel ();
			EnableWinLabel (false);
			infoPanel.OnCloseInfoDialog ();
			UIManager.Instance.EnablePanelContainer ();
			EnablePlayButton (ButtonType.CLEAR, false);
			EnablePlayButton (ButtonType.DOUBLE, false);
			EnablePlayButton (ButtonType.REPEAT, false);
		}

		public void UpdateTxtColor(Image text, Color32 color) {
			if (text != null) {
				LeanTween.color (text.GetComponent<RectTransform> (), color, 0.3f);
			}
		}

		/// <summary>
		/// A Button_RT on the object takes priority. GroupButton_RT is tried only when none is
		/// found.
		/// </summary>
		private void OnUndo(string seatNo, int chip) {
			if (GameObject.Find (seatNo).GetComponent<Button_RT> ()) {

				var undoButton = GameObject.Find (seatNo).GetComponent<Button_RT> ();
				Debug.Log (undoButton.name + " undoButton");
				undoButton.OnUndo (chip);
			} else if (GameObject.Find (seatNo).GetComponent<GroupButton_RT> ()) {
				var undoButton = GameObject.Find (seatNo).GetComponent<GroupButton_RT> ();
				Debug.Log (undoButton.seat + " undoButton group " + chip);
				undoButton.OnUndo (chip);
			}
		}

		/// <summary>
		/// Looks the seat up by object name twice, preferring Button_RT over GroupButton_RT, and
		/// redraws the stake. The win label is hidden first so chips are not shown over the
		/// previous result.
		/// </summary>
		public void UpdateChipsOnSeat(string seatNo, int chip) {

			EnableWinLabel (false);

			if (GameObject.Find (seatNo).GetComponent<Button_RT> ()) {
				
				var currentObj = GameObject.Find (seatNo).GetComponent<Button_RT> ();
				currentObj.valueUpdates (chip,false,false);
			} else if (GameObject.Find (seatNo).GetComponent<GroupButton_RT> ()) {
			 	var currentObj = GameObject.Find (seatNo).GetComponent<GroupButton_RT> ();
					currentObj.valueUpdates (chip,false,false);
			}
		}

		public void ClearGame() {
		
			ClearHistory();
			Clear ();
			Reset ();
		}

		/// <summary>
		/// Resets buttons and dictionaries but leaves balance and inPlay alone, so callers must
		/// settle money before calling it.
		/// </summary>
		public void Clear() {
			ClrAction ();
			for (int i = 0; i < BetButtons.Length; i++)
				BetButtons[i].Clear();
			GroupButton_RT[] objs = FindObjectsOfType<GroupButton_RT>();
			for (int j = 0; j < objs.Length; j++)
				objs[j].Clear();
			seatBetDict.Clear();
			groupBetDict.Clear ();
		}

		/// <summary>
		/// Waits for the local countdown before animating, so the wheel never spins while the timer
		/// still shows time.
		/// </summary>
		private IEnumerator WaitForGameOver(string lucky, float winAmount, float singleWin, float doubleWin, float tripleWin, bool hasWin, float balance) {

			// Checked once per frame. A clock that stops above zero keeps this coroutine waiting
			// until it is stopped.
			while (gameTime > 0) {
				yield return null;

			}

			if (hasWin) {
				UpdateWonChips (winAmount.ToString());

			} else {
				UpdateWonChips (string.Empty);

			}
			StartWheelRotation (lucky, winAmount, singleWin, doubleWin, tripleWin);
		}


		/// <summary>
		/// Starts the spin animation and result display. The lucky number is handed to the wheel as
		/// the original string, to the spin script as an int, and to the result text and highlight
		/// routines.
		/// </summary>
		public  void StartWheelRotation(string luckyNo, float totalWon, float single, float doubleW, float triple) {

			string number = luckyNo;

			// "00" becomes index 37 for the int parse, the spin script and BetButtons. Any other
			// non-numeric value makes int.Parse throw.
			if (number == "00") {
				number = "37";
			}

			int numParsed = (int)int.Parse (number);
			wheel.SpinWheelSeq1 (luckyNo, totalWon);


			audioManager.StartWheelSpin ();
			Debug.Log ("wheelSpinning");


			spinScriptCS.temp = numParsed;
			spinScriptCS.startRotationImmediate (numParsed.ToString (), 1);

			Result.text = " ";
			ShowResultTxt (number, totalWon);


			// The highlight receives the numeric form, so "00" is highlighted as "37".
			StartCoroutine(Highlight(numParsed.ToString(), string.Empty, string.Empty, totalWon, single, doubleW, triple));

		}




		/// <summary>
		/// Waits 3 seconds and then 7 more before highlighting the win. If a Repeat snapshot
		/// exists, the table is cleared and Repeat is re-enabled at that point.
		/// </summary>
		private IEnumerator Highlight(string outer, string mid, string inner, float totalWon, float single, float doubleW, float triple) {

			yield return new WaitForSeconds(3f);
			ScalePowerModeOnSpin(powerSpinMode, powerSpinValue);
			yield return new WaitForSeconds(7f);
			// The clear only acts in COUNTDOWN, so its refund depends on the state the round has
			// reached by then.
			if (previousBet.Count > 0|| previousGroupBet.Count > 0) {
				SendClearRequest ();
				EnablePlayButton (ButtonType.REPEAT, true);
			}
			HighLightWonNumber(outer, totalWon, single, doubleW, triple);
			if (totalWon > 0) { 
				UpdateWonChips (totalWon.ToString(	));
				EnableWinLabel(true);

			}

			ShowPowerModeAfterSpin (powerSpinMode, powerSpinValue);
			ShowSpinHistory();

		}


		/// <summary>
		/// Picks the result sprite and text colour. Numbers in the black array are shown yellow,
		/// red numbers red, and 0 or 00 green. The text is then hidden until Res pops it in.
		/// </summary>
		private void ShowResultTxt(string number, float totalWin = 0) {

			// The index is the parsed number, so "37" needs at least 38 sprites in winImages.
			// Unparsable text falls back to index 0.
			winNumberI.sprite = winImages [ParseString (number)];

			if (number == "37") {
				Debug.Log("37");
				number = "00";
			}	
			for (int i = 0; i < blackButtonID.Length; i++) {
				if (number == blackButtonID [i]) {
					Result.color = Color.yellow;
				}

			}
			for (int i = 0; i < redButtonID.Length; i++) {
				if (number == redButtonID [i]) {
					Result.color = Color.red;
				}

			}

			if (number == "0" || number == "00" || number == "37") {
				Result.color = Color.green;
			}
			Result.gameObject.SetActive(false);
			Result.text = number;
			EnableWinLabel(false);

			StartCoroutine(Res(number, totalWin));
		}

		/// <summary>
		/// TryParse leaves 0 in the out value on failure, so any non-numeric string maps to 0.
		/// </summary>
		private static int ParseString(string data) {

			int luckyNumber;
			int.TryParse(data, out luckyNumber);
			return luckyNumber;
		}

		/// <summary>
		/// Reveals the result after the wheel. With no win, the table is cleared first. Then the
		/// number's sound plays, the tray slides in, the marker moves onto the winning button, a
		/// colour sound plays and the result text pops in.
		/// </summary>
		private IEnumerator Res(string number, float totalWon = 0f) {


			// The first wait uses real time and ignores Time.timeScale. The second second is
			// scaled.
			yield return new WaitForSecondsRealtime(8f);
			yield return new WaitForSeconds(1f);
			if (totalWon <= 0) {
				ClearBtnPressed (); 
			}
			if (number == "00") {
				number = "37";
			}
			audioManager.PlayNumberSounds(int.Parse(number));
			powerspinImage.color = new Color(255, 255, 255, 0);
			// The marker is placed once the tray has finished moving in.
			LeanTween.moveLocalY(GetWinImageTray, -35, 1).setOnComplete(()=> {
				winMarker.SetActive (true);
				Result.transform.parent.gameObject.SetActive (true);
				if (number == "00") {
					number = "37";
				}
				Debug.Log(number);
				// BetButtons must be ordered by number, with index 37 for "00".
				winMarker.transform.parent = BetButtons[int.Parse(number)].transform;
				winMarker.transform.localPosition = new Vector3(0, 0 ,0);
				// Setting Transform.parent keeps the world position. The marker therefore stays
				// over the button after being moved under the container's parent.
				winMarker.transform.parent = buttonContainer.parent;
			});

			audioManager.wheelSpinSound.Stop();
			yield return new WaitForSeconds(1f);
			for (int i = 0; i < blackButtonID.Length; i++) {
				if (number == blackButtonID [i]) {
					PlayMusic (Music.BLACK);
				}

			}
			for (int i = 0; i < redButtonID.Length; i++) {
				if (number == redButtonID [i]) {
					PlayMusic (Music.RED);
				}

			}

			if (number == "0" || number=="37") {
				PlayMusic (Music.GREEN);
			}
            if (!powerSpinMode)
			{
				powerSpinValue = 1;
			} else {
				// Power values start at 1, so value 1 shows the first sprite.
				powerspinImage.sprite = powerSpinImages[powerSpinValue - 1];
				powerspinImage.color = new Color(255, 255, 255, 255);
                powerspinImage.gameObject.SetActive(true);
			}

			LeanTween.cancel(Result.gameObject);
			// The scale is set to zero instantly, then the text grows to full size over 0.3
			// seconds. Cancelling first stops an earlier tween from fighting this one.
			LeanTween.scale (Result.gameObject, new Vector3 (0, 0, 0), 0f).setOnComplete(()=>{
				Result.gameObject.SetActive(true);
				LeanTween.scale (Result.gameObject,new Vector3(1,1,1),0.3f);
			});

			UpdateBalance(balance);
			UpdateInPlayChips(inPlay);

		}

		public void ClearHistory() {

			scoreCard.Reset();
			spinHistoryDict.Clear();
		}

		public void Reset() {

			betChipsController.ResetChips ();
		}

		/// <summary>
		/// Stopping all coroutines ends the countdown, the game-over wait and any pending highlight
		/// or reveal together.
		/// </summary>
		public void StopGame() {

			wheel.ResetWheel();
			StopAllCoroutines();
			audioManager.StopWheelSpin();
			audioManager.Mute(true);
			gameState = GameState.STOP_COUNTDOWN;
		}

		/// <summary>
		/// Requests today's ticket results for this user, game and timer index, then LoadData
		/// rebuilds the history and prints according to printType.
		/// </summary>
		public void LoadHistory(PrinterComponents.PrintType printType) {

			DateTime time = new DateTime(1970, 1, 1);
			DateTime time2 = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
			TimeSpan span = (time2 - time);
			// Milliseconds from the Unix epoch to local midnight today, as a whole number with no
			// decimals. It is used as both fromDate and toDate.
			string fromDate = span.TotalMilliseconds.ToString("####");

			// The UTC time is formatted with the invariant culture, so digits and separators do
			// not change with device locale.
			string timezz = System.DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture);

			string urlMain = GameController.baseURL + "printerGameResultREST/index?username=" + (GameController.Instance.userName) + "&game=" + gameID +"&gametype="+UIManager.Instance.gameTimerIndex+
                "&fromDate=" + (fromDate) + "&toDate=" + (fromDate)+"&time="+timezz;
            Debug.Log(urlMain);
            StartCoroutine(LoadData(urlMain,printType));
		}

		/// <summary>
		/// Returns the response text only once the request has finished, otherwise "not loaded".
		/// LoadData calls it after its wait loop.
		/// </summary>
		string jsonData(WWW url) {
		
			if (url.isDone){ 
				return url.text;
			}
			else {
				return "not loaded";
			}

		}

		/// <summary>
		/// Yields each frame until the request completes, then parses the JSON and replaces the
		/// shared gameHistory with one entry per ticket. Any field of the wrong JSON type makes its
		/// cast throw and ends the coroutine.
		/// </summary>
		IEnumerator LoadData(string url, PrinterComponents.PrintType printType) {
		
			string data = string.Empty;
			WWW www = new WWW (url);
			while (!www.isDone)
            {
				yield return null;
            }
			data = jsonData(www);
			LitJson.JsonData jd = LitJson.JsonMapper.ToObject(data);

			// The list is cleared only after parsing succeeds, so a failed parse leaves the old
			// history in place.
			LitJson.JsonData d= jd["data"];
			GameController.Instance.gameHistory.Clear();
			for (int i = 0; i < d.Count; i++) {
				int tId = (int)d[i]["ticketId"];
				int pCs = (int)d[i]["playedChips"];
				int wCs = (int)d[i]["winChips"];
				bool claimedd = (bool)d[i]["claimed"];
				int gameIdd = (int)d [i] ["gameId"];
				double comm = (double)d[i]["stokezPoints"];
				string LN = (string)d[i]["luckyNo"];
				int PSV = (int)d[i]["bonusSpinVal"];
				string drawTime = nextSpinHis;
				string ticketTime = (string)d[i]["ticketTime"];
				bool canceled = (bool)d[i]["cancelled"];
				bool hasBonus = (bool)d[i]["bonusSpin"];
                int sPoint = (int)d[i]["startChips"];
                int ePoint = (int)d[i]["endChips"];

                List<Bets> single = new List<Bets>();
				List<Bets> multi = new List<Bets>();
				List<Bets> outer = new List<Bets>();
				List<GroupBets> groupBetsL = new List<GroupBets>();

				string gameID;
				gameID = gameIdd.ToString ();
				// Splits the ID in half around gameIDMark in the same way as UpdateRoomID. This
				// local gameID hides the field inside the loop.
				int mid = gameID.Length / 2;
				string leftHalf = gameID.Substring (0, mid);
				string rightHalf = gameID.Substring (mid, gameID.Length-mid);
				gameID = leftHalf + gameIDMark + rightHalf;

				for (int b = 0; b < d[i] ["bets"].Count; b++) {
					
					string seatN = (string) d[i]["bets"][b]["seatNo"];
					int chips = (int) d[i]["bets"][b]["chips"];
					Debug.Log(d[i]["bets"][b]);
					double pPrize = (double)d[i]["bets"][b]["prize"];
					Bets tet = new Bets(seatN,chips,pPrize);

					// Bets are grouped by seat text length: one character goes into single, two
					// into multi and three into outer. Longer seat names are dropped.
					if (seatN.Length == 1) {

						single.Add (tet);
					} else if (seatN.Length == 2) {

						multi.Add (tet);
					} else if (seatN.Length == 3) {

						outer.Add (tet);
					} 
				}
				// Sorts by string comparison, not by number.
				single.Sort (delegate(Bets x, Bets y) {
					return x.seatNo.CompareTo(y.seatNo);
				});
				multi.Sort (delegate(Bets x, Bets y) {
					return x.seatNo.CompareTo(y.seatNo);
				});
				outer.Sort (delegate(Bets x, Bets y) {
					return x.seatNo.CompareTo(y.seatNo);
				});
				for (int b = 0; b < d[i] ["groupBets"].Count; b++) {
					string groupN = (string)d[i]["groupBets"][b]["group"];
					string seatN = (string)d[i]["groupBets"][b]["seatNo"];
					int chips = (int)d[i]["groupBets"][b]["chips"];
					double pPrize = (double)d[i]["groupBets"][b]["prize"];
					GroupBets eb = new GroupBets (groupN, seatN,chips, pPrize);

					groupBetsL.Add (eb);
					
				}

				GameHistory addgh = new GameHistory(gameID,pCs,wCs,claimedd,tId,single,multi, outer ,LN,PSV,drawTime,ticketTime, canceled,comm, groupBetsL, hasBonus,sPoint,ePoint);

				GameController.Instance.gameHistory.Add (addgh);
			
			}
			// BETSAVED prints the ticket matching the ticketID field. AUTO_CLAIM prints every
			// entry of this game. ALL_CLAIM prints the tickets listed in allClaimTickets.
			if (UIManager.Instance.printTicket) {
				if (printType == PrinterComponents.PrintType.BETSAVED) {
					foreach (GameUtil.GameHistory m in GameController.Instance.gameHistory) {
						if (m.ticketId.ToString () == ticketID) {
							UIManager.Instance.printJob.CreateData (m, printType,0);
						}
					}
				}
				else if (printType == PrinterComponents.PrintType.AUTO_CLAIM) {
					PrintTickets (printType);	
				}
				else if (printType == PrinterComponents.PrintType.ALL_CLAIM) {
					PrintAllTickets (printType);
				}
			}
		}

		/// <summary>
		/// Prints each history entry whose gameId equals the field gameID, numbering them by match
		/// order from 0.
		/// </summary>
		private void PrintTickets(PrinterComponents.PrintType printType) {
			int curPosition = 0;
			foreach (var m in GameController.Instance.gameHistory)
			{
				if (m.gameId == gameID) {
					UIManager.Instance.printJob.CreateData (m, printType, curPosition);
					curPosition++;
				}
			}

		}

		/// <summary>
		/// The print position is the ticket's index in allClaimTickets, so a ticket missing from
		/// the history leaves a gap in the positions.
		/// </summary>
		private void PrintAllTickets(PrinterComponents.PrintType printType) {

			for (int i = 0; i < allClaimTickets.Count; i++) {
				foreach (var m in GameController.Instance.gameHistory) {
					if (m.ticketId == allClaimTickets[i]) {
						UIManager.Instance.printJob.CreateData (m, printType, i);
					}
				}
			}

		}

		/// <summary>
		/// Re-enables the info button after a clear or reset.
		/// </summary>
		public void ClrAction() {
			EnablePlayButton (ButtonType.INFO, true);
		}


	}
}
