// Stand-in for the Unity engine (not rebuilt): 2D colliders, ray casts, gravity, trigger and
// collision messages, headless. Shapes are taken as convex polygons in world space through their
// transforms.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal virtual Vector2[] LocalPoints() { return new Vector2[0]; }

        internal Vector2[] WorldPoints()
        {
            return LocalPoints().Select(p => (Vector2)transform.TransformPoint(p)).ToArray();
        }

        internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }

        public bool OverlapPoint(Vector2 point) { return Physics2D.Inside(WorldPoints(), point); }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        internal override Vector2[] LocalPoints()
        {
            float w = size.x / 2, h = size.y / 2;
            return new[] { offset + new Vector2(-w, -h), offset + new Vector2(w, -h), offset + new Vector2(w, h), offset + new Vector2(-w, h) };
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];
        internal override Vector2[] LocalPoints() { return points; }
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
        public float mass = 1;
        /// <summary>
        /// Internal here, so game code can neither read nor set a body's velocity, unlike Unity,
        /// where Rigidbody2D.velocity is public.
        /// </summary>
        internal Vector2 velocity;
        internal bool touching;
    }

    public class Collision2D
    {
        /// <summary>
        /// Carries only the other collider; Unity's Collision2D also gives contact points, relative
        /// velocity, the other rigidbody and more.
        /// </summary>
        public Collider2D collider { get; internal set; }
    }

    /// <summary>
    /// Has no implicit conversion to bool, unlike Unity's RaycastHit2D, so a hit cannot be tested
    /// with if (hit).
    /// </summary>
    public struct RaycastHit2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        /// <summary>
        /// A fixed downward pull with no x part, no gravity scale and no setter, unlike Unity's
        /// settable Physics2D.gravity vector.
        /// </summary>
        const float Gravity = -9.81f;
        static HashSet<Tuple<Collider2D, Collider2D>> touching = new HashSet<Tuple<Collider2D, Collider2D>>();

        internal static void Reset() { touching.Clear(); }

        static List<Collider2D> Colliders()
        {
            var list = new List<Collider2D>();
            foreach (GameObject go in Scene.gameObjects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is Collider2D && ((Collider2D)c).Live) list.Add((Collider2D)c);
            return list;
        }

        static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }

        internal static bool Inside(Vector2[] poly, Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
                if ((poly[i].y > p.y) != (poly[j].y > p.y) && p.x < (poly[j].x - poly[i].x) * (p.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
                    inside = !inside;
            return inside;
        }

        /// <summary>
        /// One hit per collider crossed (triggers too), at its entry, nearest first. A ray that
        /// starts inside a collider hits it at the origin, with the normal against the ray.
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity)
        {
            // Takes no layer mask or depth range, unlike Unity's overloads, so every live collider
            // in the scene is tested.
            var hits = new List<RaycastHit2D>();
            Vector2 d = direction.normalized;
            if (d == Vector2.zero) return hits.ToArray();
            foreach (Collider2D collider in Colliders())
            {
                Vector2[] poly = collider.WorldPoints();
                if (poly.Length < 2) continue;
                if (Inside(poly, origin))
                {
                    hits.Add(new RaycastHit2D { point = origin, normal = -d, distance = 0, collider = collider });
                    continue;
                }
                float best = float.MaxValue;
                Vector2 normal = Vector2.zero;
                for (int i = 0; i < poly.Length; i++)
                {
                    Vector2 a = poly[i], e = poly[(i + 1) % poly.Length] - a;
                    float denominator = Cross(d, e);
                    if (Math.Abs(denominator) < 1e-9f) continue;
                    float t = Cross(a - origin, e) / denominator, u = Cross(a - origin, d) / denominator;
                    if (t < 0 || u < 0 || u > 1 || t > distance || t >= best) continue;
                    best = t;
                    normal = new Vector2(e.y, -e.x).normalized;
                    if (Vector2.Dot(normal, d) > 0) normal = -normal;
                }
                if (best < float.MaxValue)
                    hits.Add(new RaycastHit2D { point = origin + d * best, normal = normal, distance = best, collider = collider });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        /// <summary>How deep two convex shapes overlap (separating axes); 0 or less when apart.</summary>
        internal static float Overlap(Vector2[] a, Vector2[] b)
        {
            float least = float.MaxValue;
            foreach (Vector2[] poly in new[] { a, b })
            {
                for (int i = 0; i < poly.Length; i++)
                {
                    Vector2 e = poly[(i + 1) % poly.Length] - poly[i];
                    if (e.magnitude < 1e-6f) continue;
                    Vector2 axis = new Vector2(-e.y, e.x).normalized;
                    float minA = a.Min(p => Vector2.Dot(p, axis)), maxA = a.Max(p => Vector2.Dot(p, axis));
                    float minB = b.Min(p => Vector2.Dot(p, axis)), maxB = b.Max(p => Vector2.Dot(p, axis));
                    least = Math.Min(least, Math.Min(maxA, maxB) - Math.Max(minA, minB));
                }
            }
            return least == float.MaxValue ? 0 : least;
        }

        static bool Overlaps(Collider2D a, Collider2D b) { return Overlap(a.WorldPoints(), b.WorldPoints()) > 1e-4f; }

        static bool Blocked(Rigidbody2D body, List<Collider2D> colliders)
        {
            foreach (Collider2D own in colliders.Where(c => c.gameObject == body.gameObject && !c.isTrigger))
                foreach (Collider2D other in colliders)
                    if (!other.isTrigger && other.gameObject != body.gameObject && Overlaps(own, other)) return true;
            return false;
        }

        static void Send(Collider2D to, string message, object other)
        {
            foreach (Component c in to.gameObject.components.ToArray())
            {
                var b = c as MonoBehaviour;
                if (b == null || !b.live || b.destroyed) continue;
                Scene.EnsureStarted(b);
                Scene.Call(b, message, other);
            }
        }

        /// <summary>
        /// Dynamic bodies fall and stop where they would overlap a solid collider; then trigger
        /// pairs that began or ended overlapping get their messages.
        /// </summary>
        internal static void Simulate(float dt)
        {
            List<Collider2D> colliders = Colliders();
            foreach (Collider2D c in colliders.ToArray())
            {
                var body = c.GetComponent<Rigidbody2D>();
                if (body == null || body.isKinematic || c.isTrigger || c != colliders.First(x => x.gameObject == c.gameObject && !x.isTrigger)) continue;
                body.velocity.y += Gravity * dt;
                Vector3 start = body.transform.position;
                Vector3 step = new Vector3(body.velocity.x, body.velocity.y, 0) * dt;
                body.transform.position = start + step;
                if (!Blocked(body, colliders))
                {
                    body.touching = false;
                    continue;
                }
                float low = 0, high = 1;
                for (int i = 0; i < 8; i++)
                {
                    float mid = (low + high) / 2;
                    body.transform.position = start + step * mid;
                    if (Blocked(body, colliders)) high = mid; else low = mid;
                }
                body.transform.position = start + step * low;
                // Stops the body outright on both axes, with no bounce, friction or sliding,
                // unlike Unity's solver.
                body.velocity = Vector2.zero;
                if (body.touching) continue;
                body.touching = true;
                foreach (Collider2D other in colliders)
                {
                    if (other.isTrigger || other.gameObject == c.gameObject) continue;
                    body.transform.position = start + step * high;
                    bool contact = Overlaps(c, other);
                    body.transform.position = start + step * low;
                    if (!contact) continue;
                    // Only enter messages are sent: there is no OnCollisionStay2D or
                    // OnCollisionExit2D, which Unity sends.
                    Send(c, "OnCollisionEnter2D", new Collision2D { collider = other });
                    Send(other, "OnCollisionEnter2D", new Collision2D { collider = c });
                }
            }

            var now = new HashSet<Tuple<Collider2D, Collider2D>>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && Overlaps(a, b))
                        now.Add(Tuple.Create(a, b));
                }
            foreach (Tuple<Collider2D, Collider2D> pair in touching.Where(p => !now.Contains(p)).ToArray())
            {
                if (pair.Item1.Live) Send(pair.Item1, "OnTriggerExit2D", pair.Item2);
                if (pair.Item2.Live) Send(pair.Item2, "OnTriggerExit2D", pair.Item1);
            }
            // OnTriggerStay2D is never sent here, unlike Unity, which sends it each physics step
            // while a pair overlaps.
            foreach (Tuple<Collider2D, Collider2D> pair in now.Where(p => !touching.Contains(p)).ToArray())
            {
                if (pair.Item1.Live && pair.Item2.Live) Send(pair.Item1, "OnTriggerEnter2D", pair.Item2);
                if (pair.Item1.Live && pair.Item2.Live) Send(pair.Item2, "OnTriggerEnter2D", pair.Item1);
            }
            touching = now;
        }
    }
}
