/*
 * Plays a roulette spin on UI transforms. LeanTween rotates the wheel and its image, and a Ball_RT
 * is dropped in and slowed in three stages. Once the ball comes within 10 units of the pocket for
 * the lucky number, it is snapped into that pocket and the win or no-win response runs on the
 * parent GameR.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EuropeanRoulette2
{
    public class Wheel_RT : MonoBehaviour
    {
        public Transform[] placeHolders;
        public Ball_RT ball;
        GameR gameS { get { return GetComponentInParent<GameR>(); } }
        public Transform ballStartPos;
        public int target;
        public int[] numbers =
{0, 28, 9, 26, 30, 11, 7, 20, 32, 17, 5, 22, 34, 15, 3, 24, 36, 13, 1, 37, 27, 10, 25, 29, 12, 8, 19, 31, 18, 6, 21, 33, 16, 4, 23, 35, 14, 2};
        public GameObject wheelImage;
        public float distance;
        /// <summary>
        /// speed is seconds per full turn, so a larger value turns more slowly. The image's
        /// rotation is matched first so that the two stay aligned.
        /// </summary>
        public void StartWheelSpin(int speed)
        {
            wheelImage.transform.rotation = transform.rotation;
            LeanTween.rotateAroundLocal(gameObject, Vector3.back, 360, speed).setLoopType(LeanTweenType.animationCurve);
            LeanTween.rotateAroundLocal(wheelImage, Vector3.back, 360, speed).setLoopType(LeanTweenType.animationCurve);
        }
        public void StopWheelSpin()
        {
            ball.gameObject.SetActive(false);
            LeanTween.cancel(gameObject);
            LeanTween.cancel(wheelImage);
        }

        public void ResetWheel()
        {
            StopWheelSpin();
        }

        public void SpinWheelSeq1(string luckyNo, float totalWon)
        {
            StartCoroutine(startRotation(luckyNo, totalWon));
        }
        IEnumerator startRotation(string luckyNo, float totalWon)
        {
            StartWheelSpin(2);
            int lucky = int.Parse(luckyNo);
            // placeHolders is indexed by the number's value, so it must be ordered by number and
            // hold an entry for the largest result.
            Transform target_T = placeHolders[lucky];
            ball.transform.position = ballStartPos.position;
            ball.gameObject.SetActive(true);
            ball.transform.SetParent(transform);
            ball.enabled = true;
            // Three timed stages of 3, 3 and 2 seconds, each passing lower values to the ball.
            ball.SetballParameters(200, 200, 10);
            ball.gameObject.SetActive(true);
            yield return new WaitForSeconds(3);
            ball.SetballParameters(155, 155, 7);
            yield return new WaitForSeconds(3);
            ball.SetballParameters(130, 130, 5);
            yield return new WaitForSeconds(2);
            distance = Vector3.Distance(target_T.position, ball.transform.position);
            // Distance is polled once per frame; if the ball never gets within 10 units, this
            // coroutine keeps waiting.
            while (distance > 10)
            {
                distance = Vector3.Distance(target_T.position, ball.transform.position);
                yield return null;
            }
            if (totalWon > 0)
            {
                gameS.PlayMusic(GameUtil.Music.WIN);
                gameS.ShowWindialog(totalWon.ToString());
            }
            else
            {
                gameS.PlayMusic(GameUtil.Music.NO_WIN);
            }
            Debug.Log("Distance between ball and target " + Vector3.Distance(target_T.position, ball.transform.position));
            // Disabling Ball_RT stops Unity's update calls on it, so the ball keeps its snapped
            // place in the pocket. The wheel then restarts at 5 seconds per turn.
            ball.transform.SetParent(target_T);
            ball.enabled = false;
            ball.transform.localPosition = Vector3.zero;
            LeanTween.cancel(gameObject);
            LeanTween.cancel(wheelImage);
            StartWheelSpin(5);
        }
    }
}
