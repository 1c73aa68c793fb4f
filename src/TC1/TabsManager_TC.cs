using UnityEngine;
using UnityEngine.UI;

namespace TC1
{
    /// <summary>
    /// The ten tabs of the triple board, one per hundred: tab 4 holds seats "400".."499". Only the
    /// current tab is shown, and its tab button is the one that cannot be pressed.
    /// </summary>
    public class TabsManager_TC : MonoBehaviour
    {
        public GameObject[] tabs;
        public Button[] tabButtons;
        public int currentTab;

        private void Awake()
        {
            for (int i = 0; i < tabButtons.Length; i++)
            {
                int index = i;
                tabButtons[i].onClick.AddListener(() => TabClicked(index));
            }
        }

        public void TabClicked(int index)
        {
            currentTab = index;
            ResetTabs();
        }

        public GameObject GetTabById(int index)
        {
            return tabs[index];
        }

        /// <summary>
        /// Shows the current tab alone, the state every board reset goes back to.
        /// </summary>
        public void ResetTabs()
        {
            for (int i = 0; i < tabs.Length; i++)
                tabs[i].SetActive(i == currentTab);
            for (int i = 0; i < tabButtons.Length; i++)
                tabButtons[i].interactable = i != currentTab;
        }
    }
}
