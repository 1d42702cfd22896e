/*
 * When entered, fills a Vector3 variable with independent random components, each drawn from its
 * own min and max range, then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor
{
    [ActionCategory("ZalveLor/Algebra")]
    public class Vector3RandomValues : FsmStateAction
    {
        public FsmFloat minX;
        public FsmFloat maxX;
        public FsmFloat minY;
        public FsmFloat maxY;
        public FsmFloat minZ;
        public FsmFloat maxZ;
        public FsmVector3 variable;

        public override void OnEnter()
        {
            // Unity's float Random.Range includes both ends, so a min equal to its max gives
            // exactly that value.
            variable.Value = new Vector3()
            {
                x = Random.Range(minX.Value, maxX.Value),
                y = Random.Range(minY.Value, maxY.Value),
                z = Random.Range(minZ.Value, maxZ.Value)
            };
            Finish();
        }
    }
}
