// Stands in for the SmartFox 2X C# client: logs a user in; extra login data (ip, location, ...) goes in parameters.
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
    public class LoginRequest : BaseRequest
    {
        public LoginRequest(string userName, string password, ISFSObject parameters)
            : base("login", Pack(userName, password, parameters)) { }

        static SFSObject Pack(string userName, string password, ISFSObject parameters)
        {
            var o = new SFSObject();
            o.PutText("user", userName);
            o.PutText("pass", password);
            o.PutSFSObject("params", parameters ?? new SFSObject());
            return o;
        }
    }
}
