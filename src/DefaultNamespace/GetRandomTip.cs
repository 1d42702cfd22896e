/*
 * Picks a random tip and redraws while its localized text equals the text of the tip shown last.
 * It then writes the chosen text to storedValue, keeps the tip in storedLastTip for the next
 * entry, and finishes.
 */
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
            LocalizedTip tip = availableTips[Random.Range(0, availableTips.Length)];
            LocalizedTip lastTip = (LocalizedTip)storedLastTip.Value;
            // Tips are compared by localized text, so two different tips with the same text also
            // count as a repeat.
            while (lastTip != null && tip.GetLocalizedValue() == lastTip.GetLocalizedValue())
            {
                tip = availableTips[Random.Range(0, availableTips.Length)];
            }
            storedValue.Value = tip.GetLocalizedValue();
            storedLastTip.Value = tip;
            Finish();
        }
    }
}
