// Stand-in for the engine's physics queries (Collider, SphereCollider, BoxCollider, Physics.RaycastAll,
// RaycastHit): rays against the enabled sphere and box colliders of active objects, each collider
// placed, turned and scaled by its transform. A ray that starts inside a collider does not hit it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;

        /// <summary>The distance along the ray (direction of length 1) where it enters, if it does.</summary>
        internal abstract float? Enter(Vector3 origin, Vector3 direction);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override float? Enter(Vector3 origin, Vector3 direction)
        {
            Vector3 c = transform.TransformPoint(center), s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            Vector3 toCenter = c - origin;
            if (toCenter.magnitude <= r) return null;
            float along = Vector3.Dot(toCenter, direction);
            float miss = toCenter.magnitude * toCenter.magnitude - along * along;
            if (along < 0 || miss > r * r) return null;
            return along - (float)Math.Sqrt(r * r - miss);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override float? Enter(Vector3 origin, Vector3 direction)
        {
            // In the box's own space the ray keeps its parameter, so the entry found there is the
            // world distance too.
            Vector3 o = transform.InverseTransformPoint(origin);
            Vector3 d = transform.InverseTransformPoint(origin + direction) - o;
            float[] from = { o.x, o.y, o.z }, step = { d.x, d.y, d.z };
            float[] lo = { center.x - size.x / 2, center.y - size.y / 2, center.z - size.z / 2 };
            float[] hi = { center.x + size.x / 2, center.y + size.y / 2, center.z + size.z / 2 };
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(step[i]) < 1e-9f)
                {
                    if (from[i] < lo[i] || from[i] > hi[i]) return null;
                    continue;
                }
                float t1 = (lo[i] - from[i]) / step[i], t2 = (hi[i] - from[i]) / step[i];
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            if (enter > exit || enter < 0) return null;
            return enter;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;

        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            Vector3 d = direction.normalized;
            var hits = new List<RaycastHit>();
            foreach (Collider c in Engine.components.OfType<Collider>().ToArray())
            {
                if (!c.enabled || !c.gameObject.activeInHierarchy) continue;
                float? t = c.Enter(origin, d);
                if (t.HasValue && t.Value <= maxDistance)
                    hits.Add(new RaycastHit { point = origin + d * t.Value, distance = t.Value, collider = c });
            }
            return hits.ToArray();
        }
    }
}
