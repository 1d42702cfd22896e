/*
 * On enter, turns who and each game object in others that has a PlayerController toward
 * towardsWhom by comparing x positions, then finishes. Init resolves the owner-default targets
 * into controllers, leaving a field unset when the target or its controller is missing. DoFacing
 * then applies the facing.
 */
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class FacePlayerExt : PlayerStateAction
    {
        public FsmOwnerDefault who;
        [ArrayEditor(VariableType.GameObject)]
        public FsmArray others;
        public FsmOwnerDefault towardsWhom;

        PlayerController _who;
        PlayerController _towardsWhom;

        public override void OnEnter()
        {
            Init();
            DoFacing();
            Finish();
        }

        void Init()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(who);
            if (go != null)
            {
                _who = go.GetComponent<PlayerController>();
            }
            GameObject tgo = Fsm.GetOwnerDefaultTarget(towardsWhom);
            if (tgo != null)
            {
                _towardsWhom = tgo.GetComponent<PlayerController>();
            }
        }

        void DoFacing()
        {
            // If who lacks a controller only who is skipped; others are still turned.
            if (_who != null && _towardsWhom != null)
            {

                float heightDiff = _towardsWhom.transform.position.x - _who.transform.position.x;

                _who.facingRight = (heightDiff > 0);
            }

            // Without a PlayerController on towardsWhom there is nothing for others to face.
            if (_towardsWhom == null)
            {
                return;
            }

            // others holds GameObjects by its editor setting, and entries without a
            // PlayerController are skipped; for example, towardsWhom at x 0 and another at x 3
            // gives -3, so that one faces left.
            foreach (var other in others.Values.Cast<GameObject>())
            {
                var otherPlayerCtrl = other.GetComponent<PlayerController>();
                if (otherPlayerCtrl == null)
                {
                    continue;
                }

                float heightDiff = _towardsWhom.transform.position.x - otherPlayerCtrl.transform.position.x;

                otherPlayerCtrl.facingRight = (heightDiff > 0);
            }
        }
    }
}
