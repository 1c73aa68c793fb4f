/*
 * While spin is true, moves the ball along an ellipse in local space. The angle counter grows by
 * speedBall radians per second, and the position is (cos·width, sin·height); for example, at π/2
 * with height 200 it is (0, 200).
 */
using UnityEngine;

namespace RT3
{
	public class Ball_RT3 : MonoBehaviour
    {

		float counter;
		public bool spin;
		public float speedBall = 5, width = 200, height = 200;

		/// <summary>
		/// Does not reset counter, so the ball continues from its current angle.
		/// </summary>
		public void SetballParameters(float w, float h, float s)
		{
			width = w;
			height = h;
			speedBall = s;

		}
		private void Update()
		{
			if (spin)
			{
				counter += Time.deltaTime * speedBall;
				float x = Mathf.Cos(counter) * width;
				float y = Mathf.Sin(counter) * height;
				float z = 0;

				transform.localPosition = new Vector3(x, y, z);
			}
		}
	}
}
