// Stand-in for UnityStandardAssets.ImageEffects.DepthOfField (Unity Standard Assets): keeps focus settings; blurs nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class DepthOfField : MonoBehaviour
    {
        public Transform focalTransform;
        public float aperture = 0.5f;
        public float maxBlurSize = 2f;
    }
}
