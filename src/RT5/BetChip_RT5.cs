/*
 * Handles one betting chip button. A click stores its chips value as the controller's current
 * chip, clears every chip's selected flag and marks this one. While selected, Update moves the
 * shared highlight to this chip's position every frame.
 */
using UnityEngine;
using UnityEngine.UI;
namespace RT5
{
    public class BetChip_RT5 : MonoBehaviour
    {
        public int chips;
        /// <summary>
        /// Looked up from the parent on each access, and Update reads it every frame while
        /// selected.
        /// </summary>
        GameR5 gameS { get { return GetComponentInParent<GameR5>(); } }

        public bool isSelected { get; set; }

        // Start is called before the first frame update
        void Start()
        {
            GetComponent<Button>().onClick.AddListener(() => { SelectChip(); });
        }

        // Update is called once per frame
        void Update()
        {
            if (isSelected == true)
            {
                gameS.betChipsController.chipHighlight.localPosition = transform.localPosition;
            }
        }

        public void SelectChip()
        {
            gameS.betChipsController.curSelectedChip = chips;
            // ResetChips runs before this chip's flag is set; in the reverse order it would clear
            // its own selection.
            gameS.betChipsController.ResetChips();
            isSelected = true;
        }

        public void ResetChip()
        {
            isSelected = false;
        }
    }
}
