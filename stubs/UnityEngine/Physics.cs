// Stand-in for the Unity engine: plain 2D physics. Bodies move by their velocity, slowed by their
// linear drag, target joints pull their anchor to the target, and overlap queries and trigger
// messages work on boxes and edges. There is no collision response and there are no collision
// messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CollisionDetectionMode2D
    {
        Discrete,
        Continuous
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }

        public bool isKinematic { get; set; }

        /// <summary>
        /// Linear drag: each step the velocity of a body that no joint drives is divided by
        /// 1 + drag times the step.
        /// </summary>
        public float drag { get; set; }

        public CollisionDetectionMode2D collisionDetectionMode { get; set; }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }
    }

    public class TargetJoint2D : Behaviour
    {
        /// <summary>
        /// The point on the body, in its local space.
        /// </summary>
        public Vector2 anchor { get; set; }

        /// <summary>
        /// The world point that the anchor is pulled to.
        /// </summary>
        public Vector2 target { get; set; }
    }

    public class PhysicsMaterial2D : Object
    {
    }

    public class PlatformEffector2D : Behaviour
    {
        public float rotationalOffset { get; set; }

        public bool useColliderMask { get; set; }
    }

    public class Collision2D
    {
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        public bool usedByEffector { get; set; }

        public PhysicsMaterial2D sharedMaterial { get; set; }

        public abstract Bounds bounds { get; }
    }

    public class BoxCollider2D : Collider2D
    {
        public BoxCollider2D()
        {
            size = Vector2.one;
        }

        public Vector2 size { get; set; }

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                // The box has no offset in this stub and ignores rotation, whereas Unity's
                // collider bounds take both into account.
                return new Bounds(transform.position, new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), 0));
            }
        }
    }

    /// <summary>
    /// A line through its points, given in local space.
    /// </summary>
    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points { get; set; }

        internal Vector2 WorldPoint(int index)
        {
            return transform.TransformPoint(points[index]);
        }

        public override Bounds bounds
        {
            get
            {
                // Only the first and last points are used, whereas Unity's edge bounds enclose
                // every point of the line.
                Vector2 a = WorldPoint(0), b = WorldPoint(points.Length - 1);
                Vector2 low = new Vector2(Math.Min(a.x, b.x), Math.Min(a.y, b.y));
                Vector2 high = new Vector2(Math.Max(a.x, b.x), Math.Max(a.y, b.y));
                return new Bounds((low + high) * 0.5f, high - low);
            }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        public static Collider2D OverlapPoint(Vector2 point)
        {
            Collider2D[] found = Overlapping(point, point, 0);
            return found.Length > 0 ? found[0] : null;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            return Overlapping(point, point, radius);
        }

        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB)
        {
            return Overlapping(pointA, pointB, 0);
        }

        /// <summary>
        /// With distance 0, what overlaps the box; the angle and direction are not used.
        /// </summary>
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance)
        {
            Collider2D[] found = Overlapping(origin - size * 0.5f, origin + size * 0.5f, 0);
            var hits = new RaycastHit2D[found.Length];
            for (int i = 0; i < found.Length; i++)
            {
                hits[i].collider = found[i];
            }
            return hits;
        }

        static List<Collider2D> Colliders()
        {
            var list = new List<Collider2D>();
            foreach (GameObject go in EngineLoop.LiveObjects())
            {
                foreach (Component c in go.components)
                {
                    var collider = c as Collider2D;
                    if (collider != null && collider.enabled)
                    {
                        list.Add(collider);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Colliders that come within radius of the box between the two corners.
        /// </summary>
        static Collider2D[] Overlapping(Vector2 cornerA, Vector2 cornerB, float radius)
        {
            Vector2 low = new Vector2(Math.Min(cornerA.x, cornerB.x), Math.Min(cornerA.y, cornerB.y));
            Vector2 high = new Vector2(Math.Max(cornerA.x, cornerB.x), Math.Max(cornerA.y, cornerB.y));
            var found = new List<Collider2D>();
            foreach (Collider2D collider in Colliders())
            {
                if (Touches(collider, low, high, radius))
                {
                    found.Add(collider);
                }
            }
            return found.ToArray();
        }

        static bool Touches(Collider2D collider, Vector2 low, Vector2 high, float radius)
        {
            var edge = collider as EdgeCollider2D;
            if (edge == null)
            {
                Bounds b = collider.bounds;
                float dx = Math.Max(b.min.x - high.x, low.x - b.max.x);
                float dy = Math.Max(b.min.y - high.y, low.y - b.max.y);
                if (radius == 0)
                {
                    return dx < 0 && dy < 0;
                }
                dx = Math.Max(0, dx);
                dy = Math.Max(0, dy);
                return dx * dx + dy * dy <= radius * radius;
            }
            for (int i = 1; i < edge.points.Length; i++)
            {
                if (SegmentTouchesBox(edge.WorldPoint(i - 1), edge.WorldPoint(i), low - Vector2.one * radius, high + Vector2.one * radius))
                {
                    return true;
                }
            }
            return false;
        }

        static bool SegmentTouchesBox(Vector2 a, Vector2 b, Vector2 low, Vector2 high)
        {
            float enter = 0, leave = 1;
            float[] start = { a.x, a.y }, delta = { b.x - a.x, b.y - a.y }, lows = { low.x, low.y }, highs = { high.x, high.y };
            for (int axis = 0; axis < 2; axis++)
            {
                if (delta[axis] == 0)
                {
                    if (start[axis] < lows[axis] || start[axis] > highs[axis])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lows[axis] - start[axis]) / delta[axis], t2 = (highs[axis] - start[axis]) / delta[axis];
                enter = Math.Max(enter, Math.Min(t1, t2));
                leave = Math.Min(leave, Math.Max(t1, t2));
            }
            return enter <= leave;
        }

        /// <summary>
        /// One physics step: joints and velocities move the bodies that are not kinematic, then each
        /// trigger tells its scripts of every collider that overlaps it.
        /// </summary>
        internal static void Step(float step)
        {
            foreach (GameObject go in EngineLoop.LiveObjects())
            {
                var body = go.GetComponent<Rigidbody2D>();
                if (body == null || body.isKinematic)
                {
                    continue;
                }
                var joint = go.GetComponent<TargetJoint2D>();
                if (joint != null && joint.enabled)
                {
                    Vector2 anchor = go.transform.TransformPoint(joint.anchor);
                    // Unity's TargetJoint2D pulls through a spring limited by its maxForce and
                    // frequency, whereas here the velocity is set so the anchor lands exactly on
                    // the target in one step.
                    body.velocity = (joint.target - anchor) / step;
                }
                else
                {
                    body.velocity *= 1 / (1 + body.drag * step);
                }
                body.position += body.velocity * step;
            }

            List<Collider2D> colliders = Colliders();
            foreach (Collider2D trigger in colliders)
            {
                // Only OnTriggerStay2D is sent, to the trigger's own scripts, and no Rigidbody2D
                // is needed; Unity also sends OnTriggerEnter2D and OnTriggerExit2D, to both
                // objects, and only when one of them has a body.
                if (!trigger.isTrigger || !Listens(trigger.gameObject))
                {
                    continue;
                }
                foreach (Collider2D other in colliders)
                {
                    if (other.gameObject == trigger.gameObject || other is EdgeCollider2D || !Touches(trigger, other.bounds.min, other.bounds.max, 0))
                    {
                        continue;
                    }
                    foreach (Component c in trigger.gameObject.components.ToArray())
                    {
                        var script = c as MonoBehaviour;
                        if (script != null && script.enabled && script.live)
                        {
                            EngineLoop.Send(script, "OnTriggerStay2D", other);
                        }
                    }
                }
            }
        }

        static bool Listens(GameObject go)
        {
            foreach (Component c in go.components)
            {
                if (c is MonoBehaviour && EngineLoop.Handles(c, "OnTriggerStay2D", 1))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
