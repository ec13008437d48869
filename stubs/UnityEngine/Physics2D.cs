// Stand-in for the Unity engine: plain 2D physics. Colliders are axis-aligned boxes in world space
// (offset and scale applied, rotation ignored); dynamic bodies fall and are pushed out of solids.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CapsuleDirection2D { Vertical, Horizontal }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var rb = t.gameObject.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal abstract Vector2 HalfSize { get; }

        internal void Box(out Vector2 min, out Vector2 max)
        {
            Vector2 c = transform.TransformPoint(offset);
            Vector3 s = transform.lossyScale;
            Vector2 h = HalfSize;
            h = new Vector2(h.x * Math.Abs(s.x), h.y * Math.Abs(s.y));
            min = c - h;
            max = c + h;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 HalfSize { get { return size / 2; } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 HalfSize { get { return new Vector2(radius, radius); } }
    }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(0.5f, 1f);
        internal override Vector2 HalfSize { get { return size / 2; } }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public bool isKinematic { get { return bodyType == RigidbodyType2D.Kinematic; } set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; } }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        const float Contact = 0.01f;

        static HashSet<(Collider2D, Collider2D)> s_triggers = new HashSet<(Collider2D, Collider2D)>();
        static HashSet<(Collider2D, Collider2D)> s_contacts = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Live(int mask)
        {
            var list = new List<Collider2D>();
            foreach (Component c in EngineHost.s_components)
                if (c is Collider2D col && col.isActiveAndEnabled && !col.m_go.InPrefab && ((1 << col.m_go.layer) & mask) != 0)
                    list.Add(col);
            return list;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask = DefaultRaycastLayers)
        {
            direction = direction.normalized;
            var best = new RaycastHit2D();
            float bestT = float.PositiveInfinity;
            foreach (Collider2D c in Live(layerMask))
            {
                c.Box(out Vector2 min, out Vector2 max);
                float t0 = 0f, t1 = distance;
                if (!Slab(origin.x, direction.x, min.x, max.x, ref t0, ref t1) || !Slab(origin.y, direction.y, min.y, max.y, ref t0, ref t1)) continue;
                if (t0 < bestT)
                {
                    bestT = t0;
                    best = new RaycastHit2D { collider = c, point = origin + direction * t0, distance = t0 };
                }
            }
            return best;
        }

        static bool Slab(float o, float d, float min, float max, ref float t0, ref float t1)
        {
            if (Math.Abs(d) < 1e-8f) return o >= min && o <= max;
            float a = (min - o) / d, b = (max - o) / d;
            if (a > b) { float s = a; a = b; b = s; }
            t0 = Math.Max(t0, a);
            t1 = Math.Min(t1, b);
            return t0 <= t1;
        }

        static Collider2D[] Overlap(Vector2 a, Vector2 b, int mask)
        {
            Vector2 min = new Vector2(Math.Min(a.x, b.x), Math.Min(a.y, b.y)), max = new Vector2(Math.Max(a.x, b.x), Math.Max(a.y, b.y));
            return Live(mask).Where(c => Overlaps(c, min, max, 0f)).ToArray();
        }

        static bool Overlaps(Collider2D c, Vector2 min, Vector2 max, float margin)
        {
            c.Box(out Vector2 cmin, out Vector2 cmax);
            return cmin.x < max.x + margin && cmax.x > min.x - margin && cmin.y < max.y + margin && cmax.y > min.y - margin;
        }

        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers)
        {
            return Overlap(pointA, pointB, layerMask).FirstOrDefault();
        }

        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers)
        {
            return Overlap(pointA, pointB, layerMask);
        }

        public static int OverlapAreaNonAlloc(Vector2 pointA, Vector2 pointB, Collider2D[] results, int layerMask = DefaultRaycastLayers)
        {
            Collider2D[] found = Overlap(pointA, pointB, layerMask);
            int n = Math.Min(found.Length, results.Length);
            Array.Copy(found, results, n);
            return n;
        }

        /// <summary>
        /// The angle is ignored and the box stays axis-aligned, while Unity rotates the tested box
        /// by it.
        /// </summary>
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers)
        {
            return Overlap(point - size / 2, point + size / 2, layerMask).FirstOrDefault();
        }

        /// <summary>
        /// Direction and angle are ignored, and the capsule is tested as its bounding box. Unity
        /// tests the rounded, rotated shape.
        /// </summary>
        public static Collider2D OverlapCapsule(Vector2 point, Vector2 size, CapsuleDirection2D direction, float angle, int layerMask = DefaultRaycastLayers)
        {
            return OverlapBox(point, size, angle, layerMask);
        }

        // One physics step: dynamic bodies move and are pushed out of solid colliders, then the
        // trigger and collision messages go to both sides of each pair that starts, stays or stops.
        internal static void Step(float dt)
        {
            List<Collider2D> all = Live(~0);
            foreach (Component comp in EngineHost.s_components.ToList())
            {
                if (!(comp is Rigidbody2D rb) || rb.m_destroyed || rb.bodyType != RigidbodyType2D.Dynamic || !rb.m_go.activeInHierarchy || rb.m_go.InPrefab) continue;
                rb.velocity += gravity * rb.gravityScale * dt;
                rb.transform.position += (Vector3)(rb.velocity * dt);
                foreach (Collider2D own in all.Where(c => !c.isTrigger && c.attachedRigidbody == rb))
                    foreach (Collider2D other in all.Where(c => !c.isTrigger && c.attachedRigidbody != rb))
                        PushOut(rb, own, other);
            }

            var triggers = new HashSet<(Collider2D, Collider2D)>();
            var contacts = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    // Here a kinematic body touching a static collider or another kinematic body
                    // still gives collision messages. By default Unity reports no collision
                    // contacts for those pairs.
                    if ((ra == null && rb == null) || (ra != null && ra == rb)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    b.Box(out Vector2 min, out Vector2 max);
                    if (!Overlaps(a, min, max, trigger ? 0f : Contact)) continue;
                    (trigger ? triggers : contacts).Add((a, b));
                }

            var oldTriggers = s_triggers;
            var oldContacts = s_contacts;
            s_triggers = triggers;
            s_contacts = contacts;
            // No OnTriggerStay2D is ever sent for pairs that keep overlapping, while Unity sends
            // it on each physics step.
            foreach (var p in triggers.Where(p => !oldTriggers.Contains(p)).ToList()) Both(p, "OnTriggerEnter2D", false);
            foreach (var p in oldTriggers.Where(p => !triggers.Contains(p)).ToList()) Both(p, "OnTriggerExit2D", false);
            foreach (var p in contacts.ToList()) Both(p, oldContacts.Contains(p) ? "OnCollisionStay2D" : "OnCollisionEnter2D", true);
            foreach (var p in oldContacts.Where(p => !contacts.Contains(p)).ToList()) Both(p, "OnCollisionExit2D", true);
        }

        static void Both((Collider2D, Collider2D) p, string message, bool collision)
        {
            EngineHost.SendToObject(p.Item1.gameObject, message, collision ? new Collision2D { collider = p.Item2 } : (object)p.Item2);
            EngineHost.SendToObject(p.Item2.gameObject, message, collision ? new Collision2D { collider = p.Item1 } : (object)p.Item1);
        }

        static void PushOut(Rigidbody2D rb, Collider2D own, Collider2D other)
        {
            own.Box(out Vector2 amin, out Vector2 amax);
            other.Box(out Vector2 bmin, out Vector2 bmax);
            float px = Math.Min(amax.x - bmin.x, bmax.x - amin.x), py = Math.Min(amax.y - bmin.y, bmax.y - amin.y);
            if (px <= 0 || py <= 0) return;
            Vector3 pos = rb.transform.position;
            if (px < py)
            {
                float dir = (amin.x + amax.x) < (bmin.x + bmax.x) ? -1f : 1f;
                rb.transform.position = pos + new Vector3(px * dir, 0, 0);
                if (rb.velocity.x * dir < 0) rb.velocity = new Vector2(0, rb.velocity.y);
            }
            else
            {
                float dir = (amin.y + amax.y) < (bmin.y + bmax.y) ? -1f : 1f;
                rb.transform.position = pos + new Vector3(0, py * dir, 0);
                if (rb.velocity.y * dir < 0) rb.velocity = new Vector2(rb.velocity.x, 0);
            }
        }

        internal static void Reset() { s_triggers.Clear(); s_contacts.Clear(); }
    }
}
