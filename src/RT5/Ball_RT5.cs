/*
 * Moves the ball around an ellipse centered on its parent's origin while spin is true. The angle
 * accumulates in radians at speedBall per second, for example 0.2 s at speed 5 advances it by 1
 * radian. The angle is never reset, so a new spin resumes from where the last one stopped.
 */
using UnityEngine;
namespace RT5
{
    public class Ball_RT5 : MonoBehaviour
    {
        private float counter;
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
            if (spin == true)
            {
                counter = counter + Time.deltaTime * speedBall;
                float x = Mathf.Cos(counter) * width;
                float y = Mathf.Sin(counter) * height;
                float z = 0;

                transform.localPosition = new Vector3(x, y, z);
            }
        }
    }
}
