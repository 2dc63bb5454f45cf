// Stand-in for the dfGUI plug-in's tweens: a value driven from StartValue to EndValue on unscaled time, and tween groups.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public delegate void TweenNotification(dfTweenPlayableBase sender);

public abstract class dfTweenPlayableBase : MonoBehaviour
{
    public string TweenName = "";
    // Raised when the tween (or every tween of a group) has run to its end; Stop() does not raise it.
    public event TweenNotification TweenCompleted;

    public abstract bool IsPlaying { get; }
    public abstract void Play();
    public abstract void Stop();

    protected void RaiseCompleted() { if (TweenCompleted != null) TweenCompleted(this); }
}

// Drives the member MemberName (field or property) of Target for Length seconds of unscaled time.
public abstract class dfTweenComponent<T> : dfTweenPlayableBase
{
    public Component Target;
    public string MemberName = "";
    public T StartValue, EndValue;
    public float Length = 0.3f;
    bool playing;
    float startTime;

    public override bool IsPlaying { get { return playing; } }
    public override void Play() { playing = true; startTime = Time.unscaledTime; Apply(StartValue); }
    public override void Stop() { playing = false; }

    protected abstract T Lerp(T a, T b, float t);

    void Update()
    {
        if (!playing) return;
        float t = Length <= 0 ? 1f : Mathf.Clamp01((Time.unscaledTime - startTime) / Length);
        Apply(Lerp(StartValue, EndValue, t));
        if (t < 1f) return;
        playing = false;
        RaiseCompleted();
    }

    void Apply(T value)
    {
        if (Target == null || string.IsNullOrEmpty(MemberName)) return;
        const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        PropertyInfo p = Target.GetType().GetProperty(MemberName, all);
        FieldInfo f = p == null ? Target.GetType().GetField(MemberName, all) : null;
        object v = value;
        System.Type type = p != null ? p.PropertyType : f != null ? f.FieldType : null;
        if (type == typeof(Vector3) && v is Vector2) v = (Vector3)(Vector2)v;
        else if (type == typeof(Vector2) && v is Vector3) v = (Vector2)(Vector3)v;
        if (p != null) p.SetValue(Target, v);
        else if (f != null) f.SetValue(Target, v);
    }
}

public class dfTweenFloat : dfTweenComponent<float>
{
    protected override float Lerp(float a, float b, float t) { return a + (b - a) * t; }
}

public class dfTweenVector2 : dfTweenComponent<Vector2>
{
    protected override Vector2 Lerp(Vector2 a, Vector2 b, float t) { return a + (b - a) * t; }
}

public class dfTweenVector3 : dfTweenComponent<Vector3>
{
    protected override Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
}

// Plays all its Tweens at once; it is playing while any of them is.
public class dfTweenGroup : dfTweenPlayableBase
{
    public List<dfTweenPlayableBase> Tweens = new List<dfTweenPlayableBase>();
    bool playing;

    public override bool IsPlaying { get { return Tweens.Any(t => t != null && t.IsPlaying); } }
    public override void Play() { playing = true; foreach (dfTweenPlayableBase t in Tweens.ToArray()) if (t != null) t.Play(); }
    public override void Stop() { playing = false; foreach (dfTweenPlayableBase t in Tweens.ToArray()) if (t != null) t.Stop(); }

    void LateUpdate()
    {
        if (!playing || IsPlaying) return;
        playing = false;
        RaiseCompleted();
    }
}
