// Stand-in for the Unity engine's legacy Animation and the Animator: clips with a length and events, which the
// example defines; playing advances on scaled time after Update and sends the events like SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public int intParameter;
        public float floatParameter;
        public string stringParameter;
        public Object objectReferenceParameter;
    }

    public class AnimationClip : Object
    {
        public float length;
        public WrapMode wrapMode;
        public List<AnimationEvent> eventList = new List<AnimationEvent>();
        public AnimationEvent[] events { get { return eventList.ToArray(); } set { eventList = new List<AnimationEvent>(value); } }
        public void AddEvent(AnimationEvent e) { eventList.Add(e); eventList.Sort((a, b) => a.time.CompareTo(b.time)); }
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float time, speed = 1f, weight;
        public bool enabled;
        public WrapMode wrapMode;
        public float length { get { return clip.length; } }
        public float normalizedTime { get { return length > 0 ? time / length : 0f; } set { time = value * length; } }

        internal void Stop() { enabled = false; time = 0f; }

        // Moves on by dt, sending the events passed on the way to the object; a Once clip stops at its end.
        internal void Advance(float dt, GameObject target)
        {
            WrapMode mode = wrapMode != WrapMode.Default ? wrapMode : clip.wrapMode != WrapMode.Default ? clip.wrapMode : WrapMode.Once;
            // Here PingPong restarts from 0 like Loop, while Unity plays the clip backward on
            // every other pass.
            bool loop = mode == WrapMode.Loop || mode == WrapMode.PingPong;
            float from = time, to = time + dt;
            if (mode == WrapMode.ClampForever && from >= length) return;
            while (enabled)
            {
                bool atEnd = to >= length;
                foreach (AnimationEvent e in clip.eventList.ToArray())
                    if (enabled && !target.destroyed && (e.time > from || (from <= 0f && e.time >= 0f)) && e.time <= Mathf.Min(to, length)) Animation.Send(target, e);
                if (!enabled) return;
                if (!atEnd) { time = to; return; }
                if (!loop || length <= 0) { if (mode == WrapMode.ClampForever) time = length; else Stop(); return; }
                from = 0f; to -= length; time = to;
            }
        }
    }

    public class Animation : Behaviour
    {
        internal static readonly List<Animation> all = new List<Animation>();
        public AnimationClip clip;
        public WrapMode wrapMode;
        public bool playAutomatically = true;
        public List<string> clipNames = new List<string>();
        public List<AnimationClip> clips = new List<AnimationClip>();
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        bool autoPlayed;

        public Animation() { all.Add(this); }

        public void AddClip(AnimationClip c, string newName)
        {
            clipNames.Add(newName); clips.Add(c);
            if (clip == null) clip = c;
        }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (states.TryGetValue(name, out s)) return s;
                int i = clipNames.IndexOf(name);
                if (i < 0) return null;
                return states[name] = new AnimationState { name = name, clip = clips[i], wrapMode = wrapMode };
            }
        }

        string DefaultName { get { int i = clip == null ? -1 : clips.IndexOf(clip); return i >= 0 ? clipNames[i] : clip != null ? clip.name : clipNames.FirstOrDefault(); } }

        public bool Play() { string n = DefaultName; return n != null && Play(n); }
        public bool Play(string name)
        {
            AnimationState s = this[name];
            if (s == null) return false;
            foreach (AnimationState o in states.Values) if (o != s && o.enabled) o.Stop();
            s.enabled = true; s.weight = 1f;
            return true;
        }
        public void Stop() { foreach (AnimationState s in states.Values) s.Stop(); }
        public void Stop(string name) { AnimationState s = this[name]; if (s != null) s.Stop(); }
        public bool isPlaying { get { return states.Values.Any(s => s.enabled); } }
        public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

#pragma warning disable CA2255
        [ModuleInitializer]
        internal static void Hook() { EngineLoop.AfterUpdate += Step; }

        static void Step()
        {
            all.RemoveAll(a => a.destroyed);
            foreach (Animation a in all.ToArray())
            {
                if (a.destroyed || !a.enabled || !a.gameObject.activeInHierarchy) continue;
                if (!a.autoPlayed) { a.autoPlayed = true; if (a.playAutomatically && a.clip != null && !a.isPlaying) a.Play(); }
                foreach (AnimationState s in a.states.Values.ToArray()) if (s.enabled) s.Advance(Time.deltaTime * s.speed, a.gameObject);
            }
            Animator.all.RemoveAll(a => a.destroyed);
            foreach (Animator a in Animator.all.ToArray())
                if (!a.destroyed && a.enabled && a.gameObject.activeInHierarchy && a.current != null && a.current.enabled)
                    a.current.Advance(Time.deltaTime * a.speed * a.current.speed, a.gameObject);
        }

        // An event goes to every behaviour of the object with a method of that name, its argument chosen by the parameter type.
        internal static void Send(GameObject target, AnimationEvent e)
        {
            bool found = false;
            foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
            {
                MethodInfo m = null;
                for (Type t = mb.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == e.functionName && x.GetParameters().Length <= 1);
                if (m == null) continue;
                found = true;
                ParameterInfo[] ps = m.GetParameters();
                Type p = ps.Length == 1 ? ps[0].ParameterType : null;
                object arg = p == typeof(int) ? e.intParameter : p == typeof(float) ? e.floatParameter : p == typeof(string) ? e.stringParameter
                    : p == typeof(AnimationEvent) ? e : (object)e.objectReferenceParameter;
                EngineLoop.Call(mb, e.functionName, arg, p != null);
            }
            if (!found) Debug.LogError("AnimationEvent '" + e.functionName + "' has no receiver on " + target.name);
        }
    }

    // Parameters are held; a trigger plays the clip of that name if the example gave the Animator one.
    public class Animator : Behaviour
    {
        internal static readonly List<Animator> all = new List<Animator>();
        public float speed = 1f;
        public List<AnimationClip> clips = new List<AnimationClip>();
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        internal AnimationState current;

        public Animator() { all.Add(this); }

        public void SetTrigger(string name)
        {
            AnimationClip c = clips.FirstOrDefault(x => x.name == name);
            if (c == null) return;
            if (current != null) current.Stop();
            current = new AnimationState { name = name, clip = c, enabled = true, weight = 1f };
        }
        /// <summary>
        /// Unity's Animator has only the parameters its controller defines, each with a fixed type.
        /// This stub stores any name and gives 0 or false for one never set. Reading a value with
        /// another type's getter throws InvalidCastException, as SetInteger("a", 1) followed by
        /// GetFloat("a") does.
        /// </summary>
        public void SetInteger(string name, int v) { parameters[name] = v; }
        public void SetFloat(string name, float v) { parameters[name] = v; }
        public void SetBool(string name, bool v) { parameters[name] = v; }
        public int GetInteger(string name) { object v; return parameters.TryGetValue(name, out v) ? (int)v : 0; }
        public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) ? (float)v : 0f; }
        public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && (bool)v; }
    }
}
