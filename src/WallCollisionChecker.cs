using ZalveLor;
using UnityEngine;

/// <summary>
/// Flags colliding while the object touches a collider tagged Wall.
/// </summary>
public class WallCollisionChecker : MonoBehaviour
{
    public bool colliding;

    private void OnCollisionEnter(Collision other)
    {
        colliding |= other.gameObject.CompareTag(Tags.Wall);
    }

    private void OnCollisionExit(Collision other)
    {
        colliding &= !other.gameObject.CompareTag(Tags.Wall);
    }
}
