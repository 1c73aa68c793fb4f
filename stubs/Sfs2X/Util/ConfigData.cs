// Stands in for the SmartFox 2X C# client: where the client connects.
namespace Sfs2X.Util
{
    public class ConfigData
    {
        public string Host = "127.0.0.1";
        public int Port = 9933;
    }
}
