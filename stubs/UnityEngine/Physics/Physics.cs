// Stand-in for UnityEngine.Physics (Unity engine): gravity and scene queries answered from the colliders' world AABBs.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        private const int DefaultRaycastLayers = ~(1 << 2);
        private const int AllLayers = -1;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (RaycastHit hit in Cast(origin, direction, maxDistance, layerMask))
            {
                if (!found || hit.distance < hitInfo.distance)
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, maxDistance, layerMask).ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
        {
            return Overlap(position, position, radius, layerMask).Count > 0;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            return Overlap(position, position, radius, layerMask).ToArray();
        }

        public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius, int layerMask = AllLayers)
        {
            return Overlap(point0, point1, radius, layerMask).ToArray();
        }

        // The oriented box is tested through its world AABB.
        public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = DefaultRaycastLayers)
        {
            Vector3 ax = orientation * new Vector3(halfExtents.x, 0f, 0f);
            Vector3 ay = orientation * new Vector3(0f, halfExtents.y, 0f);
            Vector3 az = orientation * new Vector3(0f, 0f, halfExtents.z);
            Vector3 extents = new Vector3(
                Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
                Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
            // Unlike Unity, which tests the rotated box itself, this axis-aligned box can be
            // larger. A cube with half extents 1, turned 45 degrees about y, gets x and z extents
            // of about 1.41, so it may report colliders Unity would not.
            Bounds box = new Bounds(center, extents * 2f);
            foreach (Collider c in Live(layerMask))
            {
                if (box.Intersects(c.bounds))
                {
                    return true;
                }
            }
            return false;
        }

        // Enabled colliders on active objects whose layer is in the mask (triggers included, as Unity's default).
        internal static List<Collider> Live(int layerMask)
        {
            List<Collider> result = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c.enabled && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0)
                {
                    result.Add(c);
                }
            }
            return result;
        }

        // Ray against each AABB (slab test); a collider the ray starts inside is not hit, as in Unity.
        private static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero)
            {
                return hits;
            }
            // Triggers are hit here too. Unity does the same only while Physics.queriesHitTriggers
            // is true, which is its default, and this stub has no argument to change that.
            foreach (Collider c in Live(layerMask))
            {
                Bounds b = c.bounds;
                float enter = float.NegativeInfinity;
                float exit = float.PositiveInfinity;
                int axis = -1;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float o = origin[i], d = dir[i], lo = b.min[i], hi = b.max[i];
                    if (Mathf.Abs(d) < 1e-8f)
                    {
                        miss = o < lo || o > hi;
                        continue;
                    }
                    float t0 = (lo - o) / d, t1 = (hi - o) / d;
                    if (t0 > t1)
                    {
                        float t = t0;
                        t0 = t1;
                        t1 = t;
                    }
                    if (t0 > enter)
                    {
                        enter = t0;
                        axis = i;
                    }
                    exit = Mathf.Min(exit, t1);
                    miss = enter > exit;
                }
                if (miss || axis < 0 || enter < 0f || enter > maxDistance)
                {
                    continue;
                }
                Vector3 normal = Vector3.zero;
                normal[axis] = dir[axis] > 0f ? -1f : 1f;
                hits.Add(new RaycastHit { collider = c, point = origin + dir * enter, normal = normal, distance = enter });
            }
            return hits;
        }

        // Colliders whose AABB lies within radius of the segment point0-point1 (a sphere when both are equal).
        private static List<Collider> Overlap(Vector3 point0, Vector3 point1, float radius, int layerMask)
        {
            List<Collider> result = new List<Collider>();
            foreach (Collider c in Live(layerMask))
            {
                Bounds b = c.bounds;
                // The distance to a box along a segment is convex, so a ternary search finds its minimum.
                float lo = 0f, hi = 1f;
                // Thirty steps shrink the interval to (2/3)^30 of the segment. The nearest point
                // is therefore very close to, but not exactly, what Unity's exact query finds.
                for (int i = 0; i < 30; i++)
                {
                    float m0 = lo + (hi - lo) / 3f, m1 = hi - (hi - lo) / 3f;
                    if (b.SqrDistance(Vector3.Lerp(point0, point1, m0)) <= b.SqrDistance(Vector3.Lerp(point0, point1, m1)))
                    {
                        hi = m1;
                    }
                    else
                    {
                        lo = m0;
                    }
                }
                if (b.SqrDistance(Vector3.Lerp(point0, point1, lo)) <= radius * radius)
                {
                    result.Add(c);
                }
            }
            return result;
        }
    }
}
