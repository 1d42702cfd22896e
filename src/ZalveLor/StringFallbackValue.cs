/*
 * On entry, replaces toCheck with fallbackValue when toCheck is null or empty.
 */
using HutongGames.PlayMaker;

namespace ZalveLor {
    public class StringFallbackValue : FsmStateAction
    {
        public FsmString toCheck;
        public FsmString fallbackValue;

        public override void OnEnter()
        {
            if(string.IsNullOrEmpty(toCheck.Value))
            {
                toCheck.Value = fallbackValue.Value;
            }
        }
    }
}
