/*
 * Runs two inspector lists of PlayerControllerAction whenever the sibling FsmCtrl switches state
 * machines, one list tied to its actions FSM and one to its reactions FSM. The FsmCtrl is cached
 * in Awake, and the handler is attached only while enabled.
 */
using ZalveLor.CustomAction;
using UnityEngine;

namespace ZalveLor
{
    [RequireComponent(typeof(FsmCtrl))]
    public class FsmChangeActionsCtrl : BaseBehaviour
    {
        public PlayerControllerAction[] onActionsFsm;
        public PlayerControllerAction[] onReactionsFsm;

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
        /// Execute runs on the FsmCtrl's character for the state machine entered and Revert for the
        /// one left. In order: actions execute, actions revert, reactions execute, reactions revert.
        /// </summary>
        private void OnFsmChanged(object sender, FsmChangeEventArgs e)
        {
            if (e.newFsm == _fsmCtrl.ActionsFsm)
            {
                foreach (var ga in onActionsFsm)
                {
                    // The as cast yields null when the FsmCtrl's entity is not a PlayerController,
                    // and Execute then receives null.
                    ga.Execute(_fsmCtrl.EntityCtrl as PlayerController);
                }
            }

            // The checks are independent, so a change whose old and new FSM are the same would
            // execute and then revert one list.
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
                    ga.Execute(_fsmCtrl.EntityCtrl as PlayerController);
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
