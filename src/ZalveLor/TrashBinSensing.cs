/*
 * Waits for a named TrashBinSensor under the player to report a trash bin. If the sensor already
 * holds a bin on entry, it is stored and foundEvent is sent at once. Otherwise the action
 * subscribes to TrashBinFound and does the same when that event fires. OnExit removes the
 * subscription, and TrashBinFoundEventArgs carries the found bin.
 */
using HutongGames.PlayMaker;
using ZalveLor.CharacterSpecific;
using System.Linq;
using System;
using UnityEngine;

namespace ZalveLor
{
    /// <summary>
    /// Listens for a trash bin
    /// </summary>
    public class SenseTrashBin : PlayerStateAction
    {
        public FsmString binSensorName;
        public FsmGameObject storeInstance;
        public FsmEvent foundEvent;

        private TrashBinSensor _sensor;

        public override void OnEnter()
        {
            // SingleOrDefault returns null when no sensor has the name and throws when more than
            // one does.
            _sensor = playerCtrl.GetComponentsInChildren<TrashBinSensor>().SingleOrDefault(s => s.gameObject.name == binSensorName.Value);

            if (_sensor == null)
            {
                Debug.LogError($"{LogTag}No trash bin sensor named {binSensorName.Value}");
                Finish();
                return;
            }

            if (_sensor.SensedTrashBin != null)
            {
                // IsNone is true when the variable is set to None, and then the bin is not stored.
                if (!storeInstance.IsNone)
                {
                    storeInstance.Value = _sensor.SensedTrashBin.gameObject;
                }

                Fsm.Event(foundEvent);
                Finish();
            }
            else
            {
                _sensor.TrashBinFound += OnTrashBinFound;
            }
        }

        public override void OnExit()
        {
            if (_sensor != null)
            {
                // Unsubscribing keeps the sensor from raising events into this action after the
                // state has ended.
                _sensor.TrashBinFound -= OnTrashBinFound;
            }
        }

        private void OnTrashBinFound(object sender, TrashBinFoundEventArgs e)
        {
            if (!storeInstance.IsNone)
            {
                storeInstance.Value = e.trashBin.gameObject;
            }

            // Unlike the immediate path, this handler sends the event without calling Finish.
            Fsm.Event(foundEvent);
        }
    }

    public class TrashBinFoundEventArgs : EventArgs
    {
        public TrashBinCtrl trashBin;
    }
}
