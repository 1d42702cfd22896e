/*
 * Switches the scene camera's profile as a player moves through camera-profile zones. OnEnable
 * finds every CameraProfileZoneCtrl and the CameraController, then hooks each zone's PlayerSensor:
 * entry for all zones, exit only where the profile is not KeepLast. On entry the camera's current
 * profile is saved and the zone's profile is applied. On exit the camera gets either the default
 * profile or that saved one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using ZalveLor.Sensors;

namespace ZalveLor
{
    public class CameraProfileZonesCtrl : BaseBehaviour
    {
        #region Fields

        public CameraProfile defaultProfile;

        #endregion // Fields

        #region Fields

        CameraProfileZoneCtrl[] _zones;
        CameraController _renderCamera;
        /// <summary>
        /// Profile that was active before the latest zone entry. Each entry overwrites it, so
        /// ResetToLast goes back only one step.
        /// </summary>
        CameraProfile _lastProfile;

        #endregion // Fields

        #region MonoBehaviour

        void Awake()
        {
            _lastProfile = defaultProfile;
        }

        void OnEnable()
        {
            _zones = FindObjectsOfType<CameraProfileZoneCtrl>();
            _renderCamera = FindObjectOfType<CameraController>();
            
            foreach (var zone in _zones)
            {
                PlayerSensor sensor = zone.GetComponent<PlayerSensor>();

                sensor.PlayerFound += OnPlayerFound;

                // KeepLast zones get no exit handler, so the camera keeps their profile after the
                // player leaves. OnDisable repeats this test so that it unsubscribes the same
                // handlers.
                if (zone.profile.onExitBehaviour != CameraProfile.OnExitBehaviour.KeepLast)
                {
                    sensor.PlayerLost += OnPlayerLost;
                }
            }
        }

        void OnDisable()
        {
            foreach (var zone in _zones)
            {
                PlayerSensor sensor = zone.GetComponent<PlayerSensor>();

                if (null == sensor)
                {
                    Debug.LogError(LogTag + "Zone named " + zone.name + " has no PlayerSensor apparently.");
                    continue;
                }

                sensor.PlayerFound -= OnPlayerFound;

                if (zone.profile.onExitBehaviour != CameraProfile.OnExitBehaviour.KeepLast)
                {
                    sensor.PlayerLost -= OnPlayerLost;
                }
            }
        }

        #endregion // MonoBehaviour

        #region Events

        void OnPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            // Only the Monokuma character triggers zone changes; other players are ignored.
            if (PlayerController.Character.Monokuma != e.player.character)
            {
                return;
            }

            PlayerSensor sensor = (PlayerSensor)sender;
            CameraProfileZoneCtrl profileZone = sensor.GetComponent<CameraProfileZoneCtrl>();

            // Nothing changes unless exactly one player is camera-followable.
            if (Utilities.GetCameraFollowablePlayers().Length == 1)
            {
                _lastProfile = _renderCamera.profile;
                _renderCamera.SetCameraProfile(profileZone.profile);
                _renderCamera.CurrentZone = profileZone;
                
                Camera renderComp = _renderCamera.GetComponentInChildren<Camera>();
                // The projection follows the profile, and depth of field, if present, runs only in
                // perspective.
                renderComp.orthographic = profileZone.profile.orthographic;

                DepthOfField dofEffect = _renderCamera.GetComponentInChildren<DepthOfField>();
                if (null != dofEffect)
                {
                    dofEffect.enabled = !renderComp.orthographic;
                }

                // A profile that follows the player clears the zone targets; otherwise the zone's
                // own transform is the only target.
                _renderCamera.CameraZoneTargets = profileZone.profile.followPlayer ? null : new List<Transform>{profileZone.transform};
            }
        }

        void OnPlayerLost(object sender, PlayerSensorEventArgs e)
        {
            if (PlayerController.Character.Monokuma != e.player.character)
            {
                return;
            }

            PlayerSensor sensor = (PlayerSensor)sender;
            CameraProfileZoneCtrl profileZone = sensor.GetComponent<CameraProfileZoneCtrl>();

            // Only the two reset behaviours change the profile; any other value leaves the
            // camera's profile as it is.
            switch (profileZone.profile.onExitBehaviour)
            {
                case CameraProfile.OnExitBehaviour.ResetToDefault:
                    _renderCamera.SetCameraProfile(defaultProfile);
                    break;

                case CameraProfile.OnExitBehaviour.ResetToLast:
                    _renderCamera.SetCameraProfile(_lastProfile);
                    break;
            }

            // Targets depend on the profile now on the camera. If that profile does not follow the
            // player, the exited zone's transform stays the target.
            _renderCamera.CameraZoneTargets = _renderCamera.profile.followPlayer ? null : new List<Transform>{profileZone.transform};
        }

        #endregion // Events
    }
}
