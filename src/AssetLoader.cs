/*
 * Loads prefabs from asset bundles through AssetBundleManager inside coroutines, and can
 * instantiate them. Start runs Initialize, which keeps this object alive across scene loads, sets
 * the bundle source to testUrl or url depending on the test flag, and then waits for the manifest
 * to load. DownloadAsset passes its arguments to InstantiateGameObjectAsync. That method loads a
 * GameObject asset and, unless dontCreate is set, instantiates it and passes the new instance to
 * onDownloadSuccess. Awake stores the first instance in the static Instance field so other scripts
 * can reach it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using AssetBundles;

public class AssetLoader : MonoBehaviour
{

    /// <summary>
    /// Set by the first AssetLoader whose Awake runs; later instances leave it unchanged.
    /// </summary>
    public static AssetLoader Instance;
    /// <summary>
    /// Invoked with the new instance only when a prefab was both loaded and instantiated.
    /// </summary>
    public System.Action<GameObject> onDownloadSuccess;

    public string url;
    public string testUrl;

    public string assetBundleName;
    public string assetName;
    public Text infoText;

    private AssetBundle bundle;
    public int version = 1;

    public bool test;



    IEnumerator Start()
    {
        yield return StartCoroutine(Initialize());

    }

    protected IEnumerator Initialize()
    {
        // Don't destroy this gameObject as we depend on it to run the loading script.
        DontDestroyOnLoad(gameObject);

        InitializeSourceURL();

        // Initialize AssetBundleManifest which loads the AssetBundleManifest object.
        var request = AssetBundleManager.Initialize();
        // Initialize may return null, and then there is no operation to wait on.
        if (request != null)
            yield return StartCoroutine(request);
    }

    public static bool isAssetBundleDownloaded(string bundleName)
    {
        return AssetBundleManager.IsAssetBundleDownloaded(bundleName);
    }

    protected IEnumerator InstantiateGameObjectAsync(string assetBundleName, string assetName, bool dontCreate)
    {
        var startTime = Time.realtimeSinceStartup;

        // Load asset from assetBundle.
        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(GameObject));
        // A null operation ends the coroutine early, with no log and no callback.
        if (request == null)
            yield break;
        yield return StartCoroutine(request);


        // When dontCreate is true the asset is loaded but is neither instantiated nor logged.
        if (!dontCreate)
        {
            // Get the asset.
            GameObject prefab = request.GetAsset<GameObject>();

            if (prefab != null)
            {
                // Spawns the prefab at position (1, 1, 1) with no rotation.
                var go = Instantiate(prefab, new Vector3(1, 1, 1), Quaternion.identity);

                if (onDownloadSuccess != null)
                    onDownloadSuccess(go);

            }



            // Calculate and display the elapsed time.
            var elapsedTime = Time.realtimeSinceStartup - startTime;
            // The time is real time since the request began, so it counts every frame spent
            // waiting on the load.
            Debug.Log(assetName + (prefab == null ? " was not" : " was") + " loaded successfully in " + elapsedTime + " seconds");
        }


    }

    void InitializeSourceURL()
    {
        if (test)
        {
            AssetBundleManager.SetSourceAssetBundleURL(testUrl);
        }
        else
        {
            AssetBundleManager.SetSourceAssetBundleURL(url);
        }
    }

    void Awake() {

        // Uses Unity's object-to-bool conversion, so a null or destroyed Instance counts as
        // absent.
        if (!Instance)
        {
            Instance = this;

        }
    }

    void OnDisable()
    {
    }


    /// <summary>
    /// Callers yield on this, so their next step waits for the whole load to finish.
    /// </summary>
    public IEnumerator  DownloadAsset (string bundleName, string assetname, bool dontCreate = false)
    {

        yield return StartCoroutine(InstantiateGameObjectAsync(bundleName, assetname, dontCreate));



    }

    void OnDestroy()
    {
    }


}
