// Stand-in for Colorful.RGBSplit (Colorful FX image effect): keeps the settings RetroEffect pushes; draws nothing.
using UnityEngine;

namespace Colorful
{
    public class RGBSplit : MonoBehaviour
    {
        public float Amount;
        public float Angle;
    }
}
