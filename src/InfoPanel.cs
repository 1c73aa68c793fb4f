using System;
using System.Collections.Generic;
using System.Linq;
using Aptitude;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The info panel of printer terminals: the current game's rules page, or the list of the player's
/// tickets (GameController.gameHistory, or JM1's own list) as HistoryItem rows, and the last status
/// message. The ticket of the row clicked last can be claimed or cancelled.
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
    public Button claimBtn;
    public Button cancelBtn;

    string selectedTicket = string.Empty;
    List<GameUtil.GameHistory> shownHistory = new List<GameUtil.GameHistory>();

    void Awake()
    {
        historyBtn.onClick.AddListener(() => { OnHistoryPressed(true); });
        rulesBtn.onClick.AddListener(OnInfoPressed);
        claimBtn.onClick.AddListener(() => { UIManager.Instance.ClaimTicket(selectedTicket); });
        cancelBtn.onClick.AddListener(() => { CancelTicket(selectedTicket); });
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

    // has the game played now load today's tickets again; NORMAL prints nothing
    public void RefreshInfoPanel(bool v)
    {
        if (!v)
        {
            return;
        }
        foreach (MonoBehaviour game in FindObjectsOfType<MonoBehaviour>())
        {
            if (game is GameUtil.GameCentre)
            {
                game.gameObject.SendMessage("LoadHistory", PrinterComponents.PrintType.NORMAL);
            }
        }
    }

    // the game's loader replaces the list once its download is done: the rows follow the list
    // (JM1's own panel lists the tickets GameJM keeps in its own list)
    void Update()
    {
        JM1.GameJM jm = GetComponentInParent<JM1.GameJM>();
        List<GameUtil.GameHistory> tickets = jm != null ? jm.gameHistoryList : GameController.Instance.gameHistory;
        if (!gameHistoryCont.activeSelf || shownHistory.SequenceEqual(tickets))
        {
            return;
        }
        shownHistory = new List<GameUtil.GameHistory>(tickets);
        foreach (Transform row in gameHistoryCont.transform)
        {
            Destroy(row.gameObject);
        }
        for (int i = 0; i < tickets.Count; i++)
        {
            GameObject row = Instantiate(historyItemPrefab.gameObject, gameHistoryCont.transform);
            // HistoryItem hands on its name minus the last character: the ticket id
            row.name = tickets[i].ticketId + "R";
            row.SetActive(true);
            HistoryItem item = row.GetComponent<HistoryItem>();
            item.UpdateHistory(i, tickets[i]);
            item.historyClicked = (id) => { selectedTicket = id; };
        }
    }

    // the server answers with delete; the games' own info panels cancel through it too
    public static void CancelTicket(string ticket)
    {
        if (ticket != string.Empty)
        {
            SFSObject obj = new SFSObject();
            obj.PutLong("ticket_id", Convert.ToInt64(ticket));
            obj.PutUtfString("cmd", "delete");
            SFSConnect.Instance.SendExtensionRequest("PRINTER_CANCEL_TICKET", obj);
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
