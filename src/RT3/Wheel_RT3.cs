/*
 * Runs one spin sequence. The wheel and its image turn while the ball circles, and the ball's
 * orbit is narrowed and slowed in steps. Once the ball nears the lucky number's placeholder, the
 * win or no-win sound plays, the spin script stops its ball, and the ball is parented to that
 * placeholder.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RT3
{
    public class Wheel_RT3 : MonoBehaviour
    {
        public Transform[] placeHolders;
        public Ball_RT3 ball;
        public int target;
        public GameObject wheelImage;
        public float distance;

        int[] numbers = { 0, 32, 15, 19, 4, 21, 2, 25, 17, 34, 6, 27, 13, 36, 11, 30, 8, 23, 10, 5, 24, 16, 33, 1, 20, 14, 31, 9, 22, 18, 29, 7, 28, 12, 35, 3, 26 };

        GameR3 gameS { get { return GetComponentInParent<GameR3>(); } }
        public void StartWheelSpin(int speed)
        {
            // The image is aligned with the wheel first so both rotate in step; each call turns
            // them 360 degrees over speed seconds.
            wheelImage.transform.rotation = transform.rotation;
            LeanTween.rotateAroundLocal(gameObject, Vector3.back, 360, speed).setLoopType(LeanTweenType.clamp);
            LeanTween.rotateAroundLocal(wheelImage, Vector3.back, 360, speed).setLoopType(LeanTweenType.clamp);
        }

        public void StopWheelSpin()
        {
            LeanTween.cancel(gameObject);
            LeanTween.cancel(wheelImage);
        }

        public void ResetWheel()
        {
            StopWheelSpin();
        }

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

        IEnumerator startRotation(string luckyNo, float totalWon)
        {
            StartWheelSpin(8);

            int lucky = int.Parse(luckyNo);
            // Here placeHolders is indexed by the number's value, not by wheel order; a number
            // outside the array throws.
            Transform target_T = placeHolders[lucky];

            ball.gameObject.SetActive(true);

            ball.spin = true;
            ball.transform.SetParent(transform);
            ball.enabled = true;
            ball.SetballParameters(-150, -150, 6);
            ball.gameObject.SetActive(true);


            yield return new WaitForSeconds(3);
            ball.SetballParameters(-130, -130, 5);

            yield return new WaitForSeconds(2.5f);
            ball.SetballParameters(-130, -130, 4);
            distance = Vector3.Distance(target_T.position, ball.transform.position);

            // This loop has no time limit, so the rest of the sequence runs only after the ball
            // comes within 40 units of the target.
            while (distance > 40f)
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
            Debug.Log("Distance between ball and target " + Vector3.Distance(target_T.position, ball.transform.position));
            gameS.spinScriptCS.StopBall(luckyNo);
            ball.transform.SetParent(target_T);
            ball.enabled = false;
            ball.transform.localPosition = Vector3.zero;
            // After the ball is placed, the wheel is restarted for another 8-second turn.
            StopWheelSpin();
            StartWheelSpin(8);
        }

        internal void Reset()
        {

        }
    }
}
