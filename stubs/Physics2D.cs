// Stand-in for Unity, written for this game: 2D colliders, rigidbodies, overlap queries and
// trigger events with a swept check. Not Unity: no forces, no collisions, only triggers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CollisionDetectionMode2D { Discrete, Continuous }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal Vector2? lastPosition;
        internal Vector2 center => transform.position;
        internal virtual float extent => 0;
        internal virtual bool Contains(Vector2 point, Vector2 at) => false;
        internal virtual bool MeetsCircle(Vector2 at, Vector2 c, float r) => false;
        internal bool Meets(Collider2D other, Vector2 at, Vector2 otherAt) =>
            other is CircleCollider2D oc ? MeetsCircle(at, otherAt, oc.radius)
            : this is CircleCollider2D tc ? other.MeetsCircle(otherAt, at, tc.radius)
            : BoxCollider2D.Boxes((BoxCollider2D)this, at, (BoxCollider2D)other, otherAt);
        internal bool live => enabled && !destroyed && gameObject.activeInHierarchy && gameObject.inScene;
    }

    public class CircleCollider2D : Collider2D
    {
        /// <summary>
        /// Radius is used as written. Unity scales it by the object's scale.
        /// </summary>
        public float radius = 0.5f;
        internal override float extent => radius;
        internal override bool Contains(Vector2 point, Vector2 at) => (point - at).sqrMagnitude <= radius * radius;
        internal override bool MeetsCircle(Vector2 at, Vector2 c, float r) => (c - at).sqrMagnitude <= (radius + r) * (radius + r);
    }

    /// <summary>An axis-aligned box of the given size centred on the object (rotation is left out).</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override float extent => size.magnitude / 2;
        internal override bool Contains(Vector2 point, Vector2 at) => Mathf.Abs(point.x - at.x) <= size.x / 2 && Mathf.Abs(point.y - at.y) <= size.y / 2;
        internal override bool MeetsCircle(Vector2 at, Vector2 c, float r)
        {
            Vector2 nearest = new Vector2(Mathf.Clamp(c.x, at.x - size.x / 2, at.x + size.x / 2), Mathf.Clamp(c.y, at.y - size.y / 2, at.y + size.y / 2));
            return (c - nearest).sqrMagnitude <= r * r;
        }
        internal static bool Boxes(BoxCollider2D a, Vector2 pa, BoxCollider2D b, Vector2 pb) =>
            Mathf.Abs(pa.x - pb.x) <= (a.size.x + b.size.x) / 2 && Mathf.Abs(pa.y - pb.y) <= (a.size.y + b.size.y) / 2;
    }

    public class Rigidbody2D : Component
    {
        /// <summary>
        /// Velocity only moves the body in Step, with no gravity, drag or mass, though Unity
        /// applies gravity by default.
        /// </summary>
        public Vector2 velocity;
        public CollisionDetectionMode2D collisionDetectionMode;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static IEnumerable<Collider2D> Colliders(int layerMask) =>
            Object.FindObjectsOfType<Collider2D>().Where(c => c.live && ((1 << c.gameObject.layer) & layerMask) != 0);

        /// <summary>
        /// The default mask of -1 takes every layer. Unity's default leaves out the Ignore Raycast
        /// layer.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1) =>
            Colliders(layerMask).Where(c => c.MeetsCircle(c.center, point, radius)).ToArray();

        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = -1)
        {
            Collider2D[] all = OverlapCircleAll(point, radius, layerMask);
            int n = Math.Min(all.Length, results.Length);
            Array.Copy(all, results, n);
            return n;
        }

        /// <summary>Only the zero-direction cast is served: the collider under the point, the latest created first.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => new RaycastHit2D { collider = Under(origin) };

        internal static Collider2D Under(Vector2 point) => Colliders(-1).Where(c => c.Contains(point, c.center)).OrderByDescending(c => c.order).FirstOrDefault();

        /// <summary>Moves rigidbodies by their velocity, then sends OnTriggerEnter2D to both sides of each pair that newly meets.</summary>
        internal static void Step()
        {
            Collider2D[] all = Object.FindObjectsOfType<Collider2D>().Where(c => c.live).ToArray();
            foreach (Collider2D c in all) c.lastPosition ??= c.center;
            foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D>())
                rb.transform.position += (Vector3)(rb.velocity * Time.deltaTime);
            var meetings = new List<(Collider2D, Collider2D)>();
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (Collider2D a in all.Where(Listens))
                foreach (Collider2D b in all)
                {
                    // Needs only one trigger in the pair. Unity also needs a Rigidbody2D on at
                    // least one side before it sends trigger messages.
                    if (a == b || (!a.isTrigger && !b.isTrigger) || (Listens(b) && b.order < a.order)) continue;
                    var pair = a.order < b.order ? (a, b) : (b, a);
                    bool endsIn = a.Meets(b, a.center, b.center);
                    if (endsIn) now.Add(pair);
                    if (!touching.Contains(pair) && (endsIn || Swept(a, b))) meetings.Add((a, b));
                }
            touching.Clear();
            touching.UnionWith(now);
            foreach (Collider2D c in all) c.lastPosition = c.center;
            // Unity also sends OnTriggerStay2D and OnTriggerExit2D, but only the enter message
            // exists here.
            foreach (var (a, b) in meetings)
            {
                if (!a.live || !b.live) continue;
                foreach (Component c in a.gameObject.components.ToArray()) if (c is MonoBehaviour) Player.Send(c, "OnTriggerEnter2D", b);
                foreach (Component c in b.gameObject.components.ToArray()) if (c is MonoBehaviour) Player.Send(c, "OnTriggerEnter2D", a);
            }
        }

        static bool Listens(Collider2D c) => c.gameObject.components.Any(m => m is MonoBehaviour && Player.Method(m, "OnTriggerEnter2D", 1) != null);

        static bool Swept(Collider2D a, Collider2D b)
        {
            Vector2 a0 = a.lastPosition.Value, a1 = a.center, b0 = b.lastPosition.Value, b1 = b.center;
            float travel = Math.Max((a1 - a0).magnitude, (b1 - b0).magnitude);
            float reach = a.extent + b.extent + travel;
            if ((a0 - b0).magnitude > reach && (a1 - b1).magnitude > reach) return false;
            float step = Math.Max(0.01f, Math.Min(a.extent, b.extent) / 2);
            int n = Math.Min(200, (int)Math.Ceiling(travel / step));
            for (int i = 0; i < n; i++)
            {
                float t = (float)i / n;
                if (a.Meets(b, a0 + (a1 - a0) * t, b0 + (b1 - b0) * t)) return true;
            }
            return false;
        }
    }
}
