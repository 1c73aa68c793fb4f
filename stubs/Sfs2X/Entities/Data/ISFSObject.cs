// Stands in for the SmartFox 2X C# client: the typed key/value object sent with requests and responses.

namespace Sfs2X.Entities.Data
{
    public interface ISFSObject
    {
        void PutText(string key, string val);
        void PutUtfString(string key, string val);
        void PutInt(string key, int val);
        void PutLong(string key, long val);
        void PutSFSArray(string key, ISFSArray val);
        int GetInt(string key);
        long GetLong(string key);
        float GetFloat(string key);
        bool GetBool(string key);
        string GetText(string key);
        ISFSArray GetSFSArray(string key);
        ISFSObject GetSFSObject(string key);
        string[] GetKeys();
        bool ContainsKey(string key);
    }
}
