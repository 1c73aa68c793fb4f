using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The info panel of normal terminals: the current game's id and its rules page.
/// </summary>
public class InfoPanelNormal : MonoBehaviour
{
    public Text gameIDTxt;
    public Image rulesImg;

    public void EnablePanel(bool v, string currentID = "", Sprite rulesSprite = null)
    {
        gameObject.SetActive(v);
        gameIDTxt.text = currentID;
        rulesImg.sprite = rulesSprite;
    }
}
