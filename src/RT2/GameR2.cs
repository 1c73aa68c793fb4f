/*
 * Runs one round of a wheel betting table on the client, with seats 0, 00 and 1 to 36 plus group
 * bets. It keeps the player's pending single-seat and group bets in two dictionaries and shows
 * balance and in-play chips on screen. A coroutine ticks the countdown once per second and closes
 * betting at five seconds. Server replies arrive through the Update...Response methods, which
 * refill or reset the dictionaries, restart the countdown or defer the result until the countdown
 * reaches zero. The result then flows through StartWheelRotation, ShowResultTxt, res and
 * Highlight. On printer devices bets go out as tickets, and ticket history is fetched over HTTP
 * and passed to the print job; gameState decides whether bet, clear, rebet and double act at all.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Aptitude;
using GameUtil;

using LitJson;


using Sfs2X.Entities.Data;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace RT2
{
	/// <summary>
	/// A MonoBehaviour, so Update runs every frame and the countdown, wait, highlight, result and
	/// web-load steps run as coroutines on this component; StopGame halts all of them together.
	/// </summary>
	public class GameR2 : MonoBehaviour, GameUtil.GameCentre
	{
		/// <summary>
		/// Phase of the round. SendBetRequest, SendGroupBetRequest, SendClearRequest,
		/// SendRebetRequest and SendDoubleRequest act only in COUNTDOWN. It becomes STOP_BETTING at
		/// five seconds or less, STOP_COUNTDOWN at zero or in StopGame, and PlayMusic stays silent
		/// while it is INIT.
		/// </summary>
		GameState gameState;
		/// <summary>
		/// Set in InitGame. NORMAL and PRINT differ in which controls are shown, whether in-play
		/// chips are handed back at the five-second close, and which request name the bets are sent
		/// under.
		/// </summary>
		GameDeviceType deviceType;
		/// <summary>
		/// Set to SESSION on init and reset and to SPINNING when the lucky number arrives.
		/// </summary>
		GameSpinState gameSpinState;

		public InfoPanelType infoPanelType;

		/// <summary>
		/// Chips taken out of balance for the pending bets and not yet settled. Bet, rebet and
		/// double add to it; clears either move it back into balance or drop it to zero.
		/// </summary>
		public int inPlay { get; set; }

		/// <summary>
		/// Seconds left in the round. Only UpdateGameTimer counts it down, under lock_ and clamped
		/// at zero; the init, reset and current-time responses overwrite it directly.
		/// </summary>
		private int gameTime;

		public int gameTimeR
		{
			get { return gameTime; }
			set { gameTime = value; }
		}
		public string currentSpinID;
		/// <summary>
		/// Nothing is stored here: reads and writes go to GameController.Instance.playerBalance, so
		/// every local debit and refund below changes that shared value.
		/// </summary>
		public float balance { 
			get {
				return GameController.Instance.playerBalance;
			} 
			set {
				GameController.Instance.playerBalance = value;
			}
		}
		public bool firstRun;

		/// <summary>
		/// Inserted into the middle of displayed IDs by UpdateRoomID and LoadData.
		/// </summary>
		public string gameIDMark;

		[HideInInspector]
		public string nextSpin;
		[HideInInspector]
		public string nextSpinHis;

		[HideInInspector]
		public string ticketID;

		/// <summary>
		/// When power mode is on, res uses powerSpinValue minus one as an index into
		/// powerSpinImages, so the value must run from 1 to that array's length. Outside power mode
		/// it is held at 1.
		/// </summary>
		public bool powerSpinMode { get; set; }
		public int powerSpinValue { get; set; }
		/// <summary>
		/// Full length of the round from the init response; TimerProgress divides by it.
		/// </summary>
		public int totalGameTime;

		public Sprite[] powerSpinImages;
		public Image powerspinImage;

		public Sprite[] winImages;
		public Image winNumberI;

		public Text version;

		/// <summary>
		/// Pending single-seat bets, mapping seat name to total chips. UpdateChipsOnSeat and OnUndo
		/// also look the keys up as GameObject names.
		/// </summary>
		public Dictionary<string, int> seatBetDict { get; set; }
		/// <summary>
		/// Pending group bets, keyed by the group button's GameObject name. SendAllBetRequest finds
		/// that object to read its connected seats.
		/// </summary>
		public Dictionary<string, int> groupBetDict { get; set; }

		/// <summary>
		/// Copies of the last bets sent or carried over at reset, used by the repeat button and by
		/// Highlight to decide between win and game-over messages.
		/// </summary>
		public Dictionary<string, int> previousBet { get; set; }
		public Dictionary<string, int> previousGroupBet { get; set; }

		public bool startG { get; set; }

		[Header("Bet Chips")]
		public BetChipController_RT2 betChipsController;
		[Space]
		public static List<Button_RT2> betButtons = new List<Button_RT2>();
		public static List<GroupButton_RT2> grpButtons = new List<GroupButton_RT2>();
		public GameObject betChipPrefab;

		/// <summary>
		/// ShowResultTxt checks these to colour the result: black numbers in yellow, red numbers in
		/// red, and 0 or 00 in green.
		/// </summary>
		public string[] redButtonID = new string[] { "1", "3", "5", "7", "9", "12", "14", "16", "18", "19", "21", "23", "25", "27", "30", "32", "34", "36" };
		public string[] blackButtonID = new string[] { "2", "4", "6", "8", "10", "11", "13", "15", "17", "20", "22", "24", "26", "28", "29", "31", "33", "35" };
		public string[] greenButtonID = new string[] { "0", "00" };

		public Text WinNumber;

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

		public Button betBtn;

		public Button takeBtn;

		public Button repeatBtn;

		public Button doubleBtn;

		public Button infoBtn;

		public Button refreshBtn;

		public Button exitBtn;

		public Button muteBtn;
		public Sprite muteEnabled;
		public Sprite muteDisabled;

		public bool MuteB;

		public ScoreCard_RT2 scoreCard;

		public Image TimerImage;

		public Wheel_RT2 wheel;
		public InfoPanel_RT2 infoPanel;  

		public Windialog_RT2 winDialog;

		public GameObject winMarker;
		public GameObject instructionPanel;

		public Animator pillerAnim;

		public Image buttonBlocker;

		public Text winText;

		/// <summary>
		/// Fetched with GetComponent on every access, so an AudioManager_RT2 must sit on the same
		/// GameObject.
		/// </summary>
		internal AudioManager_RT2 audioManager
		{
			get { return GetComponent<AudioManager_RT2>(); }
		}

		public float GameTimer;

		public string gameName;
		public string gameID;

		public float SpinTime = 15;

		public string gameNameR
		{
			get
			{
				return gameName;
			}
		}
		[Header("Printer Components")]
		public GameObject drawTimePanel;
		public Text drawTime;
		public GameObject printerToggles;
		public Toggle autoClaimToggle;
		public Toggle printT;

		//==================Rules===============
		[Space]
		public Sprite rulesPage;

		public GameObject balanceAnim;
		public ParticleSystem coinPS;


		/// <summary>
		/// Handle to the running StartCountdown, kept so UpdateResetResponse can stop it before it
		/// starts the next one.
		/// </summary>
		IEnumerator countdownTimerCo;

		/// <summary>
		/// Handle to the pending WaitForGameOver. A new lucky-number response stops the old wait so
		/// two results are not queued.
		/// </summary>
		IEnumerator waitForGame;

		/// <summary>
		/// UpdateDeleteResponse removes the entry whose ticketID matches a cancelled ticket.
		/// </summary>
		public LinkedList<MultiBet> multiBetHistory = new LinkedList<MultiBet>();
		/// <summary>
		/// Filled by AllClaimTicket with winning tickets that are neither claimed nor cancelled.
		/// After the claim-all reply, PrintAllTickets prints them in this order.
		/// </summary>
		public List<int> allClaimTickets = new List<int>();
		/// <summary>
		/// Guards the read-modify-write of gameTime in UpdateGameTimer.
		/// </summary>
		private readonly System.Object lock_ = new System.Object();

		//Setting Dicitionary for Bet History
		private Dictionary<int, SpinHistory> spinHistoryDict = new Dictionary<int, SpinHistory>();
		/// <summary>
		/// Stores the inverse of the toggle's value in autoClaim, and SendAutoClaimRequest inverts
		/// it again, so the request carries the toggle's own value. The toggle stays locked until
		/// UpdateAutoClaimResponse makes it interactable again.
		/// </summary>
		public void AutoClaimToggle(bool enable)
		{
			Debug.Log("autoclim");
			UIManager.Instance.autoClaim = !enable;
			autoClaimToggle.interactable = false;
			SendAutoClaimRequest();
		}
		/// <summary>
		/// Sends auto_claim as the negation of UIManager's autoClaim flag under the
		/// PRINTER_AUTO_CLAIM extension name.
		/// </summary>
		public void SendAutoClaimRequest()
		{
			Debug.Log("SendAutoClaimRequest: ");

			SFSObject sendObject = new SFSObject();
			bool c = !UIManager.Instance.autoClaim;
			sendObject.PutBool("auto_claim", c);
			sendObject.PutUtfString("cmd", "auto_claim");
			SFSConnect.Instance.SendExtensionRequest("PRINTER_AUTO_CLAIM", sendObject);
			Debug.Log("end: ");
		}
		/// <summary>
		/// Flips UIManager's printTicket flag, keeps the toggle's isOn in step and saves user
		/// details. The bool delivered by the toggle event is ignored; only the stored flag decides
		/// the new state.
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
		/// <summary>
		/// Must run before any bet or response handler: it creates the four bet dictionaries, which
		/// the rest of the class uses without null checks, and it wires the buttons. The button and
		/// print-toggle listeners are added without removing old ones, so each further call adds
		/// another handler; the auto-claim toggle's listeners are replaced.
		/// </summary>
		public void InitGame(string gID, GameUtil.GameDeviceType gt)
		{
			audioManager.Mute(UIManager.Instance.muteB);

			deviceType = gt;
			gameID = gID;
			gameSpinState = GameSpinState.SESSION;
			switch (deviceType)
			{
				case GameUtil.GameDeviceType.NORMAL:
					betBtn.gameObject.SetActive(false);
					printerToggles.SetActive(false);
					break;
				case GameUtil.GameDeviceType.PRINT:
					betBtn.gameObject.SetActive(true);
					printerToggles.SetActive(true);

					// Clearing first leaves exactly one auto-claim handler, however often
					// initialisation runs.
					autoClaimToggle.onValueChanged.RemoveAllListeners();
					autoClaimToggle.onValueChanged.AddListener(delegate (bool changed)
					{
						AutoClaimToggle(changed);
					});
					//assigning initial values of auto print and toggle from UIManager
					//toggle with listener
					if (UIManager.Instance.printTicket)
					{
						printT.isOn = true;
					}
					else
					{
						printT.isOn = false;
					}
					printT.onValueChanged.AddListener(delegate (bool changed)
					{
						PrintToggle();
					});
					break;
			}
			
			drawTimePanel.SetActive(true);
			// From here on both bet dictionaries and both repeat copies exist and start empty.
			seatBetDict = new Dictionary<string, int>();
			groupBetDict = new Dictionary<string, int>();
			previousBet = new Dictionary<string, int>();
			previousGroupBet = new Dictionary<string, int>();

			winMarker.SetActive(false);

			version.text = "V "+Application.version;
			// The bet button sends the held bets and then clears with betClr true; see
			// Button_RT2Pressed.
			betBtn.onClick.AddListener(() =>
			{
				Button_RT2Pressed();
				PlayMusic(Music.CHIPS);
			});

			takeBtn.onClick.AddListener(() =>
			{
				TakeButtonPressed();
				PlayMusic(Music.CHIPS);
			});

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

			exitBtn.onClick.AddListener(Quit);

			balanceAnim.SetActive(false);
			coinPS.gameObject.SetActive(false);

			// Starts with the first chip in the chip controller selected.
			betChipsController.SelectChip(0);
			DisableTimerBlink();
			DisableBetButtonAnim();

			// Bet, take, double, clear and repeat start non-interactive and without their blink.
			EnablePlayButton(ButtonType.BET, false);
			EnablePlayButton(ButtonType.TAKE, false);
			EnablePlayButton(ButtonType.DOUBLE, false);
			EnablePlayButton(ButtonType.CLEAR, false);
			EnablePlayButton(ButtonType.REPEAT, false);

			// Alpha 0 makes the power-spin image invisible until res gives it a non-zero alpha.
			powerspinImage.color = new Color(255, 255, 255, 0);


			// MuteB is set here but audio muting follows UIManager's muteB, passed to the audio
			// manager at the top of this method.
			MuteB = true;
			winDialog.DisablePanel();

		}

		/// <summary>
		/// Places the ball straight on a number without a spin; UpdateInitResponse uses it for the
		/// first history entry.
		/// </summary>
		public void SetBallPos(int num)
		{
			wheel.SetBallToPos(num);

		}


		/// <summary>
		/// Claims every open winning ticket and disables take until UpdateNotClaimedResponse turns
		/// it back on.
		/// </summary>
		public void TakeButtonPressed()
		{
			AllClaimTicket();
			EnablePlayButton(ButtonType.TAKE, false);

		}
		/// <summary>
		/// Builds allClaimTickets from the local gameHistory and then asks the server to claim all
		/// of today's tickets. The request itself carries no ticket IDs; the list is only used by
		/// PrintAllTickets once UpdateClaimTodayTicketResponse reloads history with ALL_CLAIM.
		/// </summary>
		public void AllClaimTicket()
		{
			allClaimTickets.Clear();
			foreach (var item in GameController.Instance.gameHistory)
			{
				if (item.winChips > 0 && !item.claimed && !item.cancelled)
				{
					allClaimTickets.Add(item.ticketId);

				}
			}
			Debug.Log(allClaimTickets.Count + " all claim length");
			SFSObject obj1 = new SFSObject();

			obj1.PutUtfString("cmd", "claim_today_tickets");
			SFSConnect.Instance.SendExtensionRequest("PRINTER_CLAIM_TODAY_TICKETS", obj1);
		}

		/// <summary>
		/// Sends the held bets, then clears with betClr true. On a PRINT device that sets inPlay to
		/// zero without returning the chips to balance; on NORMAL the in-play chips go back to
		/// balance.
		/// </summary>
		public void Button_RT2Pressed()
		{
			SendAllBetRequest();
			SendClearRequest(true);
		}

		public void ClearBtnPressed()
		{
			SendClearRequest(false);
		}

		public void RefreshBtnPressed()
		{
		}

		public void SplitIndicatorTxtUpdate(string data)
		{
			splitIndicator.text = data;
		}
		/// <summary>
		/// UNIQUE opens this game's own history panel, and any other type opens the shared info
		/// panel with rulesPage.
		/// </summary>
		public void InfoBtnPressed()
		{
			if (infoPanelType == InfoPanelType.UNIQUE)
			{
				infoPanel.OnHistoryPressed(false);
			}
			else
			{
				UIManager.Instance.EnableInfoPanel(gameID,rulesPage);
			}
		}

		/// <summary>
		/// Turns on the animator on the timer's parent and schedules DisableTimerBlink by name
		/// eight seconds later. UpdateTimer calls this when 16 seconds remain.
		/// </summary>
		public void EnableTimerBlink()
		{
		   TimerImage.transform.parent.GetComponent<Animator>().enabled = true;
		   Invoke("DisableTimerBlink", 8);
		}
		/// <summary>
		/// Stops the animator and hides the parent's Image; InitGame calls this so the timer starts
		/// still.
		/// </summary>
		public void DisableTimerBlink()
		{
			TimerImage.transform.parent.GetComponent<Animator>().enabled = false;
			TimerImage.transform.parent.GetComponent<Image>().enabled = false;
		}

		/// <summary>
		/// A failed rebet shows the not-enough-points message through OnError; the repeat blink
		/// stops either way.
		/// </summary>
		public void RepeatBtnpressed()
		{
			SendRebetRequest(OnError);

			DisableBlink(repeatBtn.transform);
		}

		public void DoubleBtnPressed()
		{
			SendDoubleRequest(OnError);
		}

		/// <summary>
		/// CLEAR, REPEAT, BET and TAKE also start or stop the blink on the button's first child;
		/// DOUBLE and INFO only change interactable. Any other ButtonType value does nothing.
		/// </summary>
		public void EnablePlayButton(ButtonType buttonType, bool enable)
		{
			switch (buttonType)
			{
				case ButtonType.CLEAR:
					if (enable)
						EnableBlink(clearBtn.transform);
					else
						DisableBlink(clearBtn.transform);
					clearBtn.interactable = enable;
					break;
				case ButtonType.DOUBLE:
					doubleBtn.interactable = enable;
					break;
				case ButtonType.REPEAT:
					repeatBtn.interactable = enable;
					if (enable)
						EnableBlink(repeatBtn.transform);
					else
						DisableBlink(repeatBtn.transform);
					break;
				case ButtonType.INFO:
					infoBtn.interactable = enable;
					break;
				case ButtonType.BET:
					betBtn.interactable = enable;
					if (enable)
						EnableBlink(betBtn.transform);
					else
						DisableBlink(betBtn.transform);
					break;
				case ButtonType.TAKE:
					takeBtn.interactable = enable;
					if (enable)
						EnableBlink(takeBtn.transform);
					else
						DisableBlink(takeBtn.transform);
					break;
			}
		}


		/// <summary>
		/// The button's first child must carry both an Animator and an Image, because both blink
		/// methods reach them through GetChild(0).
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

		/// <summary>
		/// Does not look at the exception: every error passed in shows the not-enough-points
		/// message.
		/// </summary>
		void OnError(Exception obj)
		{
			UpdateStatusMsg(Constants_RT2.NOT_ENOUGH_POINTS);
		}


		public float totalBetWinChips { get; set; }

		/// <summary>
		/// Maps 00 to 37, the bet-button name isGroupKey treats as that seat, and lights the parent
		/// of the matching button. Any positive total updates the win text, the win dialog and the
		/// balance animation, and 900 or more also throws coins. Example: 00 with a total of 1200
		/// lights button 37, shows 1200 and throws coins. s, d and t are not read.
		/// </summary>
		public void HighLightWonNumber(string number, float totalWin, float s, float d, float t)
		{
			string num = number == "00" ? "37" : number;
			for (int i = 0; i < betButtons.Count; i++)
			{

				if (betButtons[i].name == num)
				{
					betButtons [i].transform.parent.GetComponent<Image> ().enabled = true;
					betButtons [i].transform.parent.GetComponent<Animator> ().enabled = true;
				}

			}

			totalBetWinChips = 0;
			totalBetWinChips = totalWin;

			if (totalBetWinChips > 0)
			{
				UpdateWonChips(totalBetWinChips);

				winDialog.SetWinData(totalBetWinChips);

				balanceAnim.SetActive(true);
				if (totalBetWinChips >= 900f)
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

		public void DisableBetButtonAnim()
		{
			for (int i=0;i< betButtons.Count;i++)
			{
				betButtons[i].transform.parent.GetComponent<Animator>().enabled=false;
			}
		}

		/// <summary>
		/// Maps a covered-seat count to a prize factor: 1 seat gives 35, 2 gives 17, 3 gives 11, 4
		/// gives 8, 5 gives 6, 6 gives 5, 12 gives 2 and 18 gives 1. Any other count returns 0.
		/// </summary>
		private int winPrizes(int length)
		{
			int pri = 0;
			switch (length)
			{
				case 1:
					pri = 35;
					break;
				case 2:
					pri = 17;
					break;
				case 3:
					pri = 11;
					break;
				case 4:
					pri = 8;
					break;
				case 5:
					pri = 6;
					break;
				case 6:
					pri = 5;
					break;
				case 12:
					pri = 2;
					break;
				case 18:
					pri = 1;
					break;
			}
			return pri;
		}

		public void UpdateGamePlayHistory (int index,string data,int bonus,string time)
		{
			scoreCard.UpdateGamePlayHistory(index, data, bonus, time);
		}

		public void UpdateBalance(float balance)
		{
			balanceTxt.text = balance.ToString();
		}

		/// <summary>
		/// progress is seconds remaining, so the fill rises as time runs out. With totalGameTime 60
		/// and 15 seconds left, pr is 45 and the fill is 0.75. A totalGameTime of 0 makes the float
		/// division give infinity or NaN.
		/// </summary>
		public void TimerProgress(int progress)
		{
			float pr = (float)(totalGameTime-(float)progress);

			TimerImage.fillAmount = pr/totalGameTime;
		}
		void UpdateNextSpinTxt(string data)
		{
			drawTime.text = data;
		}
		public void UpdateStatusMsg(string data)
		{
			txtMsg.text = data;
		}

		void ShowInstructionPanel()
		{
			instructionPanel.SetActive(true);
			Invoke("hideIns",3);
		}

		void hideIns()
		{
			instructionPanel.SetActive(false);
		}

		void Quit()
		{
			UIManager.Instance.CloseGameRoom();
		}
		public void UpdateWonChips(float chips)
		{
			winText.text = chips.ToString();
		}

		public void EnableWinLabel(bool enable)
		{
			winText.enabled = enable;
		}
		void Update()
		{
			if (Input.GetKey(KeyCode.Escape))
			{
				Quit();
			}
		}
		/// <summary>
		/// Splits the ID at half its length, rounded down, and inserts gameIDMark there. With
		/// 1234567 and mark X, r is 3 and the text becomes 123X4567. An ID shorter than two
		/// characters gets the mark appended instead. A null ID throws.
		/// </summary>
		public void UpdateRoomID(string roomid)
		{
			if (roomid.Length >= 2)
			{
				int r = roomid.Length / 2;
				string first = roomid.Substring(0, r);

				string last = roomid.Substring(r, roomid.Length - r);


				roomid = first + gameIDMark + last;
			}
			else
			{
				roomid = roomid + gameIDMark;
			}


			txtRoomID.text = roomid;
		}
		/// <summary>
		/// 16 seconds is when the eight-second timer blink starts.
		/// </summary>
		public void UpdateTimer(int sec)
		{
			if (sec == 16)
			{
				EnableTimerBlink();
			}

			TimerTxt.text = sec.ToString() ;
			TimerProgress(sec);
		}
		public void UpdateInPlayChips(int inp)
		{
			txtInPlay.text = Convert.ToString(inp);
		}
		/// <summary>
		/// Only STOP_BETTING and COUNTDOWN have an effect. The blocker covers the table while
		/// betting is stopped and is lifted again when a countdown starts.
		/// </summary>
		public void UpdateMsg()
		{
			switch (gameState)
			{
				case GameState.STOP_BETTING:
					PlayMusic(Music.NO_MORE_BET);
					EnableBlocker(true);
					break;
				case GameState.COUNTDOWN:
					UpdateStatusMsg(Constants_RT2.PLACE_YOUR_CHIPS);
					PlayMusic(Music.PLACE_BETS);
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
			get
			{
				return winNumberI.transform.parent.gameObject;
			}
		}

		/// <summary>
		/// Stays silent during INIT, so sounds triggered while the table is being set up are
		/// dropped.
		/// </summary>
		public void PlayMusic(Music music)
		{
			if (gameState != GameState.INIT)
			{
				audioManager.PlayMusic(music);
			}
		}

		/// <summary>
		/// Ticks once per second through UpdateGameTimer until gameTime reaches zero or the state
		/// becomes STOP_COUNTDOWN. The warning comes at 15 seconds and betting stays stopped from 5
		/// down. The round closes at exactly 5, the no-more-play message shows at 4, and the state
		/// ends as STOP_COUNTDOWN at 0. Because the loop tests the exact values 15, 5 and 4, a jump
		/// in gameTime from another response can skip those steps.
		/// </summary>
		public IEnumerator StartCountdown()
		{
			while (gameTime > 0 && gameState != GameState.STOP_COUNTDOWN)
			{
				yield return new WaitForSeconds(1);
				// hide is false, so every tick also redraws the timer text and fill.
				UpdateGameTimer(1,false);

				if (gameTime == 15)
				{
					PlayMusic(Music.FINAL_CHANCE);
					UpdateStatusMsg(Constants_RT2.LAST_CHANCE);
				}

				if (gameTime <= 5)
				{
					gameState = GameState.STOP_BETTING;

					if (gameTime == 5)
					{
						// NORMAL refunds inPlay into balance and Clear empties both dictionaries.
						// That means the send below only happens on PRINT, where the held bets
						// stay in place.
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
							case GameUtil.GameDeviceType.PRINT:
								break;
						}

						DisableUI(true);

						if (seatBetDict.Count > 0 || groupBetDict.Count > 0)
						{
							SendAllBetRequest();
							EnablePlayButton(ButtonType.BET, false);
							EnablePlayButton(ButtonType.CLEAR, false);
						}
					}

				}
				if (gameTime == 4)
				{
					UpdateStatusMsg(Constants_RT2.NO_MORE_PLAY);
				}
				if (gameTime <= 0)
				{
					gameState = GameState.STOP_COUNTDOWN;
				}
			}
		}
		/// <summary>
		/// Subtracts and clamps at zero, so a round with 1 second left and a 3-second step ends at
		/// 0 instead of -2. The zero clamp is also what lets WaitForGameOver's loop finish. Passing
		/// hide true changes the count without redrawing the timer.
		/// </summary>
		public void UpdateGameTimer(int seconds,bool hide)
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
					UpdateTimer(gameTime);
				}
			}
		}
		
		/// <summary>
		/// Deducts data from balance when balance alone covers it. When it needs the in-play chips
		/// too, it alerts and calls SendClearRequest before deducting. In COUNTDOWN on NORMAL that
		/// returns inPlay first, so balance 100, inPlay 50 and data 120 end at 30. If balance plus
		/// inPlay is still short, nothing is deducted but the deduction message still shows.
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
		/// Adds the transferred amount to the shared balance and reports it in the status line.
		/// </summary>
		public void UpdateTransferPointResponse(float data)
		{
			balance += data;

			UpdateBalance(balance);
			Debug.Log(data);
			UpdateStatusMsg("Rs." + data + " has been added to your balance.");
		}
		/// <summary>
		/// Rebuilds the table from the server's init data. It empties both bet dictionaries and the
		/// repeat copies, loads spin history with the first entry placing the ball, and chooses
		/// STOP_BETTING when five or fewer seconds remain, otherwise COUNTDOWN. bal, rules, the
		/// three bet limits, gameStarted, cardData and roundData are not read here. A new countdown
		/// coroutine starts without stopping one that may already be running.
		/// </summary>
		public void UpdateInitResponse(float bal, int inplay, string roomID, int gTime, string rules, int singleBetL, int doubleBetL, int tripleBetL, bool powerSpinM, int powerSpinV, List<SpinHistory> spinHistory, bool gameStarted, PreviousSpinDetails psd, string spinID, string nextSpin, int totalGameT, string cardData, int roundData)
		{
			totalGameTime = totalGameT;

			if (!UIManager.Instance.autoClaim)
			{
				autoClaimToggle.isOn = false;
			}
			
			UpdateNextSpinTxt(nextSpin);

			DisableBetButtonAnim();
			inPlay = inplay;
			gameTime = gTime;

			currentSpinID = psd.currentGameID.ToString();

			int count = 0;
			seatBetDict.Clear();
			groupBetDict.Clear();

			spinHistoryDict.Clear();

			previousBet.Clear();
			previousGroupBet.Clear();

			foreach (SpinHistory item in spinHistory)
			{
				string lucky = item.luckyNo;
				if (count == 0)
				{
					// Only the first history entry places the ball. Its luckyNo must be numeric
					// text or Int32.Parse throws.
					SetBallPos(System.Int32.Parse(lucky));
				}
				spinHistoryDict.Add(count, item);
				count++;
			}
			ShowSpinHistory();


			if (gameTime <= 5)
			{
				gameState = GameState.STOP_BETTING;
				// notification false raises the blocker directly instead of going through
				// UpdateMsg, so no no-more-bets sound plays when joining late.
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

			// Outside power mode the value is forced to 1, so res never indexes powerSpinImages
			// with a server value that means nothing.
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
		/// Stores the power-spin state and the new history, then defers the result. WaitForGameOver
		/// checks every frame until the countdown reaches zero, and only then spins the wheel.
		/// betAmount is not read.
		/// </summary>
		public void UpdateLuckyResponse(string luckyNumber, bool hasWin, float betAmount, float winAmount, TotalWinAmount totalWinValue, List<SpinHistory> spinHistory, float bal, string gID, bool powerSpinM, int powerSpinV)
		{
			powerSpinMode = powerSpinM;
			powerSpinValue = powerSpinV;


			UpdateSpinHistory(spinHistory);

			if(waitForGame != null)
			{
				StopCoroutine(waitForGame);
			}

			waitForGame = WaitForGameOver(luckyNumber, winAmount, totalWinValue.singleWin, totalWinValue.doubleWin, totalWinValue.tripleWin, hasWin, bal);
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
		/// Each array element holds one key, the seat name, mapped to its doubled total; only the
		/// first key of each element is read. Remove followed by Add replaces an existing seat
		/// without the duplicate-key exception Add alone would throw.
		/// </summary>
		public void UpdateDoubleResponse(float bal, int betInplay, ISFSArray seatsChipsDoubeArr)
		{



			if (seatsChipsDoubeArr != null && seatsChipsDoubeArr.Count > 0)
			{
				foreach (SFSObject object2 in seatsChipsDoubeArr)
				{
					string[] fetch = object2.GetKeys();
					string seatno = fetch[0];
					
					int bet = object2.GetInt(seatno);
					UpdateChipsOnSeat(seatno, bet, false);
					seatBetDict.Remove(seatno);
					seatBetDict.Add(seatno, bet);
				}
			}

			UpdateBalance(bal);
			UpdateInPlayChips(betInplay);
		}
		/// <summary>
		/// Takes the server's balance and in-play values for display, then empties the table and
		/// both dictionaries.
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
		/// Starts a new round. The last round's bets are copied into previousBet and
		/// previousGroupBet for the repeat button before the dictionaries are cleared. inPlay is
		/// zeroed without adding back to balance, and the countdown restarts with the new gameTime.
		/// The order matters: the copy must come before seatBetDict.Clear, and gameState must
		/// already be COUNTDOWN or SendClearRequest does nothing.
		/// </summary>
		public void UpdateResetResponse(ResetData rData)
		{

			UpdateNextSpinTxt(rData.nextSpin);
			if (countdownTimerCo != null)
			{
				StopCoroutine(countdownTimerCo);
			}

			// Creating the enumerator does not run it. The coroutine starts only at the
			// StartCoroutine call below, after gameTime holds the new value, so the first tick
			// counts from the fresh time.
			countdownTimerCo = StartCountdown();

			UpdateBalance(balance);


			UIManager.Instance.header.EnableCloseGameBtn(true);

			inPlay = 0;

			winMarker.SetActive(false);

			if (seatBetDict.Count > 0)
			{
				EnablePlayButton(ButtonType.REPEAT, true);

				previousBet.Clear();
				foreach (KeyValuePair<string, int> pair in seatBetDict)
				{

					previousBet.Add(pair.Key, pair.Value);
				}

			}

			if (groupBetDict.Count > 0)
			{
				EnablePlayButton(ButtonType.REPEAT, true);

				previousGroupBet.Clear();

				foreach (KeyValuePair<string, int> pair in groupBetDict)
				{

					previousGroupBet.Add(pair.Key, pair.Value);
				}

			}

			startG = true;

			Debug.Log("reset powerSpinMode: " + powerSpinMode);
			Debug.Log("reset powerSpinValue: " + powerSpinValue);

			winMarker.SetActive(false);
			UpdateRoomID(rData.gameID);
			gameTime = rData.gameTime;
			gameState = GameState.COUNTDOWN;
			
			UpdateMsg();
			GameController.Instance.lagProcessed = false;
			
			UIManager.Instance.header.EnableCloseGameBtn(true);
		   

			seatBetDict.Clear();
			groupBetDict.Clear();

			UpdateTimer(gameTime);

			UpdateInPlayChips(inPlay);

			SendClearRequest(false);
			ClrAction();

			StopCoroutine(countdownTimerCo);
			StartCoroutine(countdownTimerCo);
			gameSpinState = GameSpinState.SESSION;

		}
		public void UpdateHistoryResponse(string cmd, SFSObject obj)
		{

		}
		/// <summary>
		/// A ticketID of "0" means the save failed. On success the ticket prints only if printing
		/// is on. bal and nextSpinHis are not read, and the balance text shows the local value.
		/// </summary>
		public void UpdateBetSavedResponse(GameUtil.GameHistory ticketData, float bal,string ticketID, string nextSpinHis)
		{
			if (ticketID == "0")
			{
				UpdateStatusMsg(Constants_RT2.TICKET_SAVED_FAILED);
			}
			else
			{
				UpdateStatusMsg(Constants_RT2.TICKET_SAVED + ticketID);
				if (UIManager.Instance.printTicket)
				{
					UIManager.Instance.printJob.CreateData(ticketData, PrinterComponents.PrintType.BETSAVED,0);
				}
			}
			UpdateBalance(balance);
		}
		/// <summary>
		/// A ticketID of "0" means the claim failed. On success the server balance replaces the
		/// local one. Every history entry whose ticketId text equals ticketID is printed when both
		/// printing and claim printing are on.
		/// </summary>
		public void UpdateClaimTicketResponse(string ticketID, float bal)
		{
			if (ticketID == "0")
			{
				UpdateStatusMsg(Constants_RT2.INVALID_CLAIM);

				UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_RT2.INVALID_CLAIM);
			}
			else
			{
				balance = bal;
				UpdateBalance(bal);
				UpdateStatusMsg(Constants_RT2.TICKET_CLAIMED);
				UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_RT2.TICKET_CLAIMED);
				if (UIManager.Instance.printTicket && UIManager.Instance.claimPrint)
				{
					foreach (GameHistory history in GameController.Instance.gameHistory)
					{
						if (history.ticketId.ToString() == ticketID)
						{
							UIManager.Instance.printJob.CreateData(history, PrinterComponents.PrintType.CLAIM,0);
						}
					}
				}
			}

			// UNIQUE refreshes this game's own panel only if its history content is open. COMMON
			// refreshes the shared printer panel only on NORMAL devices when that panel is active.
			switch (infoPanelType)
			{
				case InfoPanelType.UNIQUE:
					if (infoPanel.gameHistoryContants.activeSelf)
					{
						infoPanel.OnHistoryPressed(true);
					}
					break;
				case InfoPanelType.COMMON:
					if (deviceType==GameDeviceType.NORMAL && UIManager.Instance.infoPanelContainer.printerPanel.gameObject.activeSelf)
					{
						UIManager.Instance.infoPanelContainer.printerPanel.OnHistoryPressed(true);
					}
					break;
			}
		}
		/// <summary>
		/// Unlocks the toggle that AutoClaimToggle disabled while waiting for this reply.
		/// </summary>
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
		/// <summary>
		/// Shows the server balance in the text without writing it to balance. With printing and
		/// claim printing on, it reloads today's history with ALL_CLAIM, and that load prints the
		/// tickets collected earlier in allClaimTickets.
		/// </summary>
		public void UpdateClaimTodayTicketResponse(float bal)
		{
			UpdateBalance(bal);
			if (UIManager.Instance.printTicket && UIManager.Instance.claimPrint)
			{
				LoadHistory(PrinterComponents.PrintType.ALL_CLAIM);
			}
			UpdateStatusMsg(Constants_RT2.ALL_TICKETS_CLAIMED);
			UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_RT2.ALL_TICKETS_CLAIMED);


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
		/// <summary>
		/// Clears the table and re-enables the take button so the player can claim again.
		/// </summary>
		public void UpdateNotClaimedResponse(string cmd, SFSObject obj)
		{

			SendClearRequest(false);
			EnablePlayButton(ButtonType.TAKE, true);

		}


		/// <summary>
		/// A tid of "0" means the cancel failed. On success the server balance replaces the local
		/// one, open history panels refresh, and the ticket prints as cancelled if that option is
		/// on. The MultiBet entry is removed whether or not the cancel succeeded; with several
		/// matches only the last one is removed, and with none Remove(null) finds nothing.
		/// </summary>
		public void UpdateDeleteResponse(string tid, float bal)
		{
			if (tid == "0")
			{
				UpdateStatusMsg(Constants_RT2.TICKET_CANCEL_FAILED);
				UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_RT2.TICKET_CANCEL_FAILED);
			}
			else
			{
				balance = bal;
				UpdateBalance(balance);
				UpdateStatusMsg(Constants_RT2.TICKET_CANCELED);
				UIManager.Instance.infoPanelContainer.UpdateMessage(Constants_RT2.TICKET_CANCELED);
				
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
					foreach (GameHistory history in GameController.Instance.gameHistory)
					{
						if (history.ticketId.ToString() == tid)
						{
							UIManager.Instance.printJob.CreateData(history, PrinterComponents.PrintType.CANCEL,0);
						}
					}
				}
			}
			Debug.Log(balance);
			Debug.Log(tid + " delete ticket");
			//remove tick in history
			MultiBet tobeRemoveBet = null;
			foreach (MultiBet mHisory in multiBetHistory)
			{
				if (mHisory.ticketID == tid)
				{

					tobeRemoveBet = mHisory;
				}
			}

			multiBetHistory.Remove(tobeRemoveBet);
		}
		/// <summary>
		/// Each element names its seat under "seat" and its total under "bet". Those values replace
		/// the local seat totals and redraw the stacks; the server's balance and in-play values are
		/// shown.
		/// </summary>
		public void UpdateRebetResponse(ISFSArray seatsChipsArr, float bal, int betInplay)
		{



			if (seatsChipsArr != null && seatsChipsArr.Count > 0)
			{
				foreach (SFSObject object2 in seatsChipsArr)
				{
					string seatno = object2.GetText("seat");
					int bet = object2.GetInt("bet");

					UpdateChipsOnSeat(seatno, bet, false);
					seatBetDict.Remove(seatno);
					seatBetDict.Add(seatno, bet);
				}
			}

			UpdateBalance(bal);
			UpdateInPlayChips(betInplay);
		}
		/// <summary>
		/// lastBet is the seat's remaining total. Zero or less drops the seat; a positive value
		/// sets it and redraws the stack through OnUndo.
		/// </summary>
		public void UpdateClrSbResponse(float bal, string seatNo, int lastBet, int betInplay)
		{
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
		/// Same element layout as the rebet reply. Each seat's total is overwritten, not added to.
		/// </summary>
		public void UpdateBetArrResponse(ISFSArray bets, int betInplay, float bal)
		{


			if (bets != null && bets.Count > 0)
			{
				foreach (SFSObject object2 in bets)
				{
					int bet = object2.GetInt("bet");
					string seatno = object2.GetText("seat");
					UpdateChipsOnSeat(seatno, bet, false);
					seatBetDict.Remove(seatno);
					seatBetDict.Add(seatno, bet);
				}
			}
			UpdateBalance(bal);
			UpdateInPlayChips(betInplay);
		}
		/// <summary>
		/// Seats whose new total is zero or less are dropped from seatBetDict but are still redrawn
		/// with that value. Once no single seats remain, clear and double are disabled;
		/// groupBetDict is not consulted for that check.
		/// </summary>
		public void UpdateClrMbResponse(ISFSArray undobets, float bal, int betInplay)
		{



			if (undobets != null && undobets.Count > 0)
			{
				foreach (SFSObject object2 in undobets)
				{
					int bet = object2.GetInt("bet");
					string seatno = object2.GetText("seat");

					UpdateChipsOnSeat(seatno, bet, false);
					seatBetDict.Remove(seatno);
					if (bet > 0)
					{
						seatBetDict.Add(seatno, bet);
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
		/// Lays server-chosen random bets on the table and records them as the seat totals.
		/// </summary>
		public void UpdateRandomBetResponse(ISFSArray randomBets, float bal, int betInplay)
		{

			if (randomBets != null && randomBets.Count > 0)
			{
				foreach (SFSObject object2 in randomBets)
				{
					int bet = object2.GetInt("bet");
					string seatno = object2.GetText("seat");
					UpdateChipsOnSeat(seatno, bet);
					seatBetDict.Remove(seatno);
					seatBetDict.Add(seatno, bet);
				}
			}

			UpdateBalance(bal);
			UpdateInPlayChips(betInplay);

		}
		public void UpdatePaySlipResponse(string cmd, SFSObject obj)
		{

		}
		/// <summary>
		/// A betInplay of zero or less counts as a rejection and clears the table. bal is not read.
		/// </summary>
		public void UpdateBetResponse(float bal, int betInplay)
		{
			if (betInplay > 0)
			{
				UpdateStatusMsg(Constants_RT2.BET_ACCEPTED);
			}
			else
			{
				UpdateStatusMsg(Constants_RT2.BET_NOT_ACCEPTED);
				SendClearRequest(false);
			}
		}

		public void UpdateBetErrorResponse()
		{
			UpdateStatusMsg(Constants_RT2.BET_NOT_ACCEPTED);
		}

		/// <summary>
		/// Shows the rejection, clears the table and shows the server's balance.
		/// </summary>
		public void UpdateBetNotSavedResponse(float bal)
		{
			UpdateStatusMsg(Constants_RT2.BET_NOT_ACCEPTED);
			SendClearRequest(false);
			UpdateBalance(bal);

		}
		/// <summary>
		/// The server's stop signal raises the blocker without the no-more-bets sound. A NORMAL
		/// device sends whatever bets it still holds.
		/// </summary>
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
				case GameUtil.GameDeviceType.PRINT:
					break;
			}
		}

		/// <summary>
		/// Throws NotEnoughCoinsException when the chip alone exceeds balance. It throws
		/// MaxLimitReachedException when the seat total would pass 5000: a seat at 4800 plus a 500
		/// chip gives 5300 and throws. balance has already dropped by earlier chips, so it is the
		/// remaining balance. groupB is not read.
		/// </summary>
		public void ValidateSingleBet(int bet, string seat, bool groupB = false)
		{
			int chipsRequired = bet;

			if (chipsRequired > balance)
			{
				throw new NotEnoughCoinsException();
			}

			if (seatBetDict.ContainsKey(seat))
			{
				chipsRequired += seatBetDict[seat];
			}

			if (chipsRequired > 5000)
			{
				throw new MaxLimitReachedException();
			}
		}

		/// <summary>
		/// Same checks as ValidateSingleBet, against the group totals in groupBetDict.
		/// </summary>
		public void ValidateGroupBet(int bet, string seat, bool groupB = false)
		{
			int chipsRequired = bet;
			if (chipsRequired > balance)
			{
				throw new NotEnoughCoinsException();
			}

			if (groupBetDict.ContainsKey(seat))
			{
				chipsRequired += groupBetDict[seat];
			}
			if (chipsRequired > 5000)
			{
				throw new MaxLimitReachedException();
			}
		}

		/// <summary>
		/// Adds seat bets and then group bets, in dictionary order, to a running total and keeps
		/// each key whose running total still fits in balance. It throws only when none fit. With
		/// balance 150 and seats at 100 and 80, the totals are 100 (kept) and 180 (dropped).
		/// </summary>
		public void ValidateDoubleBet()
		{
			int chipsRequired = 0;

			List<string> keys = new List<string>();

			foreach (KeyValuePair<string, int> pair in seatBetDict)
			{
				chipsRequired += pair.Value;

				if (chipsRequired <= balance)
				{
					keys.Add(pair.Key);
				}
			}

			foreach (KeyValuePair<string, int> pair in groupBetDict)
			{
				chipsRequired += pair.Value;

				if (chipsRequired <= balance)
				{
					keys.Add(pair.Key);
				}

			}



			if (keys.Count <= 0)
			{
				throw new NotEnoughCoinsException();
			}
		}

		/// <summary>
		/// Throws when the previous round's seat and group bets together exceed balance. Example:
		/// previous bets of 120 and 80 against a balance of 150 throw.
		/// </summary>
		public void ValidateRebet()
		{
			int chipsRequired = 0;

			foreach (KeyValuePair<string, int> pair in seatBetDict)
			{
				chipsRequired += pair.Value;

			}
			
			int balReq = 0;
			foreach (KeyValuePair<string, int> pair in previousBet)
			{
				balReq += pair.Value;
			}


			foreach (KeyValuePair<string, int> pair in groupBetDict)
			{
				chipsRequired += pair.Value;
			}

			foreach (KeyValuePair<string, int> pair in this.previousGroupBet)
			{
				balReq += pair.Value;
			}

			if(balReq > balance)
			{
				throw new NotEnoughCoinsException();
			}

		}

		/// <summary>
		/// Validates before moving any chips, so a rejected chip changes nothing. Otherwise the
		/// selected chip moves from balance to inPlay and the seat total grows. Nothing goes to the
		/// server here; SendAllBetRequest sends the totals later. Outside COUNTDOWN the call
		/// returns without calling onError.
		/// </summary>
		public void SendBetRequest(string seat, Action<Exception> onError)
		{
			if (gameState == GameState.COUNTDOWN)
			{
				try
				{
					int chips = betChipsController.curSelectedChip;

					ValidateSingleBet(chips, seat);

					inPlay += chips;
					balance-= chips;

					UpdateBalance(balance);
					UpdateInPlayChips(inPlay);

					int betchip = 0;

					if (seatBetDict.ContainsKey(seat))
					{
						betchip = seatBetDict[seat];
					}

					betchip += chips;

					seatBetDict[seat] = betchip;

					UpdateChipsOnSeat(seat, betchip, false);
				}
				catch (Exception e)
				{
					Debug.Log (e.ToString ());
					onError(e);
				}
			}
		}

		/// <summary>
		/// The dictionary key is seat, while the stack is drawn on GroupName. SendAllBetRequest
		/// later finds a GroupButton_RT2 through the key, so seat must be that button's GameObject
		/// name.
		/// </summary>
		public void SendGroupBetRequest(string seat,string GroupName, Action<Exception> onError)
		{
			if (gameState == GameState.COUNTDOWN)
			{
				try
				{
					int chips = betChipsController.curSelectedChip;

					ValidateGroupBet(betChipsController.curSelectedChip, seat, true);

					inPlay += chips;
					balance -= chips;

					UpdateBalance(balance);
					UpdateInPlayChips(inPlay);

					int betchip = 0;

					if (groupBetDict.ContainsKey(seat))
					{
						betchip = groupBetDict[seat];
					}

					betchip += chips;

					groupBetDict[seat] = betchip;

					UpdateChipsOnSeat(GroupName, betchip, false);
				}
				catch (Exception e)
				{
					Debug.Log("single Bet request" +e.ToString());
					onError(e);
				}
			}
		}

		/// <summary>
		/// Copies both dictionaries into the repeat copies, then builds a single bets array. Each
		/// single seat becomes an entry with group_id R_GRP1 and one seat. Each group bet becomes
		/// an entry with one seat object per connected button. game_id is
		/// GameController.Instance.spinID parsed as a 64-bit integer, which throws on non-numeric
		/// text. With both dictionaries empty, nothing is sent.
		/// </summary>
		public void SendAllBetRequest()
		{
			Debug.Log("betting send");
			ISFSArray bets = new SFSArray();

			if (groupBetDict.Count > 0 || seatBetDict.Count > 0)
			{
				previousBet.Clear();
				previousGroupBet.Clear();

				if (seatBetDict.Count > 0)
				{
					foreach (KeyValuePair<string, int> pair in seatBetDict)
					{

						previousBet.Add(pair.Key, pair.Value);
					}
				}

				if (groupBetDict.Count > 0)
				{
					foreach (KeyValuePair<string, int> pair in groupBetDict)
					{

						previousGroupBet.Add(pair.Key, pair.Value);
					}
				}



				foreach (KeyValuePair<string, int> pair in seatBetDict)
				{
					ISFSObject obj = new SFSObject();
					ISFSObject rObj = new SFSObject();
					ISFSArray seats = new SFSArray();
					rObj.PutText("group_id", "R_GRP1");
					obj.PutText("seat", pair.Key);
					seats.AddSFSObject(obj);

					rObj.PutSFSArray("seats", seats);
					rObj.PutInt("bet", pair.Value);
					bets.AddSFSObject(rObj);
				}

				if (groupBetDict.Count > 0)
				{
					foreach (KeyValuePair<string, int> pair in groupBetDict)
					{
						// GameObject.Find returns null when no active object has that name, and
						// GetComponent on it then throws. The key must name an active object
						// carrying GroupButton_RT2.
						GroupButton_RT2 groupButton = GameObject.Find(pair.Key).GetComponent<GroupButton_RT2>();
						ISFSObject obj = new SFSObject();
						ISFSArray seats = new SFSArray();
						// The connected-seat count decides the group_id family. For 12 seats,
						// types C1 to C3 and R1 to R3 get their own IDs; for 18 seats, the halves,
						// colours, odd and even each get one. Any other count becomes R_GRP
						// followed by the count, so a four-seat group is R_GRP4. A 12 or 18 group
						// of any other type gets no group_id.
						if(groupButton.ConnectButtons.Length == 12)
						{
							if (groupButton._groupBetTypes == GroupButton_RT2.GroupBetType.C1 ||
								groupButton._groupBetTypes == GroupButton_RT2.GroupBetType.C2 ||
								groupButton._groupBetTypes == GroupButton_RT2.GroupBetType.C3)
							{

								obj.PutText("group_id", "R_GRPC12");

							}
							else if(groupButton._groupBetTypes == GroupButton_RT2.GroupBetType.R1 ||
								groupButton._groupBetTypes == GroupButton_RT2.GroupBetType.R2 ||
								groupButton._groupBetTypes == GroupButton_RT2.GroupBetType.R3)
							{
								obj.PutText("group_id", "R_GRPR12");
							}
						}
						else if(groupButton.ConnectButtons.Length == 18)
						{
							if(groupButton._groupBetTypes == GroupButton_RT2.GroupBetType.FH)
							{
								obj.PutText("group_id", "R_GRP1-18");
							}
							else if (groupButton._groupBetTypes == GroupButton_RT2.GroupBetType.SH)
							{
								obj.PutText("group_id", "R_GRP19-36");
							}
							else if (groupButton._groupBetTypes == GroupButton_RT2.GroupBetType.RED)
							{
								obj.PutText("group_id", "R_GRPR");
							}
							else if (groupButton._groupBetTypes == GroupButton_RT2.GroupBetType.BLACK)
							{
								obj.PutText("group_id", "R_GRPB");
							}
							else if (groupButton._groupBetTypes == GroupButton_RT2.GroupBetType.ODD)
							{
								obj.PutText("group_id", "R_GRPO");
							}
							else if (groupButton._groupBetTypes == GroupButton_RT2.GroupBetType.EVEN)
							{
								obj.PutText("group_id", "R_GRPE");
							}
						}
						else
						{
							obj.PutText("group_id", "R_GRP" + groupButton.ConnectButtons.Length);
						}
						
						foreach(string item in groupButton.ConnectButtons)
						{
							ISFSObject nobj = new SFSObject();
							nobj.PutText("seat",item);
							seats.AddSFSObject(nobj);
						}
						
						obj.PutSFSArray("seats", seats);
						obj.PutInt("bet", pair.Value);
						bets.AddSFSObject(obj);
					}
				}

				SFSObject obj1 = new SFSObject();
				obj1.PutSFSArray("bets",bets);
				obj1.PutUtfString("cmd", "bet");
				obj1.PutLong("game_id", Int64.Parse(GameController.Instance.spinID));
				switch (deviceType)
				{
					case GameDeviceType.NORMAL:
						SFSConnect.Instance.SendExtensionRequest("bet", obj1);
						break;
					case GameDeviceType.PRINT:
						
						// PRINT takes the repeat copies again and enables the repeat button at
						// once before sending under PRINTER_BET; NORMAL sends under bet and gets
						// repeat back at the next reset.
						previousBet.Clear();
						previousGroupBet.Clear();

						if (seatBetDict.Count > 0)
						{
							EnablePlayButton(ButtonType.REPEAT, true);
							foreach (KeyValuePair<string, int> pair in seatBetDict)
							{

								previousBet.Add(pair.Key, pair.Value);
							}
						}

						if (groupBetDict.Count > 0)
						{
							EnablePlayButton(ButtonType.REPEAT, true);

							foreach (KeyValuePair<string, int> pair in groupBetDict)
							{

								previousGroupBet.Add(pair.Key, pair.Value);
							}
						}


						SFSConnect.Instance.SendExtensionRequest("PRINTER_BET", obj1);
						

						break;
				}

				Debug.Log("Printer bet");   
			}
			else
			{
				Debug.Log("No Bets Found");
			}
		}

		/// <summary>
		/// Acts only in COUNTDOWN. inPlay goes back into balance, except on PRINT with betClr true,
		/// where inPlay is simply set to zero after Button_RT2Pressed has sent the bets. Clear then
		/// empties both dictionaries and every button's stack.
		/// </summary>
		public void SendClearRequest(bool betClr = false)
		{
			if (gameState == GameState.COUNTDOWN)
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
			}
		}

		/// <summary>
		/// Validates, then clears the table, which returns the current inPlay on both device types
		/// because betClr defaults to false. Each previous bet is laid back and their sum charged
		/// in one step. Example: previous bets 7:50 and 12:30 take 80 from balance and leave inPlay
		/// at 80.
		/// </summary>
		public void SendRebetRequest(Action<System.Exception> onError)
		{
			if (gameState == GameState.COUNTDOWN)
			{
				try
				{
					int chipsRequired = 0;

					ValidateRebet();

					SendClearRequest();


					foreach (KeyValuePair<string, int> pair in previousBet)
					{
						int chips = pair.Value;

						string seat = pair.Key;

						UpdateChipsOnSeat(seat, chips, false);

						seatBetDict[seat] = chips;
						
						chipsRequired += chips;
					}

					foreach (KeyValuePair<string, int> pair in previousGroupBet)
					{
						int chips = pair.Value;

						string seat = pair.Key;

						UpdateChipsOnSeat(seat, chips, false);

						groupBetDict[seat] = chips;

						chipsRequired += chips;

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

		/// <summary>
		/// Refunds lastBet and subtracts it from the seat's total, then redraws the stack through
		/// OnUndo. Balance and inPlay change even when lastBet is zero or less. For a positive
		/// lastBet the seat must already be in the matching dictionary, or the indexer throws
		/// KeyNotFoundException.
		/// </summary>
		public void SendClearSingleBetRequest(int lastBet, string seat, bool Group = false)
		{
			SFSObject clearObj = new SFSObject();
			clearObj.PutText("seatno", seat);
			clearObj.PutInt("lastbet", lastBet);
			clearObj.PutUtfString("cmd", "clrsb");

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
					netChip -= lastBet;
					groupBetDict[seat] = netChip;
					OnUndo(seat, netChip);
				}
				else
				{
					int netChip = seatBetDict[seat];
					netChip -= lastBet;
					seatBetDict[seat] = netChip;
					OnUndo(seat, netChip);
				}
			}
		}

		public void SendUndoGroupBetRequest(ISFSArray betArray)
		{
		}

		/// <summary>
		/// Rebuilds the same running-total key list as ValidateDoubleBet, then doubles each kept
		/// key whose doubled value is at most 5000; each doubled key costs its old value. Example:
		/// balance 300 with bets of 100 and 150 keeps both, makes them 200 and 300, charges 250 and
		/// leaves 50. A bet of 3000 would become 6000, stay unchanged and show the max-limit
		/// message.
		/// </summary>
		public void SendDoubleRequest(Action<Exception> onError)
		{
			if (gameState == GameState.COUNTDOWN)
			{
				try
				{
					ValidateDoubleBet();


					SFSObject rebetUpperObj = new SFSObject();

					rebetUpperObj.PutUtfString("cmd", "double");

					int chipsRequired = 0;
					List<string> keys = new List<string>();

					foreach (KeyValuePair<string, int> pair in seatBetDict)
					{
						chipsRequired += pair.Value;

						if (chipsRequired <= balance)
						{
							keys.Add(pair.Key);
						}
					}

					foreach (KeyValuePair<string, int> pair in groupBetDict)
					{
						chipsRequired += pair.Value;

						if (chipsRequired <= balance)
						{
							keys.Add(pair.Key);
						}
					}

					Debug.Log("chipsRequired after: " + chipsRequired);


					int chipsRequired1 = 0;

					bool maxLimitReached = false;

					foreach (string key in keys)
					{
						bool maxReach = false;

						int seatBet = 0;

						if (seatBetDict.ContainsKey(key))
						{
							seatBet = seatBetDict[key];
						}
						else
						{
							seatBet = groupBetDict[key];
						}

						int nBet = seatBet * 2;

						if (nBet > 5000)
						{
							maxReach = true;
						}

						if (!maxReach)
						{
							UpdateChipsOnSeat(key, nBet, false);

							if (isGroupKey (key)) {
								groupBetDict [key] = nBet;
							} else {
								seatBetDict [key] = nBet;
							}

							chipsRequired1 += seatBet;
						}
						else
						{
							maxLimitReached = maxReach;
						}
					}

					Debug.Log("chipsRequired: " + chipsRequired + ", balance: " + balance);

					// This compares the full running total, so the not-enough-points message can
					// appear even when some keys were doubled.
					if(chipsRequired > balance)
					{
						UpdateStatusMsg(Constants_RT2.NOT_ENOUGH_POINTS);
					}

					if (maxLimitReached)
					{
						UpdateStatusMsg(Constants_RT2.MAX_LIMIT_REACHED);
					}

					balance -= chipsRequired1;

					inPlay += chipsRequired1;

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
		/// The names 0, 37 and 1 to 36 count as single seats; any other key, such as a group
		/// button's name, counts as a group. 00 is not in the list, so that seat's button is named
		/// 37.
		/// </summary>
		bool isGroupKey(string key) {

			bool isGrouped = false;
			if(key == "0" || key == "37" || key == "1" || key == "2" || key == "3" || key == "4" || key == "5" ||
				key == "6" || key == "7" || key == "8" || key == "9" || key == "10" || key == "11" || key == "12" || key == "13" ||
				key == "14" || key == "15" || key == "16" || key == "17" || key == "18" || key == "19" || key == "20" || key == "21" ||
				key == "22" || key == "23" || key == "24" || key == "25" || key == "26" || key == "27" || key == "28" || key == "29" ||
				key == "30" || key == "31" || key == "32" || key == "33" || key == "34" || key == "35" || key == "36")
			{
				isGrouped = false;
			}
			else
			{
				isGrouped = true;
			}
			return isGrouped;
		}
		
		/// <summary>
		/// Replaces the stored history without redrawing it; Highlight calls ShowSpinHistory after
		/// the result is shown.
		/// </summary>
		private void UpdateSpinHistory(List<SpinHistory> objArray)
		{
			
			spinHistoryDict.Clear();

			int i = 0;
			foreach (SpinHistory item in objArray)
			{

				spinHistoryDict.Add(i, item);
				i++;
			}
			
			
		}

	   
		void UpdateGameHistory(ISFSObject dt)
		{
			
		}

		/// <summary>
		/// Sends each stored spin to the score card, using its index in the server list as the
		/// slot.
		/// </summary>
		public void ShowSpinHistory()
		{
			foreach (KeyValuePair<int,SpinHistory> history in spinHistoryDict)
			{
				UpdateGamePlayHistory(history.Key, history.Value.luckyNo, history.Value.bonusSpin, history.Value.drawTime);
			}
		}


		/// <summary>
		/// Forces STOP_BETTING. With notification true it goes through UpdateMsg, which plays the
		/// no-more-bets sound and raises the blocker; with false it only raises the blocker. It
		/// then locks the close-game button, hides the power-spin image, slides the win tray down
		/// by 250 over one second, resets the wheel and disables clear, double, info and repeat.
		/// </summary>
		void DisableUI(bool notification = true)
		{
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
			//disabling elements
			powerspinImage.gameObject.SetActive(false);
		   
			LeanTween.moveLocalY(GetWinImageTray, -250f, 1);


			WinNumber.text = string.Empty;
			wheel.Reset();
			DisableBetButtonAnim();
			infoPanel.OnCloseInfoDialog();
			UIManager.Instance.EnablePanelContainer();

			EnablePlayButton(ButtonType.CLEAR, false);
			EnablePlayButton(ButtonType.DOUBLE, false);
			EnablePlayButton(ButtonType.INFO, false);
			EnablePlayButton(ButtonType.REPEAT, false);
		}

		/// <summary>
		/// Wipes history, the table and the chip controller, in that order.
		/// </summary>
		public void ClearGame()
		{
			ClearHistory();
			Clear();

			

			Reset();
		}



		/// <summary>
		/// Re-enables info and clears every seat and group stack and both dictionaries without
		/// touching balance or inPlay; callers adjust those first. timeOver and dontClearSeat are
		/// not read.
		/// </summary>
		public void Clear(bool timeOver = false, bool dontClearSeat = false)
		{
			ClrAction();

			for (int i = 0; i < betButtons.Count; i++)
			{
				betButtons[i].Clear(false);
			}

			for (int i = 0; i < grpButtons.Count; i++)
			{
				grpButtons[i].Clear(false);
			}

			seatBetDict.Clear();
			groupBetDict.Clear();
		}
		public void ClrAction()
		{ 
			EnablePlayButton(ButtonType.INFO, true);
		}



		/// <summary>
		/// Checks gameTime every frame and spins as soon as it is zero, at once if it already is.
		/// The win text comes from winAmount only when hasWin is true.
		/// </summary>
		IEnumerator WaitForGameOver(string lucky, float winAmount, float singleWin, float doubleWin, float tripleWin, bool hasWin, float balance)
		{
			var timeDelay = gameTime;

			Debug.Log("WaitForGameOver " + timeDelay);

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
		/// Looks the seat up by GameObject name and prefers Button_RT2 over GroupButton_RT2. A name
		/// with no active object makes Find return null and the GetComponent call throw.
		/// </summary>
		void OnUndo (string seatNo, int chip)
		{
			if (GameObject.Find (seatNo).GetComponent<Button_RT2> ()) {
				Button_RT2 button = GameObject.Find (seatNo).GetComponent<Button_RT2> ();
				Debug.Log (button.name + " undoButton");
				button.OnUndo (chip);
			} else if (GameObject.Find (seatNo).GetComponent<GroupButton_RT2> ()) {

				GroupButton_RT2 groupButton = GameObject.Find (seatNo).GetComponent<GroupButton_RT2> ();
				Debug.Log (groupButton.seat + " undoButton group " + chip);
				groupButton.OnUndo (chip);
			}
		}

		/// <summary>
		/// Any update other than the initial one hides the win label. The chip total goes to
		/// whichever button type the named object carries, and initBet true is passed on as an
		/// extra argument. Like OnUndo, it needs an active object with the seat's name.
		/// </summary>
		void UpdateChipsOnSeat(string seatNo, int chip, bool initBet = false)
		{
			if (!initBet)
			{
				EnableWinLabel(false);
			}

			if (GameObject.Find(seatNo).GetComponent<Button_RT2>())
			{
				
				Button_RT2 button = GameObject.Find(seatNo).GetComponent<Button_RT2>();

				
				if (initBet)
				{
					button.valueUpdates(chip, false, initBet);
				}
				else
				{
					button.valueUpdates(chip, false);
				}
			}
			else if (GameObject.Find(seatNo).GetComponent<GroupButton_RT2>())
			{
				GroupButton_RT2 groupButton = GameObject.Find(seatNo).GetComponent<GroupButton_RT2>();

				if (initBet)
				{
					groupButton.valueUpdates(chip, false, initBet);
				}
				else
				{
					groupButton.valueUpdates(chip, false);
				}
			}

		}

		/// <summary>
		/// The wheel receives luckyNo as received, while num, with 00 mapped to 37, drives the
		/// result text and the highlight, and int.Parse needs it to be numeric. The real-game or
		/// amusement message depends only on whether either dictionary still holds bets at this
		/// moment.
		/// </summary>
		public void StartWheelRotation(string luckyNo, float totalWon, float single, float doubleW, float triple)
		{
			string num = luckyNo;
		  
			if (num == "00")
			{
				num = "37";
			}
		   

			int ind = int.Parse(num);
			if (seatBetDict.Count > 0 || groupBetDict.Count > 0)
			{
				UpdateStatusMsg(Constants_RT2.REAL_GAME);
			}
			else
			{
				UpdateStatusMsg(Constants_RT2.FOR_AMUSE_ONLY);
			}


			wheel.SpinWheelSeq1(luckyNo, totalWon);
		 
			audioManager.StartWheelSpin();

			Debug.Log("wheelSpinning");
			resultTxt.text=" ";

			ShowResultTxt(num, totalWon, powerSpinValue);

			pillerAnim.Play("Knob");
			StartCoroutine(Highlight(ind.ToString(),string.Empty,string.Empty, totalWon,single,doubleW,triple));

		
		}
		/// <summary>
		/// Waits 6.5 seconds, then picks the win or game-over message from the repeat copies rather
		/// than the live dictionaries, which may already be empty. On a loss SendClearRequest also
		/// runs, and it acts only if the state is back in COUNTDOWN. mid and inner are not read.
		/// </summary>
		IEnumerator Highlight(string outer, string mid, string inner, float totalWon, float single, float doubleW, float triple)
		{
			
			 yield return new WaitForSeconds(6.5f);

			if (previousBet.Count > 0 || previousGroupBet.Count > 0)
			{
				if (totalWon > 0)
				{
					UpdateStatusMsg(Constants_RT2.CONG_YOU_WIN);
				}
				else
				{
					SendClearRequest(false);
					UpdateStatusMsg(Constants_RT2.GAME_OVER_PREV_BET);
				}

			}

			HighLightWonNumber(outer, totalWon, single, doubleW, triple);

			EnableWinLabel(true);

				
			ShowSpinHistory();
		}


		/// <summary>
		/// Turns 37 back into 00 for display and colours the text from the number lists, with green
		/// for 0 and 00. It then hides the text and starts res. powerS is not read.
		/// </summary>
		private void ShowResultTxt(string number,float totalWin,int powerS)
		{
			
			if(number == "37")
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
			StartCoroutine(res(number,totalWin));

		}
		/// <summary>
		/// A losing result calls ClearBtnPressed straight away, and it acts only in COUNTDOWN.
		/// After 5.5 seconds the win or no-win sound plays. In power mode,
		/// powerSpinImages[powerSpinValue - 1] is shown, so a value of 2 shows the second sprite.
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


			
			yield return new WaitForSeconds(2);

		   
			yield return new WaitForSeconds(3.5f);

		   if (totalWon > 0)
			{
				PlayMusic(Music.WIN);
			}
			else
			{
				PlayMusic(Music.NO_WIN);
			}

			if (!powerSpinMode)
			{
				powerSpinValue = 1;
			}
			else
			{
				powerspinImage.gameObject.SetActive(true);
				powerspinImage.sprite = powerSpinImages[powerSpinValue - 1];
				 powerspinImage.color = new Color(255,255,255,255);
			  }

			UpdateBalance(balance);
		}

		/// <summary>
		/// Blanks ten score-card slots with empty text and bonus 1, then empties both the shared
		/// game history and the spin history.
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
		/// StopAllCoroutines halts every coroutine this component started, including the countdown,
		/// the result wait and any web load. Audio is muted and the state set to STOP_COUNTDOWN.
		/// </summary>
		public void StopGame()
		{
			wheel.ResetWheel();
			StopAllCoroutines();
			audioManager.StopWheelSpin();
			//disabling music
			audioManager.Mute(true);
			gameState = GameState.STOP_COUNTDOWN;
		}

		public void Reset()
		{
			betChipsController.ResetChips();
		}

		//calling history
		public void LoadHistory(PrinterComponents.PrintType printType)
		{
			System.DateTime startTime = new System.DateTime(1970, 1, 1);

			System.DateTime rounded = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
			System.TimeSpan sinceeTime = rounded - startTime;
			string since = sinceeTime.TotalMilliseconds.ToString("####");

			string timeNNN = System.DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture);


			string url = GameController.baseURL + "printerGameResultREST/index?username=" + GameController.Instance.userName + "&game=" + gameID + "&gametype=" + UIManager.Instance.gameTimerIndex + "&fromDate=" + since + "&toDate=" + since + "&time=" + timeNNN;
			Debug.Log(url);
			StartCoroutine(LoadData(url, printType));

		}
		/// <summary>
		/// Returns the placeholder text when the request has not finished; LoadData calls it only
		/// after isDone, so the reply text is what it gets.
		/// </summary>
		string jsonData(WWW url)
		{
			if (url.isDone)
			{
				var data = url.text;
				return data;
			}
			else
				return ("not loaded");
		}
		/// <summary>
		/// Polls the request each frame, parses the reply with LitJson and replaces the whole
		/// shared gameHistory with the data array. Each field is cast directly, so a missing key or
		/// a wrong JSON type throws and ends the coroutine, leaving history partly refilled and
		/// nothing printed.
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

			JsonData SItem2 = LitJson.JsonMapper.ToObject(data);

			JsonData SItem1 = SItem2["data"];

			GameController.Instance.gameHistory.Clear();

			for (int i = 0; i < SItem1.Count; i++)
			{
				int tId = (int)SItem1[i]["ticketId"];
				int pCs = (int)SItem1[i]["playedChips"];
				int wCs = (int)SItem1[i]["winChips"];

				int sPoint = (int)SItem1[i]["startChips"];
				int ePoint = (int)SItem1[i]["endChips"];

				bool claimedd = (bool)SItem1[i]["claimed"];
				int gameIdd = (int)SItem1[i]["gameId"];
				double comm = (double)SItem1[i]["stokezPoints"];
				string LN = (string)SItem1[i]["luckyNo"];
				int PSV = (int)SItem1[i]["bonusSpinVal"];
				// The draw time comes from the nextSpinHis field, not from the reply, so every
				// ticket in one load carries the same value.
				string drawTime = nextSpinHis;
				string ticketTime = (string)SItem1[i]["ticketTime"];
				bool canceled = (bool)SItem1[i]["cancelled"];

				bool hasBonus = (bool)SItem1[i]["bonusSpin"];

				List<Bets> normalBets = new List<Bets>();
				List<Bets> colBets = new List<Bets>();
				List<Bets> grpBets = new List<Bets>();

				List<GroupBets> groupBets = new List<GroupBets>();

				string GameID = gameIdd.ToString();
				// Splits like UpdateRoomID but has no short-ID branch. 1234567 becomes 123 plus
				// the mark plus 4567, and a one-digit ID gets the mark in front because h is 0.
				int h = GameID.Length / 2;

				string GameId1 = GameID.Substring(0, h);

				string GameId2 = GameID.Substring(h, GameID.Length - h);

				GameID = GameId1 + gameIDMark + GameId2;

				//betslist load
				for (int j = 0; j < SItem1[i]["bets"].Count; j++)
				{

					string nCode = (string)SItem1[i]["bets"][j]["seatNo"];
					int nChips = (int)SItem1[i]["bets"][j]["chips"];
					Debug.Log(SItem1[i]["bets"][j]);
					double nPrize = (double)SItem1[i]["bets"][j]["prize"];

					Bets newBetss = new Bets(nCode, nChips, nPrize);
					// Bets are sorted into lists by seat-name length: one, two or three
					// characters. Longer names are dropped. Each list holds one length, so sorting
					// by text keeps numeric order inside it.
					if (nCode.Length == 1)
					{
						normalBets.Add(newBetss);
					}
					else if (nCode.Length == 2)
					{
						colBets.Add(newBetss);
					}
					else if (nCode.Length == 3)
					{
						grpBets.Add(newBetss);
					}
				}
				normalBets.Sort((x, y) => x.seatNo.CompareTo(y.seatNo));
				colBets.Sort((x, y) => x.seatNo.CompareTo(y.seatNo));
				grpBets.Sort((x, y) => x.seatNo.CompareTo(y.seatNo));
				//groupBetslist load
				for (int k = 0; k < SItem1[i]["groupBets"].Count; k++)
				{

					string nGroup = (string)SItem1[i]["groupBets"][k]["group"];
					string nCode1 = (string)SItem1[i]["groupBets"][k]["seatNo"];
					int nChips = (int)SItem1[i]["groupBets"][k]["chips"];
					double nPrize = (double)SItem1[i]["groupBets"][k]["prize"];

					GroupBets newBetss = new GroupBets(nGroup, nCode1, nChips, nPrize);
				   
					groupBets.Add(newBetss);

				}
				GameHistory loadInfo = new GameHistory(GameID, pCs, wCs, claimedd, tId, normalBets, colBets, grpBets, LN, PSV, drawTime, ticketTime, canceled, comm, groupBets,hasBonus, (double)sPoint, (double)ePoint);
				GameController.Instance.gameHistory.Add(loadInfo);

			}
			// Printing happens only when printTicket is on. ALL_CLAIM prints the tickets in
			// allClaimTickets, AUTO_CLAIM prints every entry for this gameID, and BETSAVED prints
			// the entry matching the ticketID field. Other types load history without printing.
			if (UIManager.Instance.printTicket)
			{
				switch (printType)
				{
					case PrinterComponents.PrintType.ALL_CLAIM:
						PrintAllTickets(printType);
						break;
					case PrinterComponents.PrintType.AUTO_CLAIM:
						PrintTickets(printType);
						break;
					case PrinterComponents.PrintType.BETSAVED:
						foreach (GameHistory history in GameController.Instance.gameHistory)
						{
							if (history.ticketId.ToString() == ticketID)
							{
								UIManager.Instance.printJob.CreateData(history, printType,0);
							}
						}
						break;
				}
			}
		}

		/// <summary>
		/// The index passed to the print job counts only the matching entries, starting at 0.
		/// </summary>
		private void PrintTickets(PrinterComponents.PrintType printType)
		{
			int i = 0;
			foreach (GameHistory history in GameController.Instance.gameHistory)
			{
				if (history.gameId == gameID)
				{
					UIManager.Instance.printJob.CreateData(history, printType,i);
					i++;
				}
			}
		}

		/// <summary>
		/// The index is the ticket's position in allClaimTickets, so a ticket missing from the
		/// reloaded history leaves a gap in the indices passed to the print job.
		/// </summary>
		private void PrintAllTickets(PrinterComponents.PrintType printType)
		{
			for (int t = 0; t < allClaimTickets.Count; t++)
			{
				foreach (GameHistory history in GameController.Instance.gameHistory)
				{
					if (history.ticketId == allClaimTickets[t])
					{
						
						UIManager.Instance.printJob.CreateData(history, printType,t);
					}
				}
			}
		}

	}

}
