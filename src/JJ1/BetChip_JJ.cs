using System;
using UnityEngine;
using UnityEngine.UI;

namespace JJ1
{
    /// <summary>
    /// A chip of the chip row; a click selects its value.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class BetChip_JJ : MonoBehaviour
    {
        public int chipValue;

        private GameJJ gameS { get { return GetComponentInParent<GameJJ>(); } }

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
