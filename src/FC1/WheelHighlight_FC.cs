using UnityEngine;

namespace FC1
{
    /// <summary>
    /// The marker over the winning pocket of a wheel and the glow behind it.
    /// </summary>
    public class WheelHighlight_FC : MonoBehaviour
    {
        public GameObject HighLightBG;

        public void PlayHighlightAnim()
        {
            gameObject.SetActive(true);
            GetComponent<Animator>().enabled = true;
            GetComponent<Animator>().Play("Highlight");
        }

        public void ResetResult()
        {
            GetComponent<Animator>().enabled = false;
            HighLightBG.SetActive(false);
            gameObject.SetActive(false);
        }
    }
}
