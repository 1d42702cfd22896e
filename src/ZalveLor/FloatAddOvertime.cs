using System.Collections;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class FloatAddOvertime : FsmStateAction
    {
        public FsmFloat value;
        public FsmFloat increase;
        public FsmFloat interval;

        public FsmFloat startDelay;

        public FsmBool clampValue;
        public FsmFloat clampMin;
        public FsmFloat clampMax;

        public override void OnEnter()
        {
            StartCoroutine(IncreaseFloat());
        }

        IEnumerator IncreaseFloat()
        {
            // Delays of 0.001 s or less are skipped. With clamping on, a value outside min and max
            // is held rather than clamped and is checked again each interval. A step from inside
            // the range is clamped to it.
            if (startDelay.Value > 0.001f)
                yield return new WaitForSeconds(startDelay.Value);
            while (true)
            {
                if(clampValue.Value)
                {
                    if(value.Value < clampMin.Value || value.Value > clampMax.Value)
                    {
                        yield return new WaitForSeconds(interval.Value);
                        continue;
                    }
                }
                value.Value += increase.Value;
                if (clampValue.Value) value.Value = Mathf.Clamp(value.Value, clampMin.Value, clampMax.Value);
                yield return new WaitForSeconds(interval.Value);
            }
        }
    }
}
