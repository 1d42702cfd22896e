/*
 * Each frame, turns this player toward the character that Utilities.GetClosestCharacter returned
 * on enter, or away from it when away is set; a lookup that throws is logged and leaves facing
 * unchanged.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class FaceCharacter : PlayerStateAction
    {
        public PlayerController.Character target;
        public bool away;

        PlayerController _targetPlayer;

        public override void Reset()
        {
        }

        public override void OnEnter()
        {
            try
            {
                _targetPlayer = Utilities.GetClosestCharacter(Owner, target);
            }
            catch (NullReferenceException)
            {
                Debug.LogFormat("{0}{1} - target may be null", LogTag, Fsm.ActiveStateName);
            }
            catch (MissingReferenceException)
            {
                Debug.LogFormat("{0}{1} - target may was not null but now it is", LogTag, Fsm.ActiveStateName);
            }
        }

        public override void OnUpdate()
        {
            if (_targetPlayer != null)
            {
                float heightDiff = _targetPlayer.transform.position.x - playerCtrl.transform.position.x;

                // Example: target at x 2 and player at x 5 gives -3, so the player faces left, or
                // right with away set.
                playerCtrl.facingRight = (heightDiff > 0);
                if (away)
                {
                    playerCtrl.facingRight = !playerCtrl.facingRight;
                }
            }
        }
    }
}
