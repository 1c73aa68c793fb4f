// Stands in for the SmartFox 2X C# client: a lag probe; the server echoes it and the client raises PING_PONG with the round trip.
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
    public class PingPongRequest : BaseRequest
    {
        public PingPongRequest() : base("ping", Stamp()) { }

        static SFSObject Stamp()
        {
            var o = new SFSObject();
            o.PutLong("t", SmartFox.Now());
            return o;
        }
    }
}
