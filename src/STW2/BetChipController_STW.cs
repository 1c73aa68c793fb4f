/*
 * Holds the selectable chip set and the currently selected chip value, and shows or hides the
 * shared highlight marker once on Awake according to showHighlight.
 */
using UnityEngine;
using STW2;
namespace STW2
{
    public class BetChipController_STW : MonoBehaviour
    {
        public BetChip_STW[] betChips;
        [Space]
        public int curSelectedChip;
        public Transform chipHighlight;

        [Space]
        public bool showHighlight;


        void Awake()
        {
            if (!showHighlight)
                chipHighlight.gameObject.SetActive(false);
            else
                chipHighlight.gameObject.SetActive(true);

        }

        public void SelectChip(int index)
        {
            betChips[index].SelectChip();
        }

        internal void ResetChips()
        {
            foreach(BetChip_STW chips in betChips)
            {
                chips.ResetChip();
            }
        }
    }
}
