/*
 * On entering the state, spawns a copy of a prefab that carries a TimelineCtrl at the player's
 * position and, if parent is set, makes it a child of the player. When keepFacing is set, the
 * spawn is not parented and the player faces left, the spawn is mirrored on X.
 */
using ZalveLor.NewZalveLor.Scripts.Controllers;
using HutongGames.PlayMaker;
using UnityEngine;

namespace DefaultNamespace
{
    public class InstantiateTimeline : PlayerStateAction
    {
        [CheckForComponent(typeof(TimelineCtrl))]
        public FsmGameObject prefab;

        public FsmBool parent;
        public FsmBool keepFacing;

        private TimelineCtrl _timelineCtrl;

        public override void OnEnter()
        {
            _timelineCtrl = Object.Instantiate(prefab.Value).GetComponent<TimelineCtrl>();
            _timelineCtrl.gameObject.transform.position = playerCtrl.transform.position;

            if (parent.Value)
            {
                _timelineCtrl.gameObject.transform.SetParent(playerCtrl.transform);
            }

            if (keepFacing.Value && ! parent.Value && !playerCtrl.facingRight)
            {
                // Y and Z are taken from the player's scale, while X is the spawn's own X negated;
                // for example, a spawn X of 1 becomes -1.
                _timelineCtrl.transform.localScale = new Vector3(- _timelineCtrl.transform.localScale.x,
                    playerCtrl.transform.localScale.y, playerCtrl.transform.localScale.z);
            }
        }
    }

}
