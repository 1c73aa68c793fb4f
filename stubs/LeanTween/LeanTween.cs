// Stand-in of the LeanTween library: linear tweens of position, scale, rotation, colour and size, advanced each frame by a hidden driver object.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Only three loop types exist in this stub, and tweens here always move linearly. LeanTween's own
/// LeanTweenType also lists easing types such as easeOutQuad, which setEase uses to shape a tween.
/// </summary>
public enum LeanTweenType
{
    clamp,
    pingPong,
    animationCurve
}

public class LTBezierPath
{
    // groups of four: start, end control, start control, end (LeanTween's order)
    public Vector3[] pts;

    public LTBezierPath(Vector3[] pts)
    {
        this.pts = pts;
    }

    internal int Curves => pts.Length / 4;

    // the point at ratio 0..1 of the whole path, each curve getting time in proportion to its length
    internal Vector3 Point(float ratio)
    {
        float[] lengths = new float[Curves];
        float total = 0;
        for (int i = 0; i < Curves; i++)
        {
            Vector3 last = Curve(i, 0);
            for (int s = 1; s <= 10; s++)
            {
                Vector3 p = Curve(i, s / 10f);
                lengths[i] += Vector3.Distance(last, p);
                last = p;
            }
            total += lengths[i];
        }
        float at = ratio * total;
        for (int i = 0; i < Curves; i++)
        {
            if (at <= lengths[i] || i == Curves - 1)
                return Curve(i, lengths[i] > 0 ? Math.Min(at / lengths[i], 1f) : 1f);
            at -= lengths[i];
        }
        return pts[0];
    }

    Vector3 Curve(int i, float t)
    {
        Vector3 a = pts[i * 4], b = pts[i * 4 + 2], c = pts[i * 4 + 1], d = pts[i * 4 + 3];
        float u = 1 - t, ka = u * u * u, kb = 3 * u * u * t, kc = 3 * u * t * t, kd = t * t * t;
        return new Vector3(ka * a.x + kb * b.x + kc * c.x + kd * d.x, ka * a.y + kb * b.y + kc * c.y + kd * d.y, ka * a.z + kb * b.z + kc * c.z + kd * d.z);
    }
}

public class LTDescr
{
    internal GameObject target;
    internal float time;
    internal Action<float> apply;
    internal bool done;
    float passed;
    bool looping, pingPong, back;
    int loopCount;
    Action onComplete;

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    // any loop type repeats the tween until it is cancelled; pingPong runs it back and forth
    public LTDescr setLoopType(LeanTweenType loopType)
    {
        looping = true;
        pingPong = loopType == LeanTweenType.pingPong;
        return this;
    }

    public LTDescr setLoopClamp()
    {
        looping = true;
        pingPong = false;
        if (loopCount == 0)
            loopCount = -1;
        return this;
    }

    // -1: endless
    public LTDescr setLoopCount(int loopCount)
    {
        looping = true;
        this.loopCount = loopCount;
        return this;
    }

    // runs the tween repeat times in all, then completes
    public LTDescr setRepeat(int repeat)
    {
        loopCount = repeat;
        if (repeat > 1 || repeat < 0)
            looping = true;
        return this;
    }

    // the objects keep their rotation along a path (every caller passes false)
    public LTDescr setOrientToPath(bool doOrient)
    {
        // This stub ignores doOrient. In LeanTween, passing true turns the object to face along
        // the path as it moves.
        return this;
    }

    // advances by dt; true when the tween has ended
    internal bool Advance(float dt)
    {
        passed += dt;
        float ratio = time > 0 ? Math.Min(passed / time, 1f) : 1f;
        apply(back ? 1 - ratio : ratio);
        if (ratio < 1)
            return false;
        if (!looping || loopCount == 1)
        {
            done = true;
            if (onComplete != null)
                onComplete();
            return true;
        }
        if (loopCount > 1)
            loopCount--;
        if (pingPong)
            back = !back;
        passed = 0;
        return false;
    }
}

public class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static LeanTweenDriver driver;

    static LTDescr Add(GameObject go, float time, Action<float> apply)
    {
        if (driver == null)
        {
            GameObject holder = new GameObject("~LeanTween");
            UnityEngine.Object.DontDestroyOnLoad(holder);
            driver = holder.AddComponent<LeanTweenDriver>();
        }
        LTDescr tween = new LTDescr { target = go, time = time, apply = apply };
        tweens.Add(tween);
        return tween;
    }

    // one frame of every running tween; tweens started during it begin next frame
    internal static void Update()
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (tween.done)
                continue;
            if (tween.target == null)
            {
                tween.done = true;
                tweens.Remove(tween);
            }
            else if (tween.Advance(Time.deltaTime))
            {
                tweens.Remove(tween);
            }
        }
    }

    // drops the object's tweens without calling their onComplete
    public static void cancel(GameObject go)
    {
        foreach (LTDescr tween in tweens.FindAll(t => t.target == go))
            tween.done = true;
        tweens.RemoveAll(t => t.target == go);
    }

    public static void cancel(RectTransform rect)
    {
        cancel(rect.gameObject);
    }

    static float Lerp(float a, float b, float r) => a + (b - a) * r;

    static Vector3 Lerp(Vector3 a, Vector3 b, float r) => new Vector3(Lerp(a.x, b.x, r), Lerp(a.y, b.y, r), Lerp(a.z, b.z, r));

    public static LTDescr moveLocal(GameObject go, Vector3 to, float time)
    {
        Transform t = go.transform;
        Vector3 from = t.localPosition;
        return Add(go, time, r => t.localPosition = Lerp(from, to, r));
    }

    public static LTDescr moveLocal(GameObject go, Vector3[] to, float time)
    {
        Transform t = go.transform;
        LTBezierPath path = new LTBezierPath(to);
        return Add(go, time, r =>
        {
            if (path.Curves > 0)
                t.localPosition = path.Point(r);
        });
    }

    public static LTDescr moveLocalX(GameObject go, float to, float time)
    {
        Transform t = go.transform;
        float from = t.localPosition.x;
        return Add(go, time, r => t.localPosition = new Vector3(Lerp(from, to, r), t.localPosition.y, t.localPosition.z));
    }

    public static LTDescr moveLocalY(GameObject go, float to, float time)
    {
        Transform t = go.transform;
        float from = t.localPosition.y;
        return Add(go, time, r => t.localPosition = new Vector3(t.localPosition.x, Lerp(from, to, r), t.localPosition.z));
    }

    public static LTDescr moveY(RectTransform rect, float to, float time)
    {
        return moveLocalY(rect.gameObject, to, time);
    }

    public static LTDescr scale(GameObject go, Vector3 to, float time)
    {
        Transform t = go.transform;
        Vector3 from = t.localScale;
        return Add(go, time, r => t.localScale = Lerp(from, to, r));
    }

    public static LTDescr size(RectTransform rect, Vector2 to, float time)
    {
        Vector2 from = rect.sizeDelta;
        return Add(rect.gameObject, time, r => rect.sizeDelta = new Vector2(Lerp(from.x, to.x, r), Lerp(from.y, to.y, r)));
    }

    // the colour of the Image or Text on the object
    public static LTDescr color(RectTransform rect, Color to, float time)
    {
        Graphic graphic = rect.GetComponent<Graphic>();
        Color from = graphic.color;
        return Add(rect.gameObject, time, r => graphic.color = Color.Lerp(from, to, r));
    }

    // turns localRotation by degrees about the local axis
    public static LTDescr rotateAroundLocal(GameObject go, Vector3 axis, float degrees, float time)
    {
        Transform t = go.transform;
        Quaternion from = t.localRotation;
        float len = (float)Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
        return Add(go, time, r =>
        {
            double half = degrees * r * Math.PI / 360;
            float s = len > 0 ? (float)Math.Sin(half) / len : 0, w = (float)Math.Cos(half);
            t.localRotation = from * new Quaternion(axis.x * s, axis.y * s, axis.z * s, w);
        });
    }
}

// runs the tweens in the engine's frame loop
class LeanTweenDriver : MonoBehaviour
{
    void Update()
    {
        LeanTween.Update();
    }
}
