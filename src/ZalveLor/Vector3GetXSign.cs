/*
 * Writes the sign of targetVector's x into storeSign on entry, negated when flipSign is true, and
 * finishes. If either variable is missing it logs an error and finishes without writing.
 */
using UnityEngine;

namespace ZalveLor
{
    public class Vector3GetXSign : HutongGames.PlayMaker.FsmStateAction
    {
        public HutongGames.PlayMaker.FsmVector3 targetVector;
        public HutongGames.PlayMaker.FsmFloat storeSign;

        public HutongGames.PlayMaker.FsmBool flipSign;

        public override void Reset()
        {
            this.targetVector = new HutongGames.PlayMaker.FsmVector3() { UseVariable = true };
            this.storeSign = new HutongGames.PlayMaker.FsmFloat() { UseVariable = true };
        }

        public override void OnEnter()
        {
            if (targetVector.IsNone)
            {
                Debug.LogError("targetVector cannot be null");
                Finish();
                return;
            }

            if (storeSign.IsNone)
            {
                Debug.LogError("storeSign cannot be null");
                Finish();
                return;
            }

            // Mathf.Sign returns 1 for 0, so x = 0 gives 1, or -1 when flipped. x = -3 with
            // flipSign true gives -1 * -1 = 1.
            storeSign.Value = Mathf.Sign(targetVector.Value.x) * (flipSign.Value ? -1 : 1);
            Finish();
        }
    }
}
