/*
 * Compares the character of targetGameObject's PlayerController with targetCharacter and fires
 * eventIfEqual or eventIfDifferent. The action finishes only when the chosen event is set; a
 * missing controller or an unset event leaves it running with no event.
 */
using ZalveLor;
using HutongGames.PlayMaker;
using UnityEngine;

namespace DefaultNamespace
{
    public class CheckPlayerType : PlayerStateAction
    {

        public FsmGameObject targetGameObject;
        public PlayerController.Character targetCharacter;
        public FsmEvent eventIfEqual;
        public FsmEvent eventIfDifferent;

        public override void OnEnter()
        {
            // This local reads the target object's controller and hides the inherited playerCtrl
            // inside this method.
            var playerCtrl = targetGameObject.Value.GetComponent<PlayerController>();
            if (playerCtrl != null)
            {
                if (playerCtrl.character == targetCharacter)
                {
                    if (eventIfEqual != null)
                    {
                        Fsm.Event(eventIfEqual);
                        Finish();
                    }
                }
                else
                {
                    if (eventIfDifferent != null)
                    {
                        Fsm.Event(eventIfDifferent);
                        Finish();
                    }
                }
            }
        }
    }
}
