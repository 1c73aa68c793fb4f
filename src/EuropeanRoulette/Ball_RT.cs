/*
 * Moves the object each frame along an ellipse around its parent's origin. counter grows by
 * speedBall radians per second, and the position is (cos·width, sin·height, 0), so negative width
 * and height put it on the opposite side of the centre.
 */
using UnityEngine;

namespace EuropeanRoulette2
{
    public class Ball_RT : MonoBehaviour
    {
        float counter = 0;
        public float speedBall = 5f;
        public float width = 200;
        public float height = 200;

        public void SetballParameters(float w, float h, float s)
        {
            width = w;
            height = h;
            speedBall = s;
        }

        void Update()
        {
            counter += Time.deltaTime * speedBall;
            float x = Mathf.Cos(counter) * width;
            float y = Mathf.Sin(counter) * height;
            float z = 0f;
            transform.localPosition = new Vector3(x, y, z);
        }
    }
}
