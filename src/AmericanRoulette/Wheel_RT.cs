/*
 * Drives a wheel and its separate image through endless LeanTween turns and runs a ball-landing
 * sequence. The sequence slows the ball in three timed stages, waits for it to reach the lucky
 * number's placeholder, plays the win or no-win sound through the parent GameR and seats the ball
 * there. SpinWheelSeq1 starts the sequence; StopWheelSpin and ResetWheel hide the ball and cancel
 * both tweens.
 */
using GameUtil;
using System.Collections;
using UnityEngine;

namespace AmericanRoulette
{
    public class Wheel_RT : MonoBehaviour
    {
        public Transform[] placeHolders;
        public Ball_RT ball;
        public Transform ballStartPos;
        public int target;
        public int[] numbers = new int[] { 0, 28, 9, 26, 30, 11, 7, 20, 32, 17, 5, 22, 34, 15, 3, 24, 36, 13, 1, 37, 27, 10, 25, 29, 12, 8, 19, 31, 18, 6,
            21, 33, 16, 4, 23, 35, 14, 2 };
        public GameObject wheelImage;
        public float distance;

        public bool copyValues = false;



        GameR gameS { get { return GetComponentInParent<GameR>(); } }
        public void StartWheelSpin(int speed)
        {
            // Aligns the image with the wheel so both turn in step; each completes 360 degrees
            // every speed seconds and loops.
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
            // placeHolders is indexed by the number itself, so "00" parses as 0 and uses
            // placeholder 0; the numbers array is not consulted.
            Transform target_T = placeHolders[lucky];
            ball.transform.position = ballStartPos.position;
            ball.gameObject.SetActive(true);
            ball.transform.SetParent(transform);


            ball.enabled = true;
            // Three stages lasting 3, 3 and 2 seconds with falling parameter values, after which
            // the ball keeps its last settings.
            ball.SetballParameters(200f, 200f, 10f);
            ball.gameObject.SetActive(true);
            yield return new WaitForSeconds(3f);
            ball.SetballParameters(155f, 155f, 7f);
            yield return new WaitForSeconds(3f);
            ball.SetballParameters(130f, 130f, 5f);
            yield return new WaitForSeconds(2f);
            distance = Vector3.Distance(target_T.position, ball.transform.position);
            // There is no timeout: the coroutine keeps waiting until the ball comes within 10
            // units of the target.
            while (distance > 10)
            {
                distance = Vector3.Distance(target_T.position, ball.transform.position);
                yield return null;
            }
            if (totalWon > 0)
            {
                gameS.PlayMusic(Music.WIN);
                gameS.ShowWindialog(totalWon.ToString());
            }
            else
            {
                gameS.PlayMusic(Music.NO_WIN);
            }
            Debug.Log("Distance between ball and target " + Vector3.Distance(target_T.position, ball.transform.position));
            ball.transform.SetParent(target_T);
            // Disabling the ball component stops its per-frame updates before it is seated at
            // local zero; the wheel then resumes at a slower 5-second turn.
            ball.enabled = false;
            ball.transform.localPosition = Vector3.zero;
            LeanTween.cancel(gameObject);
            LeanTween.cancel(wheelImage);
            StartWheelSpin(5);
        }

        private void OnDrawGizmos()
        {
            if (copyValues)
            {
                EuropeanRoulette2.Wheel_RT rAC = gameObject.AddComponent<EuropeanRoulette2.Wheel_RT>();
                rAC.placeHolders = placeHolders;
                rAC.ballStartPos = ballStartPos;
                rAC.target = target;
                rAC.numbers = numbers;
                rAC.wheelImage = wheelImage;
                rAC.distance = distance;

                copyValues = false;
            }
        }

    }
}
