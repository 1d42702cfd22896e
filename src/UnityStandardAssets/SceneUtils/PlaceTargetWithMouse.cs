/*
 * On each left click, casts a ray from the main camera through the cursor. On a hit, this object
 * moves to the hit point lifted surfaceOffset along the surface normal, and SetTarget is sent with
 * this transform when setTargetOn is assigned.
 */
using UnityEngine;

namespace UnityStandardAssets.SceneUtils
{
    public class PlaceTargetWithMouse : MonoBehaviour
    {
        public GameObject setTargetOn;
        public float surfaceOffset = 1.5f;

        void Update()
        {
            if (!Input.GetMouseButtonDown(0)) return;

            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            if (!Physics.Raycast(ray, out hit)) return;

            transform.position = hit.point + hit.normal*surfaceOffset;

            if (setTargetOn != null) {
                setTargetOn.SendMessage("SetTarget", transform);
            }
        }
    }
}
