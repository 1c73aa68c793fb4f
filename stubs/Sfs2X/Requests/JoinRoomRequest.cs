// Stands in for the SmartFox 2X C# client: joins a room by name, with the terminal's join parameters.
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
    public class JoinRoomRequest : BaseRequest
    {
        public JoinRoomRequest(string roomName, ISFSObject parameters)
            : base("join", Pack(roomName, parameters)) { }

        static SFSObject Pack(string roomName, ISFSObject parameters)
        {
            var o = new SFSObject();
            o.PutText("room", roomName);
            o.PutSFSObject("params", parameters ?? new SFSObject());
            return o;
        }
    }
}
