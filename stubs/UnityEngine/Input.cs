// Stand-in for the Unity engine's Input: keys, mouse and touches that the example (or a test) sets.
// A press, a mouse/touch down or up is seen in the next frame only (by its frame number).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27, Home = 278 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        class Pointer { public Vector2 pos; public bool held; public int downFrame = -1, upFrame = -1; }
        static readonly Dictionary<KeyCode, int> keyFrames = new Dictionary<KeyCode, int>();
        static readonly Pointer mouse = new Pointer(), touch = new Pointer();

        static int last;
        static int Next { get { Sync(); return Time.frameCount + 1; } }
        static bool Now(int frame) { Sync(); return frame == Time.frameCount; }
        // A fresh start (EngineLoop.Reset) sets the frame count back: what was set before it is forgotten.
        static void Sync()
        {
            if (Time.frameCount >= last) { last = Time.frameCount; return; }
            keyFrames.Clear();
            foreach (Pointer p in new[] { mouse, touch }) { p.held = false; p.downFrame = p.upFrame = -1; }
            last = Time.frameCount;
        }

        // ---- set by the example ----
        public static void PressKey(KeyCode key) { keyFrames[key] = Next; }
        public static void SetMouse(Vector2 position, bool down) { Set(mouse, position, down); }
        public static void SetTouch(Vector2 position, bool down) { Set(touch, position, down); }
        static void Set(Pointer p, Vector2 pos, bool down)
        {
            p.pos = pos;
            if (down && !p.held) p.downFrame = Next;
            if (!down && p.held) p.upFrame = Next;
            p.held = down;
        }

        // ---- read by the game ----
        public static bool GetKeyDown(KeyCode key) { int f; return keyFrames.TryGetValue(key, out f) && Now(f); }
        public static bool GetKey(KeyCode key) { return GetKeyDown(key); }
        public static bool GetKeyUp(KeyCode key) { int f; return keyFrames.TryGetValue(key, out f) && f + 1 == Time.frameCount; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && Now(mouse.downFrame); }
        public static bool GetMouseButtonUp(int button) { return button == 0 && Now(mouse.upFrame); }
        public static bool GetMouseButton(int button) { Sync(); return button == 0 && mouse.held; }
        public static Vector3 mousePosition { get { Sync(); return mouse.pos; } }

        public static int touchCount { get { return touch.held || Now(touch.upFrame) ? 1 : 0; } }
        public static Touch GetTouch(int i)
        {
            TouchPhase phase = Now(touch.downFrame) ? TouchPhase.Began : Now(touch.upFrame) ? TouchPhase.Ended : TouchPhase.Stationary;
            return new Touch { position = touch.pos, phase = phase };
        }
        public static Touch[] touches { get { return touchCount == 0 ? new Touch[0] : new[] { GetTouch(0) }; } }
    }
}
