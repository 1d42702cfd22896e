using ZalveLor;
using HutongGames.PlayMaker;
using UnityEngine;

namespace DefaultNamespace
{
    public class GetRandomTip : FsmStateAction
    {
        public LocalizedTip[] availableTips;
        public FsmString storedValue;
        
        // stored last tip so you can't see the same consecutive tip
        public FsmObject storedLastTip;
        
        public override void OnEnter()
        {
            if (storedLastTip.Value == null)
            {
                // The upper bound of the integer Random.Range is exclusive, so every index of
                // availableTips can be picked.
                storedValue.Value = availableTips[Random.Range(0, availableTips.Length)].GetLocalizedValue();
            }
            else
            {
                storedValue.Value = availableTips[Random.Range(0, availableTips.Length)].GetLocalizedValue();
                LocalizedTip lastTip = (LocalizedTip)storedLastTip.Value;
                // Keeps drawing until the text differs from the previous tip, so this loops
                // forever if every tip gives the same text.
                while(storedValue.Value == lastTip.GetLocalizedValue())
                {
                    storedValue.Value = availableTips[Random.Range(0, availableTips.Length)].GetLocalizedValue();
                }
                Finish();
            }
        }
    }
}
