using ZalveLor.CustomAction.GenericAction;
using UnityEngine;

namespace ZalveLor
{
    [RequireComponent(typeof(FsmCtrl))]
    public class FsmChangeActionsCtrl : BaseBehaviour
    {
        public GenericAction[] onActionsFsm;
        public GenericAction[] onReactionsFsm;

        private FsmCtrl _fsmCtrl;

        void Awake()
        {
            _fsmCtrl = GetComponent<FsmCtrl>();
        }

        void OnEnable()
        {
            _fsmCtrl.FsmChanged += OnFsmChanged;
        }

        void OnDisable()
        {
            _fsmCtrl.FsmChanged -= OnFsmChanged;
        }

        /// <summary>
        /// Execute runs for the state machine entered and Revert for the one left. In order:
        /// actions execute, actions revert, reactions execute, reactions revert.
        /// </summary>
        private void OnFsmChanged(object sender, FsmChangeEventArgs e)
        {
            if (e.newFsm == _fsmCtrl.ActionsFsm)
            {
                foreach (var ga in onActionsFsm)
                {
                    ga.Execute();
                }
            }

            if (e.oldFsm == _fsmCtrl.ActionsFsm)
            {
                foreach (var ga in onActionsFsm)
                {
                    ga.Revert();
                }
            }

            if (e.newFsm == _fsmCtrl.ReactionsFsm)
            {
                foreach (var ga in onReactionsFsm)
                {
                    ga.Execute();
                }
            }

            if (e.oldFsm == _fsmCtrl.ReactionsFsm)
            {
                foreach (var ga in onReactionsFsm)
                {
                    ga.Revert();
                }
            }
        }
    }
}
