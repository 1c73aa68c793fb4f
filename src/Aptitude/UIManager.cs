using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using GameUtil;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Aptitude {
	// this class is to manage all common UI related
	public class UIManager : MonoBehaviour {
		// all games should inherit from this Interface and implement the methods
		GameCentre iGame;
		GameObject gameInstance;
		string currentGameID;
		public GameType gameType;


		// game device types- UNITY-Editor, LINUX, OSX, WIN, ANDROID, IPHONE, WP8, X360, X360, PS3, PS4, XBOXONE, WEBGL
		[Space]
		public GameDeviceType deviceType;
		// used when a game from unity editor
		public GameTimerType timerType;

		// PlayerPrefs user settings
		public bool printerGame;
		public int gameTimerIndex;
		[Space]
		public bool rememberMe;
		public LobbyState lobbyState;
		public InputType inputType;

		public GameObject gameContainer;

		// front panel to cover all panels
		// dark panel while loading and while panels are transitioning
		public GameObject frontPanel;

		public LoginController loginPanel;
		public LobbyController lobbyPanel;
		public LoaderPanel loaderPanel;
		public BulletinController bulletinBoard;
		public PasswordDialog passwordChangePanel;

		[Header ("Settings Panel")]
		public SettingsPanel settingsPanel;
		// provides access to the settings button on the header
		public Button settingsBtn;

		[Space]
		// holds all game related UI      balance display, clock and other game specific UI components that appear in the header
		public Header header;
		public PopupManager popupManager;

		// shown when session expires
		// asks the player to wait and shows a timer

		public GameObject retryConnectionPanel;
		public GameObject networkErrorPanel;
		public UpdatePanel updatePanel;
		public InfoPanelContainer infoPanelContainer;

		// the following bools are saved in player prefs

		public bool cancelPrint;
		public bool claimPrint;
		public bool printTicket;
		public bool autoClaim;
		public bool muteB;

		public PrinterComponents.PrintJob printJob;
		public int tutorialPlayed;

		public DateTime currentDate;
		public DateTime defaultCurrentDate;


		public static UIManager Instance {
			get {
				return FindObjectOfType<UIManager> ();
			}
		}

		// access to the current game name
		internal string gameName {
			get {
				string _gameName = string.Empty;
				if (iGame != null) {
					_gameName = iGame.gameNameR;
				}
				return _gameName;
			}
		}

		internal int gameTimeR {
			get {
				int _gameTimeR = 0;
				if (iGame != null) {
					_gameTimeR = iGame.gameTimeR;
				}
				return _gameTimeR;
			}
		}

		// system wide key command
		// c and l key at the same time will clear the player prefs at any time and will reset all settings to default
		void Update () {
			if (Input.GetKey (KeyCode.C) && Input.GetKey (KeyCode.L)) {
				PlayerPrefs.DeleteKey (Application.identifier);
				Debug.Log ("PlayePrefs Cleared");
			}
		}

		public void Mute () {
			AudioSource[] audioSources = FindObjectsOfType<AudioSource> ();
			foreach (AudioSource source in audioSources) {
				source.enabled = muteB;
			}
		}

		#region Header Events

		// autoclaim toggle handler
		public void AutoClaim () {
			Debug.Log ("autoclim");

			if (header.autoClaimToggle.isOn) {
				autoClaim = false;
			} else {
				autoClaim = true;
			}
			SendAutoClaimRequest ();
		}

		public void SendAutoClaimRequest () {
			header.autoClaimToggle.interactable = false;
			Debug.Log ("SendAutoClaimRequest: ");
			SFSObject obj = new SFSObject ();

			bool boolean = !autoClaim;

			obj.PutBool ("auto_claim", boolean);
			obj.PutUtfString ("cmd", "auto_claim");
			SFSConnect.Instance.SendExtensionRequest ("PRINTER_AUTO_CLAIM", obj);
			Debug.Log ("end: ");
		}

		// printer toggle, prints tickets if on
		public void PrintToggle () {
			if (printTicket) {
				header.printToggle.isOn = false;
				printTicket = false;
			} else {
				header.printToggle.isOn = true;
				printTicket = true;
			}

			SaveUserDetails ();
		}
		#endregion

		#region Changing States

		// changes state based on the current state of the client
		internal void ChangeState (LobbyState state) {
			lobbyState = state;

			switch (state) {

			case LobbyState.LOGIN:
				LoadUserDetails ();
				EnablePanel (PanelType.Login, true);
				EnablePanel (PanelType.Loader, false);
				EnablePanel (PanelType.RetryConnection, false);
				EnablePanel (PanelType.NetworkError, false);
				EnableHeader (false);
				EnablePanel (PanelType.Password, false);
				infoPanelContainer.EnablePanel (false, string.Empty, null);
				EnablePanel (PanelType.Settings, false);
				header.headerCanvasGroup.alpha = 0;
				header.headerCanvasGroup.interactable = false;
				header.headerCanvasGroup.blocksRaycasts = false;
				header.exitContainer.gameObject.SetActive (true);

				popupManager.DisablePopups ();
				break;
			case LobbyState.LOBBY:
				EnablePanel (PanelType.Login, false);
				EnableHeader (true);
				header.SwitchState (Header.LobbyState.LOBBY);
				EnablePanel (PanelType.Lobby, true);
				ShowBulletin (true);
				infoPanelContainer.EnablePanel (false, string.Empty, null);
				EnablePanel (PanelType.Password, false);
				settingsPanel.EnablePanel (false);
				EnablePanel (PanelType.Settings, false);
				header.headerCanvasGroup.alpha = 1;
				header.headerCanvasGroup.interactable = true;
				header.headerCanvasGroup.blocksRaycasts = true;
				header.exitContainer.gameObject.SetActive (true);
				header.claimPopUp.EnablePanel (false);
				break;

			case LobbyState.NETWORK_ERROR:
				lobbyPanel.canShowBanner = true;
				EnableHeader (false);
				header.headerCanvasGroup.alpha = 1;
				header.headerCanvasGroup.interactable = true;
				header.headerCanvasGroup.blocksRaycasts = true;
				header.exitContainer.gameObject.SetActive (true);
				EnablePanel (PanelType.Login, true);
				EnablePanel (PanelType.Loader, false);
				EnablePanel (PanelType.RetryConnection, false);
				EnablePanel (PanelType.NetworkError, true);
				EnablePanel (PanelType.Password, false);
				EnablePanel (PanelType.Settings, false);

				ShowPopup (PopupManager.PopupType.ALERT, "Unable to connect server...");
				break;

			case LobbyState.UPDATE_PANEL:
				EnablePanel (PanelType.Update, true);
				EnablePanel (PanelType.Settings, false);
				updatePanel.Upgrade ();
				break;

			case LobbyState.IN_GAME:
				EnablePanel (PanelType.Loader, false);
				EnablePanel (PanelType.Login, false);
				EnablePanel (PanelType.Loader, false);
				EnablePanel (PanelType.Password, false);
				EnablePanel (PanelType.Settings, false);
				frontPanel.SetActive (false);
				header.SwitchState (Header.LobbyState.IN_GAME);
				// enable game panels to layer 1
				EnablePanelContainer ();
				switch (gameType) {
				default:
					// show header
					header.headerCanvasGroup.alpha = 1;
					header.headerCanvasGroup.interactable = true;
					header.headerCanvasGroup.blocksRaycasts = true;
					header.exitContainer.gameObject.SetActive (true);
					break;
				case GameType.RT2:
				case GameType.RT3:
				case GameType.RT4:
				case GameType.RT5:
				case GameType.STW2:
					// hide header
					header.headerCanvasGroup.alpha = 0;
					header.headerCanvasGroup.interactable = false;
					header.headerCanvasGroup.blocksRaycasts = false;
					header.exitContainer.gameObject.SetActive (false);
					break;
				}
				bulletinBoard.Enable (false);
				break;

			case LobbyState.STOPPED:
				// show login
				// hide everything
				// show retry button
				lobbyPanel.canShowBanner = true;
				EnableHeader (false);
				header.headerCanvasGroup.alpha = 1;
				header.headerCanvasGroup.interactable = true;
				header.headerCanvasGroup.blocksRaycasts = true;
				EnablePanel (PanelType.Login, true);
				EnablePanel (PanelType.Lobby, false);
				EnablePanel (PanelType.RetryConnection, true);
				EnablePanel (PanelType.Password, false);
				EnablePanel (PanelType.Settings, false);
				ShowPopup (PopupManager.PopupType.ALERT, Constants.UNABLE_TO_CONNECT_SERVER);
				popupManager.AddQuitListioner ();
                UnloadGameScene();
				break;

			case LobbyState.RECONNECTING:
				// show front panel
				lobbyPanel.canShowBanner = true;
				EnableHeader (false);
				header.headerCanvasGroup.alpha = 1;
				header.headerCanvasGroup.interactable = true;
				header.headerCanvasGroup.blocksRaycasts = true;
				EnablePanel (PanelType.Login, true);
				EnablePanel (PanelType.Lobby, false);
				EnablePanel (PanelType.Password, false);
				EnablePanel (PanelType.Settings, false);
				frontPanel.SetActive (true);
				EnablePanel (PanelType.RetryConnection, true);
				break;
			}
		}

		// called by the state machine
		internal void EnablePanelContainer () {
			infoPanelContainer.EnablePanelContainer ();
		}

        #endregion

        #region Loading and Destroying Game Scenes

        // called when switching from lobby to game scene
        public void SwitchGame(GameType gameType, string gameID)
        {
            // hide login and lobby
            EnablePanel(PanelType.Login, false);
            EnablePanel(PanelType.Lobby, false);
            // show loader
            EnablePanel(PanelType.Loader, true);

            currentGameID = gameID;

            if (gameInstance != null)
            {
                Destroy(gameInstance);
            }

            // set random loading progress
            loaderPanel.SetProgress(UnityEngine.Random.Range(0.17f, 0.3f));

            // loading scene
            StartCoroutine(WaitForSceneLoad(gameType));


        }

        // game to be loaded
        IEnumerator WaitForSceneLoad(GameType gameType)
        {

            string sceneName = string.Empty;
            string assetBundleName = string.Empty;

            switch (gameType)
            {
                case GameType.TC1:
                    assetBundleName = "tc1";
                    sceneName = "GameTC";
                    break;
                case GameType.STW1:
                    assetBundleName = "stw1";
                    sceneName = "GameSTW";
                    break;
                case GameType.STW2:
                    assetBundleName = "stw2";
                    sceneName = "GameSTW2";
                    break;
                case GameType.JJ1:
                    assetBundleName = "jj1";
                    sceneName = "GameJJ";
                    break;
                case GameType.DC_AB1:
                    assetBundleName = "dc_ab1";
                    sceneName = "GameDC_AB";
                    break;
                case GameType.RT1:
                    assetBundleName = "rt1";
                    sceneName = "GameR1";
                    break;
                case GameType.RT2:
                    assetBundleName = "rt2";
                    sceneName = "GameR2";
                    break;
                case GameType.RT3:
                    assetBundleName = "rt3";
                    sceneName = "GameR3";
                    break;
                case GameType.RT4:
                    assetBundleName = "rt4";
                    sceneName = "GameR4";
                    break;
                case GameType.RT5:
                    assetBundleName = "rt5";
                    sceneName = "GameR5";
                    break;
                case GameType.RT6:
                    assetBundleName = "rt7";
                    sceneName = "GameR6";
                    break;
                case GameType.RT7:
                    assetBundleName = "rt6";
                    sceneName = "GameR6";
                    break;
                case GameType.LC10_1:
                    assetBundleName = "lc10_1";
                    sceneName = "GameLC10";
                    break;
                case GameType.LC12_1:
                    assetBundleName = "lc12_1";
                    sceneName = "GameLC12_1";
                    break;
                case GameType.LC12_2:
                    assetBundleName = "lc12_2";
                    sceneName = "RK1";
                    break;
                case GameType.FC1:
                    assetBundleName = "fc1";
                    sceneName = "GameFC";
                    break;
                case GameType.SC1:
                    assetBundleName = "sc1";
                    sceneName = "GameSC";
                    break;
                case GameType.HR1:
                    assetBundleName = "hr1";
                    sceneName = "GameTez";
                    break;
                case GameType.ABC1:
                    assetBundleName = "abc1";
                    sceneName = "GameABC";
                    break;
                case GameType.TFC1:
                    assetBundleName = "tfc1";
                    sceneName = "GameTFC1";
                    break;
				case GameType.ABC_C1:
					assetBundleName = "abc1";
					sceneName = "GameABC_C";
					break;
				case GameType.TWC1:
					assetBundleName = "tfc1";
					sceneName = "Game20C";
					break;
				case GameType.JM1:
					assetBundleName = "jm1";
					sceneName = "GameJM";
					break;
				
            }

            // update status
            loaderPanel.SetLoadingTxt("Loading...");
            // update game type
            this.gameType = gameType;

            // load scene addtively
            AsyncOperation asyncOp = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            yield return asyncOp;

            // get the scene object
            Scene scene = SceneManager.GetSceneByName(sceneName);
            // get all root objects from the scene
            GameObject[] rootObjs = scene.GetRootGameObjects();

            // loop all objects in the new scene
            foreach (GameObject rootObj in rootObjs)
            {
                // if the object is canvas
                Canvas childCanvas = rootObj.GetComponent<Canvas>();
                // if the canvas is the main canvas for the game
                if (childCanvas != null)
                {

                    gameInstance = rootObj.transform.Find(sceneName).gameObject;
                    if (gameInstance != null)
                    {
                        // assign the correct interface
                        AssignInterface();
                        // initializes all data on the score bar and any dependent data
                        InitGame(currentGameID);
                        // enable game instance
                        gameInstance.SetActive(true);
                        // move game canvas to first layer
                        gameInstance.transform.SetAsFirstSibling();
                        // hide loader
                        EnablePanel(PanelType.Loader, false);
                        // hideing front panel
                        frontPanel.SetActive(false);
                        // change to in game state
                        ChangeState(LobbyState.IN_GAME);
                        // start game
                        GameController.Instance.AddListener();
                        GameController.Instance.SendSpawnRequest();
                    }
                }
            }
        }

        // destroys the game instance
        public void UnloadGameScene()
        {
            // check for a valid game instance
            if (gameInstance != null)
            {
                // get the scene with the same name
                Scene scene = SceneManager.GetSceneByName(gameInstance.name);
                // check if th escene is loaded
                if (scene.isLoaded)
                {
                    // get all the root gameobjects of the scene
                    GameObject[] rootObjs = scene.GetRootGameObjects();
                    // loop through the objects
                    foreach (GameObject rootObj in rootObjs)
                    {
                        Canvas childCanvas = rootObj.GetComponent<Canvas>();
                        // if canvas found
                        if (childCanvas != null)
                        {
                            // set the parent of the game canvas to the current canvas
                            gameInstance.transform.SetParent(childCanvas.transform);
                        }
                    }
                    // unload the scene
                    SceneManager.UnloadSceneAsync(scene);
                    gameInstance = null;
                    iGame = null;
                }
            }
        }

        internal void UnloadGameInstance()
        {
            // unload the games
            if (gameInstance != null)
            {
                Destroy(gameInstance);
            }
            if (iGame != null)
            {
                iGame = null;
            }
        }

        // deprecated code for downloading games once used dynamically

        // if the asset has been downloaded successfully
        public void OnDownloadSuccess(GameObject gameObj)
        {
            Debug.Log("OnDownloadSuccess: " + gameObj);
            // returned gameobject
            // Game90 is used because the bundle was built with game90 scene
            Scene scene = SceneManager.GetSceneByName("Game90");


            if (scene.isLoaded)
            {
                GameObject[] rootObjs = scene.GetRootGameObjects();
                foreach (GameObject rootObj in rootObjs)
                {
                    Canvas childCanvas = rootObj.GetComponent<Canvas>();
                    if (childCanvas != null)
                    {
                        Debug.Log("obj: " + rootObj.transform.GetChild(0).gameObject.name);
                        if (rootObj.transform.childCount > 0)
                        {
                            gameObj = rootObj.transform.GetChild(0).gameObject;
                        }
                    }
                }
            }

            // set the agemObj to the loaded asset
            gameInstance = gameObj;
            // checking if the object is loaded correctly by setting its parent to the UImanager
            gameInstance.transform.SetParent(transform);

            // reset the loaded game positions to the game container
            gameInstance.transform.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0);
            gameInstance.transform.GetComponent<RectTransform>().anchorMax = new Vector2(1, 1);
            gameInstance.transform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            gameInstance.transform.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
            gameInstance.transform.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
            gameInstance.transform.GetComponent<RectTransform>().transform.localPosition = new Vector3(0, 0, 0);

            // set parent of the game asset to the game container
            gameInstance.transform.SetParent(gameContainer.transform);

            // assign the correct interface
            AssignInterface();
            // initializes all data on the score bar and any dependent data
            InitGame(currentGameID);

            // enable the game
            gameInstance.SetActive(true);
            // set as first sibling
            gameInstance.transform.SetAsFirstSibling();

            // hide the loader and the front panel
            EnablePanel(PanelType.Loader, false);
            frontPanel.SetActive(false);

            ChangeState(LobbyState.IN_GAME);

            GameController.Instance.AddListener();
            GameController.Instance.SendSpawnRequest();
        }

        // a game has to implement the iGame interface to get all relavant functions
        void AssignInterface()
        {
            switch (gameType)
            {
                case GameType.TC1:
                    iGame = new TC1.GameTC();
                    iGame = gameInstance.GetComponent<TC1.GameTC>();
                    break;
                case GameType.STW1:
                    iGame = new STW2.GameSTW();
                    iGame = gameInstance.GetComponent<STW2.GameSTW>();
                    break;
                case GameType.STW2:
                    iGame = new STW2.GameSTW();
                    iGame = gameInstance.GetComponent<STW2.GameSTW>();
                    break;
                case GameType.JJ1:
                    iGame = new JJ1.GameJJ();
                    iGame = gameInstance.GetComponent<JJ1.GameJJ>();
                    break;
                case GameType.DC_AB1:
                    iGame = new AB1.GameDC_AB();
                    iGame = gameInstance.GetComponent<AB1.GameDC_AB>();
                    break;
                case GameType.RT1:
                    iGame = new AmericanRoulette.GameR();
                    iGame = gameInstance.GetComponent<AmericanRoulette.GameR>();
                    break;
                case GameType.RT2:
                    iGame = new RT2.GameR2();
                    iGame = gameInstance.GetComponent<RT2.GameR2>();
                    break;
                case GameType.RT3:
                    iGame = new RT3.GameR3();
                    iGame = gameInstance.GetComponent<RT3.GameR3>();
                    break;
                case GameType.RT4:
                    iGame = new RT4.GameR4();
                    iGame = gameInstance.GetComponent<RT4.GameR4>();
                    break;
                case GameType.RT5:
                    iGame = new RT5.GameR5();
                    iGame = gameInstance.GetComponent<RT5.GameR5>();
                    break;
                case GameType.RT7:
                case GameType.RT6:
                    iGame = new EuropeanRoulette2.GameR();
                    iGame = gameInstance.GetComponent<EuropeanRoulette2.GameR>();
                    break;
                case GameType.LC10_1:
                    iGame = new LCT.GameLCT();
                    iGame = gameInstance.GetComponent<LCT.GameLCT>();
                    break;
                case GameType.LC12_1:
                    iGame = new LCT.GameLCT();
                    iGame = gameInstance.GetComponent<LCT.GameLCT>();
                    break;
                case GameType.LC12_2:
                    iGame = new RK1.GameRK();
                    iGame = gameInstance.GetComponent<RK1.GameRK>();
                    break;
                case GameType.FC1:
                    iGame = new FC1.GameFC();
                    iGame = gameInstance.GetComponent<FC1.GameFC>();
                    break;
                case GameType.SC1:
                    iGame = new SC1.GameSC();
                    iGame = gameInstance.GetComponent<SC1.GameSC>();
                    break;
                case GameType.HR1:
                    iGame = new HR1.GameTez();
                    iGame = gameInstance.GetComponent<HR1.GameTez>();
                    break;
                case GameType.ABC1:
                    iGame = new ABC1.GameAB();
                    iGame = gameInstance.GetComponent<ABC1.GameAB>();
                    break;
                case GameType.TFC1:
                    iGame = new TFC1.GameTFC();
                    iGame = gameInstance.GetComponent<TFC1.GameTFC>();
                    break;
				case GameType.ABC_C1:
					iGame = new ABC_C.GameAB();
					iGame = gameInstance.GetComponent<ABC_C.GameAB>();
					break;
				case GameType.TWC1:
					iGame = new TWC1.Game20C();
					iGame = gameInstance.GetComponent<TWC1.Game20C>();
					break;
				case GameType.JM1:
					iGame = new JM1.GameJM();
					iGame = gameInstance.GetComponent<JM1.GameJM>();
					break;
            }
        }

        #endregion

        #region Game Commands

        // game initialization methord
        // called after GetGameInitResponse
        private void InitGame(string cGameID)
        {
            if (iGame != null)
            {
                iGame.InitGame(cGameID, deviceType);
            }
        }

        // provides callbacks to the game to access the info panel
        public void EnableInfoPanel(string curGameID, Sprite rulesImg)
        {
            infoPanelContainer.EnablePanel(true, curGameID, rulesImg);
        }

        // updates balance info
        internal void UpdateBalance(float balance)
        {
            header.UpdateBalance(balance);
        }

        // update username
        internal void UpdateUserName(String v)
        {
            header.UpdateUserName(v);
        }

        // enable bulleting board on the lobby
        void ShowBulletin(bool enable)
        {
            bulletinBoard.Enable(enable);
        }

        // enable or disable the login ui components
        // toggle rmemberme and autoclax
        internal void EnableLoginUI(bool v)
        {
            // disable the header during login sequence          
            EnableHeader(false);
            // enable the login panel input fields
            loginPanel.EnableInputFields(v);
        }

        // show the animation that blinks the balance sum           
        public void ShowBalanceCoinAnim()
        {
            header.ShowBalanceAnim();
        }
        #endregion

        private void Awake () {
			defaultCurrentDate = new DateTime (1987, 1, 1);
			settingsBtn.onClick.RemoveAllListeners ();
			settingsBtn.onClick.AddListener (() => {
				settingsPanel.EnablePanel (true);
			});
		}

		// set the login panels as the first page to be shown 
		void Start () {
			ChangeState (LobbyState.LOGIN);
		}

        #region System Events

        // minimize button handler calls the user32 dll
        public void OnMinimizeButtonClick() {
            ShowWindow(GetActiveWindow(), 2);
        }

        //DLL libraries used to manage hide/show of window

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(System.IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        private static extern IntPtr GetActiveWindow();

        #endregion

        internal void UpdateSelectedDeviceType(DeviceConfig dConfig)
        {
            settingsPanel.ChanegDeviceType (dConfig);
        }
        
        // enables or disables the header
        public void EnableHeader(bool enable) {
            header.gameObject.SetActive(enable);
        }

        // common entry point to call any ui panel with switch case conditions
        public void EnablePanel(PanelType panelType, bool enable) {
            switch (panelType) {
                case PanelType.Lobby:
                    lobbyPanel.gameObject.SetActive(enable);
                    loginPanel.gameObject.SetActive(!enable);
                    if (enable) {
                        frontPanel.SetActive(true);
                    }
                    break;

                case PanelType.Login:
                    lobbyPanel.gameObject.SetActive(!enable);
                    loginPanel.gameObject.SetActive(enable);
                    if (enable) {
                        frontPanel.SetActive(true);
                    }
                    break;

                case PanelType.Loader:
                    loaderPanel.gameObject.SetActive(enable);
                    break;

                case PanelType.RetryConnection:
                    retryConnectionPanel.SetActive(enable);
                    break;

                case PanelType.NetworkError:
                    networkErrorPanel.SetActive(enable);
                    break;

                case PanelType.Update:
                    updatePanel.EnablePanel(enable);
                    break;

                case PanelType.Bulletin:
                    bulletinBoard.Enable(enable);
                    break;

                case PanelType.Password:
                    passwordChangePanel.EnablePanel(enable, PassPanelState.NORMAL);
                    break;

                case PanelType.Settings:
                    settingsPanel.EnablePanel(enable);
                    settingsPanel.UpdateGameDetails(printerGame, gameTimerIndex,muteB);
                    break;
            }
        }

        #region Send Responses to games

        // updates game timers
        internal void UpdateGameTimer(int v, bool h) {
            if (iGame != null) {
                iGame.UpdateGameTimer(v, h);
            }
        }

        // used by retrypanel 
        // currently is not bound to any connection events and players will have to press the retry button to reconnect
        internal void ClearGame() {
            if (iGame != null) {
                iGame.ClearGame();
            }
        }

        // stop game and dim the game screen
        public void StopGame() {
            if (iGame != null) {
                iGame.StopGame();
            }
        }

        #endregion

        // shows a popup
        internal void ShowPopup(PopupManager.PopupType pType, string msg) {
            popupManager.ShowPopup(pType, msg);
        }

        // called when exit is clicked on the popup box
        // if login screen exit application
        // else send logout request
        public void CloseGameRoom() {
            header.CloseGame();
        }

        // called when exit is clicked on the popup box around the exit button
        public void CloseGame() {
            popupManager.DisablePopups();
            if (loginPanel.gameObject.activeSelf) {
                SFSConnect.Instance.SendLogoutRequest();
                GameController.Instance.RemoveListener();
                // clear any io requests in progress
                ClearGame();
                // disconnect and end all tasks
                SFSConnect.Instance.OnApplicationQuit();
                Application.Quit();
            } else {
                SFSConnect.Instance.SendLogoutRequest();
            }
        }

        public void UpdateStatusMsg(string msg) {
            if (iGame != null) {
                iGame.UpdateStatusMsg(msg);
            }
        }

        // used to claim ticket on printer games
        public void ClaimTicket(string data) {
            if (data != string.Empty) {
                Debug.Log("Ticket claim request sent");
                SFSObject obj = new SFSObject();

                obj.PutLong("ticket_id", Convert.ToInt64(data));
                obj.PutUtfString("cmd", "claim_ticket");
                SFSConnect.Instance.SendExtensionRequest("PRINTER_CLAIM_TICKET", obj);
            } else {
                UpdateStatusMsg(Constants.INVALID_CLAIM);
            }
        }

        #region Sfs2X Responses

        internal void UpdateAdjustPointsResponse(float aPoint) {
            header.UpdateAdjustpoints(aPoint);
            iGame.UpdateAdjustPointResponse(aPoint);
        }

        internal void UpdateTransferPointsResponse(float tPoint) {
            header.UpdateTransferpoints(tPoint);
            iGame.UpdateTransferPointResponse(tPoint);
        }

        // common user initialization response for all games
        internal void UpdateInitResponse(string uName, float balance, int inplay, string roomID, int gameTime, string rules, float singleBetLimit, float doubleBetLimit, float tripleBetLimit, bool powerSpinMode, int powerSpinValue, List<SpinHistory> spinHistory, bool gameStarted, PreviousSpinDetails psd, string spinID, string drawT, bool autoC,int tgt, string cardData, int roundData)
        {
            // update the header
            UpdateBalance(balance);
            UpdateUserName(uName.ToUpper());
            // handle player with zero balance
            if (balance <= 0)
            {
                header.EnablePasswordButton(false);
            }
            // disable the close game button near a cut
            if (gameTime < 5)
            {
                header.EnableCloseGameBtn(false);
            }
            else
            {
                header.EnableCloseGameBtn(true);
            }
            // auto claim toggle is only synced from the server in the editor
            switch (deviceType)
            {
                case GameDeviceType.EDITOR:
                    autoClaim = autoC;
                    header.autoClaimToggle.enabled = false;
                    header.autoClaimToggle.isOn = autoC;
                    header.autoClaimToggle.enabled = true;
                    break;
            }

            // pass to selected game
            iGame.UpdateInitResponse(balance, inplay, roomID, gameTime, rules, (int)singleBetLimit, (int)doubleBetLimit, (int)tripleBetLimit, powerSpinMode, powerSpinValue, spinHistory, gameStarted, psd, spinID, drawT, tgt, cardData, roundData);
        }

        // timer respones, gives updates as to how far the game is
        internal void UpdateCurrentTimeResponse(int sec)
        {
            iGame.UpdateCurrentTimeResponse(sec);
        }

        // used by game GC10 to update the photos
        internal void UpdateRoundTwoResponse(int sec, Dictionary<string, int> seatBet)
        {
            iGame.UpdateRoundTwoResponse(sec, seatBet);
        }

        // update lucky response, calls end sequence and update balance sequence
        internal void UpdateLuckyResponse(string luckyNumber, bool hasWin, float betA, float winAmount, TotalWinAmount TWA, List<SpinHistory> spinHistory, float bal, string gID, bool powerSpinM, int powerSpinV)
        {
            iGame.UpdateLuckyResponse(luckyNumber, hasWin, betA, winAmount, TWA, spinHistory, bal, gID, powerSpinM, powerSpinV);
        }

        public void UpdateCheckNetworkResponse(string cmd, SFSObject obj) {
            iGame.UpdateCheckNetworkResponse(cmd, obj);
        }

        // when a bet placement has been processed by the server
        public void UpdateBettingResponse(ISFSObject dt, float bal, int betInplay) {
            iGame.UpdateBettingResponse(dt, bal, betInplay);
        }

        // when a double or rebet has been settled successfully
        internal void UpdateDoubleResponse(float bal, int betInplay,ISFSArray seatsChipsDoubeArr)
        {
            iGame.UpdateDoubleResponse(bal, betInplay, seatsChipsDoubeArr);
        }

        // when clear bets have been processed successfully
        public void UpdateClearResponse(float bal, int betInplay) {
            iGame.UpdateClearResponse(bal, betInplay);
        }

        // stop response
        public void UpdateStopResponse(string cmd, SFSObject obj) {
            iGame.UpdateStopResponse(cmd, obj);
        }

        // when the bonus result has been recieved
        public void UpdateBonusResponse(bool powerMode, int powerValue) {
            iGame.UpdateBonusResponse(powerMode, powerValue);
        }

        // updates error message when last response had error
        public void UpdateResetResponse(ResetData rData) {
            header.EnableCloseGameBtn(true);
            iGame.UpdateResetResponse(rData);
        }

        public void UpdateHistoryResponse(string cmd, SFSObject obj) {
        }

        // when a bet has been saved
        public void UpdateBetSavedResponse(GameHistory tickData, float balance, string ticketID, string nextSpinHis) {
            iGame.UpdateBetSavedResponse(tickData, balance, ticketID, nextSpinHis);
        }

        // claim ticket
        public void UpdateClaimTicketResponse(string ticketID, float bal) {
            iGame.UpdateClaimTicketResponse(ticketID, bal);
        }

        // auto claim response, re-enables the toggle
        public void UpdateAutoClaimResponse(bool autoC) {
            header.autoClaimToggle.interactable = true;
            iGame.UpdateAutoClaimResponse(autoC);
        }

        // change undo bet to clear
        internal void UpdateClrMbResponse(ISFSArray undobets, float bal, int betInplay)
        {
        }

        // show claim ticked mark
        public void UpdateClaimTodayTicketResponse(float bal) {
            iGame.UpdateClaimTodayTicketResponse(bal);
        }

        // show number of not claimed tickets
        public void UpdateNotClaimedResponse(string cmd, SFSObject obj) {
            iGame.UpdateNotClaimedResponse(cmd, obj);
        }


        // delete a saved bet (used by STW games and casino JJ)
        public void UpdateDeleteResponse(string tid, float balance) {
            iGame.UpdateDeleteResponse (tid, balance);
        }

        // re-bet used by Casino JJ
        public void UpdateRebetResponse(ISFSArray seatsChipsArr, float bal, int betInplay)
        {
        }

        // UNUSED
        public void UpdateClrSbResponse(float bal, string seatNo, int lastBet, int betInplay) {
        }

        // used by the gm58 and gm01 games to update previously placed bets
        public void UpdateBetArrResponse(ISFSArray bets, int betInplay, float bal) {
        }

        // used by tez and SC
        public void UpdateRandomBetResponse(ISFSArray betsArray, float bal, int betInplay) {
        }

        // used by the printer games to return a ticket printing data stream
        public void UpdatePaySlipResponse(string cmd, SFSObject obj) {
        }

        // common for all games
        public void UpdateBetResponse(float bal, int betInplay) {
            if (iGame != null) {
                iGame.UpdateBetResponse(bal, betInplay);
            }
        }

        // common message handler
        public void UpdateBetErrorResponse() {
            if (iGame != null) {
                iGame.UpdateBetErrorResponse();
            }
        }

        // used by the server to update bet not saved response on last bet not placed
        public void UpdateBetNotSavedResponse(float bal) {
            if (iGame != null) {
                iGame.UpdateBetNotSavedResponse(bal);
            }
        }

        // responds to the stop betting message
        public void UpdateStopBettingResponse() {
            // update games
            if (iGame != null) {
                iGame.UpdateStopBettingResponse();
            }
#if (UNITY_STANDALONE_WIN || UNITY_STANDALONE_OSX || UNITY_STANDALONE_LINUX || UNITY_EDITOR)
        if (deviceType == GameDeviceType.EDITOR) {
            SFSConnect.Instance.SendNeverExpireSessionRequest();
        }
#endif
        }
        #endregion

        #region PlayerPrefs

        // saving PlayerPrefs
        // called when certain user settings are changed
        public void SaveUserDetails()
        {
        string _prefs = PlayerPrefs.GetString(Application.identifier);

        if (_prefs != string.Empty)
        {
            // parse json data
            SFSLitJson.JsonData _data = SFSLitJson.JsonMapper.ToObject(_prefs);

            string userName = loginPanel.userNameField.text;
            string passWord = loginPanel.passwordField.text;
            bool rememberMe = this.rememberMe;

            // all playerpref variables are stored with their values in the object; the password only
            // when remember me is on, the one case in which LoadUserDetails fills it in again
            UserLoginDetails Udetails = new UserLoginDetails(userName, rememberMe ? passWord : string.Empty, rememberMe, printTicket, muteB, printerGame, gameTimerIndex, claimPrint, cancelPrint, tutorialPlayed, currentDate);

            // convert data to json and save
            SFSLitJson.JsonData data = SFSLitJson.JsonMapper.ToJson(Udetails);
            PlayerPrefs.SetString(Application.identifier, data.ToString());

        }
        else
        {
            // default settings are printer off and mute off

                UserLoginDetails Udetails = new UserLoginDetails(string.Empty, string.Empty, false, false, true, true, 2, false, false, 0, defaultCurrentDate);
                SFSLitJson.JsonData data = SFSLitJson.JsonMapper.ToJson(Udetails);

                PlayerPrefs.SetString(Application.identifier, data.ToString());
        }
        }

        // load the player prefs
        public void LoadUserDetails()
        {

        Debug.Log ("loading user data");
        // if the playerprefs stored during a previous session the load the data

        if (PlayerPrefs.HasKey(Application.identifier))
        {
            // read data
            string jsonStr = PlayerPrefs.GetString(Application.identifier);

            // if data avaialbe
            if (jsonStr != string.Empty)
            {
                // parse json data to a userLoginDetails
                UserLoginDetails userL = SFSLitJson.JsonMapper.ToObject<UserLoginDetails>(jsonStr);
                // extract values from user login details and load the variables

                string userName = userL.userName;
                string passWord = userL.passWord;
                rememberMe = userL.rememberMe;
                printTicket = userL.printTicket;
                claimPrint = userL.claimTicket;
                cancelPrint = userL.cancelTicket;
                tutorialPlayed = userL.tutorialPlayed;
                currentDate = userL.date;
                muteB = userL.muteB;                     


                Mute();
                printerGame = userL.printGame;
                gameTimerIndex = (userL.timerType == 0) ? 2 : userL.timerType;

                // if remember me set username and password
                if (rememberMe) {
                    loginPanel.userNameField.text = userName;
                    loginPanel.passwordField.text = passWord;
                    loginPanel.rememberToggle.isOn = true;
                } else {
                    loginPanel.userNameField.text = string.Empty;
                    loginPanel.passwordField.text = string.Empty;
                    loginPanel.rememberToggle.isOn = false;
                }

                // update printer toggle isOn 
                if (printTicket == false && header.printToggle.isOn == true) {
                    printTicket = true;
                    header.printToggle.isOn = false;
                } else if (printTicket == true && header.printToggle.isOn == false) {
                    printTicket = false;
                    header.printToggle.isOn = true;
                }
            } 
            else 
            {
                    //default PlayerPrefs
                    UserLoginDetails userL = new UserLoginDetails(string.Empty, string.Empty, false, false, true, true, 2, false, false, 0, defaultCurrentDate);
                    SFSLitJson.JsonData data = SFSLitJson.JsonMapper.ToJson(userL);

                    PlayerPrefs.SetString(Application.identifier, data.ToString());
                    LoadUserDetails();
                }			
			} 
            else 
            {
                //default PlayerPrefs
                UserLoginDetails userL = new UserLoginDetails(string.Empty, string.Empty, false, false, true, true, 2, false, false, 0, defaultCurrentDate);
                SFSLitJson.JsonData data = SFSLitJson.JsonMapper.ToJson(userL);

                printerGame = userL.printGame;
                gameTimerIndex = userL.timerType;
                muteB = userL.muteB;

                PlayerPrefs.SetString(Application.identifier, data.ToString());
                LoadUserDetails();
            }

        Debug.Log ("loading user data endded");
        }
        #endregion
    }
}
