/*
 * Hosts two info panels and shows at most one of them. Which one depends on UIManager's device
 * type: the normal panel for NORMAL, the printer panel for PRINT. Both children are always hidden
 * before one is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoPanelContainer : MonoBehaviour
{

    public InfoPanel printerPanel;
    public InfoPanelNormal normalPanel;

    void Start()
    {
        printerPanel.gameObject.SetActive(false);
        normalPanel.gameObject.SetActive(false);
    }

    internal void EnablePanelContainer()
    {
        gameObject.SetActive(true);
        normalPanel.gameObject.SetActive(false);
        printerPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// With v false, the container and both children are hidden. Device types other than NORMAL or
    /// PRINT show an empty container.
    /// </summary>
    internal void EnablePanel(bool v, string currentID = "", Sprite rulesSprite = null)
    {
        gameObject.SetActive(v);
        normalPanel.gameObject.SetActive(false);
        printerPanel.gameObject.SetActive(false);

        if (v)
        {
            switch (Aptitude.UIManager.Instance.deviceType)
            {
                case GameUtil.GameDeviceType.NORMAL:
                    normalPanel.EnablePanel(true, currentID, rulesSprite);
                    break;
                case GameUtil.GameDeviceType.PRINT:
                    printerPanel.EnablePanel(true, currentID, rulesSprite);
                    break;
            }
        }
    }
    internal void UpdateMessage(string msg)
    {
        // Status text always goes to the printer panel, even when the normal panel is the one
        // showing.
        printerPanel.UpdateStatusMsg(msg);
    }

   
}
