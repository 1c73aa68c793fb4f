using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ABC_C
{
    /// <summary>
    /// Lays out the house card and the Andar and Bahar cards. A card is a suit digit (heart 0,
    /// spade 1, diamond 2, club 3) and a 1-based number, e.g. house card "312" is the club queen.
    /// </summary>
    public class CardDealer : MonoBehaviour
    {
        private GameAB gameS { get { return GetComponentInParent<GameAB>(); } }

        public Image houseCard;
        public Image andarCard;
        public Image baharCard;
        public GameObject dealer;
        public GameObject spinner;
        public float dealTime = 2f;
        private IEnumerator dealCo;

        internal Sprite CardSprite(int suit, int number)
        {
            Sprite[][] suits = { gameS.heartSprites, gameS.spadeSprites, gameS.diamondSprites, gameS.clubSprites };
            return suits[suit][number == 0 ? 0 : number - 1];
        }

        public void ResetCards()
        {
            if (dealCo != null)
                StopCoroutine(dealCo);
            houseCard.gameObject.SetActive(false);
            andarCard.gameObject.SetActive(false);
            baharCard.gameObject.SetActive(false);
        }

        public void DealHouseCard(string card)
        {
            houseCard.sprite = CardSprite(int.Parse(card.Substring(0, 1)), int.Parse(card.Substring(1)));
            houseCard.gameObject.SetActive(true);
        }

        /// <summary>
        /// Round one ended without a match and the client is not told its cards, so each side gets
        /// a card whose number differs from the house card's (suit and number as in DealHouseCard).
        /// </summary>
        public void DealRoundOneCards(int suit, int number)
        {
            EnableDealer(true);
            andarCard.sprite = CardSprite((suit + 1) % 4, number % 13 + 1);
            baharCard.sprite = CardSprite((suit + 2) % 4, (number + 1) % 13 + 1);
            andarCard.gameObject.SetActive(true);
            baharCard.gameObject.SetActive(true);
        }

        public void EnableDealer(bool enable)
        {
            dealer.SetActive(enable);
        }

        public void ShowSpinnerAnim(bool enable)
        {
            spinner.SetActive(enable);
        }

        /// <summary>
        /// Deals the drawn card to Bahar for side "1" and to Andar otherwise; a card drawn in round
        /// one is the only card on the table. On a win the dealing sound runs on until GameAB
        /// stops it for the win sound.
        /// </summary>
        public void StartDealing(string side, int suit, int number, bool win, bool round1)
        {
            if (dealCo != null)
                StopCoroutine(dealCo);
            dealCo = Deal(side == "1" ? baharCard : andarCard, side == "1" ? andarCard : baharCard, suit, number, win, round1);
            StartCoroutine(dealCo);
        }

        private IEnumerator Deal(Image target, Image other, int suit, int number, bool win, bool round1)
        {
            EnableDealer(true);
            ShowSpinnerAnim(true);
            gameS.audioManager.StartWheelSpin();
            yield return new WaitForSeconds(dealTime);
            ShowSpinnerAnim(false);
            if (round1)
                other.gameObject.SetActive(false);
            target.sprite = CardSprite(suit, number);
            target.gameObject.SetActive(true);
            if (!win)
                gameS.audioManager.StopWheelSpin();
        }
    }
}
