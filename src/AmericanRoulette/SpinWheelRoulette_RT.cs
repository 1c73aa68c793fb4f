/*
 * Turns a roulette wheel to a target angle along an animation curve while a ball travels a path of
 * points and then settles into the winning number's pocket. startRotation animates the ball with
 * LeanTween and the wheel with the SpinTheWheel coroutine. startRotationImmediate seats the ball
 * at once and sets the wheel angle in one step. The wheel's stopping angle comes from
 * gameItemNumber[temp], randomTime and plus; the winning number picks only the ball's pocket.
 * OnDrawGizmos copies the inspector values to the EuropeanRoulette2 component when copyValues is
 * ticked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



namespace AmericanRoulette
{
    public class SpinWheelRoulette_RT : MonoBehaviour
    {
        public List<int> prize;

        public List<AnimationCurve> animationCurves;

        private float anglePerItem;
        public int randomTime;
        private int itemNumber;
        public int[] gameItemNumber;
        public int temp;

        private float maxAngle;

        public float swNum;

        /// <summary>
        /// Pocket labels in the order of placeHolders: index k names the pocket at placeHolders[k].
        /// </summary>
        string[] numbers = new string[] { "37", "27", "10", "25", "29", "12", "8", "19", "31", "18", "6", "21", "33", "16", "4", "23", "35", "14",
                                   "2", "0", "28", "9", "26", "30", "11", "7", "20", "32", "17", "5", "22", "34", "15", "3", "24", "36", "13", "1" };

        private void Start()
        {
            ball.gameObject.SetActive(false);
            // Integer division happens before the float assignment, so 38 prizes give 9 degrees,
            // not 9.47; an empty list throws DivideByZeroException.
            anglePerItem = 360 / prize.Count;
        }
        public void startRotation(string number, int wheelIndex)
        {
            try { 
                // 37 is the 00 pocket of numbers, spun and seated like any other.
                {
                    List<Vector3> ballSpinPath = new List<Vector3>();
                    ball.SetParent(transform.parent);
                    ball.SetSiblingIndex(1);
                    int winNumberIndex = 0;
                    // Both sides go through int.Parse, so a non-numeric number throws before any
                    // animation starts and is logged by the catch; an unmatched number keeps index
                    // 0.
                    for (int k = 0; k < numbers.Length; k++)
                    {
                        if (int.Parse(numbers[k]) == int.Parse(number))
                        {
                            winNumberIndex = k;                            
                        }
                    }
                    // The path runs the points in reverse and then forward, so it holds twice as
                    // many entries as ballmovePath.
                    for (int j = ballmovePath.Length - 1; j > -1; j--)
                    {
                        ballSpinPath.Add(ballmovePath[j].localPosition);                        
                    }
                    for (int j = 0; j < ballmovePath.Length; j++)
                    {
                        ballSpinPath.Add(ballmovePath[j].localPosition);                        
                    }
                    Debug.Log(number + " " + ballSpinPath.Count + " " + gameObject.name);
                    Vector3[] points = ballSpinPath.ToArray();
                    LTBezierPath ltPath = new LTBezierPath(points);
                    ball.gameObject.SetActive(true);
                    // The path tween lasts one second and repeats five times; only then is the
                    // ball reparented to its pocket and moved to local zero over another second.
                    LeanTween.moveLocal(ball.gameObject, ltPath.pts, 1f).setOrientToPath(false).setRepeat(5).setOnComplete(delegate ()
                    {
                        Debug.Log("Ball Spin Done");
                        LeanTween.cancel(ball.gameObject);
                        ball.gameObject.SetActive(true);
                        ball.SetParent(placeHolders[winNumberIndex]);
                        LeanTween.moveLocal(ball.gameObject, new Vector3(0, 0, 0), 1f).setOnComplete(delegate ()
                        {
                            ball.localPosition = new Vector3(0, 0, 0);
                        });
                    });

                    itemNumber = gameItemNumber[temp];

                    if (plus)
                    {
                        // randomTime full turns plus the item's offset: randomTime 5, itemNumber 3
                        // and 9 degrees per item give 1827 degrees, or -1773 when plus is false.
                        maxAngle = (360 * randomTime) + (itemNumber * anglePerItem);
                    }
                    else
                    {
                        maxAngle = -(360 * randomTime) + (itemNumber * anglePerItem);
                    }
                                        
                    // The spin lasts swNum × randomTime seconds and runs alongside the ball tween
                    // rather than after it.
                    StartCoroutine(SpinTheWheel((swNum * randomTime), maxAngle, number, wheelIndex));
                }
            }
            catch (System.Exception ex)
            {
                Debug.Log(ex);
            }            
        }
        /// <summary>
        /// Uses the same pocket lookup and target angle as startRotation but has no catch. The ball
        /// is seated at once, and because the time passed is 0 the wheel lands in a single step,
        /// two items short of the target.
        /// </summary>
        public void startRotationImmediate(string number, int wheelIndex)
        {
            int winNumberIndex = 0;
            for (int k = 0; k < numbers.Length; k++)
            {
                if (int.Parse(numbers[k]) == int.Parse(number))
                {
                    winNumberIndex = k;
                }
            }
            itemNumber = gameItemNumber[temp];
            ball.SetParent(placeHolders[winNumberIndex]);
            ball.localPosition = Vector3.zero;
            Debug.Log(anglePerItem + " itemNumber: " + itemNumber);
            if (plus)
            {
                maxAngle = (360 * randomTime) + (itemNumber * anglePerItem);
            }
            else
            {
                maxAngle = -(360 * randomTime) + (itemNumber * anglePerItem);
            }           
            ball.gameObject.SetActive(true);
            StartCoroutine(SpinTheWheel(0, maxAngle + -(anglePerItem * 2), number, wheelIndex));
        }

        /// <summary>
        /// maxAngle arrives as an absolute angle and becomes a delta from the current z angle,
        /// which Unity reports within 0 to 360; each frame the curve's value at the elapsed
        /// fraction scales that delta.
        /// </summary>
        private IEnumerator SpinTheWheel(float time, float maxAngle, string number, int wheelIndex)
        {
            float timer = 0.0f;
            float startAngle = transform.eulerAngles.z;
            maxAngle -= startAngle;
            while (timer < time)
            {
                float angle = maxAngle * animationCurves[0].Evaluate(timer / time);
                transform.eulerAngles = new Vector3(0.0f, 0.0f,
                    angle + startAngle);
                timer += Time.deltaTime;
                yield return 0;
            }
            // Snaps to the exact end angle, since the last frame usually stops short of the full
            // time; with time 0 this is the only step.
            transform.eulerAngles = new Vector3(0.0f, 0.0f, maxAngle + startAngle);
        }

        private void OnDrawGizmos()
        {
            if (copyValues)
            {
                EuropeanRoulette2.SpinWheelRoulette_RT rAC = gameObject.AddComponent<EuropeanRoulette2.SpinWheelRoulette_RT>();
                rAC.prize = prize;
                rAC.animationCurves = animationCurves;
                rAC.randomTime = randomTime;
                rAC.gameItemNumber = gameItemNumber;
                rAC.temp = temp;
                rAC.plus = plus;
                rAC.swNum = swNum;
                rAC.placeHolders = placeHolders;
                rAC.ball = ball;
                rAC.ballmovePath = ballmovePath;

                copyValues = false;
            }
        }

        public Transform[] placeHolders;
        public Transform ball;
        public Transform[] ballmovePath;



        public bool copyValues = false;
        public bool plus = true;
    }
}
