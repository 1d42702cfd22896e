using UnityEngine;

/// <summary>
/// Vector3 helpers usable as extension methods.
/// </summary>
public static class Vector3Ext
{
    /// <summary>
    /// Component-wise product, for example (-1, 1, 0) by (8, 4, 0) gives (-8, 4, 0).
    /// </summary>
    public static Vector3 Mul(this Vector3 a, Vector3 b)
    {
        return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    }
}
