// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider, CapsuleCollider, MeshCollider (Unity engine): shapes as world AABBs.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial sharedMaterial { get; set; }

        public PhysicMaterial material
        {
            get { return sharedMaterial; }
            set { sharedMaterial = value; }
        }

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        // World AABB of the local box (center, size) under the transform's position, rotation and scale.
        public Bounds bounds
        {
            get
            {
                Vector3 c, s;
                LocalBox(out c, out s);
                Transform t = transform;
                Vector3 ls = t.lossyScale;
                Vector3 ax = t.TransformDirection(Vector3.right) * (s.x * ls.x * 0.5f);
                Vector3 ay = t.TransformDirection(Vector3.up) * (s.y * ls.y * 0.5f);
                Vector3 az = t.TransformDirection(Vector3.forward) * (s.z * ls.z * 0.5f);
                Vector3 extents = new Vector3(
                    Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                    Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
                    Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
                Vector3 center = t.position + t.TransformDirection(new Vector3(c.x * ls.x, c.y * ls.y, c.z * ls.z));
                return new Bounds(center, extents * 2f);
            }
        }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            return bounds.ClosestPoint(position);
        }

        internal virtual void LocalBox(out Vector3 center, out Vector3 size)
        {
            center = Vector3.zero;
            size = Vector3.one;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            s = size;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            // Unity scales a sphere's radius by the largest axis of the lossy scale. This box
            // takes each axis on its own, so radius 0.5 under scale (2,1,1) gives a world box of 2
            // by 1 by 1 rather than 2 by 2 by 2.
            s = Vector3.one * (2f * radius);
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            float d = 2f * radius;
            float h = Mathf.Max(height, d);
            s = new Vector3(direction == 0 ? h : d, direction == 1 ? h : d, direction == 2 ? h : d);
        }
    }

    // The mesh is not read: its bounds are the unit box.
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }
}
