// Stands in for the SmartFox 2X C# client: the request classes, each one message to the server.
using Sfs2X.Core;
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
    public abstract class BaseRequest
    {
        internal readonly Message Message;

        protected BaseRequest(string command, SFSObject parameters)
        {
            Message = new Message(command, parameters);
        }
    }
}
