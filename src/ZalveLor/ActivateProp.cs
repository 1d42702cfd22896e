/*
 * Activates a scene prop by name through the scene's PropsManager when the state is entered,
 * passing 0 as the argument.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class ActivateProp : PlayerStateAction
    {
        public FsmString propName;

        private PropsManager _pm;
        
        public override void OnEnter()
        {
            _pm = Object.FindObjectOfType<PropsManager>();
            if (_pm == null)
            {
                Debug.LogError(LogTag + "PropsManager is not in this scene.");
                Finish();
                return;
            }

            var prop = _pm.GetPropByName(propName.Value);
            if (prop == null)
            {
                Debug.Log (LogTag + "No prop named " + propName.Value + " exists in this scene.");
                Finish();
                return;
            }
            
            // Unlike the two error paths above, success does not call Finish, so the action stays
            // active until the state exits.
            prop.ActivateProp(0f);
        }
    }
}
