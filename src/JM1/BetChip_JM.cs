using System;
using UnityEngine;
using UnityEngine.UI;

namespace JM1
{
    /// <summary>
    /// A chip of the chip row; a click selects its value.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class BetChip_JM : MonoBehaviour
    {
        public int chipValue;

        private GameJM gameS { get { return GetComponentInParent<GameJM>(); } }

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
