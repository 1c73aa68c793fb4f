using UnityEngine;
using UnityEngine.UI;

namespace JJ1
{
    /// <summary>
    /// The seat background (child 1 of a seat button) that flashes when its seat wins, as SC1's
    /// BtnSpriteChange_SC.
    /// </summary>
    public class BtnSpriteChange_JJ : MonoBehaviour
    {
        public Sprite currentSprite;

        private GameJJ gameS { get { return GetComponentInParent<GameJJ>(); } }

        private void Start()
        {
            // The animator is off by default so the glow does not override the normal sprite.
            GetComponent<Animator>().enabled = false;
            currentSprite = gameS.normalSprite;
            GetComponent<Image>().sprite = currentSprite;
        }

        public void SpriteChange()
        {
            GetComponent<Animator>().enabled = false;
            GetComponent<Image>().sprite = currentSprite;
        }

        public void PlayAnimation()
        {
            GetComponent<Animator>().enabled = true;
            // The flash runs for five seconds, then SpriteChange turns the animator off and
            // restores the sprite.
            Invoke("SpriteChange", 5f);
        }
    }
}
