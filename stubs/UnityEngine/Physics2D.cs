// Plain stand-in for Unity's engine (2D physics), written for this project: axis-aligned box
// colliders, box and ray queries, bodies with gravity pushed out of static colliders, and trigger
// enter/exit messages. Rotation, circles, body-body contacts and the layer matrix are not modelled.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public struct LayerMask
    {
        private int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        public static int NameToLayer(string layerName)
        {
            string[] names = Engine.LayerNames;
            if (names == null || string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            return Array.IndexOf(names, layerName);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public float distance { get; set; }
        public Transform transform => collider != null ? collider.transform : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public class Collider2D : Behaviour
    {
        public Collider2D()
        {
            Physics2D.Register(this);
        }

        public bool isTrigger { get; set; }

        /// <summary>
        /// Any collider other than BoxCollider2D reports zero-size bounds at its transform's
        /// position in this stub, while Unity gives the bounds of the collider's real shape.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        /// <summary>The Rigidbody2D on this object or the nearest parent, or null.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public Vector2 offset { get; set; }

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 center = transform.position + Vector3.Scale(offset, scale);
                return new Bounds(center, new Vector3(size.x * Math.Abs(scale.x), size.y * Math.Abs(scale.y), 0f));
            }
        }
    }

    public class Rigidbody2D : Component
    {
        internal Vector2 PendingForce;

        public Rigidbody2D()
        {
            Physics2D.Register(this);
        }

        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;

        /// <summary>Adds force / mass x step to the velocity at the next physics step.</summary>
        public void AddForce(Vector2 force)
        {
            PendingForce += force;
        }
    }

    public static class Physics2D
    {
        /// <summary>
        /// Gravity is a fixed -9.81 on y in this stub; Unity's Physics2D.gravity is a settable
        /// vector with that default.
        /// </summary>
        private const float Gravity = -9.81f;
        private const float PushEpsilon = 1e-5f;
        private const int MaxPushes = 8;

        private static readonly List<Collider2D> s_Colliders = new List<Collider2D>();
        private static readonly List<Rigidbody2D> s_Bodies = new List<Rigidbody2D>();
        private static HashSet<Pair> s_Pairs = new HashSet<Pair>();

        static Physics2D()
        {
            Engine.PhysicsUpdate += Step;
            Engine.Resetting += () =>
            {
                s_Colliders.Clear();
                s_Bodies.Clear();
                s_Pairs.Clear();
            };
        }

        internal static void Register(Collider2D collider) => s_Colliders.Add(collider);

        internal static void Register(Rigidbody2D body) => s_Bodies.Add(body);

        // Queries

        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            RaycastHit2D[] hits = BoxCastAll(origin, size, angle, direction, distance, layerMask);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }

        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            // The angle argument is ignored here, so the box always sweeps axis-aligned, while
            // Unity rotates it by angle degrees.
            return Cast(origin, new Vector2(Math.Abs(size.x) * 0.5f, Math.Abs(size.y) * 0.5f), direction, distance, layerMask);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            RaycastHit2D[] hits = Cast(origin, Vector2.zero, direction, distance, layerMask);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }

        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            // CircleCast sweeps a square of half size radius in this stub, so near a collider's
            // corner it can report a hit, or an earlier one, where Unity's circle would pass by.
            RaycastHit2D[] hits = Cast(origin, new Vector2(radius, radius), direction, distance, layerMask);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }

        // Sweeps a box of the given half size from origin along direction; a zero direction or
        // distance is an overlap test at the origin. Touching without overlap is not a hit.
        private static RaycastHit2D[] Cast(Vector2 origin, Vector2 half, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            if (distance <= 0f || dir == Vector2.zero)
            {
                dir = Vector2.zero;
                distance = 0f;
            }
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Live())
            {
                if (!IsActive(c) || (layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                Bounds b = c.bounds;
                Vector2 min = (Vector2)b.min - half;
                Vector2 max = (Vector2)b.max + half;
                float enter = float.NegativeInfinity;
                float exit = float.PositiveInfinity;
                if (!Slab(origin.x, dir.x, min.x, max.x, ref enter, ref exit) || !Slab(origin.y, dir.y, min.y, max.y, ref enter, ref exit))
                {
                    continue;
                }
                if (enter >= exit || exit <= 0f || enter > distance)
                {
                    continue;
                }
                float d = Math.Max(enter, 0f);
                Vector2 centre = origin + dir * d;
                Vector2 point = new Vector2(Mathf.Clamp(centre.x, b.min.x, b.max.x), Mathf.Clamp(centre.y, b.min.y, b.max.y));
                hits.Add(new RaycastHit2D { collider = c, point = point, distance = d });
            }
            // List.Sort is not stable, so equal distances keep registration order through the index.
            RaycastHit2D[] result = hits.ToArray();
            int[] order = new int[result.Length];
            for (int i = 0; i < order.Length; i++)
            {
                order[i] = i;
            }
            float[] keys = Array.ConvertAll(result, h => h.distance);
            Array.Sort(order, (i, j) => keys[i] != keys[j] ? keys[i].CompareTo(keys[j]) : i.CompareTo(j));
            return Array.ConvertAll(order, i => result[i]);
        }

        private static bool Slab(float o, float d, float min, float max, ref float enter, ref float exit)
        {
            if (d == 0f)
            {
                return o > min && o < max;
            }
            float t1 = (min - o) / d;
            float t2 = (max - o) / d;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return true;
        }

        // Simulation

        private static void Step()
        {
            float dt = Time.deltaTime;
            if (dt > 0f)
            {
                foreach (Rigidbody2D body in s_Bodies.ToArray())
                {
                    if (body != null && body.gameObject.activeInHierarchy)
                    {
                        Move(body, dt);
                    }
                }
            }
            UpdateTriggers();
        }

        private static void Move(Rigidbody2D body, float dt)
        {
            Vector2 v = body.velocity;
            if (body.PendingForce != Vector2.zero)
            {
                v += body.PendingForce / body.mass * dt;
                body.PendingForce = Vector2.zero;
            }
            v.y += Gravity * body.gravityScale * dt;
            Vector3 p = body.transform.position;
            body.transform.position = new Vector3(p.x + v.x * dt, p.y + v.y * dt, p.z);

            List<Collider2D> statics = new List<Collider2D>();
            foreach (Collider2D c in Live())
            {
                if (IsActive(c) && !c.isTrigger && c.attachedRigidbody == null)
                {
                    statics.Add(c);
                }
            }
            // Overlaps are only pushed apart and the velocity toward the static collider zeroed;
            // unlike Unity, no OnCollisionEnter2D, OnCollisionStay2D or OnCollisionExit2D message
            // is sent for these contacts.
            foreach (Collider2D own in body.GetComponentsInChildren<Collider2D>())
            {
                if (!own.enabled || own.isTrigger)
                {
                    continue;
                }
                // The deepest overlap is resolved first, so a box resting across two floor tiles is
                // lifted by the one it sits on instead of being pushed sideways at the seam.
                for (int n = 0; n < MaxPushes; n++)
                {
                    Bounds a = own.bounds;
                    Collider2D deepest = null;
                    float bestArea = 0f, bestX = 0f, bestY = 0f;
                    foreach (Collider2D s in statics)
                    {
                        Bounds b = s.bounds;
                        float ox = Math.Min(a.max.x, b.max.x) - Math.Max(a.min.x, b.min.x);
                        float oy = Math.Min(a.max.y, b.max.y) - Math.Max(a.min.y, b.min.y);
                        if (ox > PushEpsilon && oy > PushEpsilon && ox * oy > bestArea)
                        {
                            deepest = s;
                            bestArea = ox * oy;
                            bestX = ox;
                            bestY = oy;
                        }
                    }
                    if (deepest == null)
                    {
                        break;
                    }
                    Bounds d = deepest.bounds;
                    p = body.transform.position;
                    if (bestX < bestY)
                    {
                        float sign = a.center.x < d.center.x ? -1f : 1f;
                        body.transform.position = new Vector3(p.x + sign * bestX, p.y, p.z);
                        if (v.x * sign < 0f)
                        {
                            v.x = 0f;
                        }
                    }
                    else
                    {
                        float sign = a.center.y < d.center.y ? -1f : 1f;
                        body.transform.position = new Vector3(p.x, p.y + sign * bestY, p.z);
                        if (v.y * sign < 0f)
                        {
                            v.y = 0f;
                        }
                    }
                }
            }
            body.velocity = v;
        }

        /// <summary>
        /// Only enter and exit messages are sent in this stub; Unity also sends OnTriggerStay2D on
        /// each physics step for pairs that keep overlapping.
        /// </summary>
        private static void UpdateTriggers()
        {
            HashSet<Pair> current = new HashSet<Pair>();
            List<Pair> entered = new List<Pair>();
            List<Collider2D> all = Live();
            foreach (Rigidbody2D body in s_Bodies.ToArray())
            {
                if (body == null || !body.gameObject.activeInHierarchy)
                {
                    continue;
                }
                foreach (Collider2D own in body.GetComponentsInChildren<Collider2D>())
                {
                    if (!own.enabled)
                    {
                        continue;
                    }
                    Bounds a = own.bounds;
                    foreach (Collider2D other in all)
                    {
                        if (ReferenceEquals(other, own) || !(own.isTrigger || other.isTrigger) || !IsActive(other))
                        {
                            continue;
                        }
                        Rigidbody2D otherBody = other.attachedRigidbody;
                        if (ReferenceEquals(otherBody, body) || !Overlaps(a, other.bounds))
                        {
                            continue;
                        }
                        Pair pair = new Pair(own, other);
                        if (current.Add(pair) && !s_Pairs.Contains(pair))
                        {
                            entered.Add(pair);
                        }
                    }
                }
            }
            List<Pair> exited = new List<Pair>();
            foreach (Pair pair in s_Pairs)
            {
                if (!current.Contains(pair))
                {
                    exited.Add(pair);
                }
            }
            s_Pairs = current;
            foreach (Pair pair in exited)
            {
                Send(pair.A, pair.B, "OnTriggerExit2D");
                Send(pair.B, pair.A, "OnTriggerExit2D");
            }
            foreach (Pair pair in entered)
            {
                Send(pair.A, pair.B, "OnTriggerEnter2D");
                Send(pair.B, pair.A, "OnTriggerEnter2D");
            }
        }

        // Sends the message to the collider's object and, if different, to its body's object.
        private static void Send(Collider2D self, Collider2D other, string message)
        {
            if (self == null)
            {
                return;
            }
            GameObject go = self.gameObject;
            if (go.activeInHierarchy)
            {
                go.SendMessageInternal(message, other);
            }
            Rigidbody2D body = self == null ? null : self.attachedRigidbody;
            if (body != null && body.gameObject != go && body.gameObject.activeInHierarchy)
            {
                body.gameObject.SendMessageInternal(message, other);
            }
        }

        private static bool Overlaps(Bounds a, Bounds b) =>
            a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;

        private static bool IsActive(Collider2D c) => c.enabled && c.gameObject.activeInHierarchy;

        // The registered colliders that are not destroyed, in registration order.
        private static List<Collider2D> Live()
        {
            s_Colliders.RemoveAll(c => c == null);
            s_Bodies.RemoveAll(b => b == null);
            return new List<Collider2D>(s_Colliders);
        }

        private readonly struct Pair : IEquatable<Pair>
        {
            public readonly Collider2D A;
            public readonly Collider2D B;

            public Pair(Collider2D a, Collider2D b)
            {
                A = a;
                B = b;
            }

            public bool Equals(Pair o) =>
                (ReferenceEquals(A, o.A) && ReferenceEquals(B, o.B)) || (ReferenceEquals(A, o.B) && ReferenceEquals(B, o.A));

            public override bool Equals(object obj) => obj is Pair p && Equals(p);

            public override int GetHashCode() => RuntimeHelpers.GetHashCode(A) ^ RuntimeHelpers.GetHashCode(B);
        }
    }
}
