// Stand-in for the LeanTween plug-in: value/move/scale/rotate/alpha tweens on scaled time, with ease, loops and onComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeInCirc, easeOutCirc, once, clamp, pingPong }

public class LTBezierPath
{
    public Vector3[] pts;
    public LTBezierPath(Vector3[] pts) { this.pts = pts; }

    // Cubic Bezier through groups of four points (start, control, control, end), t in 0..1 over the groups.
    internal static Vector3 Point(Vector3[] p, float t)
    {
        // LeanTween reads each group as point, handle near the end, handle near the start, point,
        // and moves at an even speed along the curve's length. This stub takes the second point as
        // the start's handle and spreads t evenly over the groups and over each curve's parameter.
        int n = Math.Max(1, (p.Length - 1) / 3);
        int i = Mathf.Clamp((int)(t * n), 0, n - 1);
        float u = t * n - i, v = 1 - u;
        Vector3 a = p[i * 3], b = p[Math.Min(i * 3 + 1, p.Length - 1)], c = p[Math.Min(i * 3 + 2, p.Length - 1)], d = p[Math.Min(i * 3 + 3, p.Length - 1)];
        return a * (v * v * v) + b * (3 * v * v * u) + c * (3 * v * u * u) + d * (u * u * u);
    }
}

public class LTDescr
{
    internal GameObject go;
    internal float time, passed;
    internal Action<float> apply;
    internal LeanTweenType ease = LeanTweenType.linear, loopType = LeanTweenType.once;
    internal int loopCount, legs;
    internal bool backward, done;
    public AnimationCurve animationCurve;
    public Action onComplete;

    public LTDescr setEase(LeanTweenType e) { ease = e; return this; }
    public LTDescr setEase(AnimationCurve c) { animationCurve = c; return this; }
    public LTDescr setLoopPingPong() { loopType = LeanTweenType.pingPong; return this; }
    public LTDescr setLoopOnce() { loopType = LeanTweenType.once; return this; }
    public LTDescr setLoopType(LeanTweenType t) { loopType = t; return this; }
    // A count of 0 or less loops forever; each count is one leg (one way of a ping-pong).
    public LTDescr setLoopCount(int n) { loopCount = n; if (loopType == LeanTweenType.once) loopType = LeanTweenType.clamp; return this; }

    float Eased(float x)
    {
        if (animationCurve != null) return animationCurve.Evaluate(x);
        if (ease == LeanTweenType.easeOutCirc) return Mathf.Sqrt(1 - (x - 1) * (x - 1));
        if (ease == LeanTweenType.easeInCirc) return 1 - Mathf.Sqrt(1 - x * x);
        return x;
    }

    void Apply(float r) { apply(Eased(backward ? 1 - r : r)); }

    internal void Update(float dt)
    {
        passed += dt;
        while (!done && passed >= time)
        {
            passed = time > 0 ? passed - time : 0;
            legs++;
            if (loopType == LeanTweenType.once || time <= 0 || (loopCount > 0 && legs >= loopCount))
            {
                done = true;
                Apply(1);
                if (onComplete != null) onComplete();
                return;
            }
            if (loopType == LeanTweenType.pingPong) backward = !backward;
        }
        if (!done) Apply(passed / time);
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static LeanTween() { EngineLoop.AfterUpdate += Run; }

    static void Run()
    {
        foreach (LTDescr d in tweens.ToArray())
        {
            if (d.done || d.go == null) { d.done = true; continue; }
            // An exception from a tween's step or its onComplete ends only that tween and is
            // reported. In LeanTween the exception would leave its update and skip the remaining
            // tweens that frame.
            try { d.Update(Time.deltaTime); }
            catch (Exception e) { d.done = true; EngineLoop.Report(e); }
        }
        tweens.RemoveAll(d => d.done);
    }

    static LTDescr Add(GameObject go, float time, Action<float> apply)
    {
        var d = new LTDescr { go = go, time = time, apply = apply };
        tweens.Add(d);
        return d;
    }

    static float Lerp(float a, float b, float t) { return a + (b - a) * t; }

    public static LTDescr value(GameObject go, Action<float> callback, float from, float to, float time)
    {
        return Add(go, time, t => callback(Lerp(from, to, t)));
    }

    public static LTDescr moveLocalX(GameObject go, float to, float time)
    {
        Transform tr = go.transform; float from = tr.localPosition.x;
        return Add(go, time, t => { Vector3 p = tr.localPosition; p.x = Lerp(from, to, t); tr.localPosition = p; });
    }

    public static LTDescr move(GameObject go, Vector3[] path, float time)
    {
        Transform tr = go.transform;
        return Add(go, time, t => tr.position = LTBezierPath.Point(path, t));
    }

    public static LTDescr scale(GameObject go, Vector3 to, float time)
    {
        Transform tr = go.transform; Vector3 from = tr.localScale;
        return Add(go, time, t => tr.localScale = from + (to - from) * t);
    }

    public static LTDescr rotateZ(GameObject go, float to, float time)
    {
        Transform tr = go.transform; Vector3 e = tr.localEulerAngles;
        float from = to + Mathf.Repeat(e.z - to + 180f, 360f) - 180f;
        return Add(go, time, t => tr.localEulerAngles = new Vector3(e.x, e.y, Lerp(from, to, t)));
    }

    // Fades the object's 2D Toolkit sprite, or else its renderer's material colour.
    public static LTDescr alpha(GameObject go, float to, float time)
    {
        // LeanTween itself has no support for 2D Toolkit sprites.
        tk2dBaseSprite s = go.GetComponent<tk2dBaseSprite>();
        Renderer r = go.GetComponent<Renderer>();
        Material m = s == null && r != null ? r.material : null;
        float from = s != null ? s.color.a : m != null ? m.color.a : 1f;
        return Add(go, time, t =>
        {
            Color c = s != null ? s.color : m != null ? m.color : Color.white;
            c.a = Lerp(from, to, t);
            if (s != null) s.color = c; else if (m != null) m.color = c;
        });
    }

    public static void cancel(GameObject go)
    {
        foreach (LTDescr d in tweens) if (d.go == (object)go) d.done = true;
    }
}
