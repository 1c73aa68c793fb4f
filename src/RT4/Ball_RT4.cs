/*
 * Moves the ball along an ellipse around its parent's origin each frame while spin is set;
 * SetballParameters changes the radii and the angular speed.
 */
using UnityEngine;

namespace RT4
{
    public class Ball_RT4 : MonoBehaviour
    {
        float counter;

        public bool spin;

        public float speedBall = 5f;
        public float width = 200f;
        public float height = 200f;

        public void SetballParameters(float w, float h, float s)
        {
            width = w;
            height = h;
            speedBall = s;
        }
        void Update()
        {
            if (spin)
            {
                counter += Time.deltaTime * speedBall;
                float x = Mathf.Cos(counter) * width;
                float y = Mathf.Sin(counter) * height;
                float z = 0;
                // Sine goes to x and cosine to y, so a counter of 0 puts the ball at (0, width).
                transform.localPosition = new Vector3(y, x, z);
            }

        }
    }
}
