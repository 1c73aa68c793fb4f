// Stands in for the SmartFox 2X C# client: an event the client queues and hands to its listeners in ProcessEvents.
using Sfs2X.Entities.Data;

namespace Sfs2X.Core
{
    public delegate void EventListenerDelegate(SFSEvent evt);

    /// <summary>
    /// The type is the server message's command (or one the client raises itself); Params are its data.
    /// </summary>
    public class SFSEvent
    {
        public const string CONNECTION = "connection";                 // success (bool)
        public const string CONNECTION_LOST = "connectionLost";        // reason
        public const string LOGIN = "login";                           // id, name, data (lobby data)
        public const string LOGIN_ERROR = "loginError";                // errorCode, errorMessage
        public const string LOGOUT = "logout";
        public const string ROOM_JOIN = "roomJoin";                    // room, users
        public const string ROOM_JOIN_ERROR = "roomJoinError";         // errorMessage
        public const string USER_EXIT_ROOM = "userExitRoom";           // room, id
        public const string EXTENSION_RESPONSE = "extensionResponse";  // cmd, params
        public const string PING_PONG = "pingPong";                    // lagValue (ms)

        public readonly string Type;
        public readonly ISFSObject Params;

        public SFSEvent(string type, ISFSObject parameters)
        {
            Type = type;
            Params = parameters;
        }
    }
}
