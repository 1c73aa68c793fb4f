/*
 * Animates one reel strip of a bonus slot. While spin is set, Update moves the strip at speed
 * units per second, down or up according to Down. Once the strip passes startPos it jumps back to
 * endPos, so it scrolls endlessly. Setting stop ends the spin and tweens the strip to
 * pos[luckyNum] over 0.75 seconds. Reset cancels tweens and returns to defaultpos, while Init
 * parks the strip at y -250 and hides it.
 */
using UnityEngine;

namespace AmericanRoulette
{
    public class BonusSlot : MonoBehaviour
    {

        public bool spin;
        public bool stop;
        public bool Down;
        public int speed;
        public int luckyNum;
        public float endPos;
        public float startPos;
        public float defaultpos;
        int l;
        public int[] pos;

        void Start()
        {
        
        }


        // Update is called once per frame
        void Update()
        {
            if (spin)
            {
                if (Down)
                {
                    // At speed 500 and a smoothed frame time of 0.02 s, the strip moves 10 units
                    // per frame.
                    transform.Translate(Vector3.down * speed * Time.smoothDeltaTime);
                    if (transform.GetComponent<RectTransform>().localPosition.y <= startPos)
                    {
                        transform.GetComponent<RectTransform>().localPosition = new Vector3(transform.GetComponent<RectTransform>().localPosition.x, endPos, transform.GetComponent<RectTransform>().localPosition.z);
                    }
                }
                else
                {
                    transform.Translate(Vector3.up * speed * Time.smoothDeltaTime);
                    if (transform.GetComponent<RectTransform>().localPosition.y >= startPos)
                    {
                        transform.GetComponent<RectTransform>().localPosition = new Vector3(transform.GetComponent<RectTransform>().localPosition.x, endPos, transform.GetComponent<RectTransform>().localPosition.z);
                    }
                }
            }
            if (stop)
            {
                // pos must have an entry at luckyNum or this line throws.
                l = luckyNum;
                if (transform.localPosition.y > pos[l])
                {
                    l = luckyNum;
                }

                spin = false;
                // stop stays true until the tween's completion callback clears it.
                LeanTween.moveY(transform.GetComponent<RectTransform>(), pos[l], 0.75f).setOnComplete(() => { stop = false; });
            }
        }

        public void Reset()
        {
            LeanTween.cancel(this.gameObject);
            transform.localPosition = new Vector3(transform.localPosition.x, defaultpos, transform.localPosition.z);

        }


        public void Init()
        {
            transform.localPosition = new Vector3(transform.localPosition.x, -250f, transform.localPosition.z);
            // Deactivating the GameObject also stops Update until EnablePanel(true) is called.
            EnablePanel(false);
        }

        public void EnablePanel(bool enable)
        {
            gameObject.SetActive(enable);
        }
    }
}
