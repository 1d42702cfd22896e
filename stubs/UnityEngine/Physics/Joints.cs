// Stand-in for UnityEngine.Joint, FixedJoint, SpringJoint (Unity engine): state plus the pull PhysicsWorld.Step applies.
namespace UnityEngine
{
    public class Joint : Component
    {
        private Rigidbody capturedBody;
        private Vector3 capturedOffset;

        public Rigidbody connectedBody { get; set; }
        public Vector3 connectedAnchor { get; set; }
        public bool autoConfigureConnectedAnchor { get; set; } = true;
        public bool enableCollision { get; set; }
        public float massScale { get; set; } = 1f;
        public float connectedMassScale { get; set; } = 1f;

        // Where the connected body should be relative to this joint's object: the offset at connection
        // time, or the one the connected anchor gives (rotation and scale ignored).
        internal Vector3 TargetOffset()
        {
            if (!autoConfigureConnectedAnchor)
            {
                return -connectedAnchor;
            }
            if (capturedBody != connectedBody)
            {
                capturedBody = connectedBody;
                capturedOffset = connectedBody.transform.position - transform.position;
            }
            return capturedOffset;
        }
    }

    public class FixedJoint : Joint
    {
    }

    public class SpringJoint : Joint
    {
        public float spring { get; set; } = 10f;
        public float damper { get; set; } = 0.2f;
        public float minDistance { get; set; }
        public float maxDistance { get; set; }
        public float tolerance { get; set; } = 0.025f;
    }
}
