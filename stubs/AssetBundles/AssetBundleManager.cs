// Stand-in of Unity's AssetBundleManager sample: no asset bundles can be had here, so nothing is ever downloaded or loaded.
using System;

namespace AssetBundles
{
    public class AssetBundleManager
    {
        // nothing is fetched from it
        public static void SetSourceAssetBundleURL(string url)
        {
        }

        // there is no manifest to load
        public static AssetBundleLoadAssetOperation Initialize()
        {
            return null;
        }

        public static bool IsAssetBundleDownloaded(string assetBundleName)
        {
            return false;
        }

        // an operation that is done at once and holds no asset
        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
        {
            return new AssetBundleLoadAssetOperation();
        }
    }
}
