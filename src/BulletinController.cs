/*
 * Shows a scrolling bulletin message fetched from the server. On enable it places the text off the
 * right edge, starts an endless 20-second tween to the left, and requests the message. Processjson
 * fills in the text, stores the active flag and sets the CanvasGroup alpha. Enable(true) shows the
 * panel only when the last fetched message was active.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class BulletinController : MonoBehaviour{

    public string url {
        get { return Settings.Url("http://203.0.113.10:8040/portal/message/index"); }
    }

    public Text text;
    [HideInInspector]
    public bool active;
    static Action wx;

    IEnumerator Download()
    {
        // Appends a random query parameter so each request uses a different URL.
        WWW www = new WWW(URLAntiCacheRandomizer(url));
        yield return www;
        // check for errors
        if (www.error == null)
        {
            Processjson(www.text);
        }
        else
        {
            Debug.Log("ERROR: " + www.error);
        }

    }

    void OnEnable() {

        // Cancels any running tween first so that re-enabling does not stack a second one.
        LeanTween.cancel(text.gameObject);
        Vector2 viewPortSize = new Vector2(Screen.width, Screen.height);
        // Half the screen width plus half the text width: a 1920-wide screen and 400-wide text
        // give 960 + 200 = 1160.
        float newPos = viewPortSize.x / 2 + text.GetComponent<RectTransform>().sizeDelta.x / 2;
        text.gameObject.transform.localPosition = new Vector3(newPos, text.gameObject.transform.localPosition.y, text.gameObject.transform.localPosition.z);

        // The target is minus half the screen minus the full text width, for example -960 - 400 =
        // -1360. setLoopClamp restarts each loop from the start position, and a count of -1
        // repeats forever.
        LeanTween.moveLocalX(text.gameObject, -(viewPortSize.x / 2) - text.GetComponent<RectTransform>().sizeDelta.x, 20).setOnComplete(() =>
             {
             }).setLoopClamp().setLoopCount(-1);
        StartCoroutine(Download());
    }

    void OnDisable()
    {
        LeanTween.cancel(text.gameObject);
    }

    void Processjson(string jsonString)
    {


        // Expects a JSON object with message and active fields.
        Message message = JsonUtility.FromJson<Message>(jsonString);
        string msg = message.message;
        active = message.active;
        text.text = msg;
        

        if (!active)
        {
            Enable(false);
        } else
        {
            Enable(true);
        }
        
    }

    public void Enable(bool enable)
    {
        
        if (enable)
        {
            // active comes from the last fetch. Before any fetch it is false, so Enable(true)
            // leaves the alpha as it is.
            if (active)
            {
                GetComponent<CanvasGroup>().alpha = 1;
            }
        }else
        {
            GetComponent<CanvasGroup>().alpha = 0;
        }
    }

    public string URLAntiCacheRandomizer(string url)
    {
        string random;
        random = string.Empty;
        // Range excludes its upper bound, so each call yields a seven-digit number from 1000000 to
        // 7999999. Two of them joined give 14 digits.
        random += UnityEngine.Random.Range(1000000, 8000000).ToString();
        random += UnityEngine.Random.Range(1000000, 8000000).ToString();

        // The parameter is added with "?", which assumes the URL has no query string yet.
        string tempURL = url + "?p=" + random;

        return tempURL;
    }
}

[Serializable()]
public class Message
{
    public string message;
    public bool active;
}
