/*
 * Asset holding an array of 2D points, created from the Input menu.
 */
using UnityEngine;

namespace ZalveLor
{
    [CreateAssetMenu(menuName = "ZalveLor/Input/Stick Circle", fileName = "NewStickCircle")]
    public class StickCircle : ScriptableObject
    {
        public Vector2[] points;
    }
}
