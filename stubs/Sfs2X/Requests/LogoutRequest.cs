// Stands in for the SmartFox 2X C# client: logs the user out (the server answers with a logout event).
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
    public class LogoutRequest : BaseRequest
    {
        public LogoutRequest() : base("logout", new SFSObject()) { }
    }
}
