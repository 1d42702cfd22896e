/*
 * Decides once on enter whether the enemy in enemyVariable can be clubbed, sends canEvent or
 * cannotEvent, then finishes.
 */
using ZalveLor.NewZalveLor.Scripts.Sensors;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class EnemyCanBeClubbed : PlayerStateAction
    {
        public FsmGameObject enemyVariable;
        public FsmEvent canEvent;
        public FsmEvent cannotEvent;

        public override void OnEnter()
        {
            PlayerController enemy = enemyVariable.Value.GetComponent<PlayerController>();
            ClubSmashWallSensor blockSensor = playerCtrl.GetComponentInChildren<ClubSmashWallSensor>();
            bool stillGrabbing = false;

            // A missing ClubSmashWallSensor counts as not walling; when the sensor reports
            // walling, cannotEvent is sent without asking Utilities.EnemyCanBeClubbed.
            if (blockSensor != null)
            {
                stillGrabbing = blockSensor.isWalling;
            }
            if (stillGrabbing)
            {
                Fsm.Event(cannotEvent);
            }
            else
            {
                Fsm.Event(Utilities.EnemyCanBeClubbed(enemy) ? canEvent : cannotEvent);
            }
            Finish();
        }

    }

}
