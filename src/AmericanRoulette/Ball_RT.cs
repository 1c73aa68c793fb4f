/*
 * Moves the ball along an ellipse around its parent's origin each frame. counter advances by
 * speedBall radians per second, and its cosine and sine, scaled by width and height, give the
 * local position.
 */
using UnityEngine;

namespace AmericanRoulette
{
	public class Ball_RT : MonoBehaviour {
		public float speedBall = 5.0f;	
		public float width=200;
		public float height=200;


		private float counter = 0;
		public bool copyValues = false;

		public void SetballParameters(float w,float h,float s)
		{
			width=w;
			height=h;
			speedBall=s;
		}

		void Update () {
			// At speedBall 5, one lap of 2π takes about 1.26 seconds.
			counter += Time.deltaTime * speedBall;

			var x = Mathf.Cos(counter) * width;
			var y = Mathf.Sin(counter) * height;
			var z = 0.0f;
			transform.localPosition=new Vector3 (x, y, z);

		}

		void OnDrawGizmos()
		{
			if(copyValues)
			{
				EuropeanRoulette2.Ball_RT newSkin = gameObject.AddComponent<EuropeanRoulette2.Ball_RT> ();
				newSkin.speedBall = speedBall;
				newSkin.width = width;
				newSkin.height = height;
				copyValues = false;
			}		
		}
	}
}
