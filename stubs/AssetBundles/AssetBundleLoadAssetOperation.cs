// Stand-in of the AssetBundleManager sample's load operation: finished from the start, with no asset.
using System.Collections;

namespace AssetBundles
{
    public class AssetBundleLoadAssetOperation : IEnumerator
    {
        public object Current => null;

        public bool MoveNext() => false;

        public void Reset()
        {
        }

        public T GetAsset<T>() where T : UnityEngine.Object => null;
    }
}
