/*
 * Enum of the three axes X, Y and Z. Its default value is X.
 */
using UnityEngine;

namespace ZalveLor.Conditions
{
    public enum Axis
    {
        X,
        Y,
        Z
    }

}
