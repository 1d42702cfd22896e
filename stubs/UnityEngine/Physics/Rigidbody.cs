// Stand-in for UnityEngine.Rigidbody (Unity engine): body state and forces; PhysicsWorld.Step moves it.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        // Accumulated since the last step: acceleration (Force/Acceleration) and velocity change (Impulse/VelocityChange).
        internal Vector3 pendingAcceleration;
        internal Vector3 pendingVelocity;
        internal Vector3 pendingAngularAcceleration;
        internal Vector3 pendingAngularVelocity;
        /// <summary>
        /// This is internal here, while Unity exposes angularDrag as a public property with this
        /// same default of 0.05.
        /// </summary>
        internal float angularDrag = 0.05f;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            Add(force, mode, ref pendingAcceleration, ref pendingVelocity);
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            AddForce(transform.TransformDirection(force), mode);
        }

        // The inertia tensor is taken as the mass on every axis.
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            Add(torque, mode, ref pendingAngularAcceleration, ref pendingAngularVelocity);
        }

        /// <summary>
        /// The body is empty because nothing in this stub puts a body to sleep, so there is nothing
        /// to wake.
        /// </summary>
        public void WakeUp()
        {
        }

        private void Add(Vector3 v, ForceMode mode, ref Vector3 acceleration, ref Vector3 velocityChange)
        {
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force:
                    acceleration += v / m;
                    break;
                case ForceMode.Acceleration:
                    acceleration += v;
                    break;
                case ForceMode.Impulse:
                    velocityChange += v / m;
                    break;
                default:
                    velocityChange += v;
                    break;
            }
        }
    }
}
