/*
 * Sets whether the player can be pulled in combos while the state is active by writing pullable
 * inverted into cannotBePulledInCombos; for example, pullable true writes false. The earlier value
 * is saved on entry and restored on exit, even though the action finishes immediately.
 */
using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class SetPullable : PlayerStateAction
    {
        public FsmBool pullable;
        private bool _oldPullableValue;

        public override void OnEnter()
        {
            _oldPullableValue = playerCtrl.cannotBePulledInCombos;
            playerCtrl.cannotBePulledInCombos = !pullable.Value;
            Finish();
        }

        public override void OnExit()
        {
            playerCtrl.cannotBePulledInCombos = _oldPullableValue;
        }
    }
}
