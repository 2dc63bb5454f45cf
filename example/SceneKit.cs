// Helpers the scene builders share: objects, components with their fields, dfGUI controls, press buttons, tweens and clips.
using System;
using System.Reflection;
using UnityEngine;

public static class SceneKit
{
    // A GameObject under parent (a GameObject or a component's), with a tag and its active flag.
    public static GameObject Obj(string name, object parent = null, bool active = true, string tag = null)
    {
        var go = new GameObject(name);
        Transform p = parent is GameObject ? ((GameObject)parent).transform : parent is Component ? ((Component)parent).transform : null;
        if (p != null) go.transform.SetParent(p, false);
        if (tag != null) go.tag = tag;
        if (!active) go.SetActive(false);
        return go;
    }

    // Adds a component to the object (or to a component's object) and sets its fields.
    public static T Add<T>(object on, Action<T> set = null) where T : Component
    {
        T c = (on is GameObject ? (GameObject)on : ((Component)on).gameObject).AddComponent<T>();
        if (set != null) set(c);
        return c;
    }

    // A dfGUI control of its own object under parent; hidden controls start with IsVisible false, as the scene saved them.
    public static T Ui<T>(string name, object parent, bool visible = true, string text = null) where T : dfControl
    {
        T c = Add<T>(Obj(name, parent));
        c.IsVisible = visible;
        if (text != null) ((dfTextControl)(dfControl)c).Text = text;
        return c;
    }

    public static AudioClip Clip(string name, float length = 0.5f) { return new AudioClip(name, length); }

    public static AudioSource Audio(object on, string clip, bool loop = false)
    {
        return Add<AudioSource>(on, a => { a.clip = Clip(clip, loop ? 60f : 0.5f); a.loop = loop; });
    }

    // A tween of the object driving target's member (blank when target is null), short so that a click is soon done.
    public static T Tween<T>(object on, string tweenName = "", Component target = null, string member = "", float length = 0.1f) where T : dfTweenPlayableBase
    {
        return Add<T>(on, t =>
        {
            t.TweenName = tweenName;
            FieldInfo f = typeof(T).GetField("Target");
            if (f != null) { f.SetValue(t, target); typeof(T).GetField("MemberName").SetValue(t, member); typeof(T).GetField("Length").SetValue(t, length); }
        });
    }

    // A button carrying the game's script T, its press tweens, tween group and sounds made on the button
    // (the public fields of those types that set leaves empty), as the scene's buttons have them.
    public static T Press<T>(string name, object parent, Action<T> set = null, bool visible = true, string control = "button") where T : MonoBehaviour
    {
        dfControl c = control == "label" ? (dfControl)Ui<dfLabel>(name, parent, visible) : control == "panel" ? Ui<dfPanel>(name, parent, visible) : Ui<dfButton>(name, parent, visible);
        T s = Add<T>(c);
        if (set != null) set(s);
        foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (f.GetValue(s) != null) continue;
            if (f.FieldType == typeof(dfTweenVector2)) f.SetValue(s, Tween<dfTweenVector2>(c));
            else if (f.FieldType == typeof(dfTweenGroup)) f.SetValue(s, Add<dfTweenGroup>(c));
            else if (f.FieldType == typeof(AudioSource)) f.SetValue(s, Audio(c, f.Name));
            else if (f.FieldType == typeof(AudioClip)) f.SetValue(s, Clip(f.Name));
        }
        if (c.GetComponent<AudioSource>() == null) Audio(c, "click");
        // The button's tween group holds its tweens, so that OnClick waits while a press plays and the press alone acts.
        if (typeof(T).GetField("tween")?.GetValue(s) is dfTweenGroup group) group.Tweens.AddRange(c.GetComponents<dfTweenVector2>());
        return s;
    }
}
