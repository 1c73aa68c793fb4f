/*
 * Handles one chip in the bet tray. Hovering enlarges the chip and shows its own highlight, and a
 * left click selects it. Selecting resets scale, flag and highlight on each chip in the
 * controller, then marks this chip, stores its value as curSelectedChip and moves the shared
 * marker to it. While the chip is selected, Update copies its local position to that marker every
 * frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EuropeanRoulette2
{
    public class BetChip_RT : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        /// <summary>
        /// This value is copied into curSelectedChip, and Button_RT compares it against
        /// curSelectedChip to choose a marker sprite.
        /// </summary>
        public int chips;
        public Transform dummyChipHighliht;
        /// <summary>
        /// GetComponentInParent is called on every use, so this resolves to the GameR above this
        /// chip each time.
        /// </summary>
        private GameR gameS { get { return GetComponentInParent<GameR>(); } }
        public bool isSelected { get; set; }

        void Update()
        {
            if (isSelected)
            {
                // SelectChip places the marker 4.3 below the chip, and from the next frame this
                // line moves it to the chip's exact local position.
                gameS.betChipsController.chipHighlight.localPosition = transform.localPosition;
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // A selected chip keeps its 1.2 scale and its highlight, so hovering and leaving do
            // not change it.
            if (!isSelected)
            {
                transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                dummyChipHighliht.gameObject.SetActive(true);
            }

        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                SelectChip();
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (!isSelected)
            {
                transform.localScale = new Vector3(1f, 1f, 1f);
                if (dummyChipHighliht)
                {
                    dummyChipHighliht.gameObject.SetActive(false);
                }
            }

        }

        public void SelectChip()
        {
            gameS.PlayMusic(GameUtil.Music.CHIPS);
            // The loop also resets this chip, whose flag, scale and highlight are set again just
            // below.
            for (int i = 0; i < gameS.betChipsController.betChips.Length; i++)
            {
                gameS.betChipsController.betChips[i].transform.localScale = new Vector3(1f, 1f, 1f);
                gameS.betChipsController.betChips[i].isSelected = false;
                gameS.betChipsController.betChips[i].dummyChipHighliht.gameObject.SetActive(false);
            }

            gameS.betChipsController.curSelectedChip = chips;
            isSelected = true;
            transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            dummyChipHighliht.gameObject.SetActive(true);
            gameS.betChipsController.SetChipHighLightPos(transform);

        }

        /// <summary>
        /// Unlike SelectChip, this leaves dummyChipHighliht as it is.
        /// </summary>
        internal void ResetChip()
        {
            isSelected = false;
            transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }
}
