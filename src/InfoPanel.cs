using Aptitude;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The info panel of printer terminals: the current game's rules page, or the list of the player's
/// tickets (GameController.gameHistory) as HistoryItem rows, and the last status message.
/// </summary>
public class InfoPanel : MonoBehaviour
{
    public Text gameIDTxt;
    public Text statusTxt;
    public Image rulesImg;
    public GameObject gameHistoryCont;
    // one row of the ticket list
    public HistoryItem historyItemPrefab;
    public Button historyBtn;
    public Button rulesBtn;

    void Awake()
    {
        historyBtn.onClick.AddListener(() => { OnHistoryPressed(true); });
        rulesBtn.onClick.AddListener(OnInfoPressed);
    }

    public void EnablePanel(bool v, string currentID = "", Sprite rulesSprite = null)
    {
        gameObject.SetActive(v);
        gameIDTxt.text = currentID;
        rulesImg.sprite = rulesSprite;
        OnInfoPressed();
    }

    public void OnInfoPressed()
    {
        rulesImg.gameObject.SetActive(true);
        gameHistoryCont.SetActive(false);
    }

    // shows the ticket list (true) or the rules page (false)
    public void OnHistoryPressed(bool v)
    {
        rulesImg.gameObject.SetActive(!v);
        gameHistoryCont.SetActive(v);
        RefreshInfoPanel(v);
    }

    // rebuilds the ticket rows from the tickets GameController holds now
    public void RefreshInfoPanel(bool v)
    {
        foreach (Transform row in gameHistoryCont.transform)
        {
            Destroy(row.gameObject);
        }
        if (!v)
        {
            return;
        }
        for (int i = 0; i < GameController.Instance.gameHistory.Count; i++)
        {
            GameObject row = Instantiate(historyItemPrefab.gameObject, gameHistoryCont.transform);
            row.SetActive(true);
            row.GetComponent<HistoryItem>().UpdateHistory(i, GameController.Instance.gameHistory[i]);
        }
    }

    public void OnCloseInfoDialog()
    {
        gameObject.SetActive(false);
    }

    public void UpdateStatusMsg(string msg)
    {
        statusTxt.text = msg;
    }
}
