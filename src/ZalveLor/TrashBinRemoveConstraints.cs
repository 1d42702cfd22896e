using HutongGames.PlayMaker;
using ZalveLor.CharacterSpecific;

namespace ZalveLor
{
    /// <summary>
    /// Removes the moving constraints of a specified <see cref="TrashBinCtrl"/> while the state is active
    /// </summary>
    public class TrashBinRemoveConstraints : FsmStateAction
    {
        public FsmGameObject binReference;

        private TrashBinCtrl _tb;

        /// <summary>
        /// Constraints are removed on entering the state and restored on exit, so the bin moves
        /// freely only while the state is active.
        /// </summary>
        public override void OnEnter()
        {
            _tb = binReference.Value.GetComponent<TrashBinCtrl>();
            _tb.RemoveMovingConstraints();
        }

        public override void OnExit()
        {
            _tb.AddMovingConstraints();
        }
    }
}
