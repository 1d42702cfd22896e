/*
 * PlayMaker state action that tracks the wall the player stands against through WallStandSensor
 * events. On enter it subscribes and clears wallReference if no wall is sensed; the first wall
 * found is stored and raises onWall, and losing that same wall clears it and raises offWall. The
 * subscriptions are removed on exit.
 */
using ZalveLor.Sensors;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class WallJumpListener : PlayerStateAction
    {
        public FsmEvent onWall;
        public FsmEvent offWall;
        public FsmGameObject wallReference;
	    public FsmBool allowWhileGoingUp;

        private WallStandSensor _sensor;

        public override void OnEnter()
        {
            _sensor = playerCtrl.GetComponentInChildren<WallStandSensor>();
            _sensor.WallFound += OnWallFound;
            _sensor.WallLost += OnWallLost;

            if (!_sensor.IsSensingWall)
            {
                wallReference.Value = null;
            }
        }

        public override void OnUpdate()
        {
            // With no wall stored, for instance after entering while none is sensed, offWall is raised.
            if (offWall != null && wallReference.Value == null)
            {
                Fsm.Event(offWall);
            }
        }

        public override void OnExit()
        {
            _sensor.WallFound -= OnWallFound;
            _sensor.WallLost -= OnWallLost;
        }

        private void OnWallFound(object sender, WallStandEventArgs e)
        {
            // Only the first wall is kept: later finds are ignored while one is stored, and
            // nothing is stored when wallReference is set to none.
            if (wallReference.Value == null && !wallReference.IsNone)
            {
                wallReference.Value = e.wallRef;
                Fsm.Event(onWall);
            }
        }

        private void OnWallLost(object sender, WallStandEventArgs e)
        {
            // Losing any wall other than the stored one is ignored.
            if (e.wallRef != null && wallReference.Value == e.wallRef)
            {
                wallReference.Value = null;
                Fsm.Event(offWall);
            }
        }
    }
}
