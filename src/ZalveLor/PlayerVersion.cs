/*
 * ScriptableObject asset, created from the editor menu, bundling the settings that make up one
 * version of a player: FSM template, Spine skin and materials, rage and special-move flags,
 * movement velocities and animation names.
 */
using UnityEngine;

namespace ZalveLor
{
    [CreateAssetMenu(fileName = "NewPlayerVersion", menuName = "ZalveLor/Player/Versions/Player Version")]
    public class PlayerVersion : ScriptableObject
    {
        [Header("General Settings")]
        public FsmTemplate template;
        public string spineSkinName;
        public Material spineSkinMaterial;
        public Material spineSkinOriginalMaterial;
        public bool isRageMode;
        public Color materialColor;
        public string versionName;
        public bool canUseSpecialMoves;

        [Header("Movement")] 
        public Vector3 jogVelocity;
        public Vector3 runVelocity;

        [Header("Animation")] 
        public string idleAnimation;
        public string jogAnimation;
        public string runAnimation;
    }
}
