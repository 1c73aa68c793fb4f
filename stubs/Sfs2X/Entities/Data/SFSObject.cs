// Stands in for the SmartFox 2X C# client: SFSObject, a typed map whose keys keep their insertion order.
using System.Collections.Generic;

namespace Sfs2X.Entities.Data
{
    public class SFSObject : ISFSObject
    {
        readonly List<string> keys = new List<string>();
        readonly Dictionary<string, object> map = new Dictionary<string, object>();

        // Values of the wrong type throw InvalidCastException on unboxing; a missing key gives default.
        T Get<T>(string key) => map.TryGetValue(key, out var v) ? (T)v : default(T);

        internal object Get(string key) => map[key];

        internal void Put(string key, object val)
        {
            if (!map.ContainsKey(key)) keys.Add(key);
            map[key] = val;
        }

        public void PutText(string key, string val) => Put(key, val);
        /// <summary>
        /// This is stored exactly as PutText is, with no length check, and both go out with the
        /// same "s" tag; the real client keeps UTF strings and text as separate types, and limits a
        /// UTF string to a 16-bit byte length.
        /// </summary>
        public void PutUtfString(string key, string val) => Put(key, val);
        public void PutInt(string key, int val) => Put(key, val);
        public void PutLong(string key, long val) => Put(key, val);
        public void PutBool(string key, bool val) => Put(key, val);
        public void PutFloat(string key, float val) => Put(key, val);
        public void PutSFSArray(string key, ISFSArray val) => Put(key, val);
        public void PutSFSObject(string key, ISFSObject val) => Put(key, val);
        public int GetInt(string key) => Get<int>(key);
        public long GetLong(string key) => Get<long>(key);
        public float GetFloat(string key) => Get<float>(key);
        public bool GetBool(string key) => Get<bool>(key);
        public string GetText(string key) => Get<string>(key);
        public ISFSArray GetSFSArray(string key) => Get<SFSArray>(key);
        public ISFSObject GetSFSObject(string key) => Get<SFSObject>(key);
        public string[] GetKeys() => keys.ToArray();
        public bool ContainsKey(string key) => map.ContainsKey(key);
    }
}
