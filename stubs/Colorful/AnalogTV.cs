// Stand-in for Colorful.AnalogTV (Colorful FX image effect): keeps the settings RetroEffect pushes; draws nothing.
using UnityEngine;

namespace Colorful
{
    public class AnalogTV : MonoBehaviour
    {
        public bool AutomaticPhase;
        public float NoiseIntensity;
        public float ScanlinesIntensity;
        public int ScanlinesCount;
        public float ScanlinesOffset;
        public float Distortion;
        public float CubicDistortion;
        public float Scale;
    }
}
