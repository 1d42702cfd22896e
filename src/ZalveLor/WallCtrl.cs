/*
 * Marks a GameObject as a wall with a type and a wall-jump permission, forcing its tag to Wall on
 * Awake and drawing a gizmo icon by type.
 */
using ZalveLor.Sensors;
using UnityEngine;

namespace ZalveLor
{
    public class WallCtrl : BaseBehaviour
    {
        public ZalveLor.Sensors.WallType type;
        public bool allowWallJump;

        private void Reset()
        {
            allowWallJump = false;
        }

        private void Awake()
        {
            gameObject.tag = Tags.Wall;
        }

        private void OnDrawGizmos()
        {
            // Regular uses one icon; every other type shares the second.
            Gizmos.DrawIcon(transform.position, type == ZalveLor.Sensors.WallType.Regular ? "icon_wall_r.tiff" : "icon_wall_j.tiff");
        }
    }
}
