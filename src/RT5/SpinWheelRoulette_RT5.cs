/*
 * Animates a roulette wheel and its ball for a drawn number. startRotation finds the number's slot
 * in the wheel-order numbers table, tweens the ball along ballmovePath with LeanTween and then
 * eases it into the matching placeHolder. Meanwhile the SpinTheWheel coroutine turns the wheel to
 * an angle built from gameItemNumber[temp]. StopBall cuts both animations short, snapping the
 * wheel through startRotationImmediate and parking the ball in its slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RT5
{
    public class SpinWheelRoulette_RT5 : MonoBehaviour
    {
        /// <summary>
        /// Direction of the spin: clockwise when true
        /// </summary>
        public bool plus = true;

        /// <summary>
        /// Wheel items, their count gives the angle per item
        /// </summary>
        public List<int> prize;

        public List<AnimationCurve> animationCurves;

        /// <summary>
        /// Angle that belongs to one item: 360 / item count
        /// </summary>
        private float anglePerItem;

        /// <summary>
        /// Number of rounds
        /// </summary>
        public int randomTime;

        /// <summary>
        /// Index of the item the wheel stops at
        /// </summary>
        private int itemNumber;

        public int[] gameItemNumber;
        /// <summary>
        /// Numbers in wheel order; a number's position in this array is the index into placeHolders
        /// used for it.
        /// </summary>
        string[] numbers = new string[] { "0","32","15","19","4","21","2","25","17","34","6","27","13","36","11","30","8","23","10","5","24","16","33","1","20","14","31","9","22","18","29","7","28","12","35","3","26" };

        
        public int temp;
        /// <summary>
        /// Final Value = rounds * 360 + item number * angle per item;
        /// </summary>
        private float maxAngle;

        public float swNum;
        public Transform[] placeHolders;

        public Transform ball;
        public Transform[] ballmovePath;

        IEnumerator startSpin;

        // Start is called before the first frame update
        void Start()
        {
            ball.gameObject.SetActive(false);
            // Integer division: with 37 entries in prize this gives 9, not 9.73. An empty prize
            // list throws here.
            anglePerItem = 360 / prize.Count;
        }


        public void startRotation(string number, int wheelIndex)
        {
            try
            {
                // "37" is skipped entirely, so neither the ball nor the wheel moves for it.
                if (number != "37")
                {
                    List<Vector3> outputMovement = new List<Vector3>();

                    ball.SetParent(transform.parent);
                    ball.SetSiblingIndex(1);


                    int winNumberIndex = 0;

                    // Compares as integers, so "05" still matches "5". An unknown number leaves
                    // the index at 0, and a non-numeric one throws and lands in the catch below.
                    for (int i = 0; i < numbers.Length; i++)
                    {
                        if (int.Parse(numbers[i]) == int.Parse(number))
                        {
                            winNumberIndex = i;
                        }
                    }

                    // The path runs from the last waypoint back to the first and then out to the
                    // last again, so each repeat leaves the ball where the next one starts.
                    for (int i = ballmovePath.Length - 1; i > -1; i--)
                    {
                        outputMovement.Add(ballmovePath[i].localPosition);
                    }

                    for (int i = 0; i < ballmovePath.Length; i++)
                    {
                        outputMovement.Add(ballmovePath[i].localPosition);
                    }

                    Debug.Log(number + " " + outputMovement.Count + " " + gameObject.name);

                    Vector3[] ballPaths = outputMovement.ToArray();

                
                    LTBezierPath pathBall = new LTBezierPath(ballPaths);

                    ball.gameObject.SetActive(true);
                    // Eight passes of 0.95 s each. On completion the handler reparents the ball to
                    // its slot and eases it to the slot's origin over 1 s.
                    LeanTween.moveLocal(ball.gameObject, pathBall.pts, 0.95f).setOrientToPath(false)
                        .setRepeat(8/*fixed rounds*/).setOnComplete(() =>
                        {
                            Debug.Log("Ball Spin Done");
                            LeanTween.cancel(ball.gameObject);
                            ball.gameObject.SetActive(true);

                            ball.SetParent(placeHolders[winNumberIndex]);
                            LeanTween.moveLocal(ball.gameObject, new Vector3(0, 0, 0), 1f).setOnComplete((() =>
                            {
                                ball.localPosition = new Vector3(0, 0, 0);
                            }));
                        });


                    // The target angle comes from gameItemNumber[temp], not from the drawn number.
                    // Example: randomTime 5, itemNumber 3 and anglePerItem 9 give 1827 clockwise,
                    // or -1773 otherwise.
                    itemNumber = gameItemNumber[temp];
                    if (plus)
                    {
                        maxAngle = 360 * randomTime + itemNumber * anglePerItem;
                    }
                    else
                    {
                        maxAngle = -360 * randomTime + itemNumber * anglePerItem;
                    }


                    // Duration is swNum * randomTime seconds; the coroutine is kept in startSpin
                    // so StopBall can stop it.
                    startSpin = SpinTheWheel(swNum * randomTime, maxAngle, number, wheelIndex);
                    StartCoroutine(startSpin);
                }
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }

        internal void StopBall(string luckyNum)
        {
            Debug.Log("Cancel tween");
            LeanTween.cancel(ball.gameObject);
            // The slot lookup, wheel snap and ball parenting all wait until the ball has taken 0.2
            // s to reach its parent's origin.
            LeanTween.moveLocal(ball.gameObject, new Vector3(0, 0, 0), .2f).setOnComplete(() =>
            {
                int winNumberIndex = 0;

                for (int i = 0; i < numbers.Length; i++)
                {
                    if (int.Parse(numbers[i]) == int.Parse(luckyNum))
                    {
                        winNumberIndex = i;
                    }
                }

                if (startSpin != null)
                {
                    StopCoroutine(startSpin);
                }

                // Stopping the running coroutine first keeps two coroutines from writing the wheel
                // angle at once; the immediate version then jumps straight to the final angle.
                startRotationImmediate(luckyNum, 0);


                LeanTween.cancel(ball.gameObject);
                ball.gameObject.SetActive(true);

                ball.SetParent(placeHolders[winNumberIndex]);

                ball.localPosition = new Vector3(0, 0, 0);
                ball.localRotation = new Quaternion(0, 0, 0, 0);
            });
        }

        public void startRotationImmediate(string number, int wheelIndex)
        {
            itemNumber = gameItemNumber[temp];
            Debug.Log("itemNumber: " + itemNumber);
            if (plus)
            {
                maxAngle = 360 * randomTime + itemNumber * anglePerItem;
            }
            else
            {
                maxAngle = -360 * randomTime + itemNumber * anglePerItem;
            }


            // A duration of 0 skips the animation loop in SpinTheWheel, so the wheel is set to its
            // final angle at once.
            startSpin = SpinTheWheel(0, maxAngle, number, wheelIndex);
            StartCoroutine(startSpin);
        }


        IEnumerator SpinTheWheel(float time, float maxAngle, string number, int wheelIndex)
        {
            float timer = 0.0f;
            float startAngle = transform.eulerAngles.z;
            // Makes maxAngle relative to the current angle, which eulerAngles reports between 0
            // and 360. The curve then scales only the remaining turn, and the last line lands
            // exactly on the requested angle.
            maxAngle -= startAngle;

            // animationCurves[0] is sampled from 0 up to just under 1 over time seconds, one step
            // per frame.
            while (timer < time)
            {
                float angle = maxAngle * animationCurves[0].Evaluate(timer / time);
                transform.eulerAngles = new Vector3(0.0f, 0.0f, angle + startAngle);
                timer += Time.deltaTime;
                yield return 0;
            }

            transform.eulerAngles = new Vector3(0.0f, 0.0f, maxAngle + startAngle);
        }
    }
}
