using System;
using UnityEngine;
using UnityEngine.UI;

namespace HR1
{
    /// <summary>
    /// A chip of the chip row; a click selects its value.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class BetChip_TZ : MonoBehaviour
    {
        public int chipValue;

        private GameTez gameS { get { return GetComponentInParent<GameTez>(); } }

        void Awake()
        {
            GetComponent<Button>().onClick.AddListener(() =>
            {
                gameS.PlayMusic(GameUtil.Music.CHIPS);
                gameS.betChipsController.SelectChip(Array.IndexOf(gameS.betChipsController.betChips, this));
            });
        }
    }
}
