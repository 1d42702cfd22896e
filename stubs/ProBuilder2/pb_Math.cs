// Stand-in for ProBuilder2.Common.pb_Math (ProBuilder 2): the approximate vector comparison src calls.
using System;
using UnityEngine;

namespace ProBuilder2.Common
{
    public static class pb_Math
    {
        public static bool Approx3(Vector3 a, Vector3 b, float delta = 0.0001f)
        {
            return Math.Abs(a.x - b.x) < delta
                && Math.Abs(a.y - b.y) < delta
                && Math.Abs(a.z - b.z) < delta;
        }
    }
}
