/*
 * Holds the two semi-axes: a along x and b along y.
 */
using UnityEngine;

namespace ZalveLor.Math
{
    public struct Ellipsis 
    {
        public float a; //x
        public float b; //y
    }
    
}
