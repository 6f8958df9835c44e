// Stand-in for Unity's 2D physics: colliders with world shapes, raycasts against their segments,
// trigger enter/exit between overlapping bounds, and plain Rigidbody2D motion (no contact solving).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        // the collider's outline in world space (a closed polygon, or an open line for edges)
        internal virtual Vector2[] WorldPoints() { return new Vector2[0]; }
        internal virtual bool Closed { get { return true; } }

        internal Vector2[] Corners(Vector2 size)
        {
            Vector2 h = size / 2;
            return new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) }
                .Select(p => (Vector2)transform.TransformPoint(p + offset)).ToArray();
        }

        internal Rect Bounds()
        {
            Vector2[] pts = WorldPoints();
            float x0 = pts.Min(p => p.x), x1 = pts.Max(p => p.x), y0 = pts.Min(p => p.y), y1 = pts.Max(p => p.y);
            return new Rect(x0, y0, x1 - x0, y1 - y0);
        }

        internal bool Live { get { return this && enabled && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2[] WorldPoints() { return Corners(size); }
    }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        /// <summary>
        /// The capsule is shaped as a plain rectangle of the given size here, while Unity's capsule
        /// has rounded ends.
        /// </summary>
        internal override Vector2[] WorldPoints() { return Corners(size); }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        /// <summary>
        /// A 16-sided polygon stands in for the circle here, while Unity tests a true circle.
        /// </summary>
        internal override Vector2[] WorldPoints()
        {
            Vector3 s = transform.lossyScale;
            float r = radius * System.MathF.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            Vector2 c = transform.TransformPoint(offset);
            return Enumerable.Range(0, 16).Select(i => c + new Vector2(Mathf.Cos(i * Mathf.PI / 8), Mathf.Sin(i * Mathf.PI / 8)) * r).ToArray();
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        internal override bool Closed { get { return false; } }
        internal override Vector2[] WorldPoints() { return points.Select(p => (Vector2)transform.TransformPoint(p + offset)).ToArray(); }
    }

    public struct RaycastHit2D
    {
        public Vector2 point;
        public Vector2 normal;
        public float distance;
        public Collider2D collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1;
        public float gravityScale = 1;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public bool simulated = true;

        public bool isKinematic
        {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += force / mass * (mode == ForceMode2D.Impulse ? 1 : Time.deltaTime);
        }

        public void AddRelativeForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            AddForce(Transform.Rotate(force, transform.WorldAngle), mode);
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            angularVelocity += torque / mass * Mathf.Rad2Deg * (mode == ForceMode2D.Impulse ? 1 : Time.deltaTime);
        }
    }

    /// <summary>
    /// The joint is empty here, so it links no bodies, while Unity's hinge joins two bodies at an
    /// anchor.
    /// </summary>
    public class HingeJoint2D : Behaviour { }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() { touching.Clear(); }

        /// <summary>
        /// Dynamic bodies move under gravity with no contact response, and triggers fire from
        /// overlapping axis-aligned bounds with no Rigidbody2D needed; Unity resolves collisions,
        /// tests the real shapes and needs a Rigidbody2D on one collider of the pair.
        /// </summary>
        internal static void Step()
        {
            float dt = Time.deltaTime;
            foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (!rb.simulated || rb.bodyType != RigidbodyType2D.Dynamic) continue;
                rb.velocity += gravity * rb.gravityScale * dt;
                rb.transform.position += (Vector3)(rb.velocity * dt);
                rb.transform.localAngle += rb.angularVelocity * dt;
            }

            Collider2D[] colls = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToArray();
            Rect[] bounds = colls.Select(c => c.Bounds()).ToArray();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colls.Length; i++)
                for (int j = i + 1; j < colls.Length; j++)
                    if ((colls[i].isTrigger || colls[j].isTrigger) && Overlap(bounds[i], bounds[j]))
                        now.Add((colls[i], colls[j]));

            foreach (var pair in touching.Where(p => !now.Contains(p)).ToArray())
                Notify(pair, "OnTriggerExit2D");
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToArray())
                Notify(pair, "OnTriggerEnter2D");
            touching = now;
        }

        static bool Overlap(Rect a, Rect b)
        {
            return a.xMin <= b.xMax && b.xMin <= a.xMax && a.yMin <= b.yMax && b.yMin <= a.yMax;
        }

        static void Notify((Collider2D a, Collider2D b) pair, string message)
        {
            if (pair.a.gameObject.activeInHierarchy)
                foreach (MonoBehaviour mb in pair.a.GetComponents<MonoBehaviour>()) Engine.Send(mb, message, pair.b);
            if (pair.b.gameObject.activeInHierarchy)
                foreach (MonoBehaviour mb in pair.b.GetComponents<MonoBehaviour>()) Engine.Send(mb, message, pair.a);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            RaycastHit2D best = new RaycastHit2D();
            float bestT = float.MaxValue;
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                // Trigger colliders are always skipped here, while Unity hits them too unless
                // queriesHitTriggers is turned off.
                if (!c.enabled || c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector2[] pts = c.WorldPoints();
                if (c.Closed && Inside(origin, pts))
                {
                    if (bestT > 0) { bestT = 0; best = new RaycastHit2D { point = origin, normal = -d, distance = 0, collider = c }; }
                    continue;
                }
                int n = c.Closed ? pts.Length : pts.Length - 1;
                for (int i = 0; i < n; i++)
                {
                    Vector2 a = pts[i], b = pts[(i + 1) % pts.Length], e = b - a;
                    float den = Cross(d, e);
                    if (Mathf.Abs(den) < 1e-9f) continue;
                    float t = Cross(a - origin, e) / den, s = Cross(a - origin, d) / den;
                    if (t < 0 || t > distance || s < 0 || s > 1 || t >= bestT) continue;
                    Vector2 normal = new Vector2(-e.y, e.x).normalized;
                    if (Vector2.Dot(normal, d) > 0) normal = -normal;
                    bestT = t;
                    best = new RaycastHit2D { point = origin + d * t, normal = normal, distance = t, collider = c };
                }
            }
            return best;
        }

        static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }

        static bool Inside(Vector2 p, Vector2[] poly)
        {
            bool inside = false;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
                if ((poly[i].y > p.y) != (poly[j].y > p.y) && p.x < (poly[j].x - poly[i].x) * (p.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
                    inside = !inside;
            return inside;
        }
    }
}
