/*
 * Holds references for one lobby tab and its game buttons. AddButtonListioner replaces the tab
 * button's click listeners with the given action.
 */
using UnityEngine;
using UnityEngine.UI;
using Aptitude;

public class GameTab : MonoBehaviour
{

    public Text titleTxt;
    public GameObject tab;
    public Button tabBtn;
    public Button leftBtn;
    public Button rightBtn;
    public bool useScrollBtns;
    public GameObject[] gameButtons;
    public RectTransform content;
    public GameObject dummyImage;

    float dummyIcons;

    float activeButtons;
    float gameIconWidth = 270;
    float iconSpacing = 30;

    void Awake()
    {
    }

    public void CheckActiveButtons()
    {
    }

    public void AddButtonListioner(UnityEngine.Events.UnityAction action)
    {
        // Clears existing listeners first, so only the passed action runs on click.
        tabBtn.onClick.RemoveAllListeners();
        tabBtn.onClick.AddListener(action);
    }


}
