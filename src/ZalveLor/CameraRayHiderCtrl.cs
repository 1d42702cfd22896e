/*
 * Trigger collider that fades out any CameraRayHideableCtrl it starts overlapping and fades it
 * back in when the overlap ends; colliders without that component on their own GameObject are
 * ignored.
 */
using UnityEngine;

namespace ZalveLor
{
    [RequireComponent(typeof(Collider))]
    public class CameraRayHiderCtrl : MonoBehaviour
    {
        void OnTriggerEnter(Collider other)
        {
            var cameraRayHideable = other.GetComponent<CameraRayHideableCtrl>();
            if (cameraRayHideable == null)
                return;

            cameraRayHideable.Hide();
        }

        void OnTriggerExit(Collider other)
        {
            var cameraRayHideable = other.GetComponent<CameraRayHideableCtrl>();
            if (cameraRayHideable == null)
                return;

            cameraRayHideable.Show();
        }
    }
}
