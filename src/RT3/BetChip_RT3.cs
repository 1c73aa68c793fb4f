/*
 * One bet chip button. A click stores this chip's value in the controller, clears every chip, then
 * marks this one. While selected, Update moves the shared highlight to this chip each frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RT3
{
	public class BetChip_RT3 : MonoBehaviour
    {
        public int chips;

        GameR3 gameS
        {
            get
            {
                // Looks up the parent GameR3 again on every access.
                return GetComponentInParent<GameR3>();
            }
        }
        public bool isSelected { get; set; }

        void Start()
        {
            GetComponent<Button>().onClick.AddListener(() => { SelectChip(); });
        }

        void Update()
        {
            if (isSelected)
            {
                // Copies only the local position, so the highlight lines up only when it shares
                // this chip's parent.
                gameS.betChipsController.chipHighlight.localPosition = transform.localPosition;
            }
        }

        public void SelectChip()
        {
            gameS.betChipsController.curSelectedChip = chips;
            // ResetChips must run before isSelected is set; otherwise the reset would clear this
            // chip too.
            gameS.betChipsController.ResetChips();
            isSelected = true;
        }

        internal void ResetChip()
        {
            isSelected = false;
        }
    }
}
