/*
 * Moves the object around an ellipse in local space while spin is set; SetballParameters changes
 * the ellipse's size and the speed.
 */
using UnityEngine;


namespace RT2
{
    public class Ball_RT2 : MonoBehaviour
    {
        public float speedBall = 5f;
        public float width = 200f,
                    height = 200f;

        private float counter;

        public bool spin;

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
                // counter is the angle in radians and keeps running across parameter changes. The
                // position is (sin × height, cos × width), so it starts at (0, width) and reaches
                // (height, 0) at counter π/2.
                counter += Time.deltaTime * speedBall;
                float x = Mathf.Cos(counter) * width;
                float y = Mathf.Sin(counter) * height;
                float z = 0;

                transform.localPosition = new Vector3(y, x, z);
            }
        }
    }
}
