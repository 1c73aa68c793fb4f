using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace HR1
{
    /// <summary>
    /// The race track: the horses run from startX to finishX, the drawn horse first, and GameTez
    /// is told when the race is over.
    /// </summary>
    public class TrackController : MonoBehaviour
    {
        private GameTez gameS { get { return GetComponentInParent<GameTez>(); } }

        public Horse[] horses;
        public GameObject resultObj;
        public Text resultTxt;
        public Text countDownTxt;
        public float startX;
        public float finishX = 800f;
        public float raceTime = 5f;

        /// <summary>
        /// Stops a running race or count, so SpinComplete is not called after the game has reset.
        /// </summary>
        public void Reset()
        {
            StopAllCoroutines();
            foreach (Horse horse in horses)
            {
                MoveHorse(horse, 0);
            }
            resultObj.SetActive(false);
            countDownTxt.text = string.Empty;
        }

        /// <summary>
        /// GameTez calls this with two seconds of betting left.
        /// </summary>
        public void StartCountDown()
        {
            StartCoroutine(CountDown());
        }

        private IEnumerator CountDown()
        {
            for (int i = 2; i > 0; i--)
            {
                countDownTxt.text = i.ToString();
                yield return new WaitForSeconds(1f);
            }
            countDownTxt.text = string.Empty;
        }

        /// <summary>
        /// luckyNo is the one-based horse number.
        /// </summary>
        public void StartRace(string luckyNo)
        {
            StartCoroutine(Race(int.Parse(luckyNo) - 1));
        }

        /// <summary>
        /// Every other horse keeps a random pace below the winner's, so the winner alone reaches the
        /// line, at raceTime.
        /// </summary>
        private IEnumerator Race(int winner)
        {
            float[] pace = new float[horses.Length];
            for (int i = 0; i < horses.Length; i++)
            {
                pace[i] = i == winner ? 1f : UnityEngine.Random.Range(0.75f, 0.95f);
            }
            for (float t = 0; t <= raceTime; t += 0.1f)
            {
                for (int i = 0; i < horses.Length; i++)
                {
                    MoveHorse(horses[i], t / raceTime * pace[i]);
                }
                yield return new WaitForSeconds(0.1f);
            }
            resultTxt.text = gameS.horselist[winner].horseName;
            resultObj.SetActive(true);
            gameS.SpinComplete();
        }

        /// <summary>
        /// Puts the horse at part of the way from start (0) to finish (1).
        /// </summary>
        private void MoveHorse(Horse horse, float part)
        {
            Vector3 pos = horse.transform.localPosition;
            horse.transform.localPosition = new Vector3(startX + (finishX - startX) * part, pos.y, pos.z);
        }
    }
}
