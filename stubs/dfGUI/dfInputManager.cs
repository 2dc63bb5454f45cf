// Stand-in for the dfGUI plug-in's input handling and signals: press, capture, bubbling and named handler calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class ReflectionExtensions
{
    // Calls every method of that name whose parameters take these arguments (private too) on the GameObject's components.
    public static bool Signal(GameObject target, string name, params object[] args)
    {
        bool found = false;
        foreach (Component c in target.GetComponents<Component>())
        {
            var seen = new HashSet<MethodInfo>();
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || !Accepts(m.GetParameters(), args) || !seen.Add(m.GetBaseDefinition())) continue;
                    found = true;
                    object r = null;
                    try { r = m.Invoke(c, args); }
                    catch (TargetInvocationException e) { EngineLoop.Report(e.InnerException); }
                    if (r is IEnumerator && c is MonoBehaviour) EngineLoop.StartCoroutine((MonoBehaviour)c, (IEnumerator)r, null);
                }
        }
        return found;
    }

    static bool Accepts(ParameterInfo[] ps, object[] args)
    {
        if (ps.Length != args.Length) return false;
        for (int i = 0; i < ps.Length; i++)
            if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i])) return false;
        return true;
    }
}

// The entry the example and tests drive input through: one pointer, screen positions in pixels.
public static class dfInputManager
{
    static dfControl pressed;
    static Vector2 lastPosition;

    // Maps a world point to the screen; the default matches dfControl.PixelsToUnits with the screen's origin at world 0.
    public static Func<Vector3, Vector2> WorldToScreen = p => new Vector2(p.x, p.y) / dfControl.PixelsToUnits;

    static dfInputManager() { EngineLoop.BeforeUpdate += Hover; }

    public static dfControl Pressed { get { return pressed; } }

    public static Vector2 ScreenCenter(dfControl c) { return WorldToScreen(c.GetBounds().center); }

    public static bool IsOver(dfControl c, Vector2 screen)
    {
        Bounds b = c.GetBounds();
        Vector2 a = WorldToScreen(b.min), z = WorldToScreen(b.max);
        return screen.x >= Mathf.Min(a.x, z.x) && screen.x <= Mathf.Max(a.x, z.x) && screen.y >= Mathf.Min(a.y, z.y) && screen.y <= Mathf.Max(a.y, z.y);
    }

    // A press on a visible, enabled control: it gets OnMouseDown and captures the pointer until MouseUp.
    public static bool MouseDown(dfControl control, Vector2 screen)
    {
        if (control == null || !control.IsVisible || !control.IsEnabled) return false;
        pressed = control;
        lastPosition = screen;
        Raise(control, "OnMouseDown", screen);
        return true;
    }

    public static void MouseMove(Vector2 screen)
    {
        lastPosition = screen;
        if (pressed != null) Raise(pressed, "OnMouseMove", screen);
    }

    // Releases the pressed control: OnMouseUp, then OnClick if released over it.
    public static void MouseUp(Vector2 screen) { Release(screen, false); }

    // Down, up and click at the control's centre; false (nothing happens) if it is hidden or disabled.
    public static bool Click(dfControl control)
    {
        if (control == null || !control.IsVisible || !control.IsEnabled) return false;
        Vector2 p = ScreenCenter(control);
        MouseDown(control, p);
        Release(p, true);
        return true;
    }

    static void Release(Vector2 screen, bool click)
    {
        dfControl c = pressed;
        pressed = null;
        lastPosition = screen;
        if (c == null) return;
        Raise(c, "OnMouseUp", screen);
        if (c != null && c.IsVisible && c.IsEnabled && (click || IsOver(c, screen))) Raise(c, "OnClick", screen);
    }

    static void Hover()
    {
        if (pressed != null) Raise(pressed, "OnMouseHover", lastPosition);
        else pressed = null;
    }

    // Signals the control's GameObject, then its parent controls, until a handler calls Use().
    static void Raise(dfControl source, string name, Vector2 screen)
    {
        var args = new dfMouseEventArgs(source, screen);
        for (dfControl c = source; c != null && !args.Used; c = c.Parent)
        {
            if (name == "OnClick") c.RaiseClick(args);
            ReflectionExtensions.Signal(c.gameObject, name, c, args);
        }
    }
}
