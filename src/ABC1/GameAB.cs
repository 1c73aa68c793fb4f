/*
 * Runs a round-based card betting table. Server responses come in through the Update*Response
 * methods; player actions go through the Send* methods, which check balance and per-seat limits,
 * then change seatBetDict, groupBetDict, balance and inPlay locally. SendAllBetRequest packs both
 * dictionaries into one bet array, sent at stop betting on a NORMAL device or from the Bet button
 * on a PRINT one. StartCountdown ticks gameTime down each second, moving gameState from COUNTDOWN
 * to STOP_BETTING and STOP_COUNTDOWN; the lucky response waits for zero, deals the result card,
 * highlights the win and reopens betting. InitGame must run first, since it creates the bet
 * dictionaries.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X;
using GameUtil;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Threading;
using System.Globalization;
using LitJson;
using Aptitude;
using PrinterComponents;
using Constants_AB = AB1.Constants_DC_AB;
using Windialog_AB = RT3.Windialog_RT3;
namespace ABC1
{
	/// <summary>
	/// The attribute makes Unity add an AudioManager_AB to the same GameObject, so the audioManager
	/// getter below, which calls GetComponent on every access, finds one.
	/// </summary>
	[RequireComponent(typeof(AudioManager_AB))]
	public class GameAB : MonoBehaviour, GameCentre
	{
		/// <summary>
		/// Taken only by UpdateGameTimer around the decrement of gameTime; every other read or
		/// write of gameTime runs without it.
		/// </summary>
		readonly object lock_ = new object();
		/// <summary>
		/// Static, so the list is shared by every GameAB instance; DisableInputFields, ClrAction
		/// and Highlight walk it to clear or lock the single-seat buttons.
		/// </summary>
		public static List<BetButtonAB> betButtons = new List<BetButtonAB>();

		/// <summary>
		/// Keyed by position in the server's history list (0, 1, 2, ...); ShowSpinHistory uses that
		/// key as the row index into gamePlayHis, and UpdateGamePlayHistory ignores keys of 10 and
		/// above.
		/// </summary>
		Dictionary<int,SpinHistory> spinHistoryDict = new Dictionary<int,SpinHistory>();
		/// <summary>
		/// Group bets keyed by the name of the group button's GameObject, value the total chips on
		/// it; SendAllBetRequest looks the button up with GameObject.Find(key), so the key must
		/// name a live object.
		/// </summary>
		public Dictionary<string,int> groupBetDict = new Dictionary<string, int>();
		/// <summary>
		/// Snapshot of the last round's group bets, filled by EnableBettingState and
		/// SendAllBetRequest and replayed by SendRebetRequest.
		/// </summary>
		public Dictionary<string,int> previousGroupBet = new Dictionary<string, int>();
		/// <summary>
		/// UpdateDeleteResponse removes the entry whose ticketID matches a cancelled ticket.
		/// </summary>
		public LinkedList<MultiBet> multiBetHistory = new LinkedList<MultiBet>();
		/// <summary>
		/// Ticket ids printed by PrintAllTickets, in this list's order; the list index becomes the
		/// print position.
		/// </summary>
		public List<int> allClaimTickets = new List<int>();
		public static List<GroupButtonAB> grpBetButtons = new List<GroupButtonAB>();
		/// <summary>
		/// Gates every Send* bet method: only COUNTDOWN accepts bets. PlayMusic stays silent while
		/// the state is OFF.
		/// </summary>
		GameState gameState;
		GameDeviceType deviceType;
		/// <summary>
		/// SESSION while bets are open, SPINNING from the lucky response on; UpdateResetResponse
		/// applies a reset at once only in SESSION (or at zero time) and otherwise keeps it for
		/// PopulateResetData.
		/// </summary>
		GameSpinState gameSpinState;
		public InfoPanelType infoPanelType = InfoPanelType.UNIQUE;

		/// <summary>
		/// Fetched on each access rather than cached, so it always reflects the component currently
		/// on the GameObject.
		/// </summary>
		internal AudioManager_AB audioManager
		{
			get
			{
				return GetComponent<AudioManager_AB>();
			}
		}

		[HideInInspector]
		public int curChip {get;set;}

		/// <summary>
		/// Chips currently on the table as tracked locally; every local bet moves the same amount
		/// from balance to inPlay, and a clear moves it back.
		/// </summary>
		public int inPlay {get;set;}

		/// <summary>
		/// Seconds left in the current round; StartCountdown lowers it by one each second and
		/// UpdateGameTimer clamps it at zero.
		/// </summary>
		int gameTime;
		/// <summary>
		/// Full round length; UpdateTimer divides the elapsed time by it to get the timer bar
		/// fraction.
		/// </summary>
		public int totalGameTime;
		public string gameName;
		public int gameTimeR {get{return gameTime;} set{gameTime = value;}}
		public string gameNameR {get{return gameName;}}
		public string gameID;
		/// <summary>
		/// Inserted into the middle of room ids by UpdateRoomID and into ticket game ids by
		/// LoadData.
		/// </summary>
		public string gameIDMark;
		[HideInInspector]
		public string nextSpin;
		[HideInInspector]
		public string nextSpinHis;
		[HideInInspector]
		public string ticketID;

		[Space]
		public Color normalColor,lastchanceColor,noBetColor;
		/// <summary>
		/// Set by UpdateInitResponse; a seat key's length picks the limit (1 character single, 2
		/// double, 3 triple) in every validation and in SendDoubleRequest, SendTripleRequest and
		/// SendRandomBetRequest.
		/// </summary>
		private int singleBetLimit, doubleBetLimit, tripleBetLimit;

		#region PUBLIC_NONSERIALIZED_VARS
		/// <summary>
		/// Single-seat bets keyed by the seat's GameObject name, value the total chips on that
		/// seat; created by InitGame, so no bet path works before InitGame runs.
		/// </summary>
		public Dictionary<string, int> seatBetDict	{get;set;}
		/// <summary>
		/// Snapshot of the last round's single-seat bets, replayed by SendRebetRequest.
		/// </summary>
		public Dictionary<string, int> previousBet {get;set;}

		/// <summary>
		/// Set by UpdateLuckyResponse; Highlight forces powerSpinValue to 1 when the mode is off.
		/// </summary>
		public bool powerSpinMode {get;set;}

		/// <summary>
		/// Used as powerSpinImg[powerSpinValue - 1], so 1 selects the first sprite and the value
		/// must be at least 1 when the mode is on.
		/// </summary>
		public int powerSpinValue {get;set;}


		#endregion

		#region INTERFACE_REQUIRED_FIELDS
		/// <summary>
		/// Reads and writes go straight to GameController.Instance.playerBalance, so every local
		/// bet, refund and win adjustment here changes the shared controller value.
		/// </summary>
		public float balance
		{
			get{
				return GameController.Instance.playerBalance;
			}
			set{
				GameController.Instance.playerBalance = value;
			}
		}
		#endregion

		public Text gameVersion,balanceTxt;
		public Button clearBtn, rebetBtn, infoBtn, doubleUpBtn, betBtn;
		public Text winTxt,winNameTxt,txtInPlay;
		public Image timerBg;
		public Text txtTimer;
		[Space]
		public GameObject instructionPanel;
		public Text txtMsg,txtRoomID;
		public Image ButtonBlocker;
		/// <summary>
		/// Each history row uses child 0 as the suit Image (whose own child 0 is the bonus marker),
		/// child 1 as the side label and child 2 as the time; ClearHistory writes rows 0 to 9, so
		/// ten rows are needed.
		/// </summary>
		public Transform[] gamePlayHis;
		public BetChipContainer_AB betChipsController;
		public InfoPanel infoPanel;
		public GameObject betSlotInfoLayer;
		public Windialog_AB winDialog;
		public Text currentDate;
		public Text currentTime;
		public float totalBetWinChips {get;set;}
		public CardDealer cardDealer;
		/// <summary>
		/// Indexed by bonus value minus one in UpdateGamePlayHistory and Highlight.
		/// </summary>
		public Sprite[] powerSpinImg;
		public Image powerspinImage;
		[Space]
		public Sprite[] spadeSprites;
		public Sprite[] heartSprites;
		public Sprite[] clubSprites;
		public Sprite[] diamondSprites;

		[Space]
		[Header("Printer Components")]
		public GameObject drawTimePanel;
		public Text drawTime;
		[Space]
		public Sprite rulesPage;
	
		public GameObject balanceAnim;
		public ParticleSystem coinPS;

		/// <summary>
		/// The running message coroutine, kept so UpdateStatusMsg can stop it before showing a new
		/// message.
		/// </summary>
		IEnumerator messageIenum;
		/// <summary>
		/// A reset that arrived while the result was still playing; WaitForGameOver applies it
		/// through PopulateResetData once the result is shown.
		/// </summary>
		ResetData resetData;
		/// <summary>
		/// True from the init response until the first lucky response; while it holds,
		/// UpdateResetResponse reopens betting itself, since no result has yet scheduled
		/// EnableBettingState.
		/// </summary>
		bool firstGame = false;
		/// <summary>
		/// Set by UpdateBetResponse and read by StartCountdown at three seconds to show accepted or
		/// not accepted on a NORMAL device.
		/// </summary>
		bool betSaved;

		/// <summary>
		/// Kept so a new countdown or result wait can stop the earlier one before starting.
		/// </summary>
		IEnumerator countdownTimerCo,waitForGame;

		void Start()
		{
			// The version label is filled but left hidden.
			gameVersion.gameObject.SetActive (false);
			UpdateGameVersion ();
			EnableWinLabel(false);
		}

		void UpdateGameVersion ()
		{
			gameVersion.text = "V " + Application.version;
		}

		/// <summary>
		/// Refreshes the date and clock each frame. In keyboard mode, bet-button input fields are
		/// locked whenever nothing or a non-InputField is selected, and shortcuts are read only
		/// during COUNTDOWN with something selected.
		/// </summary>
		void Update()
		{
			currentDate.text = DateTime.Now.ToString("dd-MM-yyyy");
			currentTime.text = DateTime.Now.ToString("hh:mm:ss tt");
			if (UIManager.Instance.inputType == InputType.KEYBOARD) {
				if (EventSystem.current.currentSelectedGameObject != null) {
					if (!EventSystem.current.currentSelectedGameObject.gameObject.GetComponent<InputField> ()) {
						DisableInputFields ();
					}
					if (gameState == GameState.COUNTDOWN) {
						UpdateKeyMapping ();
					}
				} else {
					DisableInputFields ();
				}
			}
			currentDate.text = DateTime.Now.ToString("dd-MM-yyyy");
			currentTime.text = DateTime.Now.ToString("hh:mm:ss tt");
		}

		/// <summary>
		/// Only one key is handled per frame because of the else-if chain. Arrow keys follow
		/// Unity's navigation from the selected Selectable and call numberSelection only when the
		/// neighbour has a BetButtonAB; otherwise the key does nothing.
		/// </summary>
		void UpdateKeyMapping()
		{
			// Update left key
			if(Input.GetKeyUp( KeyCode.LeftArrow  ))
			{
				Selectable next = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnLeft();
				if(next!=null && next.GetComponent<BetButtonAB>() )
				{
					next.GetComponent<BetButtonAB>().numberSelection();
				}
			}
			else if(Input.GetKeyUp( KeyCode.RightArrow  ))
			{
				Selectable next = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnRight();
				if(next!=null && next.GetComponent<BetButtonAB>() )
				{
					next.GetComponent<BetButtonAB>().numberSelection();
				}
			}
			else if(Input.GetKeyUp( KeyCode.UpArrow  ))
			{
				Selectable next = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnUp();
				if(next!=null && next.GetComponent<BetButtonAB>() )
				{
					next.GetComponent<BetButtonAB>().numberSelection();
				}
			}
			else if(Input.GetKeyUp( KeyCode.DownArrow ))
			{
				Selectable next = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnDown();
				if(next!=null && next.GetComponent<BetButtonAB>() )
				{
					next.GetComponent<BetButtonAB>().numberSelection();
				}
			}
			else if(Input.GetKeyUp( KeyCode.C ))
			{
				ClearBtnPressed();
			}
			else if(Input.GetKeyUp(KeyCode.D))
			{
				DoubleBtnPressed();
			}
			else if(Input.GetKeyUp( KeyCode.R ))
			{
				RepeatBtnPressed();
			}
			else if(Input.GetKeyUp(KeyCode.I) )
			{
				InfoBtnPressed();
			}
			else if(Input.GetKeyUp( KeyCode.Escape ))
			{
				// quit to main menu....
				if(infoPanel.gameObject.activeSelf)
				{
					infoPanel.gameObject.SetActive(false);
				}
				else
				{
					Quit();
				}
			}
		}

		/// <summary>
		/// Leaving is handed to the header's CloseGame.
		/// </summary>
		void Quit()
		{
			// do end game stuffs....
			UIManager.Instance.header.CloseGame();
		}

		public void DisableInputFields()
		{
			foreach(BetButtonAB item in betButtons)
			{
				item.DisableInputField();
			}
		}

		/// <summary>
		/// Must run before any bet or response method, because it creates seatBetDict, groupBetDict
		/// and both snapshot dictionaries. Listeners are added with AddListener, which appends, so
		/// each call adds another handler to each button.
		/// </summary>
		public void InitGame(string gID,GameDeviceType gt)
		{
			audioManager.Mute(UIManager.Instance.muteB);
			gameSpinState = GameSpinState.SESSION;
			deviceType = gt;
			gameID = gID;

			// A NORMAL device sends bets by itself at stop betting (UpdateStopBettingResponse), so
			// only a PRINT device shows the Bet button.
			switch (deviceType) {
			case GameDeviceType.NORMAL:
				betBtn.gameObject.SetActive (false);
				break;
			case GameDeviceType.PRINT:
				betBtn.gameObject.SetActive (true);
				break;
			}
			drawTimePanel.SetActive (true);
			seatBetDict = new Dictionary<string, int>();

			groupBetDict = new Dictionary<string, int>();

			previousBet = new Dictionary<string, int>();
            previousGroupBet = new Dictionary<string, int>();

            balanceAnim.SetActive(false);

			coinPS.gameObject.SetActive (false);
			infoPanel.gameObject.SetActive(false);

			// Button event subscription
			clearBtn.onClick.AddListener(()=>{
				PlayMusic(Music.INFO);
				ClearBtnPressed();
			});

			rebetBtn.onClick.AddListener(()=>{
				PlayMusic(Music.INFO);
				RepeatBtnPressed();
			});

			doubleUpBtn.onClick.AddListener(()=>{
				PlayMusic(Music.INFO);
				DoubleBtnPressed();
			});

			infoBtn.onClick.AddListener(()=>{
				PlayMusic(Music.INFO);
				InfoBtnPressed();
			});

			betBtn.onClick.AddListener (() => {
				OnBetBtnClick ();
				PlayMusic (Music.CHIPS);
			});

			EnablePlayButton (ButtonType.CLEAR,false);
			EnablePlayButton (ButtonType.REPEAT,false);;
			EnablePlayButton (ButtonType.DOUBLE,false);;
			EnablePlayButton (ButtonType.TRIPLE,false);;
			EnablePlayButton (ButtonType.BET,false);;

			powerspinImage.gameObject.SetActive(false);

			HideMsg();

			// Reset the slots no need to destroy
			betChipsController.ResetChips();
			betChipsController.SelectChip(0);

			// Win dialog panel disable at first
			if(winDialog)
				winDialog.DisablePanel();
			
			DisableInputFields();
		}

		// all error listeners come here.....
		public void OnError(System.Exception e)
		{
			if(e is MaxLimitReachedException)
			{
				UpdateStatusMsg(Constants_AB.MAX_LIMIT_REACHED);
				UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT,Constants_AB.MAX_LIMIT_REACHED);
			}
			else
			{
				UpdateStatusMsg(Constants_AB.NOT_ENOUGH_POINTS);
				UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT,"NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT OR CONTACT ADMINISTATOR");
			}
		}

		/// <summary>
		/// UNIQUE closes this game's own info panel; COMMON hands control back to the shared panel
		/// container.
		/// </summary>
		public void OnCloseInfoDialog()
		{
			switch (infoPanelType) {
			case InfoPanelType.UNIQUE:
				infoPanel.GetComponent<InfoPanel>().OnCloseInfoDialog();
				break;
			case InfoPanelType.COMMON:
				UIManager.Instance.EnablePanelContainer();
				break;
			}
		}

		/// <summary>
		/// UNIQUE opens this game's panel for gameID; COMMON opens the shared panel with rulesPage.
		/// </summary>
		public void OnInfoPressed()
		{
			switch (infoPanelType) {
			case InfoPanelType.UNIQUE:
				infoPanel.EnablePanel(true,gameID);
				break;
			case InfoPanelType.COMMON:
				UIManager.Instance.EnableInfoPanel(gameID, rulesPage);
				break;
			}
		}



		/// <summary>
		/// The bets are sent before the clear because Clear empties the dictionaries
		/// SendAllBetRequest reads. The clear passes betClr true, so on a PRINT device inPlay is
		/// dropped without going back to balance.
		/// </summary>
		public void OnBetBtnClick()
		{
			SendAllBetRequest ();

			SendClearRequest (true);
		}
		#region PUBLIC_FUNCTIONS

		/// <summary>
		/// Enables the play button.
		/// </summary>
		/// <param name="bttonType">Bttons type.</param>
		/// <param name="enable">If set to <c>true</c> enable.</param>
		public void EnablePlayButton(ButtonType bttonType, bool enable)
		{
			// Button types with no case here, such as TRIPLE, leave every button unchanged.
			switch(bttonType)
			{
			case ButtonType.CLEAR:
				clearBtn.interactable = enable;
				break;
			case ButtonType.DOUBLE:
				doubleUpBtn.interactable = enable;
				break;
			case ButtonType.INFO:
				infoBtn.interactable = enable;
				break;
			case ButtonType.REPEAT:
				rebetBtn.interactable = enable;
				break;
			case ButtonType.BET:
				betBtn.interactable = enable;
				break;
			}
		}

		/// <summary>
		/// Shows the next draw time on the printer panel's draw-time text.
		/// </summary>
		void UpdateNextSpinTxt(string data)
		{
			drawTime.text = data;
		}

		/// <summary>
		/// Stopping the previous coroutine keeps its three-second timer from hiding this newer
		/// message early.
		/// </summary>
		public void UpdateStatusMsg(string msg)
		{
			if(messageIenum != null)
				StopCoroutine(messageIenum);
			txtMsg.text = msg;
			messageIenum = ShowInstructionPanel();
			StartCoroutine(messageIenum);
		}

		/// <summary>
		/// Slides the panel to the origin and scales it to full size over 0.15 seconds, then hides
		/// it after three seconds.
		/// </summary>
		IEnumerator ShowInstructionPanel()
		{
			LeanTween.moveLocal(instructionPanel,new Vector3(0,0,0),0.15f);
			LeanTween.scale(instructionPanel,new Vector3(1,1,1),0.15f);
			yield return new WaitForSeconds(3);
			HideMsg();
		}

		void HideMsg()
		{
			// Moves the panel by half its size into the negative quadrant while scaling to zero; a
			// 400 by 100 panel goes to (-200, -50).
			Vector3 v3 = new Vector3((instructionPanel.GetComponent<RectTransform>().sizeDelta.x / 2) * -1,(instructionPanel.GetComponent<RectTransform>().sizeDelta.y / 2) * -1,0);
			LeanTween.moveLocal(instructionPanel,v3,0.15f);
			LeanTween.scale(instructionPanel,Vector2.zero,0.15f);
		}

		/// <summary>
		/// Updates the game play history.
		/// </summary>
		/// <param name="index">Index.</param>
		/// <param name="data">Data.</param>
		public void UpdateGamePlayHistory(int index,string data,int bonus,string time,bool isWon)
		{
			if (index < 10) {
				if (data.Length > 0) {
					if (data.Length >= 3) {
						int num = int.Parse (data.Substring (0, 1));
						int colour = int.Parse (data.Substring (1, 1));
						int card = int.Parse (data.Substring (2, 1));
						// A four-character string reads two card digits; "0312" gives label A,
						// colour 3 (clubs) and card 12, which becomes index 11 below.
						if (data.Length == 4) {
							// its for A number hence two digit 11
							card = int.Parse (data.Substring (2, 2));
						}
						// Card numbers are 1-based and the sprite arrays 0-based; 0 is kept as 0
						// rather than becoming -1.
						card = card == 0 ? 0 : card - 1;
						Sprite suit = null;
						switch (colour) {
						case 0:
							suit = heartSprites [card];
							break;
						case 1:
							suit = spadeSprites [card];
							break;
						case 2:
							suit = diamondSprites [card];
							break;
						case 3:
							suit = clubSprites [card];
							break;
						// An unknown colour digit leaves suit null, which clears the row's sprite.
						default:
							break;
						}
						gamePlayHis [index].GetChild (0).GetComponent<Image> ().sprite = suit;
						gamePlayHis [index].GetChild (1).GetComponent<Text> ().text = num == 1 ? "B" : "A";
					}
				}
				gamePlayHis [index].GetChild (2).GetComponent<Text> ().text = time;
				// The bonus marker shows only for bonus above 1 with player bonus on; the sprite
				// is still set from powerSpinImg[bonus - 1], so bonus must be at least 1
				// (ClearHistory passes 1).
				gamePlayHis [index].GetChild (0).GetChild (0).gameObject.SetActive (bonus > 1 && GameController.Instance.playerBonus);
				gamePlayHis [index].GetChild (0).GetChild (0).GetComponent<Image> ().sprite = powerSpinImg [bonus - 1];
			}
		}
		#endregion

		#region UI_CONTROLS
		/// <summary>
		/// Input fields are locked before the clear so no half-typed amount stays editable on an
		/// emptied seat.
		/// </summary>
		public void ClearBtnPressed()
		{
			DisableInputFields();
			SendClearRequest();
		}

		/// <summary>
		/// Any validation failure is routed to OnError, which shows the matching message and popup.
		/// </summary>
		public void RepeatBtnPressed()
		{
			SendRebetRequest(OnError);
		}

		public void InfoBtnPressed()
		{
			switch (infoPanelType) {
			case InfoPanelType.UNIQUE:
				infoPanel.GetComponent<InfoPanel>().OnInfoPressed();
				break;
			case InfoPanelType.COMMON:
				UIManager.Instance.EnableInfoPanel(gameID, rulesPage);
				break;
			}
		}

		public void DoubleBtnPressed()
		{
			SendDoubleRequest(OnError);
		}

		/// <summary>
		/// Inserts gameIDMark in the middle of the id: "12345" splits at index 2 into "12" and
		/// "345" with the mark between them. Ids under two characters get the mark appended.
		/// </summary>
		public void UpdateRoomID(string roomid)
		{
			if(roomid.Length >= 2)
			{
				int index = roomid.Length / 2;
				string ful = roomid.Substring(0,index);
				string next = roomid.Substring(index,roomid.Length - index);
				roomid = ful + gameIDMark + next;
			}
			else
			{
				roomid = roomid + gameIDMark;

			}
			if(txtRoomID)
			{
				txtRoomID.text = roomid;
			}
		}

		/// <summary>
		/// The bar shows the remaining share of the round: with totalGameTime 60 and sec 15,
		/// elapsed is 45, the fraction 0.75 and the fill 0.25.
		/// </summary>
		public void UpdateTimer(int sec)
		{
			txtTimer.text = sec.ToString ("D2");
			if (sec <= 15 && sec > 5) {
				txtTimer.color = lastchanceColor;
				// The outline is switched on only for the final five seconds.
				txtTimer.GetComponent<Outline> ().enabled = false;
			} else if (sec <= 5) {
				txtTimer.color = noBetColor;
				txtTimer.GetComponent<Outline> ().enabled = true;
			} else {
				txtTimer.color = normalColor;
				txtTimer.GetComponent<Outline> ().enabled = false;
			}
			float updatedTime = totalGameTime - sec;
			UpdateTimerBar (updatedTime / totalGameTime);
		}

		public void UpdateTimerBar(float time)
		{
			// Fill is one minus elapsed fraction, so 0 gives a full bar and 1 an empty one.
			timerBg.fillAmount = 1.0f - time;
		}

		public void UpdateInPlayChips(int inp)
		{
			txtInPlay.text = Convert.ToString(inp);
		}

		public void UpdateWonChips(string chips)
		{
			winTxt.text = chips;
		}

		public void EnableWinLabel(bool enable)
		{
			winTxt.gameObject.SetActive(enable);
		}

		/// <summary>
		/// STOP_BETTING raises the blocker over the table; COUNTDOWN lowers it and prompts for
		/// chips. Other states change nothing.
		/// </summary>
		public void UpdateMsg()
		{
			switch (gameState) {
			case GameState.STOP_BETTING:
				EnableBlocker (true);
				PlayMusic (Music.NO_MORE_BET);
				break;
			case GameState.COUNTDOWN:
				UpdateStatusMsg(Constants_AB.PLACE_YOUR_CHIPS);
				PlayMusic (Music.PLACE_BETS);
				EnableBlocker (false);
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Reopens betting for a new round. It is also called by name through Invoke in
		/// HighlightWonNumber, so renaming it breaks that call without a compile error.
		/// </summary>
		void EnableBettingState()
		{
			// The current bets are copied into the snapshots before the dictionaries are cleared,
			// so Repeat can replay them next round.
			if (seatBetDict.Count > 0) {
				EnablePlayButton (ButtonType.REPEAT, true);
				previousBet.Clear ();
				foreach (KeyValuePair<string, int> data in seatBetDict) {
					previousBet.Add (data.Key, data.Value);
				}
			}

			if (groupBetDict.Count > 0) {
				EnablePlayButton (ButtonType.REPEAT, true);
				previousGroupBet.Clear();
				foreach(KeyValuePair<string,int> data in groupBetDict)
				{
					previousGroupBet.Add(data.Key,data.Value);
				}
			}

			UpdateBalance (balance);
			// inPlay is zeroed without adding it back to balance: the round's bets are already
			// settled by this point.
			inPlay = 0;
			UpdateMsg();
			// ClrAction runs while the dictionaries still hold the old bets; they are cleared on
			// the next two lines.
			ClrAction();
			seatBetDict.Clear ();
			groupBetDict.Clear ();
			UpdateInPlayChips(inPlay);
			ShowPowerModeOnReset(powerSpinMode,powerSpinValue);
			gameSpinState = GameSpinState.SESSION;
			StartBetButtonGlow ();
			PlayMusic (Music.PLACE_BETS);
			cardDealer.ResetCards ();
		}

		public void EnableBlocker(bool enabled)
		{
			ButtonBlocker.gameObject.SetActive(enabled);
		}

		/// <summary>
		/// number must be the name of an existing GameObject with a GroupButtonAB, or Find returns
		/// null and the call throws. A positive win shows the label and balance animation, opens
		/// the win dialog after half a second, and throws coins at 900 or more.
		/// </summary>
		public void HighlightWonNumber(string number,float totaWin,float andarWin, float baharWin, float doubleWin)
		{
			Debug.Log(number+" Winnumber");
			totalBetWinChips = totaWin;

			GroupButtonAB btn = GameObject.Find(number).GetComponent<GroupButtonAB>();
			btn.StartGlow ();

			if (totalBetWinChips > 0) {
				EnableWinLabel (true);
				UpdateStatusMsg (Constants_AB.YOU_WIN);
				balanceAnim.SetActive (true);
				StartCoroutine (ShowWinDialog ());
				if (totalBetWinChips >= 900) {
					ThrowCoins ();
				}
			} else {
				UpdateStatusMsg (Constants_AB.GOOD_LUCK_NEXT);
			}

			UIManager.Instance.header.EnableCloseGameBtn (true);
			EnablePlayButton (ButtonType.INFO, true);
			// Betting reopens three seconds after the highlight through a name-based Invoke.
			Invoke ("EnableBettingState", 3.0f);
		}

		public void ThrowCoins()
		{
			coinPS.gameObject.SetActive (true);
			coinPS.Play ();
			PlayMusic (Music.COIN_ANIMATION);
		}

		public void ShowPowerModeAfterSpin(bool powerSpinMode,int powerSpinValue)
		{
		}

		public void ShowPowerModeOnReset(bool powerSpinMode,int powerSpinValue)
		{
		}

		public void ShowPowerModeBeforeSpin(bool powerSpinMode,int powerSpinValue)
		{
		}

		public void ScalePowerModeOnSpin (bool powerSpinMode,int powerSpinValue)
		{
		}

		/// <summary>
		/// The half-second delay lets the highlight appear before the win dialog.
		/// </summary>
		IEnumerator ShowWinDialog()
		{
			yield return new WaitForSeconds (0.5f);
			
			// Show won values so increase the impact of win
			if(winDialog)
			{
				winDialog.SetWinData(totalBetWinChips);
			}
		}

		public void PlayMusic(Music music)
		{
			// Sounds are muted only in the OFF state; every other state plays them.
			if (gameState != GameState.OFF) {
				audioManager.PlayMusic (music);
			}
		}

		/// <summary>
		/// Applies a reset stored while the result was showing. The new countdown enumerator is
		/// created before gameTime is set, which works because an iterator body only runs once
		/// started and then reads the new gameTime.
		/// </summary>
		public void PopulateResetData()
		{
			UpdateNextSpinTxt(resetData.nextSpin);

			// Keep track of Timer...
			if(countdownTimerCo != null)
				StopCoroutine(countdownTimerCo);

			countdownTimerCo = StartCountdown();

			gameTime = resetData.gameTime;
			UIManager.Instance.header.EnableCloseGameBtn(true);
			// Repeat is offered only when a previous round's bets exist to replay.
			if(previousBet.Count > 0)
			{
				EnablePlayButton(ButtonType.REPEAT,true);
			}
            if (previousGroupBet.Count > 0)
            {
                EnablePlayButton(ButtonType.REPEAT, true);
            }
            gameState = GameState.COUNTDOWN;

			Debug.Log("reset powerSpinMode: "+powerSpinMode);
			Debug.Log("reset powerSpinValue: "+powerSpinValue);
			UpdateRoomID(resetData.gameID);
			UpdateTimer(gameTime);
			GameController.Instance.lagProcessed = false;
			StopCoroutine (countdownTimerCo);
			StartCoroutine (countdownTimerCo);
			// Clearing hasData keeps WaitForGameOver from applying the same reset again.
			if (resetData != null) {
				resetData.hasData = false;
			}
		}

		public void StartBetButtonGlow()
		{
			// Starts the glow on every group button to invite bets.
			foreach (GroupButtonAB btn in grpBetButtons) {
				btn.StartGlow ();
			}
		}
		#endregion

		#region GAME_EVENTS
		/// <summary>
		/// Updates the adjust point response.
		/// </summary>
		/// <param name="data">Data.</param>
		public void UpdateAdjustPointResponse(float data)
		{
			if (balance >= data) {
				balance -= data;
			} else if (balance < data && (balance + inPlay) >= data) {
				UIManager.Instance.ShowPopup (PopupManager.PopupType.ALERT, "Insufficient Balance..\nContact admin.");
				SendClearRequest ();
				balance -= data;
			}
			UpdateBalance (balance);
			Debug.Log (data);
			UpdateStatusMsg("Rs."+data+" has been deducted from your balance.");
		}

		/// <summary>
		/// Updates the transfer point response.
		/// </summary>
		/// <param name="data">Data.</param>
		public void UpdateTransferPointResponse(float data)
		{
			// Adds the transferred amount and refreshes both balance displays.
			balance += data;
			UpdateBalance (balance);
			Debug.Log (data);
			UpdateStatusMsg("Rs."+data+" has been added to your balance.");
		}

		/// <summary>
		/// Updates the init response.
		/// </summary>
		/// <param name="bal">Bal.</param>
		/// <param name="inplay">Inplay.</param>
		/// <param name="roomID">Room I.</param>
		/// <param name="gTime">G time.</param>
		/// <param name="rules">Rules.</param>
		/// <param name="singleBetL">Single bet l.</param>
		/// <param name="doubleBetL">Double bet l.</param>
		/// <param name="tripleBetL">Triple bet l.</param>
		public void UpdateInitResponse(float bal, int inplay, string roomID, int gTime, string rules,int singleBetL,int doubleBetL,int tripleBetL,bool powerSpinM,int powerSpinV,List<SpinHistory> spinHistory,bool gameStarted,PreviousSpinDetails psd,string spinID,string nextSpin,int totalGameT,string cardData,int roundData)
		{
			firstGame = true;
			UpdateNextSpinTxt(nextSpin);
			totalGameTime = totalGameT;
			gameTime = gTime;
			singleBetLimit = singleBetL;
			doubleBetLimit = doubleBetL;
			tripleBetLimit = tripleBetL;

			#region update meter and jacket and other values
			int histIndex = 0;
			spinHistoryDict.Clear();
			// History entries are keyed 0, 1, 2... in list order, which ShowSpinHistory uses as
			// row indices.
			foreach (SpinHistory history in spinHistory) {
				spinHistoryDict.Add(histIndex, history);
				histIndex ++;
			}
			ShowSpinHistory ();
			#endregion

			// if the game time is 5 or less game is at stop betting case disabling the UI
			if(gameTime <= 5)
			{
				gameState = GameState.STOP_BETTING;
				DisableUI();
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
			ShowPowerModeBeforeSpin(powerSpinMode,powerSpinValue);
            // With no balance left, the header's password button is turned off.
            if (balance <= 0)
            {
                UIManager.Instance.header.EnablePasswordButton(false);
            }

            // start the countdown
            countdownTimerCo = StartCountdown();
			StartCoroutine (countdownTimerCo);

			// SESSION lets the next reset response apply at once.
			gameSpinState = GameSpinState.SESSION;
		}

		/// <summary>
		/// The running countdown continues from this corrected value on its next tick.
		/// </summary>
		public void UpdateCurrentTimeResponse(int sec)
		{
			gameTime = sec;
			UpdateTimer (sec);
		}

		public void UpdateRoundTwoResponse(int sec,Dictionary<string,int> seatBet)
		{
		}

		/// <summary>
		/// Stores the result and the power spin state, then waits for the countdown to reach zero
		/// before revealing it. History data is replaced now but only drawn later by
		/// ShowSpinHistory in Highlight, so the new result doesn't appear before the cards are
		/// dealt.
		/// </summary>
		public void UpdateLuckyResponse(string luckyNumber, bool hasWin,float betAmount,float winAmount,TotalWinAmount totalWinValue,List<SpinHistory> spinHistory,float bal,string gID,bool powerSpinM,int powerSpinV)
		{
            firstGame = false;
            Debug.Log(luckyNumber+" win number");
			powerSpinValue = powerSpinV;
			powerSpinMode = powerSpinM;
            UpdateSpinHistory(spinHistory);
		if (waitForGame != null) {
			StopCoroutine (waitForGame);
		}
		// A previous wait is stopped first so only one reveal runs per result.
		waitForGame = WaitForGameOver(luckyNumber,winAmount,totalWinValue.andarWin,totalWinValue.baharWin,totalWinValue.doubleWin,hasWin,bal);
			StartCoroutine (waitForGame);

			// SPINNING makes later reset responses wait until the result has been shown.
			gameSpinState = GameSpinState.SPINNING;
		}

		public void UpdateCheckNetworkResponse(string cmd, SFSObject obj)
		{
		}

		public void UpdateBettingResponse(ISFSObject dt,float bal,int betInplay)
		{
			// UIUpdate sets the seat total, balance and in-play text from the response before the
			// explicit updates below.
			UIUpdate(dt);
			UpdateBalance(bal);
			UpdateInPlayChips (betInplay);
		}

		/// <summary>
		/// Each entry holds a single key, the seat, whose int value is that seat's new total; the
		/// old entry is removed first because Dictionary.Add throws on a duplicate key.
		/// </summary>
		public void UpdateDoubleResponse(float bal,int betInplay,ISFSArray seatsChipsDoubeArr)
		{
			if(seatsChipsDoubeArr != null)
			{
				if(seatsChipsDoubeArr.Count > 0)
				{
					foreach(SFSObject obj in seatsChipsDoubeArr)
					{
						string[] keys = obj.GetKeys();
						string tkey = keys[0];
						int chip = obj.GetInt(tkey);

						UpdateChipsOnSeat(tkey,chip);
						if (seatBetDict.ContainsKey(tkey)) {
							seatBetDict.Remove(tkey);
						}
						seatBetDict.Add(tkey,chip);
					}
				}
			}
			UpdateBalance(bal);
			UpdateInPlayChips(betInplay);

		}

		/// <summary>
		/// ClearGame also wipes the history rows and resets the chip selection, not only the bets.
		/// </summary>
		public void UpdateClearResponse(float bal,int betInplay)
		{
			UpdateBalance(bal);
			UpdateInPlayChips (betInplay);
			ClearGame();
		}

		public void UpdateStopResponse(string cmd,SFSObject obj)
		{
		}


		public void UpdateBonusResponse(bool powerMode,int powerValue)
		{

		}

		/// <summary>
		/// The reset is applied at once when the clock is at zero or betting is open; while a
		/// result is still playing it is stored and applied by WaitForGameOver.
		/// </summary>
		public void UpdateResetResponse(ResetData rData)
		{
			if (gameTimeR == 0 || gameSpinState == GameSpinState.SESSION) {

				// Before the first result, nothing else has scheduled EnableBettingState, so the
				// reset reopens betting itself.
				if (firstGame) {
					EnableBettingState ();
				}

				UpdateNextSpinTxt (rData.nextSpin);
				// Keep track of Timer...
				if (countdownTimerCo != null)
					StopCoroutine (countdownTimerCo);

				countdownTimerCo = StartCountdown ();

				gameTime = rData.gameTime;
				UIManager.Instance.header.EnableCloseGameBtn (true);
				gameState = GameState.COUNTDOWN;

				Debug.Log ("reset powerSpinMode: " + powerSpinMode);
				Debug.Log ("reset powerSpinValue: " + powerSpinValue);
				UpdateRoomID (rData.gameID);
				UpdateTimer (gameTime);
				GameController.Instance.lagProcessed = false;
				StopCoroutine (countdownTimerCo);
				StartCoroutine (countdownTimerCo);
				if (resetData != null) {
					resetData.hasData = false;
				}
			}
			else
			{
				resetData = rData;
				resetData.hasData = true;
			}
		}

		public void UpdateHistoryResponse(string cmd,SFSObject obj)
		{
		}

		/// <summary>
		/// A ticket id of "0" means the save failed; otherwise the saved ticket is printed straight
		/// from ticketData when printing is on.
		/// </summary>
		public void UpdateBetSavedResponse(GameHistory ticketData,float balance,string ticketID,string nextSpinHis)
		{
			if(ticketID=="0")
			{
				UpdateStatusMsg(Constants_AB.TICKET_SAVED_FAILED);
			}
			else
			{
				UpdateStatusMsg(Constants_AB.TICKET_SAVED+ticketID);
				if (UIManager.Instance.printTicket) {
					UIManager.Instance.printJob.CreateData(ticketData,PrintType.BETSAVED);
				}
			}
			UpdateBalance(balance);
		}

		/// <summary>
		/// A ticket id of "0" means the claim was refused. On success the claimed ticket is printed
		/// from GameController's loaded history, if claim printing is on, and any open history view
		/// is refreshed.
		/// </summary>
		public void UpdateClaimTicketResponse (string ticketID,float bal)
		{
			if(ticketID=="0")
			{
				UpdateStatusMsg(Constants_AB.INVALID_CLAIM);
				UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_AB.INVALID_CLAIM);
			}
			else
			{
				balance = bal;
				UpdateBalance(bal);
				UpdateStatusMsg(Constants_AB.TICKET_CLAIMED);
				UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_AB.TICKET_CLAIMED);
				if (UIManager.Instance.printTicket && UIManager.Instance.claimPrint) {
					// Only tickets already present in gameHistory (as loaded by LoadData) can be
					// printed here.
					foreach (GameHistory history in GameController.Instance.gameHistory) {
						if (history.ticketId.ToString() == ticketID) {
							UIManager.Instance.printJob.CreateData (history,PrintType.CLAIM);
						}
					}
				}
			}
			// The UNIQUE panel reloads its history only when the history section is open; the
			// COMMON printer panel refreshes only on a NORMAL device with that panel visible.
			switch (infoPanelType) {
			case InfoPanelType.UNIQUE:
				if (infoPanel.gameHistoryCont.activeSelf) {
					infoPanel.OnHistoryPressed (true);
				}
				break;
			case InfoPanelType.COMMON:
				if (deviceType == GameDeviceType.NORMAL) {
					if (UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf) {
						UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel (true);
					}
				}
				break;
			}
		}

		public void UpdateAutoClaimResponse(bool autoC)
		{
			if (autoC) {
				UpdateStatusMsg ("AUTO CLAIM ENABLED");
			} else {
				UpdateStatusMsg ("AUTO CLAIM DISABLED");
			}
		}

		/// <summary>
		/// Claim printing goes through LoadHistory, which reloads today's tickets before printing
		/// those listed in allClaimTickets.
		/// </summary>
		public void UpdateClaimTodayTicketResponse (float bal)
		{
			UpdateBalance (bal);
			if (UIManager.Instance.printTicket && UIManager.Instance.claimPrint) {
				LoadHistory (PrintType.ALL_CLAIM);
			}
			UpdateStatusMsg(Constants_AB.ALL_TICKETS_CLAIMED);
			UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_AB.ALL_TICKETS_CLAIMED);
			switch (infoPanelType) {
			case InfoPanelType.UNIQUE:
				if (infoPanel.gameHistoryCont.activeSelf) {
					infoPanel.OnHistoryPressed (true);
				}
				break;
			case InfoPanelType.COMMON:
				if (deviceType == GameDeviceType.NORMAL) {
					if (UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf) {
						UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel (true);
					}
				}
				break;
			}
		}

		public void UpdateNotClaimedResponse (string cmd,SFSObject obj)
		{

		}

		/// <summary>
		/// A ticket id of "0" means the cancel failed. On success the balance is replaced, open
		/// history views are refreshed and the cancelled ticket is printed if cancel printing is
		/// on.
		/// </summary>
		public void UpdateDeleteResponse (string tid,float balance)
		{
			if(tid=="0")
			{
				UpdateStatusMsg(Constants_AB.TICKET_CANCEL_FAILED);
				UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_AB.TICKET_CANCEL_FAILED);
			}
			else
			{
				this.balance = balance;
				UpdateBalance(balance);
				UpdateStatusMsg(Constants_AB.TICKET_CANCELED);
				UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_AB.TICKET_CANCELED);

				switch (infoPanelType) {
				case InfoPanelType.UNIQUE:
					if (infoPanel.gameHistoryCont.gameObject.activeSelf) {
						infoPanel.OnHistoryPressed (true);
					}
					break;
				case InfoPanelType.COMMON:
					if (deviceType == GameDeviceType.NORMAL) {
						if (UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf) {
							UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel (true);
						}
					}
					break;
				}
				if (UIManager.Instance.printTicket && UIManager.Instance.cancelPrint) {
					foreach (GameHistory history in GameController.Instance.gameHistory) {
						if (history.ticketId.ToString () == tid) {
							UIManager.Instance.printJob.CreateData (history,PrintType.CANCEL);
						}
					}
				}
			}
			Debug.Log(balance);
			Debug.Log(tid+" delete ticket");
			MultiBet tempDeleteNode = null;

			// The loop keeps the last matching node; with no match, Remove is called with null and
			// removes nothing.
			foreach(MultiBet node in multiBetHistory)
			{
				if(node.ticketID == tid)
				{
					tempDeleteNode = node;
				}
			}
			multiBetHistory.Remove(tempDeleteNode);
		}

		/// <summary>
		/// Each entry carries "seat" and "bet", and the bet replaces that seat's total.
		/// </summary>
		public void UpdateRebetResponse(ISFSArray seatsChipsArr,int bal,int betInplay)
		{
			if(seatsChipsArr != null)
			{
				if(seatsChipsArr.Count > 0)
				{
					foreach(SFSObject obj in seatsChipsArr)
					{
						string key = obj.GetText("seat");
						int chip = obj.GetInt("bet");
						UpdateChipsOnSeat(key,chip);
						if(seatBetDict.ContainsKey(key))
						{
							seatBetDict.Remove(key);
						}
						seatBetDict.Add(key,chip);
					}
				}
			}
			UpdateBalance(bal);
			UpdateInPlayChips (betInplay);
		}

		/// <summary>
		/// A lastBet of zero or less removes the seat; a positive lastBet replaces the seat's total
		/// and redraws its button through OnUndo.
		/// </summary>
		public void UpdateClrSbResponse(float bal,string seatNo,int lastBet,int betInplay)
		{
			UpdateBalance(bal);
			UpdateInPlayChips (betInplay);

			if(seatBetDict.ContainsKey(seatNo) && lastBet <= 0)
			{
				seatBetDict.Remove(seatNo);
			}

			// update chip value
			if(lastBet > 0)
			{
				// The remove before the add keeps Dictionary.Add from throwing when the seat
				// already exists.
				seatBetDict.Remove(seatNo);
				seatBetDict.Add(seatNo, lastBet);
				OnUndo(seatNo,lastBet);
			}
		}

		/// <summary>
		/// Each entry's "bet" replaces the total on its "seat", both on the button and in
		/// seatBetDict.
		/// </summary>
		public void UpdateBetArrResponse(ISFSArray bets,int betInplay,float bal)
		{
			if(bets != null)
			{
				if(bets.Count > 0)
				{
					foreach(SFSObject obj in bets)
					{
						int chips = obj.GetInt("bet");
						string key = obj.GetText("seat");
						UpdateChipsOnSeat(key,chips);

						if(seatBetDict.ContainsKey(key))
							seatBetDict.Remove(key);
						seatBetDict.Add(key,chips);
					}
				}
			}
			UpdateBalance(bal);
			UpdateInPlayChips (betInplay);
		}

		/// <summary>
		/// An entry whose bet has dropped to zero is taken out of seatBetDict; when no seat is
		/// left, Clear and Double are disabled.
		/// </summary>
		public void UpdateClrMbResponse(ISFSArray undobets,float bal,int betInplay)
		{
			if(undobets != null)
			{
				if(undobets.Count > 0)
				{
					foreach(SFSObject obj in undobets)
					{
						int chip = obj.GetInt("bet");
						string key = obj.GetText("seat");
						UpdateChipsOnSeat(key,chip);
						if(seatBetDict.ContainsKey(key))
							seatBetDict.Remove(key);

						if(chip > 0)
						{
							seatBetDict.Add(key,chip);
						}
					}
				}
			}
			UpdateBalance(bal);
			UpdateInPlayChips(betInplay);
			if (seatBetDict.Count <= 0) {
				EnablePlayButton (ButtonType.CLEAR, false);
				EnablePlayButton (ButtonType.DOUBLE, false);
			}
		}

		/// <summary>
		/// Each returned random bet replaces the total on its seat.
		/// </summary>
		public void UpdateRandomBetResponse(ISFSArray betsArray,float bal,int betInplay)
		{
			if(betsArray != null)
			{
				if(betsArray.Count > 0)
				{
					foreach(SFSObject obj in betsArray)
					{
						int tBet = obj.GetInt("bet");
						string seat = obj.GetText("seat");
						UpdateChipsOnSeat(seat,tBet);

						if(seatBetDict.ContainsKey(seat))
							seatBetDict.Remove(seat);

						seatBetDict.Add(seat,tBet);
					}
				}
			}
			UpdateBalance(bal);
			UpdateInPlayChips(betInplay);
		}

		public void UpdatePaySlipResponse(string cmd,SFSObject obj)
		{
		}

		/// <summary>
		/// A positive in-play amount marks the bet as saved for the three-second message; zero
		/// clears the local table.
		/// </summary>
		public void UpdateBetResponse(float bal,int betInplay)
		{
			if (betInplay > 0) {
				betSaved = true;
			} else {
				betSaved = false;
				SendClearRequest ();
			}
		}

		public void UpdateBetErrorResponse()
		{
			UpdateStatusMsg(Constants_AB.BET_NOT_ACCEPTED);
		}

		public void UpdateBetNotSavedResponse(float bal)
		{
			// bet is not saved hence no money is deducted from client side. hence client call for
			// a clrbet command
			UpdateStatusMsg(Constants_AB.BET_NOT_ACCEPTED);
			SendClearRequest();
			UpdateBalance(bal);
		}

		/// <summary>
		/// The blocker is raised without UpdateMsg, so no "no more bets" sound plays here.
		/// </summary>
		public void UpdateStopBettingResponse()
		{
			DisableUI(false);
			switch (deviceType) {
			case GameDeviceType.NORMAL:
				// send bet array on stop betting.
				SendAllBetRequest();
				// The chips are sent, so the local close at five seconds gives none of them back.
				inPlay = 0;
				break;
			case GameDeviceType.PRINT:
				// Need to show db response at stop betting stage...
				break;
			}

		}

		#endregion

		#region GAME_REQUEST
		/// <summary>
		/// Undoes the last chip on one seat locally: seat total 30 with lastBet 10 gives balance
		/// +10, inPlay -10 and a seat total of 20. When lastBet is positive the seat must already
		/// be in seatBetDict, or the indexer throws.
		/// </summary>
		public void SendClearSingleBetRequest(int lastBet,string seat, bool Group = false)
		{
			SFSObject obj = new SFSObject();
			obj.PutText("seatno",seat);
			obj.PutInt("lastbet",lastBet);
			obj.PutUtfString("cmd","clrsb");
			balance += (int)lastBet;
			inPlay -= lastBet;
			UpdateBalance(balance);
			UpdateInPlayChips(inPlay);
			if(lastBet > 0)
			{
				int lastChip = seatBetDict[seat];
				lastChip -= lastBet;
				seatBetDict[seat] = lastChip;
				OnUndo(seat,lastChip);
			}
		}

		/// <summary>
		/// Writes the text on this table and pushes the same value to UIManager's display.
		/// </summary>
		public void UpdateBalance(float bal)
		{
			balanceTxt.text = bal.ToString();
			UIManager.Instance.UpdateBalance(bal);
		}

		/// <summary>
		/// Each undo entry lowers its seat's total by its bet, and the sum is refunded: entries of
		/// 10 and 20 return 30. Every seat in betArray must already be in seatBetDict; seats
		/// brought to zero stay in it with a value of 0.
		/// </summary>
		public void SendUndoGroupBetRequest(ISFSArray betArray)
		{
			SFSObject obj = new SFSObject();
			int tempval = 0;
			obj.PutSFSArray("undobets",betArray);
			obj.PutUtfString("cmd","clrmb");
			int lastBetTotal = 0;
			tempval = 0;
			if(betArray != null)
			{
				if(betArray.Count > 0)
				{
					foreach(SFSObject dt in betArray)
					{
						int lastbet = dt.GetInt("bet");
						string tempSeat = dt.GetText("seat");
						lastBetTotal += lastbet;
						tempval = seatBetDict[tempSeat];
						tempval -= lastbet;
						seatBetDict[tempSeat] = tempval;
						OnUndo(tempSeat,tempval);
					}
				}
			}
			balance += lastBetTotal;
			inPlay -= lastBetTotal;
			UpdateBalance(balance);
			UpdateInPlayChips(inPlay);
			if (seatBetDict.Count <= 0) {
				EnablePlayButton (ButtonType.CLEAR,false);
				EnablePlayButton (ButtonType.DOUBLE,false);
			}
		}

		/// <summary>
		/// Doubles existing bets only while the running total of existing bets stays within
		/// balance, then skips any key whose doubled value exceeds its limit. Keys come from
		/// seatBetDict first, then groupBetDict, in enumeration order.
		/// </summary>
		public void SendDoubleRequest(Action<Exception> onError)
		{
			if(gameState == GameState.COUNTDOWN)
			{
				try
				{
					ValidateDoubleBet();

					SFSObject obj = new SFSObject();
					obj.PutUtfString("cmd","double");
					int totalChips = 0;
					List<string> keyValues = new List<string>();

					// The test is on the running total, not each bet: with balance 100 and bets
					// 40, 50, 30 the totals are 40, 90, 120, so only the first two are doubled.
					foreach(KeyValuePair<string,int> data in seatBetDict)
					{
						totalChips += data.Value;
						if(totalChips <= balance)
						{
							keyValues.Add(data.Key);
						}
					}

					foreach(KeyValuePair<string,int> data in groupBetDict)
					{
						totalChips += data.Value;
						if(totalChips <= balance)
						{
							keyValues.Add(data.Key);
						}
					}

					Debug.Log("chipsRequired after: "+totalChips);

					int totalAddedChips = 0;
					bool isMax = false;

					foreach(string key in keyValues)
					{
						bool isLimitReached = false;
						int seatVal = 0;
						if(seatBetDict.ContainsKey(key))
						{
							seatVal = seatBetDict[key];
						}
						else
						{
							seatVal = groupBetDict[key];
						}

						// A key whose length isn't 1, 2 or 3 gets no limit check and is always
						// doubled.
						int tempVal1 = seatVal * 2;
						switch(key.Length)
						{
						case 1:
							if(tempVal1 > singleBetLimit)
							{
								isLimitReached = true;
							}
							break;
						case 2:
							if(tempVal1 > doubleBetLimit)
							{
								isLimitReached = true;
							}
							break;
						case 3:
							if(tempVal1 > tripleBetLimit)
							{
								isLimitReached = true;
							}
							break;
						}
						if(!isLimitReached)
						{
							UpdateChipsOnSeat(key,tempVal1);
							if(seatBetDict.ContainsKey(key))
							{
								seatBetDict[key] = tempVal1;
							}
							else
							{
								groupBetDict[key] = tempVal1;
							}
							// Only the added half is charged: a seat at 20 becomes 40 and costs
							// 20.
							totalAddedChips+=seatVal;
						}
						else
						{
							isMax = isLimitReached;
						}
					}
					Debug.Log("chipsRequired: "+totalChips+", balance: "+balance);
					if(totalChips > balance)
					{
						UpdateStatusMsg(Constants_AB.NOT_ENOUGH_POINTS);
					}

					if(isMax)
					{
						UpdateStatusMsg(Constants_AB.MAX_LIMIT_REACHED);
					}
					balance -= totalAddedChips;
					inPlay += totalAddedChips;
					UpdateBalance(balance);
					UpdateInPlayChips(inPlay);
				}
				catch(Exception e)
				{
					onError(e);
				}
			}
		}

		/// <summary>
		/// Like SendDoubleRequest but for seatBetDict only: each chosen seat is tripled within its
		/// limit and charged twice its old value, so 10 becomes 30 and costs 20.
		/// </summary>
		public void SendTripleRequest(Action<Exception> onError)
		{
			if(gameState == GameState.COUNTDOWN)
			{
				try
				{
					ValidateTripleBet();

					SFSObject obj = new SFSObject();
					obj.PutUtfString("cmd","triple");
					int totalChips = 0;
					List<string> keyValues = new List<string>();

					foreach(KeyValuePair<string,int> data in seatBetDict)
					{
						totalChips += data.Value;
						if(totalChips <= balance)
						{
							keyValues.Add(data.Key);
						}
					}

					Debug.Log("chipsRequired after: "+totalChips);

					int totalAddedChips = 0;

					bool isMax = false;
					foreach(string key in keyValues)
					{
						bool isLimitReached = false;
						int seatVal = 0;
						if(seatBetDict.ContainsKey(key))
						{
							seatVal = seatBetDict[key];
						}
						int tempVal1 = seatVal * 3;
						Debug.Log("tripledChips: "+tempVal1+",tripleBetLimit: "+tripleBetLimit);
						switch(key.Length)
						{
						case 1:
							if(tempVal1 > singleBetLimit)
							{
								isLimitReached = true;
							}
							break;
						case 2:
							if(tempVal1 > doubleBetLimit)
							{
								isLimitReached = true;
							}
							break;
						case 3:
							if(tempVal1 > tripleBetLimit)
							{
								isLimitReached = true;
							}
							break;
						}
						if(!isLimitReached)
						{
							UpdateChipsOnSeat(key,tempVal1);
							seatBetDict[key] = tempVal1;
							totalAddedChips+=(seatVal * 2);
						}
						else
						{
							isMax = isLimitReached;
						}
					}
					Debug.Log("chipsRequired: "+totalChips+", balance: "+balance);
					if(totalChips > balance)
					{
						UpdateStatusMsg(Constants_AB.NOT_ENOUGH_POINTS);
					}

					if(isMax)
					{
						UpdateStatusMsg(Constants_AB.MAX_LIMIT_REACHED);
					}
					balance -= totalAddedChips;
					inPlay += totalAddedChips;
					UpdateBalance(balance);
					UpdateInPlayChips(inPlay);
				}
				catch(Exception e)
				{
					onError(e);
				}
			}
		}

		public void SendHistoryRequest()
		{
		}

		/// <summary>
		/// Sends the pay slip request only while betting is open.
		/// </summary>
		public void SendPaySlipRequest()
		{
			if(gameState == GameState.COUNTDOWN)
			{
				SFSObject obj = new SFSObject();
				obj.PutUtfString("cmd","paySlip");
				SFSConnect.Instance.SendExtensionRequest("paySlip",obj);
			}
		}

		/// <summary>
		/// Takes every current bet back into balance, clears the table, then places the previous
		/// round's bets and charges their total. With 30 on the table, 50 in the snapshots and
		/// balance 100, balance goes 130 then 80 and inPlay ends at 50. Repeat is then disabled.
		/// </summary>
		public void SendRebetRequest(Action<Exception> onError)
		{
			if(gameState == GameState.COUNTDOWN)
			{
				try
				{
					// ValidateRebet compares the snapshot total with balance alone, before the
					// current bets are refunded.
					ValidateRebet();

					int totalchips = 0;
					int preChipsTotal = 0;
					List<string> prevKeyValues = new List<string>();
					List<string> prevGroupKeyValues = new List<string>();

					foreach(KeyValuePair<string,int> data in seatBetDict)
					{
						totalchips += data.Value;
						prevKeyValues.Add(data.Key);
					}

					foreach(KeyValuePair<string,int> data in groupBetDict)
					{
						totalchips += data.Value;
						prevGroupKeyValues.Add(data.Key);
					}

					foreach(string key in prevKeyValues)
					{
						seatBetDict[key] = 0;
						UpdateChipsOnSeat(key,0);
					}

					foreach(string key in prevGroupKeyValues)
					{
						seatBetDict[key] = 0;
						UpdateChipsOnSeat(key,0);
					}

					balance += totalchips;
					inPlay -= totalchips;

					seatBetDict.Clear();
					groupBetDict.Clear();

					// Do Rebet
					foreach(KeyValuePair<string,int> data in previousBet)
					{
						int tbet = data.Value;
						string key = data.Key;
						UpdateChipsOnSeat(key,tbet);
						seatBetDict[key] = tbet;
						preChipsTotal += tbet;
					}

					foreach(KeyValuePair<string,int> data in previousGroupBet)
					{
						int tbet = data.Value;
						string key = data.Key;
						UpdateChipsOnSeat(key,tbet);
						groupBetDict[key] = tbet;
						preChipsTotal += tbet;
					}

					balance -= preChipsTotal;
					inPlay += preChipsTotal;

					UpdateBalance(balance);
					UpdateInPlayChips(inPlay);

					EnablePlayButton(ButtonType.REPEAT,false);
				}
				catch(Exception e)
				{
					onError(e);
				}
			}
		}

		/// <summary>
		/// Adds one curChip to a seat. Validation runs before any change, so a thrown limit or
		/// balance error leaves balance, inPlay and the seat untouched.
		/// </summary>
		public void SendBetRequest(string seat,Action<Exception> onError)
		{
			if(gameState == GameState.COUNTDOWN)
			{
				try
				{

					int currentBet = curChip;
					ValidateSingleBet(currentBet,seat);

					inPlay += currentBet;
					balance -= currentBet;
					UpdateBalance(balance);
					UpdateInPlayChips(inPlay);

					int tbet = 0;
					if(seatBetDict.ContainsKey(seat))
					{
						tbet = seatBetDict[seat];
					}

					tbet += currentBet;
					seatBetDict[seat] = tbet;
					UpdateChipsOnSeat(seat,tbet);
				}
				catch(Exception e)
				{
					Debug.Log(e.ToString());
					onError(e);
				}
			}
		}

		/// <summary>
		/// Sets a seat to an absolute amount. Only the difference is validated: a seat at 20 set to
		/// 50 checks 30 against balance and 30 + 20 against the limit, then refunds 20 and charges
		/// 50.
		/// </summary>
		public void SendBetRequest(string seat,int currentBet,Action<Exception> onError)
		{
			if(gameState == GameState.COUNTDOWN)
			{
				try
				{

					ValidateSingleBet(currentBet - (seatBetDict.ContainsKey(seat) ? seatBetDict[seat] : 0),seat);
					if(seatBetDict.ContainsKey(seat))
					{
						inPlay -= seatBetDict[seat];
						balance += seatBetDict[seat];
					}
					inPlay += currentBet;
					balance -= currentBet;
					UpdateBalance(balance);
					UpdateInPlayChips(inPlay);

					seatBetDict[seat] = currentBet;
					UpdateChipsOnSeat(seat,currentBet);
				}
				catch(Exception e)
				{
					Debug.Log(e.ToString());
					onError(e);
				}
			}
		}

		/// <summary>
		/// The bet is stored under seat in groupBetDict but drawn on the GameObject named
		/// GroupName; the total grows by one curChip per call.
		/// </summary>
		public void SendGroupBetRequest(string seat,string GroupName,Action<Exception> onError)
		{
			PlayMusic (Music.BUTTON);
			if(gameState == GameState.COUNTDOWN)
			{
				try
				{
                    int currentBet = 0;
                    if (groupBetDict.ContainsKey(seat))
                    {
                        currentBet = curChip + groupBetDict[seat];
                    }
                    else
                    {
                        currentBet = curChip;
                    }
                    ValidateSingleBet(curChip,seat,true);
					inPlay += curChip;
					balance -= curChip;
					UpdateBalance(balance);
					UpdateInPlayChips(inPlay);

                    groupBetDict[seat] = currentBet;
                    UpdateChipsOnSeat(GroupName,currentBet);
                  
                }
				catch(Exception e)
				{
					Debug.Log(e.ToString());
					onError(e);
				}
			}

		}

		/// <summary>
		/// Puts one curChip on each of ten seats in a row or column. Section 2 makes two-digit
		/// seats: row "3" gives 30 to 39, column "3" gives 03, 13 ... 93. Section 3 prefixes tab *
		/// 100 and pads to three digits, so tab 2, row "3" gives 230 to 239.
		/// </summary>
		public void SendBetArrayRequest(int section,bool row,int tab,string name,Action<Exception> onError)
		{
			if(gameState == GameState.COUNTDOWN)
			{
				try
				{
					
					int totalChips = 0; 						// this variable hold the no of chips need to be bet..
					string validSeatNo = null;

					// ValidateMultiBet builds the same ten seat names and throws before any seat
					// changes, so both loops must stay in step.
					ValidateMultiBet(section,row,tab,name);

						for(int index = 0; index < 10; index++)
						{
							validSeatNo = null;

							if(row)
							{
								if(section == 2)
								{
									validSeatNo = (index + Convert.ToInt32(name) * 10).ToString("D2");
								}
								else if(section == 3)
								{
									int tval = tab == 0 ? 0 : tab * 100;
									validSeatNo = (tval + (index + Convert.ToInt32(name) * 10)).ToString("D3");
								}
							}
							else
							{
								if(section == 2)
								{
									validSeatNo = (index * 10 + Convert.ToInt32(name)).ToString("D2");
								}
								else if(section == 3)
								{
									int tval = tab == 0 ? 0 : tab * 100;
									validSeatNo = (tval + (index * 10 + Convert.ToInt32(name))).ToString("D3");
								}
							}

							int tempBet = curChip;
							if(seatBetDict.ContainsKey(validSeatNo))
							{
								tempBet+=seatBetDict[validSeatNo];
							}
							UpdateChipsOnSeat(validSeatNo, tempBet);
							seatBetDict[validSeatNo] = tempBet;

							// The charge is ten chips in all, even for seats that already held
							// bets.
							totalChips += curChip;
						}

					balance -= totalChips;
					inPlay += totalChips;
					UpdateBalance(balance);
					UpdateInPlayChips(inPlay);
				}
				catch(Exception e)
				{
					Debug.Log(e.ToString());
					onError(e);
				}
			}// end of if(gameState == GameState.COUNTDOWN)
		}

		/// <summary>
		/// Maps a group button type to the group id sent to the server; types with no case fall
		/// back to the default id.
		/// </summary>
		string betGroupID(GroupButtonAB.GroupBetType gType)
		{
			string id = "AB_GRP4";
			switch (gType) {
			case GroupButtonAB.GroupBetType.SINGLE:
				id = "AB_GRP4";
				break;
			case GroupButtonAB.GroupBetType.PERFECT:
				id = "AB_GRPP";
				break;
			case GroupButtonAB.GroupBetType.SMALL:
				id = "AB_GRPSL";
				break;
			case GroupButtonAB.GroupBetType.BIG:
				id = "AB_GRPBG";
				break;
			case GroupButtonAB.GroupBetType.SPADE:
				id = "AB_GRPS";
				break;
			case GroupButtonAB.GroupBetType.HEART:
				id = "AB_GRPH";
				break;
			case GroupButtonAB.GroupBetType.CLUB:
				id = "AB_GRPC";
				break;
			case GroupButtonAB.GroupBetType.DIAMOND:
				id = "AB_GRPD";
				break;
			case GroupButtonAB.GroupBetType.RED:
				id = "AB_GRPRE";
				break;
			case GroupButtonAB.GroupBetType.BLACK:
				id = "AB_GRPBL";
				break;
			case GroupButtonAB.GroupBetType.ANDAR:
				id = "AB_GRPA";
				break;
			case GroupButtonAB.GroupBetType.BAHAR:
				id = "AB_GRPB";
				break;
			}
			return id;
		}

		/// <summary>
		/// Builds one bet array: each single seat is its own entry with group id AB_GRP1 and one
		/// seat, and each group bet lists its button's connectButtons as seats under the id from
		/// betGroupID. An empty table still sends an empty array.
		/// </summary>
		public void SendAllBetRequest()
		{
			// send all bets from betseatdict and groupbetdict
			// combine and create the array
			ISFSArray betArray = new SFSArray ();
			foreach (var singleBet in seatBetDict) {
				// for each key and value get the chip and betno....
				ISFSObject betObj = new SFSObject ();
				ISFSObject seatObj = new SFSObject ();

				ISFSArray seatArray = new SFSArray ();
				betObj.PutText ("group_id","AB_GRP1");
				seatObj.PutText ("seat", singleBet.Key);
				seatArray.AddSFSObject (seatObj);
				betObj.PutSFSArray ("seats", seatArray);
				betObj.PutInt ("bet", singleBet.Value);
				betArray.AddSFSObject (betObj);
			}

			if (groupBetDict.Count > 0) {
				foreach (var groupBet in groupBetDict) {
					// Group keys must name a live GameObject with a GroupButtonAB, or this lookup
					// throws.
					GroupButtonAB groupBetGameObject = GameObject.Find (groupBet.Key).GetComponent<GroupButtonAB> ();
					//Set the group ID
					ISFSObject groupObj = new SFSObject ();
					ISFSArray seatArray = new SFSArray ();
					groupObj.PutText ("group_id", betGroupID(groupBetGameObject._groupBetTypes));
					foreach (string key in groupBetGameObject.connectButtons) {
						ISFSObject seatObj = new SFSObject ();
						seatObj.PutText ("seat", key);
						seatArray.AddSFSObject (seatObj);
					}
					groupObj.PutSFSArray ("seats", seatArray);
					groupObj.PutInt ("bet", groupBet.Value);
					betArray.AddSFSObject (groupObj);
				}
			}

			ISFSObject obj = new SFSObject ();
			obj.PutSFSArray ("bets", betArray);
			obj.PutUtfString ("cmd","bet");
			// spinID must be a numeric string; long.Parse throws otherwise and nothing is sent.
			obj.PutLong ("game_id",long.Parse(GameController.Instance.spinID));
			switch (deviceType) {
			case GameDeviceType.NORMAL:
			case GameDeviceType.PRINT:
				// No later result would copy the bets into the rebet history: the table is cleared
				// before it (Bet on the PRINT device, the five-second close on a NORMAL one). They
				// are copied here, at send time, so Repeat works in the next round.
				if (seatBetDict.Count > 0) {
					EnablePlayButton (ButtonType.REPEAT, true);
					previousBet.Clear ();
					foreach (KeyValuePair<string, int> data in seatBetDict) {
						previousBet.Add (data.Key, data.Value);
					}
				}

				if (groupBetDict.Count > 0) {
					EnablePlayButton (ButtonType.REPEAT, true);
					previousGroupBet.Clear();
					foreach(KeyValuePair<string,int> data in groupBetDict)
					{
						previousGroupBet.Add(data.Key,data.Value);
					}
				}
				Debug.Log ("sending print bets");
				SFSConnect.Instance.SendExtensionRequest(deviceType == GameDeviceType.NORMAL ? "bet" : "PRINTER_BET",obj);
				break;
			}
		}

		/// <summary>
		/// Replaces the previous random bets: their seats are cleared (only when the new array has
		/// entries), prevRandBets is refunded, then each new bet within its seat limit is placed
		/// and charged. Bets over a limit are skipped and reported once at the end.
		/// </summary>
		public void SendRandomBetRequest(int section,ISFSArray betArray,int tripleBetTabIndex,int prevRandBets,List<string> prevBetSeatList,int reqChips,int prevBet)
		{
			if(gameState == GameState.COUNTDOWN)
			{
				if(betArray.Count > 0)
				{
					foreach(string value in prevBetSeatList)
					{
						seatBetDict.Remove(value);
						UpdateChipsOnSeat(value,0);
					}
				}

				ISFSObject obj = new SFSObject();

				obj.PutSFSArray("bets", betArray);
				obj.PutInt("section",section);
				obj.PutInt("tab_index",tripleBetTabIndex);
				obj.PutUtfString("cmd","randomBet");
				balance += prevRandBets;
				inPlay -= prevRandBets;

				int reqTotalChips = 0;
				bool isMax = false;
				if(betArray != null)
				{
					if(betArray.Count > 0)
					{
						foreach(SFSObject dt in betArray)
						{
							bool isLimitReached = false;
							int lastbet = dt.GetInt("bet");
							string tempSeat = dt.GetText("seat");
							switch(tempSeat.Length)
							{
							case 1:
								if(lastbet > singleBetLimit)
								{
									isLimitReached = true;
								}
								break;
							case 2:
								if(lastbet > doubleBetLimit)
								{
									isLimitReached = true;
								}
								break;
							case 3:
								if(lastbet > tripleBetLimit)
								{
									isLimitReached = true;
								}
								break;
							}
							if(!isLimitReached)
							{
								seatBetDict[tempSeat] = lastbet;
								UpdateChipsOnSeat(tempSeat,lastbet);
								reqTotalChips += lastbet;
							}
							else
							{
								isMax = isLimitReached;
							}
						}
					}
				}
				balance -= reqTotalChips;
				inPlay += reqTotalChips;
				UpdateBalance(balance);
				UpdateInPlayChips(inPlay);
				if(isMax)
				{
					UpdateStatusMsg(Constants_AB.MAX_LIMIT_REACHED);
				}
			}
		}

		/// <summary>
		/// Does nothing outside COUNTDOWN. NORMAL always returns inPlay to balance; PRINT does so
		/// unless betClr is set, which is the path taken after the Bet button has sent the bets.
		/// </summary>
		public void SendClearRequest(bool betClr=false)
		{
			if(gameState == GameState.COUNTDOWN)
			{
				switch (deviceType) {
				case GameDeviceType.NORMAL:
					balance += inPlay;
					inPlay = 0;
					UpdateInPlayChips (inPlay);
					UpdateBalance (balance);
					break;
				case GameDeviceType.PRINT:
					if (betClr) {
						inPlay = 0;
						UpdateInPlayChips (inPlay);
						UpdateBalance (balance);
					} else {
						balance += inPlay;
						inPlay = 0;
						UpdateInPlayChips (inPlay);
						UpdateBalance (balance);
					}
					break;
				default:
					break;
				}

				Clear();
			}
		}

		#region VALIDATIONS
		/// <summary>
		/// The balance check uses the new chips alone, the limit check the seat's new total: limit
		/// 100, seat "12" holding 80 and bet 30 gives 110 and throws MaxLimitReachedException.
		/// Seats of any other length pass the limit check.
		/// </summary>
		public void ValidateSingleBet(int bet,string seat,bool groupB = false)
		{
            int currentBet = bet;

			if(currentBet > balance)
			{
				throw new NotEnoughCoinsException();
			}

			if (seatBetDict.ContainsKey(seat))
			{
				currentBet += seatBetDict[seat];
			}

            switch(seat.Length)
			{
			case 1:
				if(currentBet > singleBetLimit)
				{
					throw new MaxLimitReachedException();
				}
				break;
			case 2:
				if(currentBet > doubleBetLimit)
				{
					throw new MaxLimitReachedException();
				}
				break;
			case 3:
				if(currentBet > tripleBetLimit)
				{
					throw new MaxLimitReachedException();
				}
				break;
			}
		}

		void ValidateOEBet(int section,bool row,int tab,string name)
		{
			int currentBet = curChip * 5;

			if(currentBet > balance)
			{
				throw new NotEnoughCoinsException();
			}
			List<string> seats = new List<string>();
			seats.Clear();
			for(int i=0;i<10;i++)
			{
				string seat = null;
				if(name == "E")
				{
					seat = i==0?"0":i.ToString();
					seats.Add(seat);
				}
				else
				{
					seat = i.ToString();
					seats.Add(seat);
				}
			}
			foreach(string seat in seats)
			{
				int currBet = curChip;

				try
				{
					ValidateSingleBet(currBet,seat);
				}
				catch(Exception e)
				{
					Debug.Log(e.ToString());
					throw e;
				}
			}
		}

		/// <summary>
		/// Checks balance once for all ten chips, then each generated seat against its limit; the
		/// first failing seat's exception is logged and rethrown to the caller.
		/// </summary>
		public void ValidateMultiBet(int section,bool row,int tab,string name)
		{
			int totalChips = curChip * 10; 						// this variable hold the no of chips need to be bet..
			string validSeatNo = null;

			if(totalChips > balance)
			{
				throw new NotEnoughCoinsException();
			}

			for(int index = 0; index < 10; index++)
			{
				int currentBet = curChip;
				validSeatNo = null;

				if(row)
				{
					if(section == 2)
					{
						validSeatNo = (index + Convert.ToInt32(name) * 10).ToString("D2");
					}
					else if(section == 3)
					{
						int tval = tab == 0 ? 0 : tab * 100;
						validSeatNo = (tval + (index + Convert.ToInt32(name) * 10)).ToString("D3");
					}
				}
				else
				{
					if(section == 2)
					{
						validSeatNo = (index * 10 + Convert.ToInt32(name)).ToString("D2");
					}
					else if(section == 3)
					{
						int tval = tab == 0 ? 0 : tab * 100;
						validSeatNo = (tval + (index * 10 + Convert.ToInt32(name))).ToString("D3");
					}
				}
				try
				{
					ValidateSingleBet(currentBet,validSeatNo);
				}
				catch(Exception e)
				{
					Debug.Log(e.ToString());
					throw e; // we are catching this exception at an other exception..
				}
			}// end of for loop
		}

		/// <summary>
		/// Throws only when not even the first bet fits within balance, which includes an empty
		/// table; the same running-total rule as SendDoubleRequest decides.
		/// </summary>
		public void ValidateDoubleBet()
		{
			int totalChips = 0;
			List<string> keyValues = new List<string>();

			foreach(KeyValuePair<string,int> data in seatBetDict)
			{
				totalChips += data.Value;
				if(totalChips <= balance)
				{
					keyValues.Add(data.Key);
				}
			}

			foreach(KeyValuePair<string,int> data in groupBetDict)
			{
				totalChips += data.Value;
				if(totalChips <= balance)
				{
					keyValues.Add(data.Key);
				}
			}

			if(keyValues.Count <= 0)
			{
				throw new NotEnoughCoinsException();
			}
		}

		/// <summary>
		/// Same rule as ValidateDoubleBet, over single-seat bets only.
		/// </summary>
		public void ValidateTripleBet()
		{
			int totalChips = 0;
			List<string> keyValues = new List<string>();

			foreach(KeyValuePair<string,int> data in seatBetDict)
			{
				totalChips += data.Value;
				if(totalChips <= balance)
				{
					keyValues.Add(data.Key);
				}
			}

			if(keyValues.Count <= 0)
			{
				throw new NotEnoughCoinsException();
			}
		}

		/// <summary>
		/// Throws NotEnoughCoinsException when the previous round's single and group bets together
		/// exceed the current balance.
		/// </summary>
		public void ValidateRebet()
		{
			int prevBets = 0;
			foreach(KeyValuePair<string,int> data in seatBetDict)
			{
				prevBets += data.Value;
			}

			int newPreBets = 0;
			foreach(KeyValuePair<string,int> data in previousBet)
			{
				newPreBets+=data.Value;
			}

			foreach(KeyValuePair<string,int> data in groupBetDict)
			{
				prevBets += data.Value;
			}

			foreach(KeyValuePair<string,int> data in previousGroupBet)
			{
				newPreBets+=data.Value;
			}



			if(newPreBets > balance)
			{
				throw new NotEnoughCoinsException();
			}
		}
		#endregion
		#endregion

		#region COUNTDOWN_TIMER

		/// <summary>
		/// Ticks once a second while time remains and the state is COUNTDOWN or STOP_BETTING. The
		/// wait comes before the decrement, so 60 reads 59 after the first second; messages fire at
		/// exactly 15, 5 and 3 seconds, and zero ends the loop.
		/// </summary>
		public IEnumerator StartCountdown()
		{
			while (gameTime > 0 && (gameState == GameState.COUNTDOWN || gameState == GameState.STOP_BETTING))
			{
				yield return new WaitForSeconds(1.0f);
				// Update the gameTime
				UpdateGameTimer(1, false);

				// update UI
				UpdateTimer (gameTime);

				// if the game time is 15 update UI
				if (gameTime == 15) {
					PlayMusic (Music.FINAL_CHANCE);
					UpdateStatusMsg (Constants_AB.LAST_CHANCE);
				}
				// At five seconds left, betting closes. On the NORMAL device the local in-play
				// amount is returned to the balance and the table is cleared; the bets sent by
				// UpdateStopBettingResponse are no longer in play.
				if (gameTime <= 5 && gameTime == 5) {
					switch (deviceType) {
					case GameDeviceType.NORMAL:
						balance += inPlay;
						seatBetDict.Clear ();
						inPlay = 0;
						UpdateInPlayChips (inPlay);
						UpdateBalance (balance);
						// BET CLEAR
						Clear ();
						break;
					case GameDeviceType.PRINT:
						// Need to show db response at stop betting stage...
						break;
					}

					// From here every Send* bet method returns without acting, while the loop
					// keeps counting down to zero.
					gameState = GameState.STOP_BETTING;
					UpdateStatusMsg (Constants_AB.NO_MORE_PLAY);
					PlayMusic (Music.NO_MORE_BET);
				}
				// Shown only on a NORMAL device, using betSaved from the server's bet response.
				if (gameTime == 3 && deviceType == GameDeviceType.NORMAL) {
					if (betSaved) {
						UpdateStatusMsg (Constants_AB.BET_ACCEPTED);
					} else {
						UpdateStatusMsg (Constants_AB.BET_NOT_ACCEPTED);
					}
				}

				if (gameTime <= 0) {
					// STOP_COUNTDOWN ends the loop; WaitForGameOver sees gameTime at zero and
					// starts the reveal.
					gameState = GameState.STOP_COUNTDOWN;
				}
			}
		}


		/// <summary>
		/// Subtracts under lock_ and clamps at zero, so a late tick can't push the clock negative.
		/// </summary>
		public void UpdateGameTimer(int seconds, bool hideTimer)
		{
			lock (lock_) {
				gameTime -= seconds;
				if (gameTime < 0) {
					gameTime = 0;
				}
			}
		}



		/// <summary>
		/// Locks the table for stop betting. With notification the state message and sound play;
		/// without it only the blocker is raised. The info dialog is closed and the play buttons
		/// disabled.
		/// </summary>
		public void DisableUI(bool notification = true)
		{
			DisableInputFields();
			gameState = GameState.STOP_BETTING;
			if (notification) {
				UpdateMsg();
			} else {
				EnableBlocker (true);
			}
			UIManager.Instance.header.EnableCloseGameBtn (false);
			OnCloseInfoDialog ();
			powerspinImage.gameObject.SetActive(false);
			EnablePlayButton (ButtonType.CLEAR,false);
			EnablePlayButton (ButtonType.DOUBLE,false);
			EnablePlayButton (ButtonType.INFO,false);
			EnablePlayButton (ButtonType.REPEAT,false);
			EnablePlayButton (ButtonType.TRIPLE,false);
		}
		#endregion

		#region GAME_CONTROLS

		/// <summary>
		/// Seat must name an existing GameObject; objects without a BetButtonAB are left alone.
		/// </summary>
		public void OnUndo(String seatNo,int chip)
		{
			if(GameObject.Find(seatNo).GetComponent<BetButtonAB>())
			{
				BetButtonAB btn =  GameObject.Find(seatNo).GetComponent<BetButtonAB>();
				btn.OnUndo(chip);
			}
		}

		/// <summary>
		/// Any chip change hides the win label. The seat name is looked up as a single-seat button
		/// first, then as a group button; a name that matches no GameObject makes Find return null
		/// and the call throws.
		/// </summary>
		public void UpdateChipsOnSeat(String seatNo,int chip)
		{
			winTxt.text = string.Empty;
			EnableWinLabel (false);
			BetButtonAB btn = new BetButtonAB ();
			if(GameObject.Find(seatNo).GetComponent<BetButtonAB>())
			{
				btn = GameObject.Find(seatNo).GetComponent<BetButtonAB>();
				btn.valueUpdates(chip);
			}
			else if (GameObject.Find(seatNo).GetComponent<GroupButtonAB>()) {
				GroupButtonAB groupbtn = GameObject.Find(seatNo).GetComponent<GroupButtonAB>();
				groupbtn.valueUpdates(chip,false,false);
			}
		}

		/// <summary>
		/// Wipes the history rows, then the bets and buttons, then resets the chip selection to the
		/// first chip.
		/// </summary>
		public void ClearGame()
		{
			ClearHistory();
			Clear();
			Reset();
		}

		/// <summary>
		/// Empties both bet dictionaries before ClrAction, so ClrAction finds no bets and disables
		/// Clear and Double.
		/// </summary>
		public void Clear()
		{
			seatBetDict.Clear();
			groupBetDict.Clear ();
			ClrAction();
		}

		/// <summary>
		/// Only stores the list; rows are redrawn later by ShowSpinHistory so the new result stays
		/// hidden until the cards are dealt.
		/// </summary>
		void UpdateSpinHistory(List<SpinHistory> dt)
		{
			spinHistoryDict.Clear ();
			int histIndex = 0;
			foreach (SpinHistory history in dt) {
				spinHistoryDict.Add(histIndex, history);
				histIndex ++;
			}
		}

		/// <summary>
		/// Each stored entry is drawn on the row given by its key.
		/// </summary>
		public void ShowSpinHistory()
		{
			foreach(KeyValuePair<int,SpinHistory> dt in spinHistoryDict)
			{
				string luckyNum = dt.Value.luckyNo;
				UpdateGamePlayHistory(dt.Key,luckyNum,dt.Value.bonusSpin,dt.Value.drawTime,dt.Value.isBahar);
			}
		}

		public void ClearHistory()
		{
			for(int index = 0; index < 10; index++)
			{
				// Bonus 1 hides the marker and keeps powerSpinImg[bonus - 1] at a valid index.
				UpdateGamePlayHistory(index,String.Empty,1,String.Empty,false);
			}
			spinHistoryDict.Clear();
		}

		/// <summary>
		/// Polls each frame until the countdown reaches zero, then shows the win amount, starts the
		/// deal and applies any reset that arrived meanwhile.
		/// </summary>
		IEnumerator WaitForGameOver(string lucky,float winAmount,float andarWin, float baharWin, float doubleWin,bool hasWin,float bal)
		{
			while(gameTime > 0)
			{
				yield return null;
			}

			// Wait for game over immediately give the results from the server
			if(hasWin)
			{
				UpdateWonChips(winAmount.ToString());
			}
			else
			{
				UpdateWonChips(string.Empty);
			}
			StartWheelRotation(lucky,winAmount,andarWin,baharWin,doubleWin);
			if (resetData != null && resetData.hasData) {
				PopulateResetData ();
			}
		}

		/// <summary>
		/// The "balance" and "inplay" ints from the response replace the local values, and "bet"
		/// replaces the seat's total.
		/// </summary>
		public void UIUpdate(ISFSObject dt)
		{
			int bet = dt.GetInt("bet");
			string key = dt.GetText("seatno");
			balance = dt.GetInt("balance");
			UpdateBalance(balance);
			UpdateInPlayChips(dt.GetInt("inplay"));
			seatBetDict[key] = bet;

			if(GameObject.Find(key).GetComponent<BetButtonAB>())
			{
				BetButtonAB btn = GameObject.Find(key).GetComponent<BetButtonAB>();
				btn.valueUpdates(bet);
			}
		}


		/// <summary>
		/// Reads the result string in the same layout as the history rows and deals it without a
		/// win flag; the card number becomes a 0-based index.
		/// </summary>
		public void StartSpin (string winNum)
		{
			int colour = int.Parse (winNum.Substring (0, 1));
			int suit = int.Parse (winNum.Substring (1, 1));
			int card = int.Parse (winNum.Substring (2, 1));

			if(winNum.Length == 4) {
				//its for A number hence two digit 11
				card = int.Parse (winNum.Substring (2, 2));
			}

			// minus one for indicies
			card = card == 0 ? 0 : card - 1;
			cardDealer.StartDealing (colour, suit, card,false);
		}

		/// <summary>
		/// Highlight gets the raw card number as text, before the index shift: "0312" highlights
		/// the object named "12" while the dealer gets index 11. The deal is flagged as a win when
		/// anything was won.
		/// </summary>
		public void StartWheelRotation(string luckyNo,float totalWon,float andarW,float baharW,float doubleW)
		{
			Debug.Log("Lucky Num: "+luckyNo);
			string tLuckNo = luckyNo.Substring(0,1);
			int colour = int.Parse(tLuckNo.ToString());
			int suit = int.Parse(luckyNo.Substring(1,1));
			int card = int.Parse(luckyNo.Substring(2,1));

			if(luckyNo.Length == 4)
			{
				card = int.Parse(luckyNo.Substring(2,2));
			}
			StartCoroutine(Highlight(card.ToString(),totalWon,andarW,baharW,doubleW));
			card = card == 0 ? 0 : card - 1;
			cardDealer.StartDealing (colour, suit, card,(totalWon > 0));
		}

		/// <summary>
		/// Runs the result timeline: six seconds for the deal, stop and win sounds, half a second,
		/// power spin image, then the highlight (which schedules EnableBettingState three seconds
		/// later) and the history redraw. One second on, the timer bar turns green and full; three
		/// seconds after that the bets are copied for Repeat and the seat buttons cleared.
		/// </summary>
		IEnumerator Highlight(string outer, float totalWon, float single, float doubleW, float triple)
		{
			
			yield return new WaitForSeconds (5f);
			yield return new WaitForSeconds (1.0f);
			PlayMusic (Music.WHEEL_STOP);
			ScalePowerModeOnSpin(powerSpinMode,powerSpinValue);
			if (totalWon > 0) {
				audioManager.StopWheelSpin ();
				PlayMusic (Music.WIN);
			}

			yield return new WaitForSeconds (0.5f);

			if(!powerSpinMode)
			{
				// With power mode off the value is forced to 1 so later
				// powerSpinImg[powerSpinValue - 1] lookups stay valid.
				powerSpinValue = 1;
			}
			else
			{
				powerspinImage.sprite = powerSpinImg[powerSpinValue - 1];
				if (GameController.Instance.playerBonus) {
					powerspinImage.gameObject.SetActive (true);
				}
			}

			PlayMusic(Music.WHEEL_STOP);
			HighlightWonNumber(outer,totalWon,single,doubleW,triple);
			ShowPowerModeAfterSpin(powerSpinMode,powerSpinValue);
			ShowSpinHistory ();
			yield return new WaitForSeconds (1.0f);
			timerBg.color = Color.green;
			// Zero elapsed fills the bar completely.
			UpdateTimerBar (0.0f);
			yield return new WaitForSeconds(3.0f);

			// Seat Keys available then copy that into previous bet so in-order to use in rebet
			if (seatBetDict.Count > 0) {
				previousBet.Clear ();
				foreach (KeyValuePair<string, int> data in seatBetDict) {
					previousBet.Add (data.Key, data.Value);
				}
			}

			// Once the game is finished clear the betlabel values
			foreach(BetButtonAB item in betButtons)
			{
				item.Clear();
			}
		}

		/// <summary>
		/// Clears the action.
		/// </summary>
		public void ClrAction()
		{
			int balance_chips = 0;
			foreach(BetButtonAB item in betButtons)
			{
				item.Clear();
				if (seatBetDict.ContainsKey (item.seat)) {
					balance_chips += seatBetDict [item.seat];
				}
			}

			foreach (GroupButtonAB item in grpBetButtons) {
				item.Clear ();
				if (seatBetDict.ContainsKey (item.seat)) {
					balance_chips += seatBetDict [item.seat];
				}
			}


			if (balance_chips <= 0) {
				EnablePlayButton (ButtonType.CLEAR,false);
				EnablePlayButton (ButtonType.DOUBLE,false);
			}
			if(previousBet.Count > 0 || previousGroupBet.Count > 0)
			{
				EnablePlayButton(ButtonType.REPEAT,true);
			}
			EnablePlayButton(ButtonType.INFO,true);
		}
	
		/// <summary>
		/// Resets the chip bar and selects the first chip.
		/// </summary>
		public void Reset()
		{
			betChipsController.ResetChips();
			betChipsController.SelectChip(0);
		}

		/// <summary>
		/// Stops every coroutine on this component, including the countdown, the result timeline
		/// and any history download, and leaves the state at STOP_COUNTDOWN.
		/// </summary>
		public void StopGame()
		{
			StopAllCoroutines();
			audioManager.StopWheelSpin();
			gameState = GameState.STOP_COUNTDOWN;
		}
		#endregion

		/// <summary>
		/// Prints every loaded ticket whose gameId equals this game's id, numbering them in order
		/// from 0.
		/// </summary>
		private void PrintTickets(PrintType printType)
		{
			int st = 0;
			foreach (GameHistory history in GameController.Instance.gameHistory) {
				if (history.gameId == gameID) {
					UIManager.Instance.printJob.CreateData (history, printType,st);
					st++;
				}
			}
		}

		/// <summary>
		/// Prints in allClaimTickets order, using each ticket's position in that list as its print
		/// index.
		/// </summary>
		private void PrintAllTickets(PrintType printType)
		{
			for (int i = 0; i < allClaimTickets.Count; i++) {
				foreach (GameHistory history in GameController.Instance.gameHistory) {
					if (history.ticketId == allClaimTickets [i]) {
						UIManager.Instance.printJob.CreateData (history, printType, i);
					}
				}
			}
		}

		/// <summary>
		/// Both date bounds are today's local midnight counted in milliseconds since 1 January 1970
		/// with no time zone shift, so one day after that date gives 86400000; the "####" format
		/// writes the whole number. The time parameter is the current UTC time.
		/// </summary>
		public void LoadHistory(PrintType printType)
		{
			DateTime date1 = new DateTime(1970, 1, 1); 
			DateTime date2 = new DateTime(DateTime.Now.Year,DateTime.Now.Month,DateTime.Now.Day);
			TimeSpan ts = date2 - date1;
			string totalMilliSec = ts.TotalMilliseconds.ToString("####");
			string timeString = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
			string url = GameController.baseURL + "printerGameResultREST/index?username=" + GameController.Instance.userName + "&game=" + gameID + "&gametype=" + UIManager.Instance.gameTimerIndex + "&fromDate=" + totalMilliSec + "&toDate=" + totalMilliSec+"&time="+timeString;
			Debug.Log (url);
			StartCoroutine(LoadData(url,printType));
		}

		/// <summary>
		/// Returns the response text once the request is done, otherwise the placeholder "not
		/// loaded".
		/// </summary>
		string jsonData(WWW url)
		{
			if (url.isDone)
				return url.text;
			else
				return ("not loaded");
		}

		/// <summary>
		/// Waits a frame at a time for the download, then replaces GameController's whole
		/// gameHistory with the tickets in the response's "data" array and prints according to
		/// printType. LitJson's explicit casts need the JSON value to already have that type, so a
		/// whole number read through (double) throws.
		/// </summary>
		IEnumerator LoadData(string url,PrintType printType)
		{
			string data = string.Empty;
			WWW data_url = new WWW(url); 
			while(!data_url.isDone) {
				yield return null;
			}
			data = jsonData(data_url);
			JsonData json = JsonMapper.ToObject (data);
			JsonData json1 = json ["data"];
			GameController.Instance.gameHistory.Clear ();
			for (int i = 0; i < json1.Count; i++) {
				int tId = (int)json1 [i] ["ticketId"];
				int pCs = (int)json1 [i] ["playedChips"];
				int wCs = (int)json1 [i] ["winChips"];
				bool claimedd = (bool)json1 [i] ["claimed"];
				int gameIdd = (int)json1 [i] ["gameId"];


				double comm = (double)json1 [i] ["stokezPoints"];

				string LN = (string)json1 [i] ["luckyNo"];
				int PSV = (int)json1 [i] ["bonusSpinVal"];
				// Every ticket gets the same draw time, taken from nextSpinHis.
				string drawTime = nextSpinHis;
				string ticketTime = (string)json1 [i] ["ticketTime"];
				bool canceled = (bool)json1 [i] ["cancelled"];

				bool hasBonus = (bool)json1 [i] ["bonusSpin"];

				int sPoint = (int)json1 [i] ["startChips"];
				int ePoint = (int)json1 [i] ["endChips"];

				List<Bets> betss = new List<Bets> ();
				List<Bets> bets2ss = new List<Bets> ();
				List<Bets> bets3ss = new List<Bets> ();
				List<GroupBets> tempBetHistory = new List<GroupBets> ();

				string gaId = gameIdd.ToString ();
				// Same middle insertion as UpdateRoomID but without its length check: a one-digit
				// id splits at index 0, so the mark comes first.
				int index = gaId.Length / 2;
				string ful = gaId.Substring(0,index);
				string next = gaId.Substring(index,gaId.Length - index);
				gaId = ful + gameIDMark + next;

				for (int j = 0; j < json1 [i] ["bets"].Count; j++) {
					string seatNo = (string)json1 [i] ["bets"] [j] ["seatNo"];
					int chips = (int)json1 [i] ["bets"] [j] ["chips"];
					Debug.Log (json1 [i] ["bets"] [j]);
					double prize = (double)json1 [i] ["bets"] [j] ["prize"];
					Bets bet = new Bets (seatNo, chips, prize);
					// Bets are split by seat length into three lists; seats of any other length
					// are dropped.
					if (seatNo.Length == 1) {
						betss.Add (bet);
					} else if (seatNo.Length == 2) {
						bets2ss.Add (bet);
					} else if (seatNo.Length == 3) {
						bets3ss.Add (bet);
					}
				}
				// Each list is sorted by seat number as strings, so "09" sorts before "10" because
				// the ids are zero-padded.
				betss.Sort (
					delegate(Bets x, Bets y) {
						return x.seatNo.CompareTo(y.seatNo);
					}
				);

				bets2ss.Sort (
					delegate(Bets x, Bets y) {
						return x.seatNo.CompareTo(y.seatNo);
					}
				);

				bets3ss.Sort (
					delegate(Bets x, Bets y) {
						return x.seatNo.CompareTo(y.seatNo);
					}
				);


				for (int j = 0; j < json1 [i] ["groupBets"].Count; j++) {
					string group = (string)json1 [i] ["groupBets"] [j] ["group"];
					string seatNo = (string)json1 [i] ["groupBets"] [j] ["seatNo"];
					int chips = (int)json1 [i] ["groupBets"] [j] ["chips"];
					double prize = (double)json1 [i] ["groupBets"] [j] ["prize"];
					GroupBets bet = new GroupBets (group,seatNo, chips, prize);
					tempBetHistory.Add (bet);

				}

				GameHistory game = new GameHistory (gaId, pCs, wCs, claimedd, tId, betss, bets2ss, bets3ss, LN, PSV, drawTime, ticketTime, canceled,comm,tempBetHistory,hasBonus,sPoint,ePoint);

				GameController.Instance.gameHistory.Add (game);
			}
			// BETSAVED prints the ticket matching ticketID; AUTO_CLAIM prints this game's tickets;
			// ALL_CLAIM prints those in allClaimTickets. Other print types print nothing here.
			if (UIManager.Instance.printTicket) {
				switch (printType) {
				case PrintType.BETSAVED:
					foreach (GameHistory history in GameController.Instance.gameHistory) {
						if (history.ticketId.ToString () == ticketID) {
							UIManager.Instance.printJob.CreateData (history, printType);
						}
					}
					break;
				case PrintType.AUTO_CLAIM:
					PrintTickets (printType);
					break;
				case PrintType.ALL_CLAIM:
					PrintAllTickets (printType);
					break;
				}
			}
		}
	}
}
