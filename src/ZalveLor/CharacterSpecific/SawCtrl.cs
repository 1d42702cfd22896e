/*
 * An EnemyCtrl subtype whose only addition is a knockback end point transform.
 */
using UnityEngine;

namespace ZalveLor.CharacterSpecific
{
    public class SawCtrl : EnemyCtrl
    {
        public Transform knockbackEndPoint;
    }
}
