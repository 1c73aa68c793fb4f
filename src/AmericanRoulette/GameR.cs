/*
 * Runs one American roulette table in Unity. It keeps the player's local bets, talks to a
 * SmartFoxServer extension, counts down each round and animates the spin result. Bets placed
 * through the Send…Request methods land in seatBetDict and groupBetDict, which mirror the chips
 * shown on the board and move money between the shared balance and inPlay; SendAllBetRequest packs
 * both dictionaries into one bet request. Server replies come in through the Update…Response
 * methods. A round starts from UpdateInitResponse or UpdateResetResponse and runs through the
 * StartCountdown coroutine, which closes betting at five seconds; UpdateLuckyResponse then chains
 * WaitForGameOver, StartWheelRotation, Highlight and Res, which reopen betting through
 * EnableBettingState. InitGame must run first, since it creates the bet dictionaries that every
 * other method uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using LitJson;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace AmericanRoulette
{
	public class GameR : MonoBehaviour, GameUtil.GameCentre{
		/// <summary>
		/// Only the COUNTDOWN state accepts bets, clears, doubles and repeats. StartCountdown moves
		/// the state to STOP_BETTING at five seconds and to STOP_COUNTDOWN at zero, and PlayMusic
		/// stays silent while the state is NONE.
		/// </summary>
		private GameUtil.GameState gameState;
		private GameUtil.GameDeviceType deviceType;
		/// <summary>
		/// SESSION between rounds, SPINNING after a lucky-number reply. UpdateResetResponse applies
		/// a reset at once only when the timer is zero or this is NONE, and otherwise stores it for
		/// later.
		/// </summary>
		private GameUtil.GameSpinState gameSpinState;

		public GameUtil.InfoPanelType infoPanelType;

		/// <summary>
		/// Spliced into the middle of every displayed round ID, both by UpdateRoomID and by the
		/// history records LoadData builds.
		/// </summary>
		public string gameIDMark;
		[HideInInspector]
		public string nextSpin;
		[HideInInspector]
		public string nextSpinHis;
		[HideInInspector]
		public string ticketID;

		/// <summary>
		/// Seconds left in the round. UpdateGameTimer lowers it, and the init, reset and
		/// current-time replies overwrite it; WaitForGameOver waits for it to reach zero.
		/// </summary>
		private int gameTime;
		/// <summary>
		/// Full round length, used by TimerProgress as the denominator of the timer fill.
		/// </summary>
		public int totalGameTime;

		public Sprite[] powerSpinImages;
		public Image powerspinImage;

		[Space]
		public BonusSlot bonusSlot;
		[Space]
		public Sprite[] winImages;
		public Sprite[] selectChipsSprites;
		public Image winNumberI;
		public Text version;

		[Header ("Bet Chips")]
		public BetChipController_RT betChipsController;
		[Space]
		public GameObject betChipPrefab;

		//**************************** Text**********************************//

		public Text txtRoomID, TimerTxt, txtMsg, txtInPlay,  Result, balanceTxt, splitIndicator;

		/// <summary>
		/// Looks up AudioManager_RT with GetComponent on every access, so that component must sit
		/// on the same GameObject as this one.
		/// </summary>
		internal AudioManager_RT audioManager {
			get { return GetComponent<AudioManager_RT>(); }
		}

		/// <summary>
		/// The red and black lists decide the colour of the result text and which colour sound Res
		/// plays. The checks compare number text exactly, so "7" matches and "07" would not.
		/// </summary>
		public string[] redButtonID = {  "1","3","5","7","9","12","14","16","18",
			"19","21","23","25","27","30","32","34","36" };
		public string[] blackButtonID = { "2","4","6","8","10","11","13","15","17",
			"20","22","24","26","28","29","31","33","35" }; 
		public string[] greenButtonID = { "0","00" };


		[Header ("Bet Button Container")]
		public Transform buttonContainer;
		public Transform leftButtonContainer;
		public Transform midButtonContainer;
		public Transform rightButtonContainer;
		[Space]
		public Button_RT[] BetButtons;

		[Space]
		public Button clearBtn, repeatBtn, betButton, doubleBtn, infoBtn, refreshBtn, exitBtn, muteBtn, takeBtn;
		public Sprite muteEnabled;
		public Sprite muteDisabled;
		public bool MuteB;

		public static List<Button_RT> betButtons = new List<Button_RT>();
		public static List<GroupButton_RT> grpBetButtons = new List<GroupButton_RT>();

		public ScoreCard_RT scoreCard;

		public Image TimerImage, TimerAnimImage;
		public Wheel_RT wheel;
		public InfoPanel_RT infoPanel;
		public GameObject winMarker;
		public GameObject instructionPanel;
		public Image ButtonBlocker;
		public Text winNameText,winText;



		public float GameTimer;
		public float SpinTime=15;
		public GameObject spinWheelCtrl;
		[HideInInspector]
		public SpinWheelRoulette_RT spinScriptCS;

		public Windialog_RT winDialog;

		public string websiteUrl = "http://www.gamesite.example/";

		public string gameName;
		public string gameID;
		/// <summary>
		/// Holds the latest spin history keyed 0, 1, 2… in the order the server sent it;
		/// ShowSpinHistory passes each key to the score card as the slot index.
		/// </summary>
		private Dictionary<int, GameUtil.SpinHistory> spinHistoryDict = new Dictionary<int, GameUtil.SpinHistory>();

		//Printer Components
		[Header ("Printer Components")]
		public GameObject drawTimePanel;
		public Text drawTime;
		[Space]
		public Sprite rulesPage;
		public Text currentTime;

		public GameObject balanceAnim;
		public ParticleSystem coinPS;

		/// <summary>
		/// Guards the read-modify-write of gameTime in UpdateGameTimer.
		/// </summary>
		private readonly object lock_ = new object ();
		/// <summary>
		/// Keeps the running ShowInstructionPanel coroutine so that a newer message can stop it
		/// before it hides the panel.
		/// </summary>
		private IEnumerator messageIenum;
		/// <summary>
		/// A reset that arrived while a spin was still running; its hasData flag tells
		/// StartWheelRotation to apply it through PopulateResetData.
		/// </summary>
		private GameUtil.ResetData resetData;

		/// <summary>
		/// True from UpdateInitResponse until the first lucky-number reply; while it is true, an
		/// immediate reset also reopens betting through EnableBettingState.
		/// </summary>
		private bool firstGame = false;
		/// <summary>
		/// Set by UpdateStopBettingResponse to whether any bets were on the board, and read at
		/// three seconds on NORMAL terminals to choose between the accepted and not-accepted
		/// messages.
		/// </summary>
		private bool betSaved = false;

		/// <summary>
		/// countdownTimerCo and waitForGame keep the running coroutines so that a new round or
		/// result can stop the previous one before starting its own.
		/// </summary>
		private IEnumerator countdownTimerCo;
		private IEnumerator waitForGame;
		/// <summary>
		/// Editor switch read by OnDrawGizmos; ticking it copies the inspector references once, and
		/// the flag clears itself.
		/// </summary>
		public bool copyValues;

		/// <summary>
		/// UpdateDeleteResponse removes entries from this list by matching ticketID.
		/// </summary>
		public LinkedList<GameUtil.MultiBet> multiBetHistory = new LinkedList<GameUtil.MultiBet> ();

		/// <summary>
		/// Ticket IDs that PrintAllTickets prints in list order, with the list index passed as the
		/// print index.
		/// </summary>
		public List<int> allClaimTickets = new List<int>();

		/// <summary>
		/// Chips taken from the balance for the current board but not yet settled. Every local bet
		/// moves the same amount from balance to inPlay, and clears move it back or drop it.
		/// </summary>
		public int inPlay 
		{
			get;
			set;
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


		/// <summary>
		/// Reads and writes GameController.Instance.playerBalance, so every holder of that
		/// controller shares this value. Assigning it only stores the number; UpdateBalance must be
		/// called to refresh the displays.
		/// </summary>
		public float balance
		{
			get 
			{
				return Aptitude.GameController.Instance.playerBalance;
			} 
			set 
			{
				Aptitude.GameController.Instance.playerBalance = value;
			}
		}


		public bool powerSpinMode {
			get;
			set;
		}

		/// <summary>
		/// Res shows powerSpinImages[powerSpinValue - 1], so a value of 3 selects index 2.
		/// UpdateInitResponse and Res set it to 1 when power spin mode is off.
		/// </summary>
		public int powerSpinValue
		{
			get;
			set;
		}

		/// <summary>
		/// Maps a single number's seat name to the total chips on it this round. The name must
		/// equal the bet button's GameObject name, because UpdateChipsOnSeat and OnUndo find the
		/// button with GameObject.Find.
		/// </summary>
		public Dictionary<string, int> seatBetDict
		{
			get;
			set;
		}

		/// <summary>
		/// Same idea for group bets. SendAllBetRequest looks each key up with GameObject.Find and
		/// reads a GroupButton_RT from it, so each key must name an active group button.
		/// </summary>
		public Dictionary<string, int> groupBetDict
		{
			get;
			set;
		}

		/// <summary>
		/// The last submitted board, which SendRebetRequest replays. It is refilled when bets are
		/// sent and on resets; a reset with an empty board leaves it unchanged.
		/// </summary>
		public Dictionary<string, int> previousBet
		{
			get;
			set;
		}

		public Dictionary<string, int> previousGroupBet
		{
			get;
			set;
		}

		public Transform GetResult()
		{
			Transform result = null;

			// Uses Unity's object truthiness, so an unassigned Result gives null instead of
			// throwing.
			if (Result)
			{
				result = Result.transform;
			}

			return result;
		}

		public bool startG
		{
			get;
			set;
		}

		public string gameNameR
		{
			get { return gameName; }
		}

		/// <summary>
		/// Reopens the board after a result. HighLightWonNumber invokes this method by name one
		/// second later, so renaming it breaks that call without a compile error.
		/// </summary>
		private void EnableBettingState()
		{
			// inPlay is zeroed first, so the SendClearRequest(false) further down returns nothing
			// to the balance.
			inPlay = 0;
			UpdateBalance(balance);
			winMarker.SetActive(false);
			UpdateMsg();
			UpdateStatusMsg(Constants_RT.PLACE_YOUR_CHIPS);
			audioManager.PlayMusic(GameUtil.Music.PLACE_BETS);

			// Repeat comes back only if a previous board exists to replay.
			if (previousBet.Count > 0)
			{
				EnablePlayButton (GameUtil.ButtonType.REPEAT, true);
			}

			seatBetDict.Clear ();
			groupBetDict.Clear ();
			UpdateInPlayChips(inPlay);
			ClrAction ();
			Clear ();
			EnableBlocker (false);
			// Runs after the dictionaries are emptied, so the board starts the round with no chips
			// shown.
			ShowPowerModeOnReset(powerSpinMode, powerSpinValue);
			SendClearRequest (false);
			// SESSION lets the next reset reply apply at once instead of being deferred.
			gameSpinState = GameUtil.GameSpinState.SESSION;
		}

		/// <summary>
		/// Call this once, before any response handler runs, because it creates the four bet
		/// dictionaries. AddListener appends on each call, so a second call would fire every button
		/// handler twice.
		/// </summary>
		public void InitGame(string gID, GameUtil.GameDeviceType gt)
		{
			audioManager.Mute(Aptitude.UIManager.Instance.muteB);

			deviceType = gt;
			gameID = gID;
			gameSpinState = GameUtil.GameSpinState.SESSION;

			// NORMAL terminals hide the Bet button, because UpdateStopBettingResponse sends their
			// bets. PRINT terminals show it and send through OnBetBtnClick.
			switch (deviceType)
			{
			case GameUtil.GameDeviceType.NORMAL:
				betButton.gameObject.SetActive (false);
				break;

			case GameUtil.GameDeviceType.PRINT: 
				betButton.gameObject.SetActive (true);
				break;
			}
			bonusSlot.Init();

			drawTimePanel.SetActive (true);


			gameID = gID;



			seatBetDict = new Dictionary<string, int>();
			groupBetDict = new Dictionary<string, int> ();
			previousBet = new Dictionary<string, int>();
			previousGroupBet = new Dictionary<string, int> ();

			winMarker.SetActive(false);

            version.text = "V " + Application.version;
		
			// Each listener runs its action first and then its sound; PlayMusic stays silent while
			// gameState is NONE.
			clearBtn.onClick.AddListener(delegate
			{
				ClearBtnPressed();
			PlayMusic (GameUtil.Music.UNDO);
			});
			repeatBtn.onClick.AddListener(delegate
			{
				RepeatBtnpressed();
			PlayMusic (GameUtil.Music.CHIPS);
			});
			doubleBtn.onClick.AddListener(delegate
			{
				DoubleBtnPressed();
			PlayMusic (GameUtil.Music.CHIPS);
			});
			infoBtn.onClick.AddListener(delegate
			{
				InfoBtnPressed();
			PlayMusic (GameUtil.Music.CHIPS);
			});
			refreshBtn.onClick.AddListener(delegate
			{
				RefreshBtnPressed();
			PlayMusic (GameUtil.Music.CHIPS);
			});
			muteBtn.onClick.AddListener (MutebtnPressed);

			betButton.onClick.AddListener(delegate
			{
				OnBetBtnClick();
			PlayMusic (GameUtil.Music.BUTTON);
			});
			

			// Choosing chip 0 gives curSelectedChip a value before the first bet is placed.
			betChipsController.ResetChips();
			betChipsController.SelectChip(0);

			EnablePlayButton (GameUtil.ButtonType.REPEAT, false);
			EnablePlayButton (GameUtil.ButtonType.DOUBLE, false);
			EnablePlayButton (GameUtil.ButtonType.CLEAR, false);
			EnablePlayButton (GameUtil.ButtonType.REPEAT, false);
			EnablePlayButton (GameUtil.ButtonType.BET, false);

			balanceAnim.SetActive (false);
			coinPS.gameObject.SetActive (false);
			powerspinImage.gameObject.SetActive (false);
		
			MuteB = true;

			// StartWheelRotation writes to spinScriptCS, so this lookup must happen before any
			// spin.
			spinScriptCS = spinWheelCtrl.GetComponent<SpinWheelRoulette_RT>();
			EnableWinLabel(false);
			infoPanel.gameObject.SetActive (false);
			wheel.ball.gameObject.SetActive (false);
			winDialog.gameObject.SetActive (false);

			DisableInputFields ();
		}


		public void DisableInputFields()
		{
			// Update calls this whenever keyboard focus is on something other than an InputField,
			// so the field on every listed bet button is switched off.
			foreach (Button_RT button in BetButtons) 
			{
				button.GetComponent<Button_RT> ().DisableInputField ();				
			}
		}



		public void OpenUrl()
		{
			Application.OpenURL (websiteUrl);
		}

		public void ClearBtnPressed ()
		{
				// SendClearRequest refunds inPlay and wipes the board only during COUNTDOWN; the
				// Clear button is greyed either way. Res also calls this after a losing spin.
				SendClearRequest (false);
			EnablePlayButton (GameUtil.ButtonType.CLEAR, false);
		}


		public void RefreshBtnPressed()
		{
		}

		public void SplitIndicatorTxtUpdate(string data)
		{
			splitIndicator.text = data;
		}

		public void OnBetBtnClick ()
		{
			// The clear passes betClr true. On PRINT terminals that zeroes inPlay without
			// returning it to the balance, so the stake stays spent on the ticket just sent. On
			// NORMAL terminals the clear refunds inPlay.
			SendAllBetRequest ();
			SendClearRequest(true);
		}
		public void InfoBtnPressed ()
		{
			// UNIQUE opens this table's own history panel; any other type opens the shared info
			// panel with rulesPage.
			if (infoPanelType == GameUtil.InfoPanelType.UNIQUE)
				
				infoPanel.OnHistoryPressed (false);
			else
				
			Aptitude.UIManager.Instance.EnableInfoPanel(gameID, rulesPage);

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
		/// Repeat button pressed.
		/// </summary>
		public void RepeatBtnpressed()
		{
				// Any exception from validation reaches OnError, which shows the not-enough-points
				// message.
				SendRebetRequest(OnError);
		}

		public void DoubleBtnPressed()
		{
			SendDoubleRequest(OnError);
		}

		/// <summary>
		/// Mutebtns the pressed.
		/// </summary>
		public void MutebtnPressed()
		{
			// This handler only changes the button's sprite and label. InitGame sets MuteB to
			// true, so the first press shows "Sound Off".
			MuteB = !MuteB;

			if (MuteB) 
			{
				muteBtn.GetComponent<Image> ().sprite = muteEnabled;
				muteBtn.transform.GetChild (0).GetComponent<Text> ().text = "Sound On";
			}
			else
			{
				muteBtn.GetComponent<Image> ().sprite = muteDisabled;
				muteBtn.transform.GetChild (0).GetComponent<Text> ().text = "Sound Off";
			}
		}
		/// <summary>
		/// Updates the result text.
		/// </summary>
		/// <param name="data">Data.</param>
		public void UpdateResult (string data)
		{
			Result.text = data;
		}

		public void GameHistoryItemClicked (string a)
		{
			infoPanel.GHClicked (a);
		}

		public void EnablePlayButton (GameUtil.ButtonType buttonType, bool enable)
		{
			// Button types outside these five cases are ignored.
			switch (buttonType)
			{
			case GameUtil.ButtonType.BET:
				betButton.interactable = enable;
				break;

			case GameUtil.ButtonType.CLEAR:
				clearBtn.interactable = enable;
				break;

			case GameUtil.ButtonType.DOUBLE:
				doubleBtn.interactable = enable;
				break;

			case GameUtil.ButtonType.REPEAT:
				repeatBtn.interactable = enable;
				break;

			case GameUtil.ButtonType.INFO:
				infoBtn.interactable = enable;
				break;
			}
		}
		/// <summary>
		/// Raises the error event.
		/// </summary>
		/// <param name="obj">Object.</param>
		private void OnError(Exception obj)
		{
			// Every exception passed in, including MaxLimitReachedException from the 5000 cap,
			// produces the same not-enough-points message.
			UpdateStatusMsg(Constants_RT.NOT_ENOUGH_POINTS);
		}



		public int singleBetWinChips { get; set; }

		public int doubleBetWinChips{ get; set; }

		public int tripleBetWinChips{ get; set; }

		public float totalBetWinChips{ get; set; }

		/// <summary>
		/// Highs the light.
		/// </summary>
		/// <param name="number">Number.</param>
		public void HighLightWonNumber(string number, float totalWin, float s, float d, float t)
		{
			totalBetWinChips = 0;

			// Needs an active GameObject named after the winning number, or the lookup fails.
			// Highlight passes the parsed value, so a "00" result arrives here as "37".
			var _luckyButton = GameObject.Find(number).gameObject;

			totalBetWinChips = totalWin;
				
			// Any win above zero shows the amount and the balance animation. From 900 upward coins
			// are thrown as well: 900 throws them, 899 does not.
			if (totalBetWinChips > 0)
			{
				winText.text = totalBetWinChips.ToString ();
				balanceAnim.SetActive (true);

				if (totalBetWinChips >= 900)
				{
					ThrowCoins ();
				}
			} 
			else
			{
				winText.text = string.Empty;
			}

			UpdateBalance (balance);

			// Invoked by name, so betting reopens one second after the highlight.
			Invoke ("EnableBettingState", 1f);
		}

		public void ThrowCoins ()
		{
			coinPS.gameObject.SetActive (true);
			coinPS.Play ();

			PlayMusic (GameUtil.Music.COIN_ANIMATION);
		}
			
		/// <summary>
		/// Returns the roulette payout, in odds to one, for a bet covering the given count of
		/// numbers. For example, 1 gives 35, 2 gives 17, 4 gives 8, 12 gives 2 and 18 gives 1. Any
		/// other count, such as 7, gives 0.
		/// </summary>
		private int winPrizes(int length)
		{
			int value = 0;

			switch (length) 
			{
			case 1:
				value = 35;
				break;
			case 2:
				value = 17;
				break;
			case 3:
				value = 11;
				break;
			case 4:
				value = 8;
				break;
			case 5:
				value = 6;
				break;
			case 6:
				value = 5;
				break;
			case 12:
				value = 2;
				break;
			case 18:
				value = 1;
				break;
			default:
				break;
			}

			return value;
		}

		/// <summary>
		/// Updates the spin history.
		/// </summary>
		/// <param name="dt">Dt.</param>
		private void UpdateSpinHistory (List<GameUtil.SpinHistory> dt)
		{		
			// Rebuilt from scratch each time, so keys always run 0 to n-1 in the list's order and
			// no stale entries survive.
			spinHistoryDict.Clear();

			int count = 0;
			foreach (GameUtil.SpinHistory sh in dt)
			{
				spinHistoryDict.Add(count, sh);
				count++;
			}
		}

		public void ShowSpinHistory()
		{
			string lucky;

			foreach (KeyValuePair<int, GameUtil.SpinHistory> item in spinHistoryDict)
			{
				lucky = item.Value.luckyNo;
				// Each history entry is pushed into the score card slot matching its dictionary
				// key.
				scoreCard.UpdateGamePlayHistory(item.Key, lucky, item.Value.bonusSpin, item.Value.drawTime);
			}
		}

		void Update()
		{
			// Shows local date as day-month-year next to a 12-hour clock with an AM/PM marker,
			// refreshed every frame.
			currentTime.text = System.DateTime.Now.ToString ("dd-MM-yyyy") + "  " + System.DateTime.Now.ToString ("hh:mm:ss tt");

			if (Aptitude.UIManager.Instance.inputType == Aptitude.InputType.KEYBOARD) 
			{
				// When keyboard focus is on a non-InputField object, every bet input field is
				// switched off.
				if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null) 
				{
					if (!UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.gameObject.GetComponent<InputField> ()) 
					{
						DisableInputFields ();
					}
				}

				// Arrow keys move the selection only during COUNTDOWN. UI navigation finds the
				// neighbour in that direction and calls numberSelection on it when it is a
				// Button_RT; a neighbour that is not a bet button is left alone.
				if (gameState == GameUtil.GameState.COUNTDOWN) 
				{
					if (Input.GetKeyUp (KeyCode.LeftArrow)) 
					{
						UnityEngine.UI.Selectable nextButton = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.GetComponent<UnityEngine.UI.Selectable> ().FindSelectableOnLeft ();
						if(nextButton != null)
						{
							if(nextButton.GetComponent<Button_RT> ())
							{
								nextButton.GetComponent<Button_RT> ().numberSelection();
							}
						}
					} 
					else if (Input.GetKeyUp (KeyCode.RightArrow)) 
					{
						Selectable nextButton = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.GetComponent<UnityEngine.UI.Selectable> ().FindSelectableOnRight ();
						if(nextButton != null)
						{
							if(nextButton.GetComponent<Button_RT> ())
							{
								nextButton.GetComponent<Button_RT> ().numberSelection();
							}
						}
					} 
					else if (Input.GetKeyUp (KeyCode.UpArrow)) 
					{
						UnityEngine.UI.Selectable nextButton = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.GetComponent<UnityEngine.UI.Selectable> ().FindSelectableOnUp ();
						if(nextButton != null)
						{
							if(nextButton.GetComponent<Button_RT> ())
							{
								nextButton.GetComponent<Button_RT> ().numberSelection();
							}
						}
					}
					else if (Input.GetKeyUp (KeyCode.DownArrow)) 
					{
						UnityEngine.UI.Selectable nextButton = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.GetComponent<UnityEngine.UI.Selectable> ().FindSelectableOnDown ();
						if(nextButton != null)
						{
							if(nextButton.GetComponent<Button_RT> ())
							{
								nextButton.GetComponent<Button_RT> ().numberSelection();
							}
						}
					}
				}
			}

			// GetKey is true on every frame the key is held, so Quit runs repeatedly while Escape
			// is down.
			if (Input.GetKey (KeyCode.Escape)) 
			{
				Quit ();
			}
		}

		public void EnableWinLabel (bool enable)
		{
			winText.enabled = enable;
			winNameText.enabled = enable;
		}

		public void CloseWinDialog()
		{
		}

		public void CancelTweens()
		{}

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

		private void UpdateNextSpinTxt(string data)
		{
			drawTime.text = data;
		}

		/// <summary>
		/// Updates the status message.
		/// </summary>
		/// <param name="data">Data.</param>
		public void UpdateStatusMsg(string data)
		{
			// Stopping the earlier coroutine keeps its timer from hiding the panel under a new
			// message. For example, with message A at 0 s and B at 2 s, A's coroutine would
			// otherwise hide the panel at 3 s, leaving B up for one second.
			if (messageIenum != null)
			{
				StopCoroutine(messageIenum);
			}
			
			txtMsg.text = data;
			
			messageIenum = ShowInstructionPanel();
			
			StartCoroutine(messageIenum);
			
			
		}
		
		/// <summary>
		/// Shows the message panel for three scaled seconds, then hides it.
		/// </summary>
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

		private void Quit()
		{}


		public void ShowWindialog(string win)
		{
			winDialog.gameObject.SetActive (true);
			winDialog.SetWinAmount(win);

			// DisableWinD is invoked by name after three seconds; overlapping calls each schedule
			// their own hide.
			Invoke("DisableWinD",3f);
		}

		private void DisableWinD()
		{
			winDialog.gameObject.SetActive (false);
		}

		/// <summary>
		/// Wons the chips.
		/// </summary>
		/// <param name="chips">Chips.</param>
		public void UpdateWonChips(string chips)
		{
			winText.text = chips;
		}

		public void UpdateBalance(float bal)
		{
			Aptitude.UIManager.Instance.UpdateBalance(bal);
			// The "F" format gives two decimals by default, so 1234.5 displays as "1234.50".
			// UIManager receives the same value for its own display.
			balanceTxt.text = bal.ToString("F");
		}

		/// <summary>
		/// Updates the roomID.
		/// </summary>
		/// <param name="roomid">Roomid.</param>
		public void UpdateRoomID(string roomid)
		{
			// Splits the ID at half its length, rounded down, and inserts gameIDMark there.
			// "123456" becomes "123" + mark + "456", and "12345" becomes "12" + mark + "345". A
			// one-character or empty ID just gets the mark appended.
			if (roomid.Length >= 2)
			{
				int len = (roomid.Length / 2);
				string lft = roomid.Substring(0, len);
				string rit = roomid.Substring(len, roomid.Length - len);
				roomid = lft + gameIDMark + rit;
			}
			else
			{
				roomid += gameIDMark;
			}
	
			txtRoomID.text = roomid;
		}

		public void UpdateTimer(int sec)
		{
			// Blinking starts exactly at 15 and stops above 15, so a jump straight below 15 leaves
			// the blink as it was.
			if (sec == 15)
			{
				EnableTimerBlink();
			}

			if (sec > 15)
			{
				DisableTimerBlink();
			}

			// At 5 or less the text is red with an outline. From 6 to 15 it turns yellow and keeps
			// whatever outline state it had. Above 15 it is white with no outline.
			if (sec <= 5) 
			{
				TimerTxt.color = Color.red;
				TimerTxt.GetComponent<Outline>().enabled = true;
			}
			else if (sec <=15 && sec > 5) 
			{
				TimerTxt.color = Color.yellow;
			}
			else 
			{
				TimerTxt.color = Color.white;
				TimerTxt.GetComponent<Outline>().enabled = false;
			}
			
			TimerTxt.text = sec.ToString("D");

			TimerProgress(sec);
		}

		public void TimerProgress(int progress)
		{
			// The fill is the elapsed fraction. With totalGameTime 60 and 45 seconds left, the
			// fill is (60 - 45) / 60 = 0.25.
			float val = (float)totalGameTime - (float)progress;
			TimerImage.fillAmount = val / (totalGameTime);
		}

		/// <summary>
		/// Updates the in play chips.
		/// </summary>
		/// <param name="inp">Inp.</param>
		public void UpdateInPlayChips(int inp)
		{
			// The in-play label is optional; without it the call does nothing.
			if (txtInPlay != null)
			{
				txtInPlay.text = Convert.ToString(inp);
			}
		}

		/// <summary>
		/// Updates the message.
		/// </summary>
		public void UpdateMsg()
		{
			switch (gameState) 
			{
			// Only STOP_BETTING has an effect: the no-more-bets sound plays and the blocker goes
			// up over the bet buttons.
			case GameUtil.GameState.STOP_BETTING:
				PlayMusic (GameUtil.Music.NO_MORE_BET);
				ButtonBlocker.gameObject.SetActive (true);
				break;

			case GameUtil.GameState.COUNTDOWN:
				break;
			}
		}

		public void EnableBlocker(bool enabled)
		{
			if (enabled)
			{
				// The blocker image sits over the board while betting is closed.
				ButtonBlocker.gameObject.SetActive (true);
			}
			else
			{
				ButtonBlocker.gameObject.SetActive (false);
			}
		}

		public GameObject GetWinImageTray
		{
			// The parent of winNumberI is slid by LeanTween to -250 in DisableUI and to -35 in
			// Res.
			get { return winNumberI.transform.parent.gameObject; }
		}

		public void PlayMusic(GameUtil.Music music)
		{
			// Sounds are suppressed while gameState is NONE.
			if (gameState != GameUtil.GameState.NONE)
			{
				audioManager.PlayMusic (music);
			}
		}

		public void PopulateResetData()
		{
			// Applies a reset that UpdateResetResponse deferred because a spin was running. It
			// mirrors the immediate branch of that method, except that it does not call
			// EnableBettingState.
			UpdateNextSpinTxt(resetData.nextSpin);

			if (countdownTimerCo != null)
			{
				StopCoroutine(countdownTimerCo);
			}
			countdownTimerCo = StartCountdown();
			
			Aptitude.UIManager.Instance.header.EnableCloseGameBtn (true);
			// An empty round keeps the older repeat layout.
			if (seatBetDict.Count > 0 || groupBetDict.Count > 0)
			{
				previousBet.Clear ();
				previousGroupBet.Clear ();
			}

			// The boards are copied into previousBet and previousGroupBet, so Repeat can replay
			// them after Clear empties the live dictionaries.
			if (seatBetDict.Count > 0)
			{
				foreach (KeyValuePair<string, int> item in seatBetDict)
				{
					previousBet.Add (item.Key, item.Value);
				}
			}
			if (groupBetDict.Count > 0)
			{
				foreach (KeyValuePair<string, int> item in groupBetDict)
				{
					previousGroupBet.Add (item.Key, item.Value);
				}
			}

			startG = true;

			Debug.Log("reset powerSpinMode: " + powerSpinMode);
			Debug.Log("reset powerSpinValue: " + powerSpinValue);
			
			// The state and time are set before the countdown starts, because StartCountdown tests
			// both as soon as it begins running.
			UpdateRoomID(resetData.gameID);
			gameTime = resetData.gameTime;
			gameState = GameUtil.GameState.COUNTDOWN;
			Aptitude.GameController.Instance.lagProcessed = false;
			Aptitude.UIManager.Instance.header.EnableCloseGameBtn (true);
			
			CloseWinDialog();

			UpdateTimer (gameTime);

			StopCoroutine(countdownTimerCo);
			StartCoroutine(countdownTimerCo);

			// Asks the server for the real time left; UpdateCurrentTimeResponse then corrects the
			// local countdown.
			SendCurrentTimeRequest();
		}

		public void UpdateAdjustPointResponse(float data)
		{
			// The cost is deducted straight from the balance when it covers it. Otherwise, if
			// balance plus inPlay covers it, the board is cleared first; during COUNTDOWN that
			// refunds inPlay. With balance 40, inPlay 100 and data 120, the clear makes the
			// balance 140 and the deduction leaves 20. If even the sum falls short, the balance is
			// not changed.
			if (balance >= data)
			{
				balance -= data;
			}
			else if (balance < data && balance + inPlay >= data )
			{
				Aptitude.UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, "Insufficient Balance..\nContact admin.");
				SendClearRequest();
				balance -= data;
			}

			UpdateBalance(balance);

			Debug.Log(data);
			UpdateStatusMsg("Rs." + data + " has been deducted from your balance.");
		}

		public void UpdateTransferPointResponse(float data)
		{
			// Adds the transferred amount and refreshes both balance displays.
			balance += data;
			UpdateBalance(balance);

			Debug.Log(data);
			UpdateStatusMsg("Rs." + data + " has been added to your balance.");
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
		/// <param name="powerSpinM">If set to <c>true</c> power spin m.</param>
		/// <param name="powerSpinV">Power spin v.</param>
		/// <param name="spinHistory">Spin history.</param>
		/// <param name="gameStarted">If set to <c>true</c> game started.</param>
		/// <param name="psd">Psd.</param>
		/// <param name="spinID">Spin I.</param>
		/// <param name="nextSpin">Next spin.</param>
		public void UpdateInitResponse(float bal,
		                               int inplay,
		                               string roomID,
		                               int gTime,
		                               string rules,
		                               int singleBetL,
		                               int doubleBetL,
		                               int tripleBetL,
		                               bool powerSpinM,
		                               int powerSpinV,
		                               List<GameUtil.SpinHistory> spinHistory,
		                               bool gameStarted,
		                               GameUtil.PreviousSpinDetails psd,
		                               string spinID, 
		                               string nextSpin, 
		                               int totalGameT,
		                               string cardData,
		                               int roundData)
		{
			// Marks this as the first round, so a reset before the first result also reopens
			// betting.
			firstGame = true;

			totalGameTime = totalGameT;
			UpdateNextSpinTxt (nextSpin);

			inPlay = inplay;
			gameTime = gTime;

			Debug.Log(gameTime+" game Timer init");

			int count = 0;
			// Every board and history dictionary is emptied, so nothing from an earlier session
			// carries into the joined round.
			seatBetDict.Clear ();
			groupBetDict.Clear ();
			spinHistoryDict.Clear ();
			previousBet.Clear ();
			previousGroupBet.Clear ();

			foreach (GameUtil.SpinHistory sh in spinHistory)
			{
				spinHistoryDict.Add(count, sh);
				count++;
			}

			ShowSpinHistory ();


			// Joining with five seconds or less left starts in STOP_BETTING with the blocker
			// shown; otherwise betting opens. For example, 5 seconds closes the board and 6 opens
			// it.
			if (gameTime <= 5)
			{
				gameState = GameUtil.GameState.STOP_BETTING;
				DisableUI (false);
			}
			else
			{
				gameState = GameUtil.GameState.COUNTDOWN;
				EnableBettingState ();
			}
			UpdateBalance(balance);
			
			UpdateRoomID(spinID);

			UpdateTimer(gameTime);

			UpdateInPlayChips(inplay);
						
			UpdateMsg();

			powerSpinMode = powerSpinM;

			// With power spin off, the value is forced to 1, which Res treats as no bonus image.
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

			// The countdown starts last, after gameTime and gameState are set, because its loop
			// condition reads both as soon as it begins.
			countdownTimerCo = StartCountdown();
			StartCoroutine(countdownTimerCo);
			gameSpinState = GameUtil.GameSpinState.SESSION;
		}

		public void UpdateCurrentTimeResponse(int sec)
		{
			// The server's value replaces the local count, and the display is refreshed at once.
			gameTime = sec;
			UpdateTimer(sec);
		}

		public void UpdateRoundTwoResponse(int sec, Dictionary<string, int> seatBet)
		{
		}

		/// <summary>
		/// Updates the lucky response.
		/// </summary>
		/// <param name="luckyNumber">Lucky number.</param>
		/// <param name="hasWin">If set to <c>true</c> has win.</param>
		/// <param name="betAmount">Bet amount.</param>
		/// <param name="winAmount">Win amount.</param>
		/// <param name="totalWinValue">Total win value.</param>
		/// <param name="spinHistory">Spin history.</param>
		/// <param name="bal">Bal.</param>
		/// <param name="gID">G I.</param>
		/// <param name="powerSpinM">If set to <c>true</c> power spin m.</param>
		/// <param name="powerSpinV">Power spin v.</param>
		public void UpdateLuckyResponse(string luckyNumber, 
										bool hasWin, 
										float betAmount, 
										float winAmount,
										GameUtil.TotalWinAmount totalWinValue, 
										List<GameUtil.SpinHistory> spinHistory, 
										float bal, 
										string gID, 
										bool powerSpinM, 
										int powerSpinV)
		{
	
			// Clearing firstGame means later resets no longer call EnableBettingState themselves.
			firstGame = false;
			powerSpinMode = powerSpinM;
			powerSpinValue = powerSpinV;
			
			UpdateSpinHistory(spinHistory);

			// Any earlier result pipeline is stopped, so only the newest lucky number is shown.
			if (waitForGame != null)
			{
				StopCoroutine(waitForGame);
			}

			// WaitForGameOver holds the result until the local countdown reaches zero, then starts
			// the wheel with these values.
			waitForGame = WaitForGameOver(luckyNumber, 
			                              winAmount, totalWinValue.singleWin, totalWinValue.doubleWin, totalWinValue.tripleWin, 
			                              hasWin, bal, powerSpinV 
			                              );

			StartCoroutine(waitForGame);
			
			gameSpinState = GameUtil.GameSpinState.SPINNING;
		}

		public void UpdateCheckNetworkResponse(string cmd, SFSObject obj)
		{}

		public void UpdateBettingResponse(ISFSObject dt, float bal, int betInplay)
		{			
			// UIUpdate takes the seat, chip total, balance and in-play from the reply; the balance
			// and in-play are then shown again from the separate arguments.
			UIUpdate(dt);
			UpdateBalance(bal);
			UpdateInPlayChips(betInplay);
		}

		public void UpdateDoubleResponse(float bal, int betInplay, ISFSArray seatsChipsDoubeArr)
		{
			// Each element holds a single key, the seat, mapped to its new total. Remove followed
			// by Add replaces an existing entry or adds a new one without throwing on duplicates.
			if (seatsChipsDoubeArr != null && seatsChipsDoubeArr.Count > 0)
			{
				foreach (SFSObject bet in seatsChipsDoubeArr)
				{
					string[] keys = bet.GetKeys();
					string key = keys[0];

					int chip = bet.GetInt(key);

					UpdateChipsOnSeat(key , chip);
					seatBetDict.Remove(key);
					seatBetDict.Add(key , chip);

				}
			}

			UpdateBalance(bal);
			UpdateInPlayChips(betInplay);
		}

		public void UpdateClearResponse(float bal, int betInplay)
		{
			UpdateBalance(bal);
			UpdateInPlayChips(betInplay);
			// Clear wipes the board and both bet dictionaries after the server's figures are
			// shown.
			Clear();
		}

		public void UpdateStopResponse(string cmd, SFSObject obj)
		{}

		public void UpdateBonusResponse(bool powerMode, int powerValue)
		{
		}

		public void UpdateResetResponse(GameUtil.ResetData rData)
		{
			// A reset is applied now only when the timer has run out or no spin state is set.
			// Otherwise it is stored in resetData and applied by StartWheelRotation.
			if (gameTimeR == 0 || gameSpinState == GameUtil.GameSpinState.NONE)
			{
				if (firstGame)
				{
					// Only before the first result does the reset itself reopen betting; after
					// that, Highlight's delayed EnableBettingState does it.
					EnableBettingState ();
				}

				UpdateNextSpinTxt(rData.nextSpin);
				if (countdownTimerCo != null)
				{
					StopCoroutine (countdownTimerCo);
				}
				countdownTimerCo = StartCountdown();

				Aptitude.UIManager.Instance.header.EnableCloseGameBtn (true);
				// An empty round keeps the older repeat layout.
				if (seatBetDict.Count > 0 || groupBetDict.Count > 0)
				{
					previousBet.Clear ();
					previousGroupBet.Clear ();
				}

				if (seatBetDict.Count > 0)
				{
					foreach (KeyValuePair<string, int> item in seatBetDict)
					{
						previousBet.Add (item.Key, item.Value);
					}
				}
				if (groupBetDict.Count > 0)
				{
					foreach (KeyValuePair<string, int> item in groupBetDict)
					{
						previousGroupBet.Add (item.Key, item.Value);
					}
				}

				startG = true;

				Debug.Log("reset powerSpinMode: " + powerSpinMode);
				Debug.Log("reset powerSpinValue: " + powerSpinValue);

				UpdateRoomID(rData.gameID);

				gameTime = rData.gameTime;

				CloseWinDialog();
				gameState = GameUtil.GameState.COUNTDOWN;
				Aptitude.GameController.Instance.lagProcessed = false;
				Aptitude.UIManager.Instance.header.EnableCloseGameBtn (true);

				UpdateTimer (gameTime);

				StopCoroutine (countdownTimerCo);
				StartCoroutine (countdownTimerCo);
				SendCurrentTimeRequest();
			}
			else
			{
				// hasData marks the stored reset as pending; StartWheelRotation clears it when
				// applying.
				resetData = rData;
				resetData.hasData = true;
			}
		}

		public void UpdateHistoryResponse(string cmd, SFSObject obj)
		{
		}

		public void UpdateBetSavedResponse(GameUtil.GameHistory ticketData, float balance, string ticketID, string nextSpinHis)
		{
			// A ticket ID of "0" means the server did not save the ticket.
			if (ticketID == "0")
			{
				UpdateStatusMsg(Constants_RT.TICKET_SAVED_FAILED);
			}
			else
			{
				UpdateStatusMsg(Constants_RT.TICKET_SAVED + ticketID);

				// Ticket printing runs only when UIManager has printTicket enabled.
				if (Aptitude.UIManager.Instance.printTicket)
				{
					Aptitude.UIManager.Instance.printJob.CreateData(ticketData, PrinterComponents.PrintType.BETSAVED, 0);
				}
			}

			// The balance parameter shadows the property, so UpdateBalance receives the server's
			// figure while the stored balance is not assigned here.
			UpdateBalance(balance);
		}

		public void UpdateClaimTicketResponse(string ticketID, float bal)
		{
			// A ticket ID of "0" marks a rejected claim; the message goes to both the table and
			// the shared info panel.
			if (ticketID == "0")
			{
				UpdateStatusMsg(Constants_RT.INVALID_CLAIM);
				Aptitude.UIManager.Instance.infoPanelContainer.UpdateMessage (Constants_RT.INVALID_CLAIM);
			}
			else
			{
				balance = bal;
				UpdateBalance(bal);
				UpdateStatusMsg(Constants_RT.TICKET_CLAIMED);
				Aptitude.UIManager.Instance.infoPanelContainer.UpdateMessage (Constants_RT.TICKET_CLAIMED);
				if (Aptitude.UIManager.Instance.printTicket && Aptitude.UIManager.Instance.claimPrint)
				{
					// Prints every loaded history entry whose ticketId text equals the claimed ID,
					// using whatever LoadData last stored.
					foreach (GameUtil.GameHistory game in Aptitude.GameController.Instance.gameHistory)
					{
						if (game.ticketId.ToString() == ticketID)
						{
							Aptitude.UIManager.Instance.printJob.CreateData(game, PrinterComponents.PrintType.CLAIM, 0);
						}
					}
				}
			}

			// Refreshes whichever history view is open, so the claimed state shows without
			// reopening it.
			switch (infoPanelType)
			{
			case GameUtil.InfoPanelType.UNIQUE:
				if (infoPanel.gameHistoryCont.activeSelf)
				{
					infoPanel.OnHistoryPressed (true);
				}
				break;

			case GameUtil.InfoPanelType.COMMON:
				
				if (deviceType == GameUtil.GameDeviceType.NORMAL)
				{
					if (Aptitude.UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
					{
						Aptitude.UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel (true);
					}
				}
				break;
			}
		}

		public void UpdateAutoClaimResponse(bool autoC)
		{
			if (autoC == true)
			{
				UpdateStatusMsg ("AUTO CLAIM ENABLED");
			}
			else
			{
				UpdateStatusMsg ("AUTO CLAIM DISABLED");
			}
		}

		public void UpdateClaimTodayTicketResponse(float bal)
		{
			UpdateBalance (bal);

			// LoadHistory downloads asynchronously and prints afterwards, so the claimed messages
			// below appear before any ticket prints.
			if (Aptitude.UIManager.Instance.printTicket && Aptitude.UIManager.Instance.claimPrint)
			{
				LoadHistory(PrinterComponents.PrintType.ALL_CLAIM);
			}

			UpdateStatusMsg(Constants_RT.ALL_TICKETS_CLAIMED);
			Aptitude.UIManager.Instance.infoPanelContainer.UpdateMessage (Constants_RT.ALL_TICKETS_CLAIMED);

			switch (infoPanelType)
			{
			case GameUtil.InfoPanelType.UNIQUE:
				if (infoPanel.gameHistoryCont.activeSelf)
				{
					infoPanel.OnHistoryPressed (true);
				}
				break;

			case GameUtil.InfoPanelType.COMMON:
				
				if (deviceType == GameUtil.GameDeviceType.NORMAL)
				{
					if (Aptitude.UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
					{
						Aptitude.UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel (true);
					}
				}
				break;
			}
		}

		public void UpdateNotClaimedResponse(string cmd, SFSObject obj)
		{
		}

		public void UpdateDeleteResponse(string tid, float balance)
		{
			// "0" means the cancel was refused; the balance and the history panels are left
			// unchanged then.
			if (tid == "0")
			{
				UpdateStatusMsg(Constants_RT.TICKET_CANCEL_FAILED);
				Aptitude.UIManager.Instance.infoPanelContainer.UpdateMessage (Constants_RT.TICKET_CANCEL_FAILED);
			}
			else
			{
				this.balance = balance;
				UpdateBalance(balance);
				UpdateStatusMsg(Constants_RT.TICKET_CANCELED);
				Aptitude.UIManager.Instance.infoPanelContainer.UpdateMessage (Constants_RT.TICKET_CANCELED);

				switch (infoPanelType)
				{
				case GameUtil.InfoPanelType.UNIQUE:
					if (infoPanel.gameHistoryCont.activeSelf)
					{
						infoPanel.OnHistoryPressed (true);
					}
					break;

				case GameUtil.InfoPanelType.COMMON:
					
					if (deviceType == GameUtil.GameDeviceType.NORMAL)
					{
						if (Aptitude.UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
						{
							Aptitude.UIManager.Instance.infoPanelContainer.printerPanel.RefreshInfoPanel (true);
						}
					}
					break;
				}

				// A cancel slip prints for each loaded history entry matching the ticket, when
				// both print options are on.
				if (Aptitude.UIManager.Instance.printTicket && Aptitude.UIManager.Instance.cancelPrint)
				{
					foreach (GameUtil.GameHistory game in Aptitude.GameController.Instance.gameHistory)
					{
						if (game.ticketId.ToString() == tid)
						{
							Aptitude.UIManager.Instance.printJob.CreateData(game, PrinterComponents.PrintType.CANCEL, 0);
						}
					}
				}
			}

			Debug.Log(balance);

			Debug.Log(tid + " delete ticket");
			// The last matching MultiBet is removed. With no match, null is passed, and
			// LinkedList.Remove finds nothing and returns false.
			GameUtil.MultiBet multiBet = null;
			foreach (GameUtil.MultiBet item in multiBetHistory)
			{
				if (item.ticketID == tid)
				{
					multiBet = item;
				}
			}

			multiBetHistory.Remove (multiBet);
			
			
		}

		public void UpdateRebetResponse(ISFSArray seatsChipsArr, float bal, int betInplay)
		{
			if (seatsChipsArr != null && seatsChipsArr.Count > 0)
			{
				// Rebet replies name fields "seat" and "bet"; each seat's total is replaced, not
				// added to.
				foreach (SFSObject bet in seatsChipsArr)
				{
					string key = bet.GetText("seat");
					int chip = bet.GetInt("bet");
					UpdateChipsOnSeat(key , chip);
					seatBetDict.Remove(key);
					seatBetDict.Add(key , chip);


				}
			}

			UpdateBalance(bal);
			UpdateInPlayChips(betInplay);
		}

		public void UpdateClrSbResponse(float bal, string seatNo, int lastBet, int betInplay)
		{
			UpdateBalance(bal);
			UpdateInPlayChips(betInplay);
			// A last bet of zero or less drops the seat. A positive value becomes the seat's new
			// total, and the button is rolled back to it.
			if (seatBetDict.ContainsKey(seatNo)&& lastBet <= 0)
			{
				seatBetDict.Remove(seatNo);
			}

			if (lastBet > 0)
			{
				seatBetDict.Remove(seatNo);
				seatBetDict.Add(seatNo , lastBet);
				OnUndo(seatNo,lastBet);
			}

		}

		public void UpdateBetArrResponse(ISFSArray bets, int betInplay, float bal)
		{
			if (bets != null && bets.Count > 0)
			{
				// Each returned seat total replaces the local one and is drawn on its button.
				foreach (SFSObject bet in bets)
				{
					int chip = bet.GetInt("bet");
					string key = bet.GetText("seat");
					UpdateChipsOnSeat(key , chip);
					seatBetDict.Remove(key);
					seatBetDict.Add(key , chip);
				}
			}

			UpdateBalance(bal);
			UpdateInPlayChips(betInplay);

		}

		public void UpdateClrMbResponse(ISFSArray undobets, float bal, int betInplay)
		{
			if (undobets != null && undobets.Count > 0)
			{
				foreach (SFSObject bet in undobets)
				{
					int chip = bet.GetInt("bet");
					string key = bet.GetText("seat");
					UpdateChipsOnSeat(key , chip);
					seatBetDict.Remove(key);
					
					// A zero chip count removes the seat, so seats the undo emptied leave the
					// dictionary.
					if (chip>0)
					{
						seatBetDict.Add(key , chip);
					}
				}

				
			}

			

			UpdateBalance(bal);
			UpdateInPlayChips(betInplay);

			// With no seats left, Clear and Double are greyed out.
			if(seatBetDict.Count <= 0)
			{
				EnablePlayButton (GameUtil.ButtonType.CLEAR, false);
				EnablePlayButton (GameUtil.ButtonType.DOUBLE, false);
			}
			UpdateBalance(bal);
			UpdateInPlayChips(betInplay);
		}

 
		public void UpdateRandomBetResponse(ISFSArray randomBets, float bal, int betInplay)
		{
			if (randomBets != null && randomBets.Count > 0)
			{
				// Random bets overwrite the seat totals the same way as bet-array replies.
				foreach (SFSObject bet in randomBets)
				{
					int chip = bet.GetInt("bet");
					string key = bet.GetText("seat");
					UpdateChipsOnSeat(key , chip);
					seatBetDict.Remove(key);
					seatBetDict.Add(key , chip);
				}
			}
			UpdateBalance(bal);
			UpdateInPlayChips(betInplay);
		}

		public void UpdatePaySlipResponse(string cmd, SFSObject obj)
		{
		}

		public void UpdateBetResponse(float bal, int betInplay)
		{
			// A reply with nothing in play clears the local board, refunding it during COUNTDOWN.
			if (betInplay <= 0)
			{
				SendClearRequest();
			}
		}

		public void UpdateBetNotSavedResponse(float bal)
		{
			UpdateStatusMsg(Constants_RT.BET_NOT_ACCEPTED);
			// The clear runs first, so the server's balance then overwrites the display.
			SendClearRequest();
			UpdateBalance(bal);
		}

		public void UpdateBetErrorResponse()
		{
		}

		public void UpdateStopBettingResponse()
		{
			// DisableUI switches the state to STOP_BETTING before the bets are sent;
			// SendAllBetRequest does not check the state, so it still sends.
			DisableUI(false);

			switch (deviceType)
			{
			case GameUtil.GameDeviceType.NORMAL:
				// betSaved chooses the message StartCountdown shows at three seconds.
				if (seatBetDict.Count > 0 || groupBetDict.Count > 0)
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
			}
		}
			
		public void SendClearSingleBetRequest(int lastBet, string seat, bool Group = false)
		{
			SFSObject requestData = new SFSObject();

			requestData.PutText("seatno", seat);
			requestData.PutInt("lastbet", lastBet);
			requestData.PutUtfString("cmd", "clrsb");

			// Refunds the undone chip and reduces the seat's total. With 30 on the seat and
			// lastBet 10, the balance gains 10, inPlay drops by 10, and the seat and its button go
			// to 20. When lastBet is positive, the seat must already be in the chosen dictionary,
			// or the indexer throws.
			balance += lastBet;
			inPlay -= lastBet;
			UpdateBalance(balance);
			UpdateInPlayChips(inPlay);
			if (lastBet>0)
			{
				if (Group)
				{
					int netChip = groupBetDict[seat];

					Debug.Log(netChip+" netCHip"+seat+" "+ groupBetDict[seat]);
					netChip -= lastBet;
					groupBetDict[seat] = netChip;
					OnUndo(seat,netChip);
				}
				else
				{
					int netChip = seatBetDict[seat];
					netChip -= lastBet;
					seatBetDict[seat] = netChip;
					OnUndo(seat,netChip);
				}
			}
		}
		public void SendUndoGroupBetRequest(ISFSArray betArray)
		{
		}

		public void SendDoubleRequest(Action<Exception> onError)
		{
			// Doubling works only while betting is open; outside COUNTDOWN the call does nothing.
			if (gameState == GameUtil.GameState.COUNTDOWN)
			{
				try
				{
					ValidateDoubleBet();

					SFSObject requestData = new SFSObject();
					requestData.PutUtfString("cmd", "double");

					int tempTotal = 0;
					List<string> keyList = new List<string>();

					// Keys are taken in enumeration order while the running total of stakes still
					// fits the balance. With balance 100 and seats of 40, 50 and 30, the totals
					// are 40, 90 and 120, so only the first two are doubled.
					foreach (KeyValuePair<string, int> item in seatBetDict)
					{
						tempTotal += item.Value;
						if (tempTotal <= balance)
						{
							keyList.Add(item.Key);
						}
					}

					foreach (KeyValuePair<string, int> item in groupBetDict)
					{
						tempTotal += item.Value;
						if (tempTotal <= balance)
						{
							keyList.Add(item.Key);
						}
					}

					Debug.Log("chipsRequired after: " + tempTotal);

					int chipsRequired = 0;
					bool maxLimitReached = false;

					foreach (string key in keyList)
					{
						bool overLimit = false;
						int currentBet = 0;
						if (seatBetDict.ContainsKey(key))
						{
							currentBet = seatBetDict[key];
						}
						else
						{
							currentBet = groupBetDict[key];
						}

						// A stake that would pass 5000 when doubled is left as it is and only
						// raises the max-limit flag. For example, 2600 doubles to 5200 and is
						// skipped.
						int doubledBet = currentBet * 2;
						if (doubledBet > 5000)
						{
							overLimit = true;
						}

						if (!overLimit)
						{
							UpdateChipsOnSeat(key , doubledBet);
							if (isGroupKey(key))
							{
								groupBetDict[key] = doubledBet;
							}
							else
							{
								seatBetDict[key] = doubledBet;
							}
							// Only the extra half is charged, so doubling 40 to 80 costs 40.
							chipsRequired += currentBet;
						}
						else
						{
							maxLimitReached = overLimit;
						}
					}

					Debug.Log("chipsRequired: " + tempTotal + ", balance: " + balance);
					// Both checks call UpdateStatusMsg, so when both apply, the max-limit text
					// replaces the not-enough-points text.
					if (tempTotal > balance)
					{
						UpdateStatusMsg(Constants_RT.NOT_ENOUGH_POINTS);
					}
					if (maxLimitReached)
					{
						UpdateStatusMsg(Constants_RT.MAX_LIMIT_REACHED);
					}

					balance-=chipsRequired;
					inPlay += chipsRequired;
					UpdateBalance (balance);
					UpdateInPlayChips(inPlay);
				}
				catch (Exception ex)
				{
					onError(ex);
				}
			}
		}

		private bool isGroupKey(string key)
		{
			// Any key that is not the decimal text of 0 through 37 is treated as a group key.
			for (int number = 0; number <= 37; number++)
			{
				if (key == number.ToString())
				{
					return false;
				}
			}

			return true;
		}
			
		public void SendHistoryRequest()
		{
		}

		public void SendPaySlipRequest()
		{
		}

		public void SendRebetRequest(Action<Exception> onError)
		{
			// Repeat works only during COUNTDOWN. Validation compares the previous board's total
			// with the balance before the current stake is refunded.
			if (gameState == GameUtil.GameState.COUNTDOWN)
			{
				try
				{
					ValidateRebet();

					int tempTotal = 0;

					ValidateRebet();

					// The current board is cleared and refunded before the previous one is placed,
					// so the two never add up.
					SendClearRequest(false);

					foreach (KeyValuePair<string, int> item in previousBet)
					{
						int chip = item.Value;
						string key = item.Key;
						UpdateChipsOnSeat(key , chip);
						seatBetDict[key] = chip;
						tempTotal += chip;
					}

					foreach (KeyValuePair<string, int> item in previousGroupBet)
					{
						int chip = item.Value;
						string key = item.Key;
						UpdateChipsOnSeat(key , chip);
						groupBetDict[key] = chip;
						tempTotal += chip;
					}

					// The whole replayed total moves from balance to inPlay, and Repeat is greyed
					// until the next chance to replay.
					balance-=tempTotal;
					inPlay += tempTotal;
					UpdateBalance(balance);
					UpdateInPlayChips(inPlay);

					EnablePlayButton(GameUtil.ButtonType.REPEAT, false);
				}
				catch (Exception ex)
				{
					onError(ex);
				}
			}
		}

		public void SendBetRequest(string seat, Action<Exception> onError)
		{
			if (gameState == GameUtil.GameState.COUNTDOWN)
			{
				try
				{
					// Places the currently selected chip on top of whatever the seat already
					// holds, after the balance and 5000-cap checks.
					int chip = betChipsController.curSelectedChip;

					ValidateSingleBet(chip, seat, false);

					inPlay += chip;
					balance -= chip;
					UpdateBalance(balance);
					UpdateInPlayChips(inPlay);
							
					int startValue = 0;
					if (seatBetDict.ContainsKey(seat))
					{
						startValue = seatBetDict[seat];
					}

					startValue += chip;
					seatBetDict[seat] = startValue;
					UpdateChipsOnSeat(seat, startValue);
				}
				catch (Exception ex)
				{
					Debug.Log(ex.ToString());
					onError(ex);
				}
			}
		}

		/// <summary>
		/// Sets the seat to an exact amount. Only the difference is validated, the old stake is
		/// refunded, and the new one is charged. With 30 on the seat and currentBet 50, 20 is
		/// validated, inPlay rises by 20 and the balance falls by 20.
		/// </summary>
		public void SendBetRequest(string seat, int currentBet, Action<Exception> onError)
		{
			if (gameState == GameUtil.GameState.COUNTDOWN)
			{
				try
				{
					int chip = currentBet;

					ValidateSingleBet(chip - (seatBetDict.ContainsKey(seat) ? seatBetDict[seat] : 0), seat, false);

					if (seatBetDict.ContainsKey(seat))
					{
						inPlay -= seatBetDict [seat];
						balance += seatBetDict [seat];
					}
					inPlay += currentBet;
					balance -= currentBet;


					UpdateBalance (balance);
					UpdateInPlayChips(inPlay);

					seatBetDict [seat] = currentBet;

					UpdateChipsOnSeat(seat, currentBet);
				}
				catch (Exception ex)
				{
					Debug.Log(ex.ToString());
					onError(ex);
				}
			}
		}

		public void SendGroupBetRequest(string seat, string GroupName,Action<Exception> onError)
		{
			// The click sound plays even when betting is closed, since it comes before the state
			// check.
			PlayMusic (GameUtil.Music.BUTTON);
			if (gameState == GameUtil.GameState.COUNTDOWN)
			{
				try
				{
					int chip = betChipsController.curSelectedChip;
					ValidateSingleBet(betChipsController.curSelectedChip, seat, true);

					inPlay += chip;
					balance -= chip;
					UpdateBalance(balance);
					UpdateInPlayChips(inPlay);

					int startValue = 0;
					if (groupBetDict.ContainsKey(seat))
					{
						startValue = groupBetDict[seat];
					}

					startValue += chip;
					// The total is stored under seat but drawn on the object named GroupName, so
					// both names must refer to the same group button.
					groupBetDict[seat] = startValue;
					UpdateChipsOnSeat(GroupName, startValue);
				}
				catch (Exception ex)
				{
					Debug.Log(ex.ToString());
					onError(ex);
				}
			}
		}

		public void SendBetArrayRequest(int section, bool row, int tab, string name, Action<Exception> onError)
		{
		}

		public void SendCurrentTimeRequest()
		{
			// The reply arrives as UpdateCurrentTimeResponse.
			SFSObject requestData = new SFSObject();
			requestData.PutUtfString("cmd", "current_time");

			Aptitude.SFSConnect.Instance.SendExtensionRequest("current_time", requestData);
		}

		public void SendAllBetRequest()
		{
			ISFSArray array = new SFSArray ();
			Debug.Log (groupBetDict.Count+" g s "+seatBetDict.Count);


			// With both dictionaries empty, nothing is sent and previousBet keeps its old
			// contents.
			if ((groupBetDict.Count > 0 || seatBetDict.Count > 0))
			{
				// Each single-number bet is sent as a group "R_GRP1" whose seats array holds that
				// one seat, alongside its bet amount.
				foreach (KeyValuePair<string, int> item in seatBetDict)
				{
					ISFSObject singleBet = new SFSObject ();

					ISFSObject groupSingleBetOb = new SFSObject ();
					ISFSArray twoSeatsArr = new SFSArray ();

					groupSingleBetOb.PutText ("group_id", "R_GRP1");

					singleBet.PutText("seat", item.Key);
					twoSeatsArr.AddSFSObject (singleBet);
					groupSingleBetOb.PutSFSArray ("seats", twoSeatsArr);

					groupSingleBetOb.PutInt ("bet", item.Value);
					array.AddSFSObject (groupSingleBetOb);
				}

				if (groupBetDict.Count > 0)
				{
					foreach (KeyValuePair<string, int> item in groupBetDict)
					{
						// Each group key must name an active GameObject with a GroupButton_RT; its
						// ConnectButtons list supplies the covered seats.
						GroupButton_RT _lastGroupSelected = GameObject.Find(item.Key).GetComponent<GroupButton_RT>();

						ISFSObject groupBet = new SFSObject ();
						ISFSArray groupSeatArr = new SFSArray ();

						// The group_id is chosen by how many seats are covered and by the group
						// type. Twelve-seat and eighteen-seat groups use fixed IDs. Any other
						// count uses "R_GRP" plus the count, so a two-seat group is "R_GRP2". A
						// twelve- or eighteen-seat group of an unlisted type gets no group_id.
						if(_lastGroupSelected.ConnectButtons.Length == 12)
						{
							if(_lastGroupSelected._groupBetTypes == GroupButton_RT.GroupBetType.C1 ||
								_lastGroupSelected._groupBetTypes == GroupButton_RT.GroupBetType.C2 ||
								_lastGroupSelected._groupBetTypes == GroupButton_RT.GroupBetType.C3)
							{
								groupBet.PutText ("group_id", "R_GRPC12");
							}
							else if(_lastGroupSelected._groupBetTypes == GroupButton_RT.GroupBetType.R1 ||
								_lastGroupSelected._groupBetTypes == GroupButton_RT.GroupBetType.R2 ||
								_lastGroupSelected._groupBetTypes == GroupButton_RT.GroupBetType.R3)
							{
								groupBet.PutText ("group_id", "R_GRPR12");
							}
						}
						else if(_lastGroupSelected.ConnectButtons.Length == 18)
						{
							if(_lastGroupSelected._groupBetTypes == GroupButton_RT.GroupBetType.FH)
							{
								groupBet.PutText ("group_id", "R_GRP1-18");
							}
							else if(_lastGroupSelected._groupBetTypes == GroupButton_RT.GroupBetType.SH)
							{
								groupBet.PutText ("group_id", "R_GRP19-36");
							}
							else if(_lastGroupSelected._groupBetTypes == GroupButton_RT.GroupBetType.RED)
							{
								groupBet.PutText ("group_id", "R_GRPR");
							}
							else if(_lastGroupSelected._groupBetTypes == GroupButton_RT.GroupBetType.BLACK)
							{
								groupBet.PutText ("group_id", "R_GRPB");
							}
							else if(_lastGroupSelected._groupBetTypes == GroupButton_RT.GroupBetType.ODD)
							{
								groupBet.PutText ("group_id", "R_GRPO");
							}
							else if(_lastGroupSelected._groupBetTypes == GroupButton_RT.GroupBetType.EVEN)
							{
								groupBet.PutText ("group_id", "R_GRPE");
							}
						}
						else
						{
							groupBet.PutText ("group_id", "R_GRP" + _lastGroupSelected.ConnectButtons.Length);
						}

						foreach(string _js in _lastGroupSelected.ConnectButtons)
						{
							ISFSObject groupBetOb = new SFSObject();
							groupBetOb.PutText("seat", _js);
							groupSeatArr.AddSFSObject(groupBetOb);
						}
						groupBet.PutSFSArray ("seats", groupSeatArr);

						groupBet.PutInt ("bet", item.Value);
						array.AddSFSObject (groupBet);
					}
				}

				SFSObject obj = new SFSObject ();
				obj.PutSFSArray ("bets", array);
				obj.PutUtfString ("cmd", "bet");

				// long.Parse throws FormatException if spinID is not a whole number, and then
				// nothing is sent.
				obj.PutLong("game_id", long.Parse(Aptitude.GameController.Instance.spinID));

				switch (deviceType)
				{
				case GameUtil.GameDeviceType.NORMAL:
				case GameUtil.GameDeviceType.PRINT:
				
					// The bet just sent becomes the repeatable previous bet at once, since the
					// board is cleared right after by OnBetBtnClick on a PRINT terminal, and at
					// the five-second close on a NORMAL one.
					previousBet.Clear ();
					previousGroupBet.Clear ();
					if (seatBetDict.Count > 0)
					{
						EnablePlayButton (GameUtil.ButtonType.REPEAT, true);
						foreach (KeyValuePair<string, int> item in seatBetDict)
						{
							previousBet.Add (item.Key, item.Value);
						}
					}
					if (groupBetDict.Count > 0)
					{
						EnablePlayButton (GameUtil.ButtonType.REPEAT, true);
						foreach (KeyValuePair<string, int> item in groupBetDict)
						{
							previousGroupBet.Add (item.Key, item.Value);
						}
					}

					// NORMAL terminals send through the "bet" extension and PRINT terminals
					// through "PRINTER_BET"; other device types send nothing.
					Aptitude.SFSConnect.Instance.SendExtensionRequest(deviceType == GameUtil.GameDeviceType.NORMAL ? "bet" : "PRINTER_BET", obj);

					break;
				}

				Debug.Log ("bet sent");
			}
			else 
			{
				Debug.Log ("No Bets Found");
			}
		}

		public void UIUpdate(ISFSObject dt)
		{
			int chip = dt.GetInt("bet");
			string seat = dt.GetText("seatno");
			// The balance comes from the reply's integer field and replaces the local one; the
			// seat's total is overwritten, not added to.
			balance = dt.GetInt("balance");
			UpdateBalance (balance);
			UpdateInPlayChips(dt.GetInt("inplay"));
			seatBetDict[seat] = chip;
			
			// The seat must name an active GameObject, because GameObject.Find returns null
			// otherwise.
			if (GameObject.Find (seat).GetComponent<Button_RT> ()) 
			{
				Button_RT seatButton = GameObject.Find (seat).GetComponent<Button_RT> ();
				seatButton.valueUpdates (chip, false, false);
			}
		}

		public void SendClearRequest(bool betClr=false)
		{
			// Clearing works only during COUNTDOWN; outside it, neither money nor board changes.
			if (gameState == GameUtil.GameState.COUNTDOWN)
			{
				switch (deviceType)
				{
				case GameUtil.GameDeviceType.NORMAL:
					balance+=inPlay;
					inPlay = 0;
					UpdateInPlayChips(inPlay);
					UpdateBalance (balance);
					break;

				case GameUtil.GameDeviceType.PRINT:
					// With betClr, the chips just sent on a ticket are dropped from inPlay without
					// a refund. Without it, they return to the balance.
					if (betClr)
					{
						inPlay = 0;
						UpdateInPlayChips(inPlay);
						UpdateBalance (balance);
					}
					else
					{
						balance += inPlay;
						inPlay = 0;
						UpdateInPlayChips(inPlay);
						UpdateBalance (balance);
					}
					break;
				}
				// Clear empties both dictionaries and resets every button's chips.
				Clear();
			}
		}

		public void ValidateSingleBet(int bet, string seat, bool groupB = false)
		{
			// Example: with balance 100, a 50 chip passes the balance check, but if the seat
			// already holds 4980, the total of 5030 passes 5000 and MaxLimitReachedException is
			// thrown.
			int tempTotal = bet;

			// The balance check uses only the new chip, while the 5000 cap uses the new chip plus
			// what is already on the seat. Group bets are checked against groupBetDict, so their
			// existing stake counts toward the cap.
			if (tempTotal > balance)
			{
				throw new GameUtil.NotEnoughCoinsException();
			}

			Dictionary<string, int> betDict = groupB ? groupBetDict : seatBetDict;
			if (betDict.ContainsKey(seat))
			{
				tempTotal += betDict[seat];
			}

			if (tempTotal > 5000)
			{
				throw new GameUtil.MaxLimitReachedException();
			}
		}

		private void ValidateOEBet(int section, bool row, int tab, string name)
		{
			// Requires five times the selected chip to fit the balance, then runs the single-bet
			// check for seats "0" through "9". The first failure is rethrown to the caller.
			int total = betChipsController.curSelectedChip * 5;	

			if (total > balance)
			{
				throw new GameUtil.NotEnoughCoinsException();
			}

			List<string> list = new List<string>();
			list.Clear();

			for (int i = 0; i < 10; i++)
			{
				string seatNo = null;
				if (name == "E")
				{
					seatNo = i.ToString();
					list.Add(seatNo);
				}
				else
				{
					seatNo = i.ToString();
					list.Add(seatNo);
				}
			}

			foreach (string seatNo in list)
			{
				int chip = (betChipsController.curSelectedChip);


				try 
				{
					ValidateSingleBet(chip, seatNo);
				} 
				catch (Exception ex) 
				{
					Debug.Log (ex.ToString ());
					throw ex;
				}
			}
		}

		public void ValidateMultiBet(int section, bool row, int tab, string seatName)
		{
		}

		public void ValidateDoubleBet()
		{
			int tempTotal = 0;
			List<string> keyList = new List<string>();

			// Throws when not even the first stake fits the balance, or when the board is empty.
			// Pressing Double on an empty board therefore shows the not-enough-points message.
			foreach (KeyValuePair<string, int> item in seatBetDict)
			{
				tempTotal += item.Value;
				if (tempTotal <= balance)
				{
					keyList.Add(item.Key);
				}
			}

			foreach (KeyValuePair<string, int> item in groupBetDict)
			{
				tempTotal += item.Value;
				if (tempTotal <= balance)
				{
					keyList.Add(item.Key);
				}
			}

			if (keyList.Count <= 0)
			{
				throw new GameUtil.NotEnoughCoinsException();
			}
		}

		public void ValidateRebet()
		{
			int tempTotal = 0;
			foreach (KeyValuePair<string, int> item in seatBetDict)
			{
				tempTotal += item.Value;
			}

			int tempTotal2 = 0;
			foreach (KeyValuePair<string, int> item in previousBet)
			{
				tempTotal2 += item.Value;
			}

			foreach (KeyValuePair<string, int> item in groupBetDict)
			{
				tempTotal += item.Value;
			}

			foreach (KeyValuePair<string, int> item in previousGroupBet)
			{
				tempTotal2 += item.Value;
			}

			// Only the previous board's total is compared with the balance. A previous total of
			// 120 against a balance of 100 throws.
			if (tempTotal2 > balance)
			{
				throw new GameUtil.NotEnoughCoinsException();
			}
		}

		public IEnumerator StartCountdown()
		{
			// The loop ends when time runs out or when another state, such as STOP_COUNTDOWN from
			// StopGame, is set.
			while (gameTime > 0 && (gameState == GameUtil.GameState.COUNTDOWN || gameState == GameUtil.GameState.STOP_BETTING))
			{
				yield return new WaitForSeconds(1);
				// UpdateGameTimer already redraws the timer when hide is false, so each tick
				// redraws it twice with the same value.
				UpdateGameTimer(1, false);
				UpdateTimer(gameTime);

				// At exactly 15 seconds, the last-chance sound and message play once.
				if (gameTime == 15)
				{
					PlayMusic (GameUtil.Music.FINAL_CHANCE);
					UpdateStatusMsg(Constants_RT.LAST_CHANCE);
				}

				if (gameTime <= 5 && gameTime == 5)
				{
					// At exactly 5 seconds betting closes, the wheel's idle spin stops, and NORMAL
					// terminals clear their board.
					gameState = GameUtil.GameState.STOP_BETTING;
					wheel.StopWheelSpin();
					PlayMusic (GameUtil.Music.NO_MORE_BET);
					UpdateStatusMsg(Constants_RT.NO_MORE_PLAY);


					switch (deviceType)
					{
					case GameUtil.GameDeviceType.NORMAL:
						
							// NORMAL terminals return the chips still in play to the balance
							// locally at the cut-off; the bets already sent by
							// UpdateStopBettingResponse are no longer in play.
							balance+=inPlay;
							seatBetDict.Clear ();
							inPlay = 0;
							UpdateInPlayChips(inPlay);
							UpdateBalance (balance);
						
						Clear();
						break;
					}
				}

				// At three seconds, NORMAL terminals report whether UpdateStopBettingResponse
				// found bets to send.
				if (gameTime == 3 && deviceType == GameUtil.GameDeviceType.NORMAL)
				{
					if (betSaved)
					{
						UpdateStatusMsg(Constants_RT.BET_ACCEPTED);
					}
					else
					{
						UpdateStatusMsg(Constants_RT.BET_NOT_ACCEPTED);
					}
				}


				// Reaching zero ends the loop and releases WaitForGameOver.
				if (gameTime <= 0)
				{
					gameState = GameUtil.GameState.STOP_COUNTDOWN;
				}
			}
		}

		public void UpdateGameTimer(int seconds, bool hide)
		{
			lock (lock_)
			{
				// Clamped at zero, so a second subtracted at 0 leaves 0.
				gameTime -= seconds;
				
				if (gameTime < 0)
				{
					gameTime = 0;
				}
				
				if (!hide)
				{
					UpdateTimer(gameTime);
				}
			}
		}

		/// <summary>
		/// DisableUI
		/// </summary>
		private void DisableUI(bool notification = true)
		{
			// Input fields are turned off and the state is set to STOP_BETTING before anything
			// else.
			DisableInputFields ();

			gameState = GameUtil.GameState.STOP_BETTING;
			// With notification, UpdateMsg plays the no-more-bets sound and raises the blocker;
			// without it, only the blocker goes up.
			if (notification)
			{
				UpdateMsg();
			}
			else
			{
				Debug.Log("Notification  "+notification);
				EnableBlocker(true);
			}

			powerspinImage.gameObject.SetActive (false);
			Aptitude.UIManager.Instance.header.EnableCloseGameBtn (false);

			infoPanel.OnCloseInfoDialog ();
			Aptitude.UIManager.Instance.EnablePanelContainer ();

			// The win tray slides down over one second, and the previous result text and wheel are
			// reset for the next spin.
			LeanTween.moveLocalY (GetWinImageTray, -250, 1f);
			Result.transform.parent.gameObject.SetActive (false);
			Result.text = "";
			wheel.ResetWheel ();
			EnableWinLabel(false);

			infoPanel.OnCloseInfoDialog ();

			// Clear, Double and Repeat stay greyed until EnableBettingState or Highlight enables
			// them again.
			EnablePlayButton (GameUtil.ButtonType.CLEAR, false);
			EnablePlayButton (GameUtil.ButtonType.DOUBLE, false);
			EnablePlayButton (GameUtil.ButtonType.REPEAT, false);
		}

		public void UpdateTxtColor(Image text, Color32 color)
		{
			// Tweens the image's colour over 0.3 seconds; a null image is skipped.
			if (text != null)
			{
				LeanTween.color (text.GetComponent<RectTransform>(), color, 0.3f);
			}
		}

		private void OnUndo(string seatNo, int chip)
		{
			// A Button_RT is tried first, then a GroupButton_RT; a matching object with neither
			// component is left unchanged. The seat must name an active GameObject.
			if (GameObject.Find (seatNo).GetComponent<Button_RT> ()) 
			{
				Button_RT seatButton = GameObject.Find (seatNo).GetComponent<Button_RT> ();
				Debug.Log (seatButton.name + " undoButton");
				seatButton.OnUndo (chip);
			}
			else if (GameObject.Find (seatNo).GetComponent<GroupButton_RT> ()) 
			{
				GroupButton_RT groupSeat = GameObject.Find (seatNo).GetComponent<GroupButton_RT> ();

				Debug.Log (groupSeat.seat + " undoButton group "+chip);
				groupSeat.OnUndo (chip);
			}
		}

		public void UpdateChipsOnSeat(string seatNo, int chip)
		{
			// Any chip change hides the previous round's win label and marker.
			EnableWinLabel (false);
			winMarker.SetActive (false);

			if (GameObject.Find (seatNo).GetComponent<Button_RT> ()) 
			{
				Button_RT seat = GameObject.Find (seatNo).GetComponent<Button_RT> ();
				seat.valueUpdates (chip, false, false);
			}
			else if (GameObject.Find (seatNo).GetComponent<GroupButton_RT> ()) 
			{
				GroupButton_RT groupSeat = GameObject.Find (seatNo).GetComponent<GroupButton_RT> ();
				groupSeat.valueUpdates (chip, false, false);
			}
		}

		public void ClearGame()
		{
			// Empties the score card and history, the board, and the chip selector.
			ClearHistory ();

			Clear();
			Reset();
		}

		public void Clear()
		{
			// ClrAction re-enables Info before the buttons are wiped.
			ClrAction ();

			for (int i = 0; i < BetButtons.Length; i++) 
			{
				BetButtons [i].Clear ();
			}

			// FindObjectsOfType finds only active objects, so inactive group buttons keep their
			// chips.
			GroupButton_RT[] groupButtons = FindObjectsOfType<GroupButton_RT>();
			for (int i = 0; i < groupButtons.Length; i++) 
			{
				groupButtons [i].Clear ();
			}

			seatBetDict.Clear();
			groupBetDict.Clear ();
		}


		private IEnumerator WaitForGameOver(string lucky, float winAmount, float singleWin, float doubleWin, float tripleWin, bool hasWin, float balance, int bonus)
		{
			// Polls once per frame until the local countdown reaches zero, so the result is held
			// back until the round's timer ends.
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
				UpdateWonChips (string.Empty);
			}


			bonusSlot.EnablePanel (true);
			bonusSlot.spin = true;

			if (Aptitude.GameController.Instance.playerBonus) 
			{
				// With a player bonus, the slot lands on bonus - 1, so a bonus of 3 selects 2;
				// without one it lands on 0.
				bonusSlot.luckyNum = (bonus - 1);
			} else {
				bonusSlot.luckyNum = 0;
			}


			StartWheelRotation(lucky, winAmount, singleWin, doubleWin, tripleWin);
		}

		public void StartWheelRotation(string luckyNo, float totalWon, float single, float doubleW, float triple)
		{
            

			string luckyNoTemp = luckyNo;

			// "00" becomes 37 for the integer spin value, while wheel.SpinWheelSeq1 still receives
			// the original text.
			if (luckyNoTemp == "00")
			{
				luckyNoTemp = "37";
			}
			int spinValue= int.Parse (luckyNoTemp);
			wheel.SpinWheelSeq1 (luckyNo, totalWon);

			audioManager.StartWheelSpin ();

			Debug.Log ("wheelSpinning");
			spinScriptCS.temp = spinValue;
			spinScriptCS.startRotationImmediate(spinValue.ToString(), 1);
			Result.text = " ";


			// ShowResultTxt and Highlight start timers together. Highlight reopens betting about
			// eleven seconds after this point: 3 + 7 seconds, then the one-second Invoke.
			ShowResultTxt(luckyNoTemp, totalWon);
			StartCoroutine(Highlight(spinValue.ToString(), string.Empty, string.Empty, totalWon, single, doubleW, triple));

			// A reset deferred during this spin is applied now, so the next countdown starts while
			// the result animation plays.
			if (resetData != null && resetData.hasData)
			{
				resetData.hasData = false;
				PopulateResetData();
			}
		}

		private IEnumerator Highlight(string outer, string mid, string inner, float totalWon, float single, float doubleW, float triple)
		{
			yield return new WaitForSeconds (3);
			ScalePowerModeOnSpin(powerSpinMode, powerSpinValue);

			yield return new WaitForSeconds(7);

			// Repeat returns only when a previous board exists.
			if (previousBet.Count > 0 || previousGroupBet.Count > 0)
			{
				EnablePlayButton(GameUtil.ButtonType.REPEAT, true);
			}

			HighLightWonNumber (outer, totalWon, single, doubleW, triple);

			if (totalWon>0)
			{				
				UpdateWonChips(totalWon.ToString());

				EnableWinLabel(true);
			}
			
			ShowPowerModeAfterSpin(powerSpinMode, powerSpinValue);

			ShowSpinHistory ();

		}

		private void ShowResultTxt(string number, float totalWin=0)
		{
			// winImages is indexed by the number's value, so it needs 38 sprites with "00" at
			// index 37.
			winNumberI.sprite = winImages[ParseString(number)];

			if (number == "37")
			{
				Debug.Log("37");
				number = "00";
			}

			// Black numbers show in yellow text, red ones in red, and 0 or 00 in green.
			for (int n = 0; n < blackButtonID.Length; n++)
			{
				if (number == blackButtonID[n])
				{
					Result.color = Color.yellow;
				}
			}
			for (int n = 0; n < redButtonID.Length; n++)
			{
				if (number == redButtonID[n])
				{
					Result.color = Color.red;
				}
			}
			if (number == "0" || number == "00" || number == "37")
			{
				Result.color = Color.green;
			}

			Result.gameObject.SetActive (false);
			Result.text = number;
			EnableWinLabel(false);

			// Res runs the rest of the reveal with real-time delays, unaffected by timeScale.
			StartCoroutine(Res(number, totalWin));
		}

		private static int ParseString(string data)	
		{
			int num;
			// TryParse leaves 0 when parsing fails, so a non-numeric string picks index 0.
			Int32.TryParse(data, out num);
			return num;
		}

		private IEnumerator Res(string number, float totalWon=0)
		{
			// The bonus slot is told to stop after seven real seconds.
			yield return new WaitForSecondsRealtime(7);
			bonusSlot.stop = true;

			yield return new WaitForSecondsRealtime(2);

			// A spin with no win clears the board; that clear only acts during COUNTDOWN.
			if (totalWon <= 0)
			{
				ClearBtnPressed();
			}

			// "00" is turned back into 37 for the sound index and the button index.
			if (number == "00")
			{
				number = "37";
			}
			audioManager.PlayNumberSounds(int.Parse(number));
			bonusSlot.EnablePanel (false);
			bonusSlot.Reset ();

			LeanTween.moveLocalY (GetWinImageTray, -35, 1f).setOnComplete(()=>
				{
					winMarker.SetActive(true);
					Result.transform.parent.gameObject.SetActive (true);
					if (number == "00")
					{
						number = "37";
					}
					Debug.Log(number);
					// The marker is placed at the winning button's centre and then moved under the
					// container's parent, so BetButtons must hold the buttons in number order with
					// the 00 button at index 37.
					winMarker.transform.parent = BetButtons[int.Parse(number)].transform;
					winMarker.transform.localPosition = new Vector3(0,0,0);
					winMarker.transform.parent = buttonContainer.parent;

				});
			
			audioManager.wheelSpinSound.Stop();
			yield return new WaitForSeconds(1);

			for (int n = 0; n < blackButtonID.Length; n++)
			{
				if (number == blackButtonID[n])
				{
					PlayMusic (GameUtil.Music.BLACK);
				}
			}
			for (int n = 0; n < redButtonID.Length; n++)
			{
				if (number == redButtonID[n])
				{
					PlayMusic (GameUtil.Music.RED);
				}
			}
			if (number == "0" || number == "37")
			{
				PlayMusic (GameUtil.Music.GREEN);
			}

			// The bonus image appears only when both power spin mode and the player bonus are on;
			// otherwise the value returns to 1.
			if(powerSpinMode && Aptitude.GameController.Instance.playerBonus) 
			{
				powerspinImage.sprite = powerSpinImages[powerSpinValue-1];
				powerspinImage.gameObject.SetActive(true);
			}
			else
			{
				powerSpinValue = 1;
				powerspinImage.gameObject.SetActive (false);
			}

			// The result text is scaled to zero and then popped back to full size over 0.3
			// seconds.
			LeanTween.cancel (Result.gameObject);
			LeanTween.scale (Result.gameObject, Vector3.zero, 0).setOnComplete (() =>{
				Result.gameObject.SetActive (true);
				LeanTween.scale (Result.gameObject, Vector3.one, 0.3f);
				});

			UpdateBalance(balance);
			UpdateInPlayChips(inPlay);
		}

		public void ClearHistory()
		{
			scoreCard.Reset ();
			spinHistoryDict.Clear();
		}

		public void Reset()
		{
			betChipsController.ResetChips();
		}

		public void StopGame()
		{
			wheel.ResetWheel ();
			// Stopping every coroutine halts the countdown, messages and result pipeline.
			// STOP_COUNTDOWN then keeps a restarted countdown loop from running.
			StopAllCoroutines();
			audioManager.StopWheelSpin();
			audioManager.Mute(true);
			gameState = GameUtil.GameState.STOP_COUNTDOWN;
		}

		public void LoadHistory (PrinterComponents.PrintType printType)
		{
			DateTime unixStart = new DateTime (1970, 1, 1);
			// dateStr is the whole number of milliseconds from the Unix epoch to the start of
			// today in local time. It is used as both fromDate and toDate, so the query covers a
			// single day.
			DateTime now = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
			TimeSpan diff = now - unixStart;
			string dateStr = diff.TotalMilliseconds.ToString ("####");
			string utcTime = DateTime.UtcNow.ToString ("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);

			string url = Aptitude.GameController.baseURL + "printerGameResultREST/index?username=" 
				+ Aptitude.GameController.Instance.userName 
					+ "&game=" 
					+ gameID   
					+ "&gametype=" 
					+ Aptitude.UIManager.Instance.gameTimerIndex 
					+ "&fromDate=" 
					+ dateStr 
					+ "&toDate=" 
					+ dateStr 
					+"&time=" 
					+ utcTime;


			Debug.Log(url);
			StartCoroutine(LoadData(url, printType));
		}

		private string jsonData(WWW url)
		{
			// In LoadData this is reached only after isDone, so it returns the downloaded text
			// there.
			if (url.isDone)
			{
				return url.text;
			}
			else
			{
				return "not loaded";
			}
		}

		private IEnumerator LoadData(string url, PrinterComponents.PrintType printType)
		{
			string data = string.Empty;

			// Waits a frame at a time until the download completes; the body is then parsed with
			// LitJson.
			WWW www = new WWW(url);
			while (!www.isDone)
			{
				yield return null;
			}
			data = jsonData(www);

			JsonData items = JsonMapper.ToObject(data);
			// Each record needs every field below present with the cast type, or the explicit
			// JsonData cast throws and the loop stops partway.
			JsonData prevGames = items["data"];

			// The shared history is emptied before the loop, so a failed parse leaves it partly
			// rebuilt.
			Aptitude.GameController.Instance.gameHistory.Clear ();

			for (int i = 0; i < prevGames.Count; i++) 
			{
				int tId = (int) prevGames[i]["ticketId"];
				int pCs = (int) prevGames[i]["playedChips"];
				int wCs = (int) prevGames[i]["winChips"];
				bool claimedd = (bool) prevGames[i]["claimed"];
				int gameIdd = (int) prevGames[i]["gameId"];
				double comm = (double) prevGames[i]["stokezPoints"];
				string LN = (string) prevGames[i]["luckyNo"];
				int PSV = (int) prevGames[i]["bonusSpinVal"];
				// Every record takes its draw time from nextSpinHis rather than from the response.
				string drawTime = nextSpinHis;
				string ticketTime = (string) prevGames[i]["ticketTime"];
				bool canceled = (bool)prevGames[i]["cancelled"];
				bool hasBonus = (bool)prevGames[i]["bonusSpin"];
				int sPoint = (int)prevGames[i]["startChips"];
				int ePoint = (int)prevGames[i]["endChips"];

				List<GameUtil.Bets> firstBets = new List<GameUtil.Bets>();
				List<GameUtil.Bets> secondBets= new List<GameUtil.Bets>();
				List<GameUtil.Bets> thirdBets= new List<GameUtil.Bets>();

				List<GameUtil.GroupBets> groupBets = new List<GameUtil.GroupBets>();

				// The round ID gets the same midpoint gameIDMark split as UpdateRoomID, without
				// the short-ID check.
				string roomId = gameIdd.ToString ();
				int len = roomId.Length / 2;
				string lft = roomId.Substring(0, len);
				string rit = roomId.Substring(len, roomId.Length - len);
				roomId = lft + gameIDMark + rit;

				for (int j = 0; j < prevGames [i] ["bets"].Count; j++) 
				{
					string seatNo = (string)prevGames [i] ["bets"] [j] ["seatNo"];
					int chip = (int)prevGames [i] ["bets"] [j] ["chips"];
					Debug.Log (prevGames [i] ["bets"] [j]);
					double prize = (double)prevGames [i] ["bets"] [j] ["prize"];

					GameUtil.Bets _bets = new GameUtil.Bets (seatNo, chip, prize);

					// Bets are bucketed by seat-name length into one-, two- and three-character
					// lists. Each list is then sorted by text, so "00" comes before "10" and "36".
					if (seatNo.Length == 1)
					{
						firstBets.Add (_bets);
					}
					else if (seatNo.Length == 2)
					{
						secondBets.Add (_bets);
					}
					else if (seatNo.Length == 3)
					{
						thirdBets.Add (_bets);
					}
				}

				firstBets.Sort(delegate (GameUtil.Bets x, GameUtil.Bets y)
					{
						return x.seatNo.CompareTo (y.seatNo);
					});

				secondBets.Sort(delegate (GameUtil.Bets x, GameUtil.Bets y)
					{
						return x.seatNo.CompareTo (y.seatNo);
					});

				thirdBets.Sort(delegate (GameUtil.Bets x, GameUtil.Bets y)
					{
						return x.seatNo.CompareTo (y.seatNo);
					});

				for (int j = 0; j < prevGames [i] ["groupBets"].Count; j++) 
				{
					string group = (string)prevGames [i] ["groupBets"] [j] ["group"];
					string seatNo = (string)prevGames [i] ["groupBets"] [j] ["seatNo"];
					int chip = (int)prevGames [i] ["groupBets"] [j] ["chips"];
					double prize = (double)prevGames [i] ["groupBets"] [j] ["prize"];

					GameUtil.GroupBets _bets = new GameUtil.GroupBets (group,seatNo, chip, prize);

					groupBets.Add (_bets);

				}

				GameUtil.GameHistory _data = new GameUtil.GameHistory (roomId, 
					pCs,
					(double)wCs, 
					claimedd, 
					tId, 
					firstBets,
					secondBets,
					thirdBets,
					LN, 
					PSV,
					drawTime,
					ticketTime,
					canceled,
					comm,
					groupBets,hasBonus,(double)sPoint,(double)ePoint);


				Aptitude.GameController.Instance.gameHistory.Add (_data);
			}

			// After reloading, BETSAVED prints the entry for this.ticketID, AUTO_CLAIM prints
			// every entry of this game, and ALL_CLAIM prints those listed in allClaimTickets.
			if (Aptitude.UIManager.Instance.printTicket)
			{
				if (printType == PrinterComponents.PrintType.BETSAVED)
				{
					foreach (GameUtil.GameHistory game in Aptitude.GameController.Instance.gameHistory)
					{
						if (game.ticketId.ToString() == this.ticketID)
						{
							Aptitude.UIManager.Instance.printJob.CreateData(game, printType, 0);
						}
					}
				}
				else if (printType == PrinterComponents.PrintType.AUTO_CLAIM)
				{					
					PrintTickets (printType);
				}
				else if (printType == PrinterComponents.PrintType.ALL_CLAIM)
				{					
					PrintAllTickets (printType);
				}
			}
		}

		private void PrintTickets(PrinterComponents.PrintType printType)
		{
			int count = 0;
			foreach (GameUtil.GameHistory game in Aptitude.GameController.Instance.gameHistory)
			{
				// Entries of this game are printed with a running index starting at 0.
				if (game.gameId == gameID)
				{
					Aptitude.UIManager.Instance.printJob.CreateData(game, printType, count);
					count += 1;
				}
			}
		}

		private void PrintAllTickets(PrinterComponents.PrintType printType)
		{
			for (int h = 0; h < allClaimTickets.Count; h++)
			{
				foreach (GameUtil.GameHistory game in Aptitude.GameController.Instance.gameHistory)
				{
					// Every history entry matching a listed ticket prints with that ticket's list
					// index.
					if (game.ticketId == allClaimTickets[h])
					{
						Aptitude.UIManager.Instance.printJob.CreateData(game, printType, h);
					}
				}
			}
		}

		public void ClrAction()
		{
			// Info stays clickable after any clear.
			EnablePlayButton (GameUtil.ButtonType.INFO, true);
		}
			

		private void OnDrawGizmos()
		{
			// OnDrawGizmos runs in the editor when gizmos draw, so ticking copyValues adds one
			// EuropeanRoulette2.GameR beside this component with the same inspector references.
			// Arrays are assigned by reference, so both components share them.
			if (copyValues)
			{
				EuropeanRoulette2.GameR gameR = gameObject.AddComponent<EuropeanRoulette2.GameR>();

				gameR.infoPanelType = infoPanelType;
				gameR.gameIDMark = gameIDMark;
				gameR.totalGameTime = totalGameTime;
				gameR.redButtonID = redButtonID;
				gameR.blackButtonID = blackButtonID;
				gameR.greenButtonID = greenButtonID;
				gameR.powerSpinImages = powerSpinImages;
				gameR.powerspinImage = powerspinImage;
				gameR.winImages = winImages;
				gameR.selectChipsSprites = selectChipsSprites;
				gameR.winNumberI = winNumberI;
				gameR.version = version;
				gameR.betChipPrefab = betChipPrefab;
				gameR.txtRoomID = txtRoomID;
				gameR.TimerTxt = TimerTxt;
				gameR.txtMsg = txtMsg; 
				gameR.txtInPlay = txtInPlay; 
				gameR.Result = Result; 
				gameR.balanceTxt = balanceTxt; 
				gameR.splitIndicator = splitIndicator;
				gameR.buttonContainer = buttonContainer;
				gameR.leftButtonContainer = leftButtonContainer;
				gameR.midButtonContainer = midButtonContainer;
				gameR.rightButtonContainer = rightButtonContainer;
				gameR.clearBtn = clearBtn;
				gameR.repeatBtn = repeatBtn;
				gameR.betButton = betButton;
				gameR.doubleBtn = doubleBtn;
				gameR.infoBtn = infoBtn;
				gameR.refreshBtn = refreshBtn;
				gameR.exitBtn = exitBtn;
				gameR.muteBtn = muteBtn;
				gameR.takeBtn = takeBtn;
				gameR.muteEnabled = muteEnabled;
				gameR.muteDisabled = muteDisabled;
				gameR.MuteB = MuteB;
				gameR.TimerImage = TimerImage;
				gameR.TimerAnimImage = TimerAnimImage;
				gameR.winMarker = winMarker;
				gameR.instructionPanel = instructionPanel;
				gameR.ButtonBlocker = ButtonBlocker;
				gameR.winNameText = winNameText;
				gameR.winText = winText;
				gameR.GameTimer = GameTimer;
				gameR.SpinTime = SpinTime;
				gameR.spinWheelCtrl = spinWheelCtrl;
				gameR.websiteUrl = websiteUrl;
				gameR.gameName = gameName;
				gameR.gameID = gameID;
				gameR.drawTimePanel = drawTimePanel;
				gameR.drawTime = drawTime;
				gameR.rulesPage = rulesPage;
				gameR.currentTime = currentTime;
				gameR.balanceAnim = balanceAnim;
				gameR.allClaimTickets = allClaimTickets;


				copyValues = false;
			}
		}
	}
}
