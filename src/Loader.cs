/*
 * Startup controller that checks the client version before opening the lobby. Start shows the
 * loading background, hides the dialog and update panel, and runs LoadALevel. LoadALevel fetches
 * version JSON, compares its D field with Application.version, and then either opens the update
 * panel and starts a download, or waits one second and loads the scene asynchronously. While the
 * scene loads, Update maps its progress onto the slider. LoadAllGameAssets loads eight bundles
 * through AssetLoader one after another, raising the slider by 0.1 each step, and then calls
 * LoadALevel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LitJson;

public class Loader : MonoBehaviour
{
    private AsyncOperation async;            // Reference to the Async Operation so we can check Progress (should be public/outside function)
    
    public Slider slider;
    public GameObject initialLoaderBg;
    [Space(10)]

    public UpdatePanel updatePanel;

    public GameObject dialog;

    public bool useTest;

    /// <summary>
    /// Settings.Url replaces the host and port with those from GAME_SERVER when that variable is
    /// set.
    /// </summary>
    public string versionUrl = Settings.Url("http://203.0.113.10:8040/portal/gameHistoryREST/getversion");
    public string testVersionUrl = Settings.Url("http://203.0.113.11:8040/portal/gameHistoryREST/getversion");


    void Awake()
    {
    }

    public void Quit()
    {
        Application.Quit();
    }

    // Use this for initialization
    void Start()
    {
        initialLoaderBg.SetActive(true);
        dialog.gameObject.SetActive(false);
        updatePanel.gameObject.SetActive(false);
        StartCoroutine(LoadALevel("Lobby"));
           
    }

    public  IEnumerator LoadAllGameAssets()
    {
        yield return new WaitForSeconds(1f);
        initialLoaderBg.SetActive(false);

        Debug.Log("downloading asset 1 " + AssetLoader.isAssetBundleDownloaded("stw1"));
        slider.value = 0.1f;
        // With dontCreate set to true each bundle is only loaded, not instantiated. Each yield
        // waits for the previous load to finish.
        yield return  StartCoroutine(AssetLoader.Instance.DownloadAsset("stw1",  "GameS2W", true));
        Debug.Log("downloading asset 2 " + AssetLoader.isAssetBundleDownloaded("tc1"));
        slider.value = 0.2f;
        yield return     StartCoroutine(AssetLoader.Instance.DownloadAsset("tc1", "GameTC", true));
        Debug.Log("downloading asset 3" + AssetLoader.isAssetBundleDownloaded("tc1"));
        slider.value = 0.3f;
        yield return     StartCoroutine(AssetLoader.Instance.DownloadAsset("dc1",  "GameDC", true));
        Debug.Log("downloading asset 4" + AssetLoader.isAssetBundleDownloaded("dc1"));
        slider.value = 0.4f;
        yield return   StartCoroutine(AssetLoader.Instance.DownloadAsset("jj1",   "GameJJ", true));
        Debug.Log("downloading asset 5" + AssetLoader.isAssetBundleDownloaded("jj1"));
        slider.value = 0.5f;
        yield return   StartCoroutine(AssetLoader.Instance.DownloadAsset("sc1", "GameSC", true));
        Debug.Log("downloading asset 6" + AssetLoader.isAssetBundleDownloaded("sc1"));
        slider.value = 0.6f;
        yield return     StartCoroutine(AssetLoader.Instance.DownloadAsset("fc1",   "GameFC", true));
        Debug.Log("downloading asset 7" + AssetLoader.isAssetBundleDownloaded("fc1"));
        slider.value = 0.7f;
        yield return   StartCoroutine(AssetLoader.Instance.DownloadAsset("rt1",   "GameR1", true));
        Debug.Log("downloading asset 8" + AssetLoader.isAssetBundleDownloaded("rt1"));
        slider.value = 0.8f;
        yield return   StartCoroutine(AssetLoader.Instance.DownloadAsset("dc_ab1",   "GameDC_AB", true));
        Debug.Log("downloading complete" + AssetLoader.isAssetBundleDownloaded("dc_ab1"));

        StartCoroutine(LoadALevel("Lobby"));
    }

    /// <summary>
    /// Returns the response body once the request has finished, and otherwise the literal text "not
    /// loaded".
    /// </summary>
    string jsonData(WWW url) {
        if (url.isDone)
        {
            return url.text;
        }
        return "not loaded";
        
    }

    IEnumerator LoadALevel(string levelName)
    {

        string data = string.Empty;


        string url = versionUrl;

        if (useTest)
        {
            url = testVersionUrl;
        }


        WWW www = new WWW(url);


        // Polls once per frame until the request completes.
        while (!www.isDone)
        {
            yield return null;
        }

        if (www.isDone)
        {
            data = jsonData(www);


        }
        else
        {
            Debug.Log("Error Connecting to server");
            dialog.gameObject.SetActive(true);
        }

        // A request error shows the dialog.
        if (www.error != null)
        {
            dialog.gameObject.SetActive(true);
        }

        // LitJson maps the JSON keys P, D and M onto VersionObject's properties. D is the version
        // string checked below.
        VersionObject ver = JsonMapper.ToObject<VersionObject>(data);

        // An exact string comparison, so any difference, newer or older, opens the update path.
        if (ver.D != Application.version)
        {

            updatePanel.EnablePanel(true);
            updatePanel.Upgrade();

            // The lobby scene is not loaded on this path.
            yield break;

        }

        Debug.Log("loading scene");

        yield return new WaitForSeconds(1f);

        // Assigning async here is what makes Update start driving the slider.
        async = SceneManager.LoadSceneAsync(levelName);       // Changed our LoadLevel into an Async Operation to check the Progress

        yield return async;
    }

    
    // Update is called once per frame
    void Update()
    {
        if (async != null)
        {
            // The 0.8 floor keeps the slider at 80% or above during the scene load. A progress of
            // 0.45 gives 0.5, which is clamped to 0.8. A progress of 0.9 gives 1.
            float progress = Mathf.Clamp(async.progress / 0.9f, 0.8f, 1f);          // "progress" is between 0 and 0.9, so using Clamp here to change to 0 - 1
            slider.value = progress;

        }
    }
}


/// <summary>
/// Holds the version response. The property names must match the JSON keys exactly.
/// </summary>
public class VersionObject
{
    public string P { get; set;}
    public string D { get; set;}
    public string M { get; set; }
}
