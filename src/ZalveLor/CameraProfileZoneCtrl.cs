/*
 * Marks a zone that carries a CameraProfile and needs a PlayerSensor on the same object. Awake
 * caches the sensor and the collider, then forces the collider into trigger mode. In the editor, a
 * camera icon is drawn one unit above the zone.
 */
using UnityEngine;
using ZalveLor.Sensors;

namespace ZalveLor
{
    [RequireComponent(typeof(PlayerSensor))]
    public class CameraProfileZoneCtrl : BaseBehaviour
    {
        public CameraProfile profile;

        #region Properties

        public PlayerSensor Sensor {get; private set;}
        public Collider Trigger {get; private set;}

        #endregion // Properties

        #region Unity

        void Awake()
        {
            Sensor = GetComponent<PlayerSensor>();
            Trigger = GetComponent<Collider>();

            Trigger.isTrigger = true;
        }

        void OnDrawGizmos()
        {
            var gizmosCameraPos = new Vector3(transform.position.x, transform.position.y + 1.0f, transform.position.z);
            Gizmos.DrawIcon(gizmosCameraPos, "camera_icon.tiff", true);
        }

        #endregion // Unity
    }
}
