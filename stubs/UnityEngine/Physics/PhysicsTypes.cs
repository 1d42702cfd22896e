// Stand-in for UnityEngine physics value types (Unity engine): ForceMode, RigidbodyConstraints, RaycastHit, ContactPoint, Collision, LayerMask, PhysicMaterial (friction).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        /// <summary>
        /// Unity's enum also defines FreezePosition (14) and FreezeAll (126), which are absent
        /// here.
        /// </summary>
        FreezeRotation = 112
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider == null ? null : collider.transform;
        public Rigidbody rigidbody => collider == null ? null : collider.attachedRigidbody;
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }

    public class Collision
    {
        internal Rigidbody body;

        public Collider collider { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }

        // Like Unity: the other rigidbody's object when there is one, else the other collider's.
        public GameObject gameObject => body != null ? body.gameObject : collider.gameObject;
    }

    public enum PhysicMaterialCombine
    {
        Average,
        Minimum,
        Multiply,
        Maximum
    }

    // Unity's defaults: 0.6 static and dynamic friction, averaged with the other collider's.
    public class PhysicMaterial : Object
    {
        public float dynamicFriction = 0.6f;
        public float staticFriction = 0.6f;
        public PhysicMaterialCombine frictionCombine = PhysicMaterialCombine.Average;

        public PhysicMaterial()
        {
        }

        public PhysicMaterial(string name)
        {
            this.name = name;
        }
    }

    public struct LayerMask
    {
        private static readonly Dictionary<int, string> names = new Dictionary<int, string>
        {
            { 0, "Default" }, { 1, "TransparentFX" }, { 2, "Ignore Raycast" }, { 4, "Water" }, { 5, "UI" }
        };

        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }

        public static string LayerToName(int layer)
        {
            string name;
            return names.TryGetValue(layer, out name) ? name : "";
        }

        // Project layer names are not in src/, so an unknown name gets the next free index from 8.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            int free = 8;
            foreach (KeyValuePair<int, string> entry in names)
            {
                if (entry.Value == layerName)
                {
                    return entry.Key;
                }
                if (entry.Key >= free)
                {
                    free = entry.Key + 1;
                }
            }
            if (free > 31)
            {
                return -1;
            }
            // Unity returns -1 for a name not set up in the project. Here the name is stored
            // instead, so the first new name gets 8 and the next gets 9, and LayerToName then
            // returns it.
            names[free] = layerName;
            return free;
        }
    }
}
