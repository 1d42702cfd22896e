/*
 * On entering the state, replaces the selected components of the vector variable with their sign
 * and writes the result back. Positive values become 1, negative values become -1, zero stays 0,
 * and unselected axes are left unchanged. For example, (2.5, -0.3, 0) with every flag set becomes
 * (1, -1, 0).
 */
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
///     This action calculates a FsmVector3's sign on sent axis (X, Y or Z).
/// </summary>
public class SignFunctionVector : PlayerStateAction
{
    public FsmVector3 vectorToNormalize;

    public FsmBool normalizeX;
    public FsmBool normalizeY;
    public FsmBool normalizeZ;

    public override void OnEnter()
    {
        Normalize();
    }

    private void Normalize()
    {
        // Vector3 is a struct, so the components are edited on a copy and stored back at the end.
        Vector3 normalizedVector = vectorToNormalize.Value;

        if (normalizeX.Value)
        {
            if (normalizedVector.x > 0)
            {
                normalizedVector.x = 1;
            }

            if (normalizedVector.x < 0)
            {
                normalizedVector.x = -1;
            }
        }

        if (normalizeY.Value)
        {
            if (normalizedVector.y > 0)
            {
                normalizedVector.y = 1;
            }

            if (normalizedVector.y < 0)
            {
                normalizedVector.y = -1;
            }
        }

        if (normalizeZ.Value)
        {
            if (normalizedVector.z > 0)
            {
                normalizedVector.z = 1;
            }

            if (normalizedVector.z < 0)
            {
                normalizedVector.z = -1;
            }
        }

        // Without this assignment, the edits to the copy would be lost.
        vectorToNormalize.Value = normalizedVector;
    }
}
