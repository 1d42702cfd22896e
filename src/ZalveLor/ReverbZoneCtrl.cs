/*
 * Switches an audio reverb zone on while the character Tonton is inside the zone's player sensor
 * and off when it leaves, ignoring every other character. The zone starts disabled in Awake, and
 * the sensor events are subscribed only while the component is enabled.
 */
using ZalveLor.Sensors;
using UnityEngine;

namespace ZalveLor
{
    /// <summary>
    /// RequireComponent makes sure both components exist on the same object, which the GetComponent
    /// calls in Awake rely on.
    /// </summary>
    [RequireComponent(typeof(AudioReverbZone), typeof(PlayerSensor))]
    public class ReverbZoneCtrl : BaseBehaviour
    {
        private AudioReverbZone _reverbZone;
        private PlayerSensor _playerSensor;

        private void Awake()
        {
            _reverbZone = GetComponent<AudioReverbZone>();
            _playerSensor = GetComponent<PlayerSensor>();
            _reverbZone.enabled = false;
        }

        private void OnEnable()
        {
            _playerSensor.PlayerFound += OnPlayerFound;
            _playerSensor.PlayerLost += OnPlayerLost;
        }

        private void OnDisable()
        {
            _playerSensor.PlayerFound -= OnPlayerFound;
            _playerSensor.PlayerLost -= OnPlayerLost;
        }

        private void OnPlayerLost(object sender, PlayerSensorEventArgs e)
        {
            if (e.player.character != PlayerController.Character.Tonton)
            {
                return;
            }

            _reverbZone.enabled = false;
        }

        private void OnPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            if (e.player.character != PlayerController.Character.Tonton)
            {
                return;
            }

            _reverbZone.enabled = true;
        }
    }
}
