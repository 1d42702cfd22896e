/*
 * On entering, finds a TrashBinSensor on the player or its children and forces it to stop sensing;
 * without one it logs an error and finishes.
 */
using UnityEngine;

namespace ZalveLor.NewZalveLor.Scripts.PlayMakerActions
{
    public class InvalidateSensedTrashBin : PlayerStateAction
    {
        private TrashBinSensor _tbs;
        public override void OnEnter()
        {
            _tbs = playerCtrl.GetComponentInChildren<TrashBinSensor>();
            if (_tbs == null)
            {
                Debug.LogError("No trash bin sensor found in player " + playerCtrl.name);
                Finish();
                return;
            }
            _tbs.ForceStopSensing();
        }
    }
}
