// Stands in for the SmartFox 2X C# client: the ordered list of SFSObjects carried inside an SFSObject.
using System.Collections;

namespace Sfs2X.Entities.Data
{
    public interface ISFSArray : IEnumerable
    {
        int Count { get; }
        void AddSFSObject(ISFSObject val);
        ISFSObject GetSFSObject(int index);
        int Size();
    }
}
