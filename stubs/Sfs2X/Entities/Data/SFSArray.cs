// Stands in for the SmartFox 2X C# client: SFSArray, enumerating the SFSObject instances it holds.
using System.Collections;
using System.Collections.Generic;

namespace Sfs2X.Entities.Data
{
    public class SFSArray : ISFSArray
    {
        internal readonly List<object> items = new List<object>();

        public int Count => items.Count;
        public void AddSFSObject(ISFSObject val) => items.Add(val);
        public ISFSObject GetSFSObject(int index) => (SFSObject)items[index];
        public int Size() => items.Count;
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
