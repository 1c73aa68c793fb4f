using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;

namespace Aptitude
{
    /// <summary>
    /// The one connection to the SmartFox server. Requests go out through the methods below; the
    /// client queues what the server sends and Update hands it on, on the frame loop, as the
    /// events GameController subscribes.
    /// </summary>
    public class SFSConnect : MonoBehaviour
    {
        private static SFSConnect instance;

        /// <summary>
        /// Found in the scene the first time it is asked for, like GameController; made when the
        /// scene holds none.
        /// </summary>
        public static SFSConnect Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<SFSConnect>();
                }
                if (instance == null)
                {
                    instance = new GameObject("SFSConnect").AddComponent<SFSConnect>();
                }

                return instance;
            }
        }

        public event Action<bool> onConnection;
        public event Action<string> onConnectionLost;
        public event Action onLogout;
        public event Action<string, string, string, DeviceConfig> onLobbyDataRecieved;
        public event Action<string> onRoomJoined;
        public event Action onUserLeaveRoom;
        public event Action onUDPInitSuccess;
        public event Action<string> onUDPInitFailure;
        public event Action<int> onPingPong;
        public event Action<string, ISFSObject> onExtensionResponse;

        // where the terminal stands; sent with the login and the password change
        public string locationData = string.Empty;

        // a connection that took longer than this is reported as slow
        public float slowConnectionSecs = 3f;
        // seconds between two lag checks while in a game
        public float lagCheckSecs = 4f;

        SmartFox sfs;
        float connectStartTime;
        float connectSecs;

        public static bool IsInitialized
        {
            get { return instance != null && instance.sfs != null; }
        }

        public static bool IsConnected
        {
            get { return IsInitialized && instance.sfs.IsConnected; }
        }

        public bool IsSlowInternetConnectivity
        {
            get { return connectSecs > slowConnectionSecs; }
        }

        public string GetLocalIPAddress
        {
            get
            {
                foreach (IPAddress ip in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
                {
                    if (ip.AddressFamily == AddressFamily.InterNetwork)
                    {
                        return ip.ToString();
                    }
                }
                return "127.0.0.1";
            }
        }

        void Awake()
        {
            instance = this;
        }

        // the client's socket events are handed on here, on the game's frame loop
        void Update()
        {
            if (sfs != null)
            {
                sfs.ProcessEvents();
            }
        }

        /// <summary>
        /// Opens a new connection to the server of the settings; a previous one is dropped
        /// without reporting it.
        /// </summary>
        public void InitSmartFox()
        {
            if (sfs != null)
            {
                sfs.RemoveAllEventListeners();
                sfs.Disconnect();
            }

            sfs = new SmartFox();
            sfs.AddEventListener(SFSEvent.CONNECTION, OnConnection);
            sfs.AddEventListener(SFSEvent.CONNECTION_LOST, e => onConnectionLost?.Invoke(e.Params.GetText("reason")));
            sfs.AddEventListener(SFSEvent.LOGIN, OnLogin);
            sfs.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
            sfs.AddEventListener(SFSEvent.LOGOUT, e => onLogout?.Invoke());
            sfs.AddEventListener(SFSEvent.ROOM_JOIN, OnRoomJoin);
            sfs.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, e => UIManager.Instance.ShowPopup(PopupManager.PopupType.MESSAGE, e.Params.GetText("errorMessage")));
            sfs.AddEventListener(SFSEvent.USER_EXIT_ROOM, OnUserExitRoom);
            sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
            sfs.AddEventListener(SFSEvent.PING_PONG, e => onPingPong?.Invoke(e.Params.GetInt("lagValue")));

            connectStartTime = Time.realtimeSinceStartup;
            sfs.Connect(new ConfigData { Host = Settings.Host, Port = Settings.Port });
        }

        void OnConnection(SFSEvent e)
        {
            connectSecs = Time.realtimeSinceStartup - connectStartTime;
            bool success = e.Params.GetBool("success");
            Debug.Log("Connection " + (success ? "established" : "failed") + " in " + connectSecs + " s");
            onConnection?.Invoke(success);
        }

        #region Login

        public void Login(string user, string pass)
        {
            sfs.Send(new LoginRequest(user, pass, LoginParams()));
        }

        /// <summary>
        /// Login of a user whose password has expired: the server takes the new password and logs
        /// the user in with it.
        /// </summary>
        public void SendChangePassLoginRequest(string user, string curPass, string newPass)
        {
            ISFSObject data = LoginParams();
            data.PutText("new_password", newPass);
            sfs.Send(new LoginRequest(user, curPass, data));
        }

        ISFSObject LoginParams()
        {
            ISFSObject data = new SFSObject();
            data.PutText("ip", GetLocalIPAddress);
            data.PutText("loc", locationData);
            return data;
        }

        // the lobby data comes with the login: balance, the assigned rooms and the device settings
        void OnLogin(SFSEvent e)
        {
            ISFSObject data = e.Params.GetSFSObject("data");
            DeviceConfig dConfig = new DeviceConfig();
            dConfig.deviceType = data.GetText("dtype");
            dConfig.spinType = data.GetText("stype");
            onLobbyDataRecieved?.Invoke(e.Params.GetText("name"), data.GetText("balance"), data.GetText("rooms"), dConfig);
            onUDPInitSuccess?.Invoke();
        }

        // an expired password opens the password dialog in its login mode; other errors are shown
        void OnLoginError(SFSEvent e)
        {
            string message = e.Params.GetText("errorMessage");
            Debug.Log("Login failed: " + message);
            if (e.Params.GetText("errorCode") == "expired")
            {
                UIManager.Instance.passwordChangePanel.EnablePanel(true, PassPanelState.EXPIRED_PASS);
            }
            onUDPInitFailure?.Invoke(message);
        }

        public void SendLogoutRequest()
        {
            sfs.Send(new LogoutRequest());
        }

        #endregion

        #region Rooms

        public void JoinRoom(string roomName, bool isPrinter, int timerIndex)
        {
            SFSObject data = new SFSObject();
            data.PutBool("printer", isPrinter);
            data.PutInt("timer", timerIndex);
            sfs.Send(new JoinRoomRequest(roomName, data));
        }

        // the lag checks run while in a room; GameController's CancelInvoke ends them with the game
        void OnRoomJoin(SFSEvent e)
        {
            CancelInvoke();
            Invoke("CheckLag", lagCheckSecs);
            onRoomJoined?.Invoke(e.Params.GetText("room"));
        }

        void CheckLag()
        {
            sfs.Send(new PingPongRequest());
            Invoke("CheckLag", lagCheckSecs);
        }

        void OnUserExitRoom(SFSEvent e)
        {
            if (sfs.MySelf != null && e.Params.GetInt("id") == sfs.MySelf.Id)
            {
                onUserLeaveRoom?.Invoke();
            }
        }

        public User GetUserById(int id)
        {
            return sfs.GetUserById(id);
        }

        #endregion

        #region Extension

        public void SendExtensionRequest(string cmd, ISFSObject data)
        {
            sfs.Send(new ExtensionRequest(cmd, data));
        }

        // the session of an editor terminal is kept open however long it idles
        public void SendNeverExpireSessionRequest()
        {
            sfs.Send(new ExtensionRequest("never_expire_session", new SFSObject()));
        }

        /// <summary>
        /// GameController does not route the password_change answer, so it is shown here: a
        /// changed password closes the dialog with a message, a refused one leaves it open.
        /// </summary>
        void OnExtensionResponse(SFSEvent e)
        {
            string cmd = e.Params.GetText("cmd");
            ISFSObject data = e.Params.GetSFSObject("params");
            if (cmd == "password_change")
            {
                bool changed = data.GetBool("success");
                if (changed)
                {
                    UIManager.Instance.passwordChangePanel.EnablePanel(false, PassPanelState.NORMAL);
                }
                UIManager.Instance.ShowPopup(changed ? PopupManager.PopupType.MESSAGE : PopupManager.PopupType.ALERT, data.GetText("message"));
            }
            onExtensionResponse?.Invoke(cmd, data);
        }

        #endregion

        public void OnApplicationQuit()
        {
            if (sfs != null && sfs.IsConnected)
            {
                sfs.Disconnect();
            }
        }
    }
}
