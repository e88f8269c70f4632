// Stand-in for Unity's 2D physics (not Unity, not Box2D): bodies moved by their velocity, circle
// and box shapes that are not rotated, trigger and collision messages, a ray and a circle query.
// There is no collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        /// <summary>
        /// Velocity alone moves the body here, by 0.02 s per step; Unity's Rigidbody2D also applies
        /// gravity by default.
        /// </summary>
        public Vector2 velocity;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal Vector2 center => transform.position;

        /// <summary>The point of the shape nearest to p (p itself when inside).</summary>
        internal virtual Vector2 Closest(Vector2 p) => center;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2 Closest(Vector2 p)
        {
            Vector2 d = p - center;
            return d.magnitude <= radius ? p : center + d.normalized * radius;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Vector2 Closest(Vector2 p) =>
            new Vector2(Math.Clamp(p.x, center.x - size.x / 2, center.x + size.x / 2), Math.Clamp(p.y, center.y - size.y / 2, center.y + size.y / 2));
    }

    public struct ContactPoint2D
    {
        public Vector2 normal;
    }

    public class Collision2D
    {
        public GameObject gameObject;
        public ContactPoint2D[] contacts;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider;
    }

    public struct LayerMask
    {
        int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static Collider2D[] Colliders(int layerMask = -1) =>
            Engine.Active<Collider2D>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0).ToArray();

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is BoxCollider2D x && b is BoxCollider2D y)
                return Math.Abs(x.center.x - y.center.x) < (x.size.x + y.size.x) / 2 && Math.Abs(x.center.y - y.center.y) < (x.size.y + y.size.y) / 2;
            if (a is BoxCollider2D) (a, b) = (b, a);
            return Vector2.Distance(a.center, b.Closest(a.center)) < ((CircleCollider2D)a).radius;
        }

        /// <summary>One 0.02 s step: bodies move, then each pair that starts to overlap is messaged.</summary>
        internal static void Step()
        {
            foreach (Rigidbody2D rb in Engine.Active<Rigidbody2D>())
                rb.transform.position += (Vector3)(rb.velocity * 0.02f);
            Collider2D[] all = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                    if (Overlap(all[i], all[j])) now.Add((all[i], all[j]));
            // Only enter messages are sent. Unity also sends the Stay and Exit messages, and it
            // needs a Rigidbody2D on one of the pair, which this loop does not check.
            foreach (var (a, b) in now.Except(touching).ToArray())
            {
                if (!a || !b || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy) continue;
                if (a.isTrigger || b.isTrigger)
                {
                    Engine.Send(a.gameObject, "OnTriggerEnter2D", b);
                    Engine.Send(b.gameObject, "OnTriggerEnter2D", a);
                }
                else
                {
                    Engine.Send(a.gameObject, "OnCollisionEnter2D", Hit(a, b));
                    Engine.Send(b.gameObject, "OnCollisionEnter2D", Hit(b, a));
                }
            }
            touching = now;
        }

        /// <summary>The normal points from the other collider to the receiver.</summary>
        static Collision2D Hit(Collider2D receiver, Collider2D other)
        {
            Vector2 n = receiver.center - other.center;
            return new Collision2D { gameObject = other.gameObject, contacts = new[] { new ContactPoint2D { normal = n.normalized } } };
        }

        /// <summary>The nearest collider on the ray within distance; a collider holding the origin is
        /// hit at once.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            var hit = new RaycastHit2D();
            float best = distance;
            foreach (Collider2D c in Colliders(layerMask))
            {
                float t = Enter(c, origin, d);
                if (t <= best) (best, hit.collider) = (t, c);
            }
            return hit;
        }

        static float Enter(Collider2D c, Vector2 o, Vector2 d)
        {
            if (c is CircleCollider2D circle)
            {
                Vector2 m = o - c.center;
                float b = Vector2.Dot(m, d), k = Vector2.Dot(m, m) - circle.radius * circle.radius;
                if (k <= 0) return 0;
                float disc = b * b - k;
                return b > 0 || disc < 0 ? float.PositiveInfinity : -b - (float)Math.Sqrt(disc);
            }
            var box = (BoxCollider2D)c;
            float near = 0, far = float.PositiveInfinity;
            for (int axis = 0; axis < 2; axis++)
            {
                float oa = axis == 0 ? o.x : o.y, da = axis == 0 ? d.x : d.y;
                float lo = (axis == 0 ? c.center.x : c.center.y) - (axis == 0 ? box.size.x : box.size.y) / 2;
                float hi = lo + (axis == 0 ? box.size.x : box.size.y);
                if (Math.Abs(da) < 1e-6f)
                {
                    if (oa < lo || oa > hi) return float.PositiveInfinity;
                    continue;
                }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far ? near : float.PositiveInfinity;
        }

        /// <summary>The first collider of those layers that overlaps the circle, or null.</summary>
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) =>
            Colliders(layerMask).FirstOrDefault(c => Vector2.Distance(point, c.Closest(point)) < radius);
    }
}
