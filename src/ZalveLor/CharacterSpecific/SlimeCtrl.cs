/*
 * An EnemyCtrl subtype whose only addition is the otherSlimeParts object reference.
 */
using UnityEngine;

namespace ZalveLor.CharacterSpecific
{
    public class SlimeCtrl : EnemyCtrl
    {
        public GameObject otherSlimeParts;
    }
}
