/*
 * Spins the roulette wheel to a target angle and runs a ball around a waypoint loop before
 * dropping it into the winning number's pocket. StartRotation starts both animations. StopBall
 * cuts them short by snapping the wheel through startRotationImmediate and putting the ball
 * straight into its pocket. The pocket comes from the number's index in numbers, while the wheel's
 * angle comes from gameItemNumber[temp].
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Aptitude;
using System.Linq;

namespace RT3
{
    public class SpinWheelRoulette_RT3 : MonoBehaviour
    {

        public List<int> prize;
        public List<AnimationCurve> animationCurves;

        private float anglePerItem;

        public bool plus = true;
        private int itemNumber;
        public int[] gameItemNumber;
        /// <summary>
        /// Pocket order around the wheel; an entry's index is the placeHolders slot for that
        /// number.
        /// </summary>
        string[] numbers = { "0", "32", "15", "19", "4", "21", "2", "25", "17", "34", "6", "27", "13", "36", "11", "30", "8", "23", "10", "5", "24", "16", "33", "1", "20", "14", "31", "9", "22", "18", "29", "7", "28", "12", "35", "3", "26" };
        public int temp;
        private float maxAngle;

        // Speed in seconds
        public float swNum;
        public Transform[] placeHolders;
        public Transform ball;
        public Transform[] ballmovePath;

        IEnumerator startSpin;
        private void Start()
        {
            ball.gameObject.SetActive(false);
            // Both operands are ints, so the result is truncated: 37 prizes give 9 degrees.
            anglePerItem = 360 / prize.Count;
        }

        public int randomTime;

        public void StartRotation(string number, int wheelIndex)
        {
            try
            {

                // For "37" neither the ball nor the wheel moves. A non-numeric number makes
                // int.Parse throw, and the catch below logs it.
                if (number != "37")
                {
                    List<Vector3> vecs = new List<Vector3>();
                    ball.SetParent(transform.parent);
                    ball.SetSiblingIndex(1);
                    int winNumberIndex = 0;
                    for (int a = 0; a < numbers.Length; a++)
                    {
                        // If no entry matches, winNumberIndex stays 0 and the ball goes to the
                        // first slot.
                        if (int.Parse(numbers[a]) == int.Parse(number))
                        {
                            winNumberIndex = a;
                        }
                    }

                    // The path runs the waypoints backwards and then forwards, so each 0.95 s pass
                    // goes out and back. After 8 repeats the ball moves into the winning pocket
                    // over 1 s.
                    for (int b = ballmovePath.Length - 1; b > -1; b--)
                    {
                        vecs.Add(ballmovePath[b].localPosition);
                    }
                    for (int b = 0; b < ballmovePath.Length; b++)
                    {
                        vecs.Add(ballmovePath[b].localPosition);
                    }
                    Vector3[] vec = vecs.ToArray();
                    LTBezierPath ltbez = new LTBezierPath(vec);
                    ball.gameObject.SetActive(true);
                    LeanTween.moveLocal(ball.gameObject, ltbez.pts, 0.95f).setOrientToPath(false).setRepeat(8).setOnComplete(() =>
                   {
                       Debug.Log("Ball Spin Done");
                       LeanTween.cancel(ball.gameObject);
                       ball.gameObject.SetActive(true);
                       ball.SetParent(placeHolders[winNumberIndex]);
                       LeanTween.moveLocal(ball.gameObject, new Vector3(0f, 0f, 0f), 1f).setOnComplete(() => { ball.localPosition = new Vector3(0f, 0f, 0f); });

                   });

                    // E.g. randomTime 3, itemNumber 5 and anglePerItem 9 give 1080 + 45 = 1125
                    // degrees when plus is set, otherwise -1080 + 45 = -1035.
                    itemNumber = gameItemNumber[temp];
                    if (plus)
                        maxAngle = 360 * randomTime + (itemNumber * anglePerItem);
                    else
                        maxAngle = -360 * randomTime + (itemNumber * anglePerItem);

                    startSpin = SpinTheWheel(swNum * randomTime, maxAngle, number, wheelIndex);
                    StartCoroutine(startSpin);
                }
            }
            catch(Exception e)
            {
                Debug.Log(e);
            }
            
        }

        /// <summary>
        /// Moves the ball to its local origin in 0.2 s. After that move, the running spin coroutine
        /// is stopped, the wheel jumps to its final angle and the ball is placed in the winning
        /// pocket.
        /// </summary>
        internal void StopBall(string luckyNum)
        {
            Debug.Log("Cancel tween");
            LeanTween.cancel(ball.gameObject);
            LeanTween.moveLocal(ball.gameObject, new Vector3(0f, 0f, 0f), .2f).setOnComplete(() =>
            {
                int winNumberIndex = 0;
                for (int a = 0; a < numbers.Length; a++)
                {
                    if (int.Parse(numbers[a]) == int.Parse(luckyNum))
                    {
                        winNumberIndex = a;
                    }
                }

                if (startSpin != null)
                {
                    StopCoroutine(startSpin);
                }
                startRotationImmediate(luckyNum, 0);
                LeanTween.cancel(ball.gameObject);
                ball.gameObject.SetActive(true);
                ball.SetParent(placeHolders[winNumberIndex]);
                ball.localPosition = new Vector3(0f, 0f, 0f);
                ball.localRotation = new Quaternion(0f, 0f, 0f, 0f);
            });
        }

        public void startRotationImmediate(string number, int wheelIndex)
        {

            itemNumber = gameItemNumber[temp];
            if (plus)
                maxAngle = 360 * randomTime + (itemNumber * anglePerItem);
            else
                maxAngle = -360 * randomTime + (itemNumber * anglePerItem);

            startSpin = SpinTheWheel(0, maxAngle, number, wheelIndex);
            StartCoroutine(startSpin);
        }

        /// <summary>
        /// Eases from the current z angle to the absolute angle maxAngle along animationCurves[0];
        /// maxAngle is made relative first so the wheel ends exactly there. With a time of 0 the
        /// loop is skipped and the angle is set at once.
        /// </summary>
        private IEnumerator SpinTheWheel(float time, float maxAngle, string number, int wheelIndex)
        {
            float timer = 0;
            float startAngle = transform.eulerAngles.z;
            maxAngle = maxAngle - startAngle;

            while (timer < time)
            {
                float angle = maxAngle * animationCurves[0].Evaluate(timer / time);
                transform.eulerAngles = new Vector3(0, 0, angle + startAngle);
                timer += Time.deltaTime;
                yield return 0;
            }

            transform.eulerAngles = new Vector3(0, 0, maxAngle + startAngle);
        }

    }
}
