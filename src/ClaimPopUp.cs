/*
 * Wires up a claim button and an optional open button. The open button toggles the claim popup.
 * Claim sends the typed ticket ID to UIManager and then clears the field.
 */
using UnityEngine;
using UnityEngine.UI;
using Aptitude;

public class ClaimPopUp : MonoBehaviour
{

    public InputField ticketID;
    public Button claimBtn;
    public GameObject claimePopup;
    public Button openBtn;

    // Use this for initialization
    void Awake()
    {
        // Clears existing listeners so that only Claim runs on click.
        claimBtn.onClick.RemoveAllListeners();

        claimBtn.onClick.AddListener(() =>
        {
            Claim();
        });

        // openBtn is optional. Without it, the popup is shown only through OpenClaimPopup or
        // EnableClaimPopup.
        if (openBtn)
            openBtn.onClick.RemoveAllListeners();

        if (openBtn)
            openBtn.onClick.AddListener(() =>
            {
                OpenClaimPopup();
            });
    }

    internal void OpenClaimPopup()
    {
        if (claimePopup.activeSelf)
        {
            EnableClaimPopup(false);
        }
        else
        {
            EnableClaimPopup(true);
        }
    }

    internal void EnableClaimPopup(bool enable)
    {
        claimePopup.SetActive(enable);
    }

    public void Claim()
    {
        string id = ticketID.text;

        // Empty or null input is ignored and the field keeps its value. Whitespace-only input
        // still goes through.
        if (id != string.Empty && id != null)
        {
            UIManager.Instance.ClaimTicket(id);
            ticketID.text = string.Empty;
        }
       

    }

    internal void EnablePanel(bool v)
    {
        gameObject.SetActive(v);
    }
}
