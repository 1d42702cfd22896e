/*
 * Tracks which of an entity's PlayMaker FSMs is current and keeps only that one enabled.
 * RefreshFsms finds the AI, action and reaction FSMs by name and makes the action FSM both default
 * and current. Setting CurrFsm disables the old FSM, raises FsmChanging, enables the new one
 * unless kinematic, lets the AI run only while the action FSM is current, then raises FsmChanged.
 * IsKinematic pauses or resumes the current FSM.
 */
using System;
using System.Linq;
using UnityEngine;

namespace ZalveLor {
    public class FsmChangeEventArgs : EventArgs {
        public PlayMakerFSM oldFsm;
        public PlayMakerFSM newFsm;
    }

    public class FsmCtrl : MonoBehaviour
    {
        private PlayMakerFSM _aiFsm;
        private PlayMakerFSM _currFsm;
        private Boolean _isKinematic;

        public event EventHandler<FsmChangeEventArgs> FsmChanged;
        public event EventHandler<FsmChangeEventArgs> FsmChanging;

        public PlayMakerFSM DefaultFsm { get; set; }
        public PlayMakerFSM ActionsFsm { get; set; }
        public PlayMakerFSM ReactionsFsm { get; set; }
        public EntityCtrl EntityCtrl { get; private set; }

        private void Awake() {
            RefreshFsms();
        }

        public void RefreshFsms() {
            EntityCtrl = GetComponent<EntityCtrl>();
            // EntityCtrl must be on this GameObject. SingleOrDefault throws if two child FSMs
            // share one of these names.
            PlayMakerFSM[] fsms = EntityCtrl.GetComponentsInChildren<PlayMakerFSM>(true);

            _aiFsm = fsms.SingleOrDefault(fsm => fsm.FsmName == "AIDecisionTree");
            ActionsFsm = fsms.SingleOrDefault(fsm => fsm.FsmName == "ActionTree");
            ReactionsFsm = fsms.SingleOrDefault(fsm => fsm.FsmName == "Reactions");

            // IsKinematic is cleared before CurrFsm is set, so the action FSM starts enabled. If a
            // refresh happens while the reactions FSM is current, this also sends it the reset
            // events.
            IsKinematic = false;
            DefaultFsm = CurrFsm = ActionsFsm;
        }

        public PlayMakerFSM CurrFsm {
            get { return _currFsm; }
            set {
				// Assigning the FSM that is already current does nothing, and no events fire.
				if (_currFsm == value) return;
                if (_currFsm != null && (_currFsm == ActionsFsm || _currFsm == ReactionsFsm)) {
                    _currFsm.enabled = false;
                }
                else if (_currFsm != null)
                {
                    _currFsm.enabled = false;
                }

				var old = _currFsm;
                var target = value;

				// Handlers see the old FSM already disabled and the new one not yet enabled.
				if (FsmChanging != null) FsmChanging(this, new FsmChangeEventArgs() {newFsm = target, oldFsm = old});

                _currFsm = value;

                if (_currFsm != null) {
                    _currFsm.enabled = !IsKinematic;
                }

                // trying to disable AI if animation is playing
                if (_aiFsm != null) {
                    // The AI FSM is paused whenever any FSM other than ActionsFsm is current, for
                    // example while reactions play.
                    _aiFsm.enabled = _currFsm == ActionsFsm;
                }
                

                if (FsmChanged != null) FsmChanged(this, new FsmChangeEventArgs() { newFsm = target, oldFsm = old });
            }
        }

        public Boolean IsKinematic {
            get { return _isKinematic; }
            set {
                _isKinematic = value;
                // Leaving kinematic mode while the reactions FSM is current sends it RESET and
                // G_RESET. After that, the current FSM is enabled exactly when not kinematic.
                if (!_isKinematic && _currFsm != null && _currFsm == ReactionsFsm) {
                    _currFsm.Fsm.Event("RESET");
                    _currFsm.Fsm.Event("G_RESET");
                }
                if (_currFsm != null) {
                    _currFsm.enabled = !value;
                }
            }
        }
    }
}
