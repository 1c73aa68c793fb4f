/*
 * Animates a roulette result in two parallel parts. A LeanTween path moves the ball along
 * ballmovePath and then into the placeholder of the winning number. Meanwhile, the SpinTheWheel
 * coroutine turns this transform through whole turns plus an item offset, following the first
 * animation curve. startRotation plays the full animation, and startRotationImmediate jumps
 * straight to the end state. The stop angle comes from gameItemNumber[temp], not from the number
 * passed in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace EuropeanRoulette2
{
    public class SpinWheelRoulette_RT : MonoBehaviour
    {
        /// <summary>
        /// Pocket numbers in wheel order; the index of a number here picks its entry in
        /// placeHolders.
        /// </summary>
        private string[] numbers = {
    "0",
    "32",
    "15",
    "19",
    "4",
    "21",
    "2",
    "25",
    "17",
    "34",
    "6",
    "27",
    "13",
    "36",
    "11",
    "30",
    "8",
    "23",
    "10",
    "5",
    "24",
    "16",
    "33",
    "1",
    "20",
    "14",
    "31",
    "9",
    "22",
    "18",
    "29",
    "7",
    "28",
    "12",
    "35",
    "3",
    "26" };
        public List<int> prize;
        public List<AnimationCurve> animationCurves;
        float anglePerItem;
        public int randomTime;
        int itemNumber;
        public int[] gameItemNumber;
        public int temp;
        float maxAngle;
        public float swNum;
        public Transform[] placeHolders;
        public Transform ball;
        public Transform[] ballmovePath;
        public bool drawGiz;
        void Start()
        {
            ball.gameObject.SetActive(false);
            // This is integer division, so with 37 prizes anglePerItem is 9, not 9.73.
            anglePerItem = 360 / prize.Count;
        }

        public bool plus = true;
        public void startRotation(string number, int wheelIndex)
        {
            try
            {
                // Result "37" is ignored here: there is no ball move and no wheel turn. A
                // non-numeric number makes int.Parse throw, which the catch below only logs.
                if (number != "37")
                {
                    List<Vector3> listV = new List<Vector3>();
                    ball.SetParent(this.transform.parent);
                    ball.SetSiblingIndex(1);
                    int winNumberIndex = 0;
                    for (int i = 0; i < numbers.Length; i++)
                    {
                        if (int.Parse(numbers[i]) == int.Parse(number))
                        {
                            winNumberIndex = i;
                        }
                    }


                    // The path runs the waypoints backwards and then forwards, so the ball travels
                    // from the last point to the first and back again.
                    for (int i = ballmovePath.Length-1; i > -1; i--)
                    {
                        listV.Add(ballmovePath[i].localPosition);
                    }
                    for (int i = 0; i < ballmovePath.Length; i++)
                    {
                        listV.Add(ballmovePath[i].localPosition);
                    }
                    Debug.Log(number + " " + listV.Count + " "+ gameObject.name);
                    Vector3[] v = listV.ToArray();
                    LTBezierPath goPath = new LTBezierPath(v);
                    ball.gameObject.SetActive(true);
                    // The ball runs five one-second laps of the path. Then it is reparented to the
                    // winning pocket and eased to the pocket's centre over one second.
                    LeanTween.moveLocal(ball.gameObject, goPath.pts, 1f).setOrientToPath(false).setRepeat(5).setOnComplete(() =>
                    {
                        Debug.Log("Ball Spin Done");
                        LeanTween.cancel(ball.gameObject);
                        ball.gameObject.SetActive(true);
                        ball.SetParent(placeHolders[winNumberIndex]);
                        LeanTween.moveLocal(ball.gameObject, new Vector3(0, 0, 0), 1f).setOnComplete(() =>
                        {
                            ball.localPosition = new Vector3(0, 0, 0);
                        });
                    });

                    // Example: randomTime 3, itemNumber 4, anglePerItem 9. The plus direction
                    // gives 3 × 360 + 36 = 1116 degrees, and the minus direction gives −1080 + 36
                    // = −1044.
                    itemNumber = gameItemNumber[temp];
                    if (plus)
                        maxAngle = 360 * randomTime + itemNumber * anglePerItem;
                    else
                        maxAngle = -360 * randomTime + itemNumber * anglePerItem;
                    StartCoroutine(SpinTheWheel(swNum * randomTime, maxAngle, number, wheelIndex));
                }
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }

        }
        /// <summary>
        /// Sets the final state without animation: the ball goes straight into its pocket, and the
        /// wheel is placed at once because a zero duration skips SpinTheWheel's loop. The wheel
        /// target here is two items short of the animated one.
        /// </summary>
        public void startRotationImmediate(string number, int wheelIndex)
        {
            int winNumberIndex = 0;
            for (int i = 0; i < numbers.Length; i++)
            {
                if (int.Parse(numbers[i]) == int.Parse(number))
                {
                    winNumberIndex = i;
                }
            }
            itemNumber = gameItemNumber[temp];
            ball.SetParent(placeHolders[winNumberIndex]);
            ball.localPosition = Vector3.zero;
            Debug.Log(anglePerItem + " itemNumber: " + itemNumber);
            if (plus)
                maxAngle = 360 * randomTime + itemNumber * anglePerItem;
            else
                maxAngle = -360 * randomTime + itemNumber * anglePerItem;
            ball.gameObject.SetActive(true);
            StartCoroutine(SpinTheWheel(0, maxAngle + (-anglePerItem * 2), number, wheelIndex));
        }

        /// <summary>
        /// Eases from the current z angle to the absolute maxAngle over time seconds. The start
        /// angle is subtracted so that the curve scales only the remaining sweep; for example,
        /// start 30 and target 1116 give a sweep of 1086 that ends at 1116. The line after the loop
        /// sets the exact end angle, which also covers a timer that overshoots by a frame.
        /// </summary>
        IEnumerator SpinTheWheel(float time, float maxAngle, string number, int wheelIndex)
        {
            float timer = 0.0f;
            float startAngle = transform.eulerAngles.z;
            maxAngle -= startAngle;

            while (timer < time)
            {
                float angle = maxAngle * animationCurves[0].Evaluate(timer / time);
                transform.eulerAngles = new Vector3(0.0f, 0.0f, angle + startAngle);
                timer += Time.deltaTime;
                yield return 0;
            }
            transform.eulerAngles = new Vector3(0.0f, 0.0f, maxAngle + startAngle);
        }

        void OnDrawGizmos()
        {
            if (drawGiz)
            {
                for (int i = 0; i < transform.GetChild(0).childCount; i++)
                {
                }
                drawGiz = false;
            }
        }
    }
}
