// Stand-in for the Unity engine's physics: colliders with world-space bounds (position and scale, no rotation),
// point queries, and trigger enter/exit messages once per frame. Nothing moves by itself.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float d) { return origin + direction * d; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public struct RaycastHit2D
    {
        public Vector2 point;
        public float distance;
        public Collider2D collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public static implicit operator bool(RaycastHit2D h) { return h.collider != null; }
    }

    public class Collider : Component
    {
        internal static readonly List<Collider> all = new List<Collider>();
        public bool enabled = true;
        public bool isTrigger;
        public Collider() { all.Add(this); }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        // Slab test of the ray against the world bounds.
        public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            Bounds b = bounds;
            float near = 0f, far = maxDistance;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i], lo = b.min[i], hi = b.max[i];
                if (Mathf.Abs(d) < 1e-8f) { if (o < lo || o > hi) return false; continue; }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                near = Mathf.Max(near, Mathf.Min(t1, t2)); far = Mathf.Min(far, Mathf.Max(t1, t2));
                if (near > far) return false;
            }
            hit = new RaycastHit { point = ray.GetPoint(near), distance = near, collider = this };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;
        public override Bounds bounds
        {
            // Bounds here ignore the transform's rotation, unlike Unity, whose world bounds
            // enclose the rotated box.
            get { Vector3 s = transform.lossyScale; return new Bounds(transform.position + Vector3.Scale(center, s), Renderer.Abs(Vector3.Scale(size, s))); }
        }
    }

    public class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> all = new List<Collider2D>();
        public bool isTrigger;
        public Collider2D() { all.Add(this); }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        /// <summary>
        /// The test uses the axis-aligned bounds, so a rotated box is checked as if unrotated,
        /// unlike Unity, which tests the collider's real rotated shape.
        /// </summary>
        public virtual bool OverlapPoint(Vector2 p) { Bounds b = bounds; return p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y; }
        internal Vector3 WorldCenter(Vector2 offset) { Vector3 s = transform.lossyScale; return transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0); }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;
        public override Bounds bounds
        {
            get { Vector3 s = transform.lossyScale; return new Bounds(WorldCenter(offset), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0)); }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        public Vector2 offset;
        float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }
        public override Bounds bounds { get { float r = WorldRadius * 2; return new Bounds(WorldCenter(offset), new Vector3(r, r, 0)); } }
        public override bool OverlapPoint(Vector2 p) { return (p - (Vector2)WorldCenter(offset)).magnitude <= WorldRadius; }
    }

    public class Rigidbody2D : Component
    {
        public float mass = 1f, gravityScale = 1f, angularVelocity;
        public Vector2 velocity;
        public bool isKinematic;
        /// <summary>
        /// The velocity is only stored: nothing here moves the body or applies gravityScale, unlike
        /// Unity, which moves every non-kinematic body each physics step.
        /// </summary>
        public void AddForce(Vector2 force) { velocity += force / mass * Time.fixedDeltaTime; }
        /// <summary>
        /// Torque is divided by mass here, unlike Unity, which divides it by the body's rotational
        /// inertia.
        /// </summary>
        public void AddTorque(float torque) { angularVelocity += torque / mass * Time.fixedDeltaTime; }
    }

    public static class Physics2D
    {
        static readonly bool[,] ignored = new bool[32, 32];
        public static void IgnoreLayerCollision(int a, int b) { IgnoreLayerCollision(a, b, true); }
        public static void IgnoreLayerCollision(int a, int b, bool ignore) { ignored[a, b] = ignored[b, a] = ignore; }
        public static bool GetIgnoreLayerCollision(int a, int b) { return ignored[a, b]; }

        // The enabled collider under the point; of several, the one nearest the camera (smallest z), then the oldest.
        public static Collider2D OverlapPoint(Vector2 point)
        {
            Collider2D best = null;
            foreach (Collider2D c in Physics.Live(Collider2D.all))
                if (c.OverlapPoint(point) && (best == null || c.transform.position.z < best.transform.position.z)) best = c;
            return best;
        }

        // Rays here are cast along the view (straight into the screen): the hit is the collider under the origin.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            // The direction is ignored and the distance stays zero, unlike Unity, which casts
            // along the direction across the XY plane and returns the first collider met.
            Collider2D c = OverlapPoint(origin);
            return new RaycastHit2D { collider = c, point = origin };
        }
    }

    // Trigger bookkeeping: each frame, the pairs of live colliders (at least one a trigger) whose bounds meet
    // (touching edges count) get OnTrigger*Enter* when they begin and OnTrigger*Exit* when they stop, disabling
    // or destroying included. Colliders on one object or under one Rigidbody2D do not meet.
    public static class Physics
    {
        const float Eps = 1e-4f;
        static readonly Dictionary<long, Component[]> touching2D = new Dictionary<long, Component[]>(), touching3D = new Dictionary<long, Component[]>();

#pragma warning disable CA2255
        [ModuleInitializer]
        internal static void Hook() { EngineLoop.BeforeUpdate += Step; }

        internal static IEnumerable<T> Live<T>(List<T> all) where T : Component
        {
            all.RemoveAll(c => c.destroyed);
            return all.Where(c => IsLive(c)).ToArray();
        }
        static bool IsLive(Component c)
        {
            var c2 = c as Collider2D;
            return !c.destroyed && c.gameObject.activeInHierarchy && (c2 != null ? c2.enabled : ((Collider)c).enabled);
        }

        static void Step()
        {
            Update(Live(Collider2D.all).Select(c => new Entry(c, c.bounds, c.isTrigger, c.GetComponentInParent<Rigidbody2D>())).ToList(), touching2D, true, "OnTriggerEnter2D", "OnTriggerExit2D");
            Update(Live(Collider.all).Select(c => new Entry(c, c.bounds, c.isTrigger, null)).ToList(), touching3D, false, "OnTriggerEnter", "OnTriggerExit");
        }

        class Entry
        {
            public Component c; public Bounds b; public bool trigger; public Component body;
            public Entry(Component c, Bounds b, bool trigger, Component body) { this.c = c; this.b = b; this.trigger = trigger; this.body = body; }
        }

        static bool Meet(Entry a, Entry b, bool flat)
        {
            // No Rigidbody is needed here, unlike Unity, which sends trigger messages only when
            // one of the pair has a rigidbody, and no OnTriggerStay message is ever sent.
            if (!a.trigger && !b.trigger) return false;
            if (a.c.gameObject == b.c.gameObject || (a.body != null && a.body == b.body)) return false;
            if (flat && Physics2D.GetIgnoreLayerCollision(a.c.gameObject.layer, b.c.gameObject.layer)) return false;
            Vector3 amin = a.b.min, amax = a.b.max, bmin = b.b.min, bmax = b.b.max;
            return amin.y <= bmax.y + Eps && bmin.y <= amax.y + Eps && (flat || (amin.z <= bmax.z + Eps && bmin.z <= amax.z + Eps));
        }

        static void Update(List<Entry> live, Dictionary<long, Component[]> touching, bool flat, string enter, string exit)
        {
            live.Sort((p, q) => p.b.min.x != q.b.min.x ? p.b.min.x.CompareTo(q.b.min.x) : p.c.id.CompareTo(q.c.id));
            var now = new Dictionary<long, Component[]>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count && live[j].b.min.x <= live[i].b.max.x + Eps; j++)
                    if (Meet(live[i], live[j], flat))
                    {
                        Component a = live[i].c, b = live[j].c;
                        if (a.id > b.id) { Component t = a; a = b; b = t; }
                        now[((long)a.id << 32) | (uint)b.id] = new[] { a, b };
                    }
            foreach (var p in touching.Where(p => !now.ContainsKey(p.Key)).ToArray()) { touching.Remove(p.Key); Send(p.Value, exit); }
            foreach (var p in now.Where(p => !touching.ContainsKey(p.Key)).OrderBy(p => p.Key).ToArray()) { touching[p.Key] = p.Value; Send(p.Value, enter); }
        }

        static void Send(Component[] pair, string message)
        {
            for (int k = 0; k < 2; k++)
            {
                Component self = pair[k], other = pair[1 - k];
                if (self.destroyed || !self.gameObject.activeInHierarchy) continue;
                foreach (MonoBehaviour mb in self.gameObject.GetComponents<MonoBehaviour>()) EngineLoop.Call(mb, message, other, true);
            }
        }
    }
}
