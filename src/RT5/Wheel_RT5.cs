/*
 * Runs one spin sequence. SpinWheelSeq1 starts a coroutine that spins the wheel and its image with
 * LeanTween and changes the ball's parameters in timed stages. It then waits until the ball comes
 * within 30 units of the lucky number's placeholder and plays the win or no-win sound through
 * GameR5. Finally it has GameR5's spinScriptCS stop its ball, parks this ball in the slot and
 * restarts the wheel spin.
 */
using RT5;
using UnityEngine;

namespace RT5
{
    public class Wheel_RT5 : MonoBehaviour
    {
        /// <summary>
        /// Postions in which the ball should land into
        /// </summary>
        public Transform[] placeHolders;

        public Ball_RT5 ball;
        public int target;
        public GameObject wheelImage;

        public float distance;

        GameR5 gameS
        {
            get { return GetComponentInParent<GameR5>(); }
        }

        int[] numbers = new int[37]
        {
            0, 32, 15, 19, 4, 21, 2, 25, 17, 34, 6, 27, 13, 36, 11, 30, 8, 23, 10, 5, 24, 16, 33, 1, 20, 14, 31, 9, 22,
            18, 29, 7, 28, 12, 35, 3, 26
        };

        /// <summary>
        /// Start rotating the wheel
        /// </summary>
        /// <param name="speed">speed with which wheel should spin</param>
        public void StartWheelSpin(int speed)
        {
            // Aligns the image with this object before both start, so they turn together. speed is
            // the seconds per 360-degree turn, so a larger value spins slower.
            wheelImage.transform.rotation = transform.rotation;
            LeanTween.rotateAroundLocal(gameObject, Vector3.back, 360, speed).setLoopType(LeanTweenType.animationCurve);
            LeanTween.rotateAroundLocal(wheelImage, Vector3.back, 360, speed).setLoopType(LeanTweenType.animationCurve);
        }

        /// <summary>
        /// Stop the wheel from rotating
        /// </summary>
        public void StopWheelSpin()
        {
            LeanTween.cancel(gameObject);
            LeanTween.cancel(wheelImage);
        }

        /// <summary>
        /// Reset the wheel
        /// </summary>
        public void ResetWheel()
        {
            StopWheelSpin();
        }

        /// <summary>
        /// Sets the ball to a particular position
        /// </summary>
        /// <param name="num"></param>
        public void SetBallToPos(int num)
        {
            ball.spin = false;
            ball.gameObject.SetActive(true);
            ball.transform.localPosition = placeHolders[num].localPosition;
        }


        public void SpinWheelSeq1(string luckyNo, float totalWon)
        {
            StartCoroutine(startRotation(luckyNo, totalWon));
        }

        private System.Collections.IEnumerator startRotation(string luckyNo, float totalWon)
        {
            StartWheelSpin(8);
            int lucky = int.Parse(luckyNo);
            // placeHolders is indexed directly by the parsed lucky number; the numbers table is
            // not consulted. A non-numeric string throws in int.Parse.
            Transform target_T = placeHolders[lucky];
            ball.gameObject.SetActive(true);
            ball.spin = true;
            ball.transform.SetParent(transform);
            ball.enabled = true;
            // The ball's parameters are changed at 0, 3 and 5.5 seconds after the spin starts.
            ball.SetballParameters(-150, -150, 6f);
            ball.gameObject.SetActive(true);

            yield return new WaitForSeconds(3);

            ball.SetballParameters(-130, -130, 5);

            yield return new WaitForSeconds(2.5f);

            ball.SetballParameters(130, 130, 4);

            // Polls the world-space distance once per frame. If the ball never comes within 30
            // units, the coroutine keeps waiting and nothing after the loop runs.
            distance = Vector3.Distance(target_T.position, ball.transform.position);

            while (distance > 30f)
            {
                distance = Vector3.Distance(target_T.position, ball.transform.position);
                yield return null;
            }

            if (totalWon > 0)
            {
                gameS.PlayMusic(GameUtil.Music.WIN);
            }
            else
            {
                gameS.PlayMusic(GameUtil.Music.NO_WIN);
            }


            Debug.Log("Distance between ball and target " +
                      Vector3.Distance(target_T.position, ball.transform.position));
            gameS.spinScriptCS.StopBall(luckyNo);
            ball.transform.SetParent(target_T);
            ball.enabled = false;
            ball.transform.localPosition = Vector3.zero;
            // Stopping and then restarting an 8-second spin keeps the wheel turning with the ball
            // parked in its slot.
            StopWheelSpin();
            StartWheelSpin(8);
        }

        internal void Reset()
        {
        }
    }
}
