/*
 * On each entry, switches the target's PlayerController to the version with the given name. The
 * name is a plain string set in the inspector, of the kind other actions compare against, such as
 * "Normal".
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class SetPlayerVersion : PlayerStateAction
    {
        public FsmOwnerDefault target;
        public string versionName;

        PlayerController _target;

        public override void OnEnter()
        {
            _target = Fsm.GetOwnerDefaultTarget(target).GetComponent<PlayerController>();
            _target.SetPlayerVersion(versionName);
        }
    }
}
