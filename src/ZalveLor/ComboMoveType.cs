/*
 * Asset that tags a kind of combo move with a float reward value.
 */
using System;
using UnityEngine;

namespace ZalveLor
{
    [CreateAssetMenu(menuName = "ZalveLor/Combo System/Combo Move Type", fileName = "ComboMoveType")]
    public class ComboMoveType : ScriptableObject
    {
        public float reward;
    }
}
