// Stand-in for Colorful.Led (Colorful FX image effect): keeps the settings RetroEffect pushes; draws nothing.
using UnityEngine;

namespace Colorful
{
    public class Led : MonoBehaviour
    {
        public enum SizeMode
        {
            ResolutionIndependent,
            PixelPerfect
        }

        public SizeMode Mode;
        public float Scale;
        public float Shape;
        public bool AutomaticRatio;
        public float Brightness;
    }
}
