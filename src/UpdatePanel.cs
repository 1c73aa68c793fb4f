/*
 * Downloads an installer from url and runs it. Upgrade builds the target path in the TEMP folder
 * from the product name and starts DownloadAndSave. DownloadAndSave runs ShowProgress alongside
 * the request, refreshing the slider and text every 0.1 s. On success the bytes are written to
 * disk in chunks, the file is started as a process, and the application quits. Close disposes an
 * unfinished request and hides the panel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.IO;
using System.Diagnostics;

public class UpdatePanel : MonoBehaviour {

    public string url;
    private string pathToDownload;
    public Text text;
    WWW www;
    public Slider slider;

    // Use this for initialization
    void Start ()
    {
       
        slider.minValue = 0;
        slider.maxValue = 1;

    }

    public void Upgrade()
    {
       
        UnityEngine.Debug.Log(url);
       UnityEngine.Debug.Log(string.Empty + System.Environment.GetEnvironmentVariable("TEMP"));
        
        // Uses a backslash separator and an .exe suffix. With TEMP set to C:\Temp and a product
        // named Game, the path is C:\Temp\Game.exe.
        pathToDownload = System.Environment.GetEnvironmentVariable("TEMP") + @"\" + Application.productName + ".exe";

        StartCoroutine(DownloadAndSave());
    }

    public void Close()
    {
        StopCoroutine(DownloadAndSave());
        StopCoroutine(ShowProgress(www));

        if (www != null)
        {
            if (!www.isDone)
            {
                www.Dispose();
            }
        }

        gameObject.SetActive(false);

    }

    System.Collections.IEnumerator DownloadAndSave()
    {

        text.text = "Downloading...";

        www = new WWW(url);
        StartCoroutine(ShowProgress(www));
        yield return www;

        // An error text, a null body or an empty body all count as failure. The panel then stays
        // open showing the failure message.
        if (!string.IsNullOrEmpty(www.error) || www.bytes == null || www.bytes.Length == 0)
        {
            text.text = "Download failed";
            yield break;
        }

        byte[] content = www.bytes;


        text.text = "Saving to disk...";

        WriteAllBytes(pathToDownload, content);
    }

    System.Collections.IEnumerator ShowProgress(WWW www)
    {

        while (!www.isDone)
        {

            // "F" formats with two decimals before the value is parsed back, so 0.456 becomes
            // 0.46.
            slider.value = Convert.ToSingle(www.progress.ToString("F"));
            // P1 shows a percentage with one decimal, so 0.456 displays as about 45.6%.
            text.text = "Downloading...\n" + String.Format("{0:P1}", www.progress);

            yield return new WaitForSeconds(0.1f);

        }

    }

    void WriteAllBytes(string fileName, byte[] bytes, int chunkSizeDesired = 4096)
    {
        // FileMode.Create overwrites any existing file at this path.
        FileStream file = new FileStream(fileName, FileMode.Create);
        BinaryWriter binaryWritter = new BinaryWriter(file);

        int bytesToWriteCount = bytes.Length;
        int position = 0;
        while (bytesToWriteCount > 0)
        {
            // Writes at most chunkSizeDesired bytes per pass. 10000 bytes in 4096-byte chunks are
            // written as 4096, 4096 and 1808.
            int range = Mathf.Min(chunkSizeDesired, bytesToWriteCount);
            binaryWritter.Write(bytes, position, range);
            position += range;
            bytesToWriteCount -= range;
            slider.value = position / (float)bytes.Length;
            text.text = "Saving to disk...\n" + String.Format("{0:P1}", position / (float)bytes.Length);
        }
        binaryWritter.Close();
        file.Close();
        text.text = "Saved in disk";

        // Process.Start runs the saved executable, and then this application exits.
        Process.Start(fileName);
        Application.Quit();



    }

    internal void EnablePanel(bool v)
    {
        gameObject.SetActive(v);
    }
}
