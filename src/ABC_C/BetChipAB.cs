/*
 * Chip picker for the table: Awake binds the button to its own chips value, and SelectChip changes
 * state held by the parent GameAB, so the chip must sit under a GameAB.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ABC_C
{
    /// <summary>
    /// A chip of GameAB.selectedChip. Selecting it clears the others, moves the highlight onto it
    /// and makes its value GameAB.curChip.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class BetChipAB : MonoBehaviour
    {
        GameAB gameS { get { return transform.GetComponentInParent<GameAB>(); } }
        public bool selected;
        public int chips;

        private void Awake()
        {
            // Clearing first leaves a single listener, so one click selects only once.
            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener(() => SelectChip(chips));
        }

        public void SelectChip(int chip)
        {
            // Each entry of selectedChip must carry a BetChipAB; resetting the scale undoes any
            // earlier 1.1 enlargement.
            foreach (GameObject item in gameS.selectedChip)
            {
                item.GetComponent<BetChipAB>().selected = false;
                item.transform.localScale = new Vector3(1, 1, 1);
            }
            selected = true;
            transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
            gameS.chipHighLight.transform.position = transform.position;
            gameS.curChip = chip;
            gameS.PlayMusic(GameUtil.Music.CHIPS);
        }
    }
}
