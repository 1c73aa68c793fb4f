using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace JM1
{
    /// <summary>
    /// The die: it tumbles for rollTime showing random faces, settles on the drawn number and tells
    /// GameJM the roll is over.
    /// </summary>
    public class DiceController : MonoBehaviour
    {
        private GameJM gameS { get { return GetComponentInParent<GameJM>(); } }

        public Transform dice;
        public Text faceTxt;
        public float rollTime = 3f;

        /// <summary>
        /// Also stops a running roll, so SpinComplete is not called after the game has reset.
        /// </summary>
        public void ResetDicePos()
        {
            StopAllCoroutines();
            dice.eulerAngles = Vector3.zero;
            faceTxt.text = string.Empty;
        }

        public void StartRollDice(string luckyNo)
        {
            StartCoroutine(RollDice(luckyNo));
        }

        private IEnumerator RollDice(string luckyNo)
        {
            gameS.audioManager.StartWheelSpin();
            for (float t = 0; t < rollTime; t += 0.1f)
            {
                dice.eulerAngles = new Vector3(0, 0, dice.eulerAngles.z + 72);
                faceTxt.text = UnityEngine.Random.Range(0, 10).ToString();
                yield return new WaitForSeconds(0.1f);
            }
            dice.eulerAngles = Vector3.zero;
            faceTxt.text = luckyNo;
            gameS.audioManager.StopWheelSpin();
            gameS.SpinComplete();
        }
    }
}
