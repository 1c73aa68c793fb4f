/*
 * Animates a roulette round. startRotation sets the wheel and its image turning, puts the ball
 * into orbit on the wheel, and waits five seconds. It then waits each frame until the ball is
 * within 30 units of the placeholder for the lucky number. At that point it plays the win or
 * no-win sound, drops the ball into that placeholder and stops the wheel.
 */
using System.Collections;
using UnityEngine;
namespace RT4
{
    public class Wheel_RT4 : MonoBehaviour
    {
        /// <summary>
        /// Indexed directly by the parsed result number, so entry n must be the pocket for number
        /// n.
        /// </summary>
        public Transform[] placeHolders;

        public Ball_RT4 ball;
        public int target;
        public GameObject wheelImage;

        public float distance;
        int[] numbers = new int[] { 0, 28, 9, 26, 30, 11, 7, 20, 32, 17, 5, 22, 34, 15, 3, 24, 36, 13, 1, 37, 27, 10, 25, 29, 12, 8, 19, 31, 18, 6, 21, 33, 16, 4, 23, 35, 14, 2 };
        
        GameR4 gameS { get { return GetComponentInParent<GameR4>(); } }

        public void StartWheelSpin(int speed)
        {
            // Matches the image's rotation to this object's before both start turning at the same
            // rate, so the two stay aligned.
            wheelImage.transform.rotation = transform.rotation;

            // Each loop turns 360 degrees over speed seconds and repeats until StopWheelSpin
            // cancels the tweens.
            LeanTween.rotateAroundLocal(gameObject, Vector3.forward, 360f, speed).setLoopType(LeanTweenType.animationCurve);
            LeanTween.rotateAroundLocal(wheelImage, Vector3.forward, 360f, speed).setLoopType(LeanTweenType.animationCurve);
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
        /// <summary>
        /// Stops the orbit and places the ball at placeholder num's local position, which lines up
        /// only if the ball and placeholder share a parent.
        /// </summary>
        public void SetBallToPos(int num)
        {
            ball.spin = false;
            ball.gameObject.SetActive(true);
            ball.transform.localPosition = placeHolders[num].localPosition;

        }
        public void SpinWheelSeq1(string luckyNo, float totalWon)
        {
            StartCoroutine(startRotation(luckyNo,totalWon));
        }
        IEnumerator startRotation(string luckyNo, float totalWon)
        {
            StartWheelSpin(7);
            // int.Parse throws on a non-numeric result, and the value must be a valid placeholder
            // index.
            int lucky =  int.Parse(luckyNo);
            var target_T = placeHolders[lucky];
            ball.gameObject.SetActive(true);
            ball.spin = true;

            // Parenting the ball to the spinning wheel makes its orbit relative to the wheel's
            // rotation.
            ball.transform.SetParent(transform);
            ball.enabled = true;
            // Orbit radius 180 on both axes, at 7.5 radians per second.
            ball.SetballParameters(180, 180, 7.5f);

            ball.gameObject.SetActive(true);
            // Together with the next wait, the ball orbits for five seconds before the distance
            // check begins.
            yield return new WaitForSeconds(3f);

            yield return new WaitForSeconds(2.0f);


            distance = Vector3.Distance(target_T.position, ball.transform.position);
            // Checked once per frame in world units, so the ball lands only when its orbit passes
            // near the target.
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
            Debug.Log("Distance between ball and target " + Vector3.Distance(target_T.position, ball.transform.position));
            // Reparenting and zeroing the local position locks the ball into the pocket. Disabling
            // the component stops its Update from moving it further.
            ball.transform.SetParent(target_T);
            ball.enabled = false;
            ball.transform.localPosition = Vector3.zero;
            StopWheelSpin();
        }
        internal void Reset()
        {
        }
    }
}
