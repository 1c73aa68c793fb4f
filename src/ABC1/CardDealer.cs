using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ABC1
{
    /// <summary>
    /// Deals the drawn card face up on the Andar or the Bahar side, to the dealing sound.
    /// </summary>
    public class CardDealer : MonoBehaviour
    {
        private GameAB gameS { get { return GetComponentInParent<GameAB>(); } }

        public Image andarCard;
        public Image baharCard;
        public float dealTime = 2f;
        private IEnumerator dealCo;

        public void ResetCards()
        {
            if (dealCo != null)
                StopCoroutine(dealCo);
            andarCard.gameObject.SetActive(false);
            baharCard.gameObject.SetActive(false);
        }

        /// <summary>
        /// side 1 is Bahar and any other value Andar; suit is heart 0, spade 1, diamond 2, club 3;
        /// card is the 0-based index into the suit's sprites. On a win the sound runs on until
        /// GameAB stops it for the win sound.
        /// </summary>
        public void StartDealing(int side, int suit, int card, bool win)
        {
            ResetCards();
            dealCo = Deal(side == 1 ? baharCard : andarCard, suit, card, win);
            StartCoroutine(dealCo);
        }

        private IEnumerator Deal(Image target, int suit, int card, bool win)
        {
            gameS.audioManager.StartWheelSpin();
            yield return new WaitForSeconds(dealTime);
            Sprite[][] suits = { gameS.heartSprites, gameS.spadeSprites, gameS.diamondSprites, gameS.clubSprites };
            target.sprite = suits[suit][card];
            target.gameObject.SetActive(true);
            if (!win)
                gameS.audioManager.StopWheelSpin();
        }
    }
}
