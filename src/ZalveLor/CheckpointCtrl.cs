/*
 * Turns the sibling PlayerSensor's detections into a one-shot PlayerFound event for the host
 * character. Used is set before the event fires and nothing in this class clears it, so later host
 * entries are ignored.
 */
using System;
using ZalveLor.Sensors;
using UnityEngine;

namespace ZalveLor
{
    [RequireComponent(typeof(PlayerSensor))]
    public class CheckpointCtrl : BaseBehaviour
    {
        public bool Used { get; private set; }
        
        public event EventHandler<PlayerSensorEventArgs> PlayerFound;

        private PlayerSensor _sensor;

        void Awake()
        {
            _sensor = GetComponent<PlayerSensor>();
        }

        void OnEnable()
        {
            _sensor.PlayerFound += OnPlayerFound;
        }

        void OnDisable()
        {
            _sensor.PlayerFound -= OnPlayerFound;
        }

        private void OnPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            if (e.player.character != PlayerController.Character.Host) return;
            if (Used) return;
            
            Used = true;

            if (PlayerFound != null)
            {
                // Forwards a fresh args object carrying only the detected player.
                PlayerFound(this, new PlayerSensorEventArgs()
                {
                    player = e.player
                });
            }
        }
    }
}
