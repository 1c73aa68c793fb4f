// Stands in for the SmartFox 2X C# client: a command for the server's game extension, with its data.
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
    public class ExtensionRequest : BaseRequest
    {
        public ExtensionRequest(string cmd, ISFSObject parameters)
            : base("extension", Pack(cmd, parameters)) { }

        static SFSObject Pack(string cmd, ISFSObject parameters)
        {
            var o = new SFSObject();
            o.PutText("cmd", cmd);
            o.PutSFSObject("params", parameters ?? new SFSObject());
            return o;
        }
    }
}
