using System;
using UnityEngine;

namespace JM1
{
    /// <summary>
    /// The bonus multiplier reel, after AmericanRoulette's BonusSlot. Its children are the
    /// multipliers from the top, each itemHeight high. GameJM sets spin and luckyNum; the reel
    /// scrolls for spinTime, stops on item luckyNum and calls back.
    /// </summary>
    public class BonusSpinnerJM : MonoBehaviour
    {
        private GameJM gameS { get { return GetComponentInParent<GameJM>(); } }

        public bool spin;
        public int luckyNum;
        public Transform reel;
        public float itemHeight = 100f;
        public float spinTime = 3f;
        private float spinTimer;
        private Action onComplete;

        public void Init(Action onComplete)
        {
            this.onComplete = onComplete;
            spin = false;
            spinTimer = 0;
            SetBonus(0);
        }

        /// <summary>
        /// Shows item index, 0 being the first multiplier.
        /// </summary>
        public void SetBonus(int index)
        {
            reel.localPosition = new Vector3(reel.localPosition.x, index * itemHeight, reel.localPosition.z);
        }

        void Update()
        {
            if (!spin)
                return;
            if (spinTimer == 0)
                gameS.audioManager.bonusSpinner.Play();
            spinTimer += Time.deltaTime;
            // Ten items a second, wrapping round after the last one.
            float y = reel.localPosition.y + itemHeight * 10 * Time.deltaTime;
            reel.localPosition = new Vector3(reel.localPosition.x, y >= reel.childCount * itemHeight ? 0 : y, reel.localPosition.z);
            if (spinTimer >= spinTime)
            {
                spin = false;
                spinTimer = 0;
                SetBonus(luckyNum);
                onComplete();
            }
        }
    }
}
