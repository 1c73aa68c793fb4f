/*
 * Animates the roulette wheel and ball for one spin. StartWheelSpin loops rotation tweens on this
 * object and on wheelImage. startRotation sets the ball orbiting, waits five seconds, then waits
 * until the ball is close to the placeholder for the winning number. It then plays the win or
 * no-win sound, parks the ball on that placeholder and stops the wheel. SetBallToPos puts the ball
 * straight onto a number's placeholder without animating.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RT2
{
	public class Wheel_RT2 : MonoBehaviour
    {
		int[] numbers = new int[37] {0,32,15,19,4,21,2,25,17,34,6,27,13,36,11,30,8,23,10,5,24,16,33,1,20,14,31,
			9,22,18,29,7,28,12,35,3,26};

		/// <summary>
		/// Indexed by the result number, so entry n must be the pocket for number n.
		/// </summary>
		public Transform[] placeHolders;


		public Ball_RT2 ball;
		public int target;
		public GameObject wheelImage;
		public float distance;
		GameR2 gameS
		{
			get
			{
				return GetComponentInParent<GameR2>();
			}
		}

		public void StartWheelSpin(int speed)
		{
			// Matches wheelImage to this transform before both tweens start so they turn in step.
			// speed is the tween's time for one full turn.
			wheelImage.transform.rotation = transform.rotation;
			LeanTween.rotateAroundLocal(gameObject, Vector3.forward, 360, speed).setLoopType(LeanTweenType.animationCurve);
			LeanTween.rotateAroundLocal(wheelImage, Vector3.forward, 360, speed).setLoopType(LeanTweenType.animationCurve);
		}

		public void StopWheelSpin()
		{
			LeanTween.cancel(gameObject);
			LeanTween.cancel(wheelImage);
		}

		public void ResetWheel()
		{
			StopWheelSpin();
			Reset();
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
			StartWheelSpin(2);
			int lucky = int.Parse(luckyNo);
			Transform target_T = placeHolders[lucky];
			ball.gameObject.SetActive(true);
			ball.spin = true;
			ball.transform.SetParent(this.transform);
			ball.enabled = true;
			ball.SetballParameters(-200, -200, 7.5f);
			ball.gameObject.SetActive(true);

			yield return new WaitForSeconds(3f);

			yield return new WaitForSeconds(2);

			// Polls every frame until the ball is within 20 world units of the target pocket.
			distance = Vector3.Distance(target_T.position, ball.transform.position);
			while (distance > 20)
			{
				distance = Vector3.Distance(target_T.position, ball.transform.position);
				yield return null;
			}

			if(totalWon > 0)
			{
				gameS.PlayMusic(GameUtil.Music.WIN);
			}
			else
			{
				gameS.PlayMusic(GameUtil.Music.NO_WIN);
			}

			Debug.Log("Distance between ball and target " + Vector3.Distance(target_T.position, ball.transform.position));
			// Parenting the ball to the pocket and zeroing its local position snaps it onto the
			// pocket and makes it turn with the wheel. The ball component is disabled just before.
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
