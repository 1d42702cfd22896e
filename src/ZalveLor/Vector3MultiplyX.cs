/*
 * Scales only the x component of targetVector by multiplyXBy on entry and finishes; missing
 * variables log an error and leave the vector unchanged.
 */
using UnityEngine;

namespace ZalveLor
{
    public class Vector3MultiplyX : HutongGames.PlayMaker.FsmStateAction
    {
        public HutongGames.PlayMaker.FsmVector3 targetVector;
        public HutongGames.PlayMaker.FsmFloat multiplyXBy;

        public override void OnEnter()
        {
            if (targetVector.IsNone)
            {
                Debug.LogError("targetVector cannot be null");
                Finish();
                return;
            }

            if (multiplyXBy.IsNone)
            {
                Debug.LogError("multiplyXBy cannot be null");
                Finish();
                return;
            }

            // Vector3 is a struct, so x is changed on a local copy and written back; (2,3,0) times
            // -1 becomes (-2,3,0).
            var vec = targetVector.Value;
            vec.x *= multiplyXBy.Value;
            targetVector.Value = vec;
            Finish();
        }
    }
}
