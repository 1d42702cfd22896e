/*
 * OnEnter gathers the matching sensors once, then each update reruns detection over them.
 * Detection filters the detected players, stores them in storeSensedEntities and sends sensedEvent
 * or noPlayerEvent. The action finishes only when no sensor is found, so the list and the event
 * repeat every frame while the state is active.
 */
using System.Collections.Generic;
using System.Linq;
using ZalveLor.Conditions;
using ZalveLor.Sensors;
using HutongGames.PlayMaker;
using UnityEngine;
// ReSharper disable ArrangeStaticMemberQualifier

namespace ZalveLor
{
    public class GetDetectedPlayers : PlayerStateAction
    {
        public FsmString sensorName;
        /// <summary>
        /// Names are compared exactly against the sensor object names, together with sensorName.
        /// </summary>
        public string[] additionalSensors;
        public FsmEvent sensedEvent;
        public FsmEvent noPlayerEvent;

        [ArrayEditor(VariableType.Object)]
        public FsmArray storeSensedEntities;

        /// <summary>
        /// When false, knocked-out players are dropped from the result.
        /// </summary>
        public FsmBool includeKoPlayers;
        /// <summary>
        /// When true, the object whose instance ID equals excludeInstance's is left out;
        /// excludeInstance must then hold an object.
        /// </summary>
        public FsmBool mustExcludeInstance;
        public FsmGameObject excludeInstance;
        /// <summary>
        /// A candidate is kept only if Utilities.Conditions.Verified accepts these conditions for
        /// this player and that candidate.
        /// </summary>
        public SensePlayerCondition[] conditions;

        private PlayerSensor _sensor;
        /// <summary>
        /// Filled once in OnEnter and reused by every update.
        /// </summary>
        private List<PlayerSensor> _allSensors;

        public override void OnEnter()
        {
            InitAllSensors();
        }

        public override void OnUpdate()
        {
            DetectAllPlayers();
        }

        private void Init()
        {
            _sensor = playerCtrl.GetComponentsInChildren<PlayerSensor>(true).FirstOrDefault(s => s.name == sensorName.Value);
            if (_sensor == null)
            {
                Debug.LogErrorFormat(LogTag + "Sensor {0} not found.", sensorName.Value);
                Finish();
            }
            DetectPlayers();
        }

        private void InitAllSensors()
        {
            // A sensor qualifies by exact object name. Inactive children are included because of
            // the true argument.
            _allSensors = playerCtrl.GetComponentsInChildren<PlayerSensor>(true).Where(s => additionalSensors.Contains(s.name) || s.name == sensorName.Value).ToList();
            if (_allSensors.Count == 0)
            {
                Debug.LogError("No sensors found");
                Finish();
            }
            DetectAllPlayers();
        }

        private void DetectAllPlayers()
        {
            // With storeSensedEntities set to None, nothing is gathered and neither event is sent.
            if (!storeSensedEntities.IsNone && storeSensedEntities != null)
            {
                List<GameObject> sensedEntities = new List<GameObject>();
                foreach (PlayerSensor sensor in _allSensors)
                {
                    // The owner itself never appears in the results, and knocked-out players pass
                    // only when includeKoPlayers is true.
                    List<GameObject> entities = sensor.detectedPlayers
                        .Where(p => p != null)
                        .Where(p => p != playerCtrl)
                        .Where(p => !(!includeKoPlayers.Value && p.knockedOut))
                        .Where(p => !(mustExcludeInstance.Value && p.gameObject.GetInstanceID() == excludeInstance.Value.GetInstanceID()))
                        .Where(p => Utilities.Conditions.Verified(conditions, playerCtrl, p))
                        .Select(p => p.gameObject)
                        .ToList();

                    // Results are appended per sensor with no merging, so a player seen by two
                    // sensors appears twice.
                    sensedEntities.AddRange(entities);
                }

                storeSensedEntities.Values = null;
                // The whole array is replaced each update, so the stored list never keeps players
                // from an earlier frame.
                storeSensedEntities.Values = sensedEntities.ToArray();

                // Example: two sensors that each see one other player give Length 2 and send
                // sensedEvent, while an empty result sends noPlayerEvent. Either event is skipped
                // when it is not assigned.
                if (storeSensedEntities.Values.Length > 0)
                {
                    if (sensedEvent != null)
                        Fsm.Event(sensedEvent);
                }
                else
                {
                    if (noPlayerEvent != null)
                        Fsm.Event(noPlayerEvent);
                }
            }
        }

        private void DetectPlayers()
        {
            if (storeSensedEntities != null)
            {
                GameObject[] entities = _sensor.detectedPlayers
                    .Where(p => p != null)
                    .Where(p => p != playerCtrl)
                    .Where(p => !(!includeKoPlayers.Value && p.knockedOut))
                    .Where(p => !(mustExcludeInstance.Value && p.gameObject.GetInstanceID() == excludeInstance.Value.GetInstanceID()))
                    .Where(p => Utilities.Conditions.Verified(conditions, playerCtrl, p))
                    .Select(p => p.gameObject)
                    .ToArray();

                storeSensedEntities.Values = null;
                storeSensedEntities.Values = entities;

                if (storeSensedEntities.Values.Length > 0)
                {
                    if (sensedEvent != null)
                        Fsm.Event(sensedEvent);
                }
                else
                {
                    if (noPlayerEvent != null)
                        Fsm.Event(noPlayerEvent);
                }
            }
        }
    }
}
