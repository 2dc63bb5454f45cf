// Stand-in for the iTween plug-in: MoveTo and shakes on scaled time, and iTweenEvent (named tweens defined on an object).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class iTween
{
    internal class Tween
    {
        public GameObject go; public string kind; public float time, passed; public bool done;
        public Action<float> apply; public Action end, stop;
    }

    static readonly List<Tween> tweens = new List<Tween>();
    static readonly System.Random shakeRandom = new System.Random(1);
    static iTween() { EngineLoop.AfterUpdate += Run; }

    static void Run()
    {
        foreach (Tween t in tweens.ToArray())
        {
            if (t.done || t.go == null) { t.done = true; continue; }
            try
            {
                t.passed += Time.deltaTime;
                if (t.passed >= t.time) { t.done = true; t.end(); }
                else t.apply(t.passed / t.time);
            }
            catch (Exception e) { t.done = true; EngineLoop.Report(e); }
        }
        tweens.RemoveAll(t => t.done);
    }

    static void Start(GameObject go, string kind, float time, Action<float> apply, Action end, Action stop)
    {
        tweens.Add(new Tween { go = go, kind = kind, time = time, apply = apply, end = end, stop = stop });
    }

    internal static void Stop(GameObject go, string kind)
    {
        foreach (Tween t in tweens)
            if (!t.done && t.go == (object)go && t.kind == kind) { t.done = true; if (t.stop != null) t.stop(); }
    }

    // A new tween of a kind replaces the one of that kind running on the object.
    public static void MoveTo(GameObject go, Vector3 position, float time)
    {
        Stop(go, "MoveTo");
        Transform tr = go.transform; Vector3 from = tr.position;
        Start(go, "MoveTo", time, r => tr.position = Vector3.Lerp(from, position, r), () => tr.position = position, null);
    }

    // Random offsets up to amount, fading out over the time; the start value comes back at the end or on Stop.
    internal static void Shake(GameObject go, string kind, Vector3 amount, float time)
    {
        Stop(go, kind);
        Transform tr = go.transform; Vector3 pos = tr.localPosition; Quaternion rot = tr.localRotation;
        Func<Vector3> offset = () => Vector3.Scale(amount, new Vector3(Jitter(), Jitter(), Jitter()));
        if (kind == "ShakeRotation")
        {
            Action back = () => tr.localRotation = rot;
            Start(go, kind, time, r => tr.localRotation = rot * Quaternion.Euler(offset() * (1 - r)), back, back);
        }
        else
        {
            Action back = () => tr.localPosition = pos;
            Start(go, kind, time, r => tr.localPosition = pos + offset() * (1 - r), back, back);
        }
    }
    static float Jitter() { return (float)(shakeRandom.NextDouble() * 2 - 1); }
}

// One named tween on an object, set up by the scene: Play starts it, Stop ends it.
public class iTweenEvent : MonoBehaviour
{
    public enum TweenType { ShakePosition, ShakeRotation }
    public string tweenName = "";
    public TweenType type = TweenType.ShakePosition;
    public Vector3 amount;
    public float time = 1f;

    public static iTweenEvent GetEvent(GameObject obj, string name)
    {
        foreach (iTweenEvent e in obj.GetComponents<iTweenEvent>()) if (e.tweenName == name) return e;
        return null;
    }

    public void Play() { iTween.Shake(gameObject, type.ToString(), amount, time); }

    public void Stop() { iTween.Stop(gameObject, type.ToString()); }
}
