/*
 * A click resets the whole chip row through betChipsController, sets GameAB.curChip to this chip's
 * value, plays the chip sound and enlarges the chip; ResetChip shrinks it back.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ABC1
{
    [RequireComponent(typeof(Button))]
    public class BetChipAB : MonoBehaviour
    {
        GameAB gameS { get { return transform.GetComponentInParent<GameAB>(); } }
        public bool selected;
        public int chips;

        private void Awake()
        {
            // This drops any listeners already on the button, such as ones set in the inspector,
            // so a click runs only SelectChip.
            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener(SelectChip);
        }

        public void SelectChip()
        {
            gameS.betChipsController.ResetChips();
            gameS.curChip = chips;
            gameS.PlayMusic(GameUtil.Music.CHIPS);
            transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
            selected = true;
        }

        internal void ResetChip()
        {
            selected = false;
            transform.localScale = new Vector3(1, 1, 1);
        }
    }
}
