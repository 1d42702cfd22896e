/*
 * Opens a window of allowedTimeAfter seconds each time the player's GroundChecker raises Grounded.
 * A Tech press inside that window, while the reactions FSM is current, sends successEvent, after
 * switching to the actions FSM when ownerFsm is Actions. The GroundChecker must sit on the player
 * or one of its children, since the event subscriptions in OnEnable and OnDisable use it.
 */
using System.Collections;
using ZalveLor.NewZalveLor.Scripts.Utilities;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class GroundTechCtrl : PlayerBehaviour, IRefreshable {

        public float allowedTimeAfter;
        public string successEvent;
        /// <summary>
        /// Set to Actions, the success event goes to the actions FSM; any other value sends it to
        /// the current reactions FSM.
        /// </summary>
        public FsmType ownerFsm;

        private GroundChecker _gc;
        private bool _canGroundTech;
        private Coroutine _techSetter;

        void Awake()
        {
            _gc = PlayerCtrl.GetComponentInChildren<GroundChecker>();
            if (_gc == null) Debug.LogError(LogTag + "GroundChecker is needed.");
        }

        void OnEnable()
        {
            _gc.Grounded += OnGrounded;
        }

        private void OnDisable()
        {
            _gc.Grounded -= OnGrounded;
        }

        void Update()
        {
            if (_canGroundTech)
            {
                // Tech is accepted only while the reactions FSM is current, e.g. not once an
                // action has taken over.
                bool isReactionsFsm = PlayerCtrl.FsmCtrl.CurrFsm == PlayerCtrl.reactionsFsm;
	            bool techPressed = InputManager.GetInputDown(PlayerCtrl.SpecificInputCtrl.inputSource, InputManager.InputAction.Tech);

	            if (techPressed && isReactionsFsm)
	            {
		            if (ownerFsm == FsmType.Actions)
		            {
			            PlayerCtrl.FsmCtrl.CurrFsm = PlayerCtrl.actionsFsm;
		            }
		            PlayerCtrl.FsmCtrl.CurrFsm.Fsm.Event(successEvent);
	            }
            }
        }

        void OnGrounded ()
        {
            // A new landing restarts the window instead of stacking a second one.
            if (_techSetter != null) {
                StopCoroutine(_techSetter);
            }
            _techSetter = StartCoroutine(SetCanTech());
        }

        IEnumerator SetCanTech () {
            
            _canGroundTech = true;
            // Scaled game time, so the window grows or shrinks with the time scale.
            yield return new WaitForSeconds(allowedTimeAfter);
            _canGroundTech = false;
            _techSetter = null;
        }

        public void Refresh() {
            if (_techSetter != null) {
                StopCoroutine(_techSetter);
                // With no coroutine running the flag is already false, because the coroutine
                // clears it when the window ends.
                _canGroundTech = false;
            }
        }
    }
}
