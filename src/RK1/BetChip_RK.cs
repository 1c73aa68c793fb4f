/*
 * When clicked, a chip clears the whole row through the controller, stores its value as the
 * selected chip and plays the chip sound. It then marks itself either by moving the shared
 * highlight onto itself or by growing its own scale.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RK1
{
    [RequireComponent(typeof(Button))]
    public class BetChip_RK : MonoBehaviour
    {
        public bool isSelected;
        public int chipValue;

        /// <summary>
        /// Looked up on every access and not cached, so the chip has to stay under a GameRK in the
        /// hierarchy.
        /// </summary>
        private GameRK gameS { get { return GetComponentInParent<GameRK>(); } }

        void Awake()
        {
            // Clearing first leaves SelectChip as the click's only listener.
            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener(SelectChip);
        }

        public void SelectChip()
        {
            // Every chip is reset, this one included, before this one is marked, so only the
            // latest chip stays selected and turning.
            gameS.betChipsController.ResetChips();
            gameS.betChipsController.curSelectedChip = chipValue;
            gameS.PlayMusic(GameUtil.Music.CHIPS);

            if (gameS.betChipsController.showHighlight)
                gameS.betChipsController.chipHighlight.position = this.transform.position;
            else
                transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);

            // Child 0 swings a full turn back and forth over 8 seconds until ResetChip cancels its
            // tweens.
            LeanTween.rotateAroundLocal(transform.GetChild(0).gameObject, Vector3.back, 360, 8).setLoopType(LeanTweenType.pingPong);
            isSelected = true;
        }

        private void Update()
        {
            // Moves the highlight onto the chip every frame, so it follows the chip if the chip
            // moves.
            if (isSelected && gameS.betChipsController.showHighlight)
                gameS.betChipsController.chipHighlight.position = this.transform.position;
        }

        internal void ResetChip()
        {
            isSelected = false;
            transform.localScale = new Vector3(1, 1, 1);
            LeanTween.cancel(transform.GetChild(0).gameObject);
        }
    }
}
