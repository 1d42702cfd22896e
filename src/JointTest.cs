using UnityEngine;

/// <summary>
/// FixedJoint needs a Rigidbody on the same object, hence the requirement.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class JointTest : MonoBehaviour
{
    public Rigidbody target;

    public Vector3 offset; 

    FixedJoint joint;

    // Start is called before the first frame update
    void Start()
    {
        joint = gameObject.AddComponent<FixedJoint>();
        // Auto-configuration off keeps the connected anchor at offset instead of recomputing it
        // from the current poses.
        joint.autoConfigureConnectedAnchor = false;
        joint.enableCollision = true;
        joint.connectedBody = target;
        joint.connectedAnchor = offset;
    }

    // Update is called once per frame
    void Update()
    {
        // Reapplied every frame so edits to offset in the inspector take effect at runtime.
        joint.connectedAnchor = offset;
    }
}
