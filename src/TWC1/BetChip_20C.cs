/*
 * Makes a chip button set the stake for later bets. A click resets every chip through the game's
 * chip controller, stores this chip's value as curSelectedChip, plays the chip sound, and marks
 * the chip with a slow spin and a larger scale. ResetChip undoes that mark, so only one chip looks
 * selected at a time.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TWC1
{
    [RequireComponent(typeof(Button))]
    public class BetChip_20C : MonoBehaviour
    {
        /// <summary>
        /// Found through the parents by hand: the first chip is selected while the game is still
        /// hidden, and GetComponentInParent skips inactive objects.
        /// </summary>
        Game20C gameS
        {
            get
            {
                Transform t = transform;
                // The walk starts at the chip itself and stops at the first ancestor that carries
                // Game20C.
                while (t.GetComponent<Game20C>() == null)
                    t = t.parent;
                return t.GetComponent<Game20C>();
            }
        }
        public bool isSelected;
        public int chipValue;

        private void Awake()
        {
            // Clearing runtime listeners first leaves SelectChip as the only listener this script
            // adds.
            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener(SelectChip);
        }

        public void SelectChip()
        {
            // Resetting all chips first, this one included, cancels any earlier spin, so the tween
            // below never stacks with an older one.
            gameS.betChipsController.ResetChips();
            gameS.betChipsController.curSelectedChip = chipValue;
            gameS.PlayMusic(GameUtil.Music.CHIPS);
            // Spins the chip's first child a full turn every 8 seconds, looping until ResetChip
            // cancels it.
            LeanTween.rotateAroundLocal(transform.GetChild(0).gameObject, Vector3.back, 360, 8).setLoopType(LeanTweenType.animationCurve);
            transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
            isSelected = true;
        }

        internal void ResetChip()
        {
            // Cancels tweens on the same child that SelectChip animates.
            LeanTween.cancel(transform.GetChild(0).gameObject);
            isSelected = false;
            transform.localScale = new Vector3(1, 1, 1);
        }
    }
}
