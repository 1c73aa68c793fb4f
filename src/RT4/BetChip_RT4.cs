/*
 * A bet chip button. Clicking it makes it the selected chip: its value is recorded in the shared
 * betChipsController and it is scaled to 1.2. While it stays selected, the chip highlight is moved
 * onto it each frame.
 */
using UnityEngine;
using UnityEngine.UI;
namespace RT4
{
    public class BetChip_RT4 : MonoBehaviour
    {
        public int chips;
        GameR4 gameS { get { return GetComponentInParent<GameR4>(); } }
        public bool isSelected { get; set; }

        void Start()
        {
            GetComponent<Button>().onClick.AddListener(() =>
            {
                SelectChip();
            });
        }

        void Update()
        {
            if (isSelected)
            {
                gameS.betChipsController.chipHighlight.localPosition = transform.localPosition;
            }
        }

        // On Chip Selection
        public void SelectChip()
        {
            // Every chip's scale returns to 1 before this one is enlarged, so only one chip
            // appears larger.
            foreach (BetChip_RT4 bc in gameS.betChipsController.betChips)
            {
                bc.transform.localScale = new Vector3(1f, 1f, 1f);
            }
            gameS.betChipsController.curSelectedChip = chips;
            gameS.betChipsController.ResetChips();
            isSelected = true;
            transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        }

        internal void ResetChip()
        {
            isSelected = false;
            transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }
}
