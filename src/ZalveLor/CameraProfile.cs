/*
 * Editor asset describing how a camera is placed and follows: offsets, follow times, optional
 * curve-driven interpolation, behaviour flags, what happens on exit and an optional noise profile.
 */
using UnityEngine;

namespace ZalveLor
{
    [CreateAssetMenu(menuName = "ZalveLor/Camera/Camera Profile", fileName = "NewCameraProfile")]
    public class CameraProfile : ScriptableObject
    {
        public enum OnExitBehaviour
        {
            Nothing,
            ResetToLast,
            ResetToDefault,
            /// <summary>
            /// KeepLast has the same value as Nothing, so the two cannot be told apart when
            /// compared or serialized, and ToString may give either name.
            /// </summary>
            KeepLast = Nothing
        }

        [Header("Movement")]
        public Vector3 positionOffset;
        public Vector3 rotationOffset;
        public bool offsetFollowsFacing;
        public float posFollowTime;
        public Vector3 followTime;
        public float rotFollowTime;

        [Header("Interpolation")]
        public bool lerpFollowTime;
        public Curves.CurveType lerpCurve;
        public float lerpTime;

        [Header("Behaviour")]
        public bool followPlayer;
        public bool orthographic;
        public bool zFollow;

        public OnExitBehaviour onExitBehaviour;

        [Header("Handheld Noise")]
        public CameraNoiseProfile noiseProfile;

        /// <summary>
        /// Unity calls Reset in the editor when the asset is created or reset; fields not set here
        /// keep their type defaults, such as zero offsets and no noise profile.
        /// </summary>
        void Reset()
        {
            posFollowTime = 0.05f;
            rotFollowTime = 0.1f;
            followPlayer = true;
            orthographic = false;
            zFollow = true;
            onExitBehaviour = OnExitBehaviour.ResetToLast;
        }
    }
}
