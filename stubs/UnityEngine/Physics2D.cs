// Stands in for Unity's 2D physics (Physics2D, Collider2D and its shapes, Rigidbody2D,
// SurfaceEffector2D, Collision2D and the query structs). Nothing is simulated: components hold
// what was set on them, and overlap, distance and cast queries are answered from world bounding boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CapsuleDirection2D { Vertical, Horizontal }
    public enum RigidbodyType2D { Dynamic, Static = 2 }
    public enum ForceMode2D { Force, Impulse }

    /// <summary>
    /// Only the trigger setting exists in this stub. Unity's ContactFilter2D can also filter by
    /// layer mask, depth and normal angle.
    /// </summary>
    public struct ContactFilter2D
    {
        /// <summary>False (the default) leaves trigger colliders out of the results, as in Unity.</summary>
        public bool useTriggers;
    }

    public struct ColliderDistance2D
    {
        public Vector2 pointA { get; set; }
        public Vector2 pointB { get; set; }
        public float distance { get; set; }
        public bool isOverlapped => distance < 0f;
        public bool isValid { get; set; }
    }

    public struct RaycastHit2D
    {
        public Vector2 centroid { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public Collider2D collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics2D
    {
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        static (int, int) Pair(Collider2D a, Collider2D b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x, y) : (y, x);
        }
        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            if (collider1 == null || collider2 == null) throw new ArgumentNullException(collider1 == null ? nameof(collider1) : nameof(collider2));
            if (ignore) ignored.Add(Pair(collider1, collider2));
            else ignored.Remove(Pair(collider1, collider2));
        }
        public static bool GetIgnoreCollision(Collider2D collider1, Collider2D collider2) =>
            collider1 != null && collider2 != null && ignored.Contains(Pair(collider1, collider2));

        static Physics2D()
        {
            EngineLoop.Resetting += () => { gravity = new Vector2(0f, -9.81f); ignored.Clear(); };
        }
    }

    public class Collider2D : Behaviour
    {
        /// <summary>Penetration below this counts as touching, not overlapping.</summary>
        const float Skin = 1e-3f;

        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    foreach (Component c in t.gameObject.components)
                        if (c is Rigidbody2D body && Alive(body)) return body;
                return null;
            }
        }

        public Bounds bounds => WorldBounds();

        /// <summary>The box around the shape's points (local, before offset) placed through the transform.</summary>
        internal static Bounds Around(Transform t, Vector2 offset, Vector2[] shape)
        {
            var box = new Bounds(t.TransformPoint(offset), Vector3.zero);
            for (int i = 0; i < shape.Length; i++)
            {
                Vector3 p = t.TransformPoint(offset + shape[i]);
                if (i == 0) box = new Bounds(p, Vector3.zero); else box.Encapsulate(p);
            }
            return box;
        }
        internal virtual Bounds WorldBounds() => Around(transform, offset, new Vector2[0]);

        bool Queryable => Alive(this) && enabled && gameObject != null && gameObject.activeInHierarchy;

        static IEnumerable<Collider2D> SceneColliders() =>
            EngineLoop.SceneObjects().Where(g => g.activeInHierarchy)
                      .SelectMany(g => g.components.OfType<Collider2D>().ToArray()).Where(c => c.Queryable);

        /// <summary>Penetration of the boxes along x and y (positive when they overlap on that axis).</summary>
        static Vector2 Penetration(Bounds a, Bounds b) => new Vector2(
            Math.Min(a.max.x, b.max.x) - Math.Max(a.min.x, b.min.x),
            Math.Min(a.max.y, b.max.y) - Math.Max(a.min.y, b.min.y));

        static bool Overlaps(Bounds a, Bounds b)
        {
            Vector2 pen = Penetration(a, b);
            return pen.x > Skin && pen.y > Skin;
        }

        public int OverlapCollider(ContactFilter2D contactFilter, Collider2D[] results)
        {
            if (!Queryable || results == null) return 0;
            Bounds mine = bounds;
            int count = 0;
            foreach (Collider2D other in SceneColliders())
            {
                if (count >= results.Length) break;
                if (other == this || (!contactFilter.useTriggers && other.isTrigger) || Physics2D.GetIgnoreCollision(this, other)) continue;
                if (Overlaps(mine, other.bounds)) results[count++] = other;
            }
            return count;
        }

        public ColliderDistance2D Distance(Collider2D collider)
        {
            if (!Queryable || collider == null || !collider.Queryable) return new ColliderDistance2D { isValid = false };
            Bounds a = bounds, b = collider.bounds;
            Vector2 pen = Penetration(a, b);
            Vector2 pa, pb;
            float distance;
            if (pen.x > Skin && pen.y > Skin)
            {
                // The axis of least penetration; pointB - pointA is the smallest move of A out of B.
                int axis = pen.x <= pen.y ? 0 : 1, other = 1 - axis;
                float across = (Math.Max(a.min[other], b.min[other]) + Math.Min(a.max[other], b.max[other])) / 2f;
                pa = pb = Vector2.zero;
                pa[other] = pb[other] = across;
                bool towardsMax = a.max[axis] - b.min[axis] <= b.max[axis] - a.min[axis];
                pa[axis] = towardsMax ? a.max[axis] : a.min[axis];
                pb[axis] = towardsMax ? b.min[axis] : b.max[axis];
                distance = -Math.Abs(pa[axis] - pb[axis]);
            }
            else
            {
                pa = pb = Vector2.zero;
                for (int i = 0; i < 2; i++)
                {
                    if (a.max[i] <= b.min[i]) { pa[i] = a.max[i]; pb[i] = b.min[i]; }
                    else if (b.max[i] <= a.min[i]) { pa[i] = a.min[i]; pb[i] = b.max[i]; }
                    else pa[i] = pb[i] = (Math.Max(a.min[i], b.min[i]) + Math.Min(a.max[i], b.max[i])) / 2f;
                }
                distance = (pb - pa).magnitude;
            }
            return new ColliderDistance2D { isValid = true, pointA = pa, pointB = pb, distance = distance };
        }

        /// <summary>
        /// Sweeps this collider's box; colliders overlapping it at the start are hit at distance 0
        /// with the normal opposite to the direction, as in Unity.
        /// </summary>
        public int Cast(Vector2 direction, RaycastHit2D[] results, float distance = Mathf.Infinity, bool ignoreSiblingColliders = true)
        {
            if (!Queryable || results == null || direction.sqrMagnitude < 1e-12f) return 0;
            Vector2 dir = direction.normalized;
            Bounds mine = bounds;
            Vector2 centre = mine.center, half = mine.extents;
            Rigidbody2D body = attachedRigidbody;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D other in SceneColliders())
            {
                if (other == this) continue;
                if (ignoreSiblingColliders && body != null && other.attachedRigidbody == body) continue;
                Bounds ob = other.bounds;
                Vector2 lo = (Vector2)ob.min - half, hi = (Vector2)ob.max + half;
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                int enterAxis = -1;
                bool miss = false;
                for (int i = 0; i < 2 && !miss; i++)
                {
                    if (Math.Abs(dir[i]) < 1e-9f)
                    {
                        if (centre[i] <= lo[i] + Skin || centre[i] >= hi[i] - Skin) miss = true;
                        continue;
                    }
                    float t1 = (lo[i] - centre[i]) / dir[i], t2 = (hi[i] - centre[i]) / dir[i];
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > enter) { enter = t1; enterAxis = i; }
                    exit = Math.Min(exit, t2);
                }
                if (miss || enter > distance || exit - Math.Max(enter, 0f) <= Skin) continue;
                float at = Math.Max(enter, 0f);
                Vector2 normal = -dir;
                if (enter >= 0f && enterAxis >= 0) { normal = Vector2.zero; normal[enterAxis] = -Math.Sign(dir[enterAxis]); }
                hits.Add(new RaycastHit2D { collider = other, centroid = centre + dir * at, normal = normal, distance = at });
            }
            int count = 0;
            foreach (RaycastHit2D hit in hits.OrderBy(h => h.distance))
            {
                if (count >= results.Length) break;
                results[count++] = hit;
            }
            return count;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Bounds WorldBounds()
        {
            Vector2 h = size / 2f;
            return Around(transform, offset, new[] { new Vector2(-h.x, -h.y), new Vector2(-h.x, h.y), new Vector2(h.x, h.y), new Vector2(h.x, -h.y) });
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override Bounds WorldBounds()
        {
            Vector3 s = transform.lossyScale;
            float d = 2f * radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            return new Bounds(transform.TransformPoint(offset), new Vector3(d, d, 0f));
        }
    }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(0.5f, 1f);
        public CapsuleDirection2D direction { get; set; }
        /// <summary>Two end circles of the scaled size along the rotated axis, boxed.</summary>
        internal override Bounds WorldBounds()
        {
            Vector3 s = transform.lossyScale;
            Vector2 world = new Vector2(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y));
            bool vertical = direction == CapsuleDirection2D.Vertical;
            float r = (vertical ? world.x : world.y) / 2f;
            float reach = Math.Max((vertical ? world.y : world.x) / 2f - r, 0f);
            Vector3 axis = transform.rotation * (vertical ? Vector3.up : Vector3.right) * reach;
            Vector3 c = transform.TransformPoint(offset);
            var box = new Bounds(c + axis, new Vector3(2f * r, 2f * r, 0f));
            box.Encapsulate(new Bounds(c - axis, new Vector3(2f * r, 2f * r, 0f)));
            return box;
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        Vector2[] path = { new Vector2(-0.5f, -0.5f), new Vector2(-0.5f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, -0.5f) };
        public Vector2[] points { get => (Vector2[])path.Clone(); set => path = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        internal override Bounds WorldBounds() => Around(transform, offset, path);
    }

    public class Rigidbody2D : Component
    {
        [field: NonSerialized] public Vector2 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public RigidbodyType2D bodyType { get; set; }

        /// <summary>Changes velocity only (dynamic bodies, as in Unity); nothing moves.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType != RigidbodyType2D.Dynamic || mass <= 0f) return;
            velocity += mode == ForceMode2D.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
        }
    }

    public class Effector2D : Behaviour { }

    public class SurfaceEffector2D : Effector2D
    {
        public float speed { get; set; }
    }

    /// <summary>Built by the host to deliver a contact: collider is the incoming one.</summary>
    public class Collision2D
    {
        public Collision2D(Collider2D collider) { this.collider = collider; }
        public Collider2D collider { get; }
        public Transform transform => collider != null ? collider.transform : null;
    }
}
