/*
 * Trigger listener under a WallCheckController that reports walls entering or leaving its
 * collider, on the front or back channel chosen by side. An object counts as a wall if it has the
 * Wall or BreakableWall tag or a WallCtrl; the wall type comes from the WallCtrl when present,
 * else from the tag. Aborted collisions and triggers from ISenseDestroyable go through the same
 * path as trigger exits.
 */
using UnityEngine;

namespace ZalveLor.Sensors
{
    public class WallCheckListener : MonoBehaviour, ISenseDestroyable
    {
        public Side side;

        private WallCheckController _wallCheckCtrl;

        private void OnEnable()
        {
            // Looked up again on every enable; if none is found only a log line is written.
            _wallCheckCtrl = GetComponentInParent<WallCheckController>();

            if (_wallCheckCtrl == null)
            {
                Debug.Log("[WallCheckListener] - WallCheckController is null");
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            CheckCollisionEnter(other.gameObject);
        }

        private void OnTriggerExit(Collider other)
        {
            CheckCollisionExit(other.gameObject);
        }

        private void CheckCollisionEnter(GameObject other)
        {
            WallCtrl wall = other.GetComponent<WallCtrl>();
            if (other.CompareTag(Tags.Wall) || other.CompareTag(Tags.BreakableWall) || wall != null)
            {
                WallType wallType;
                if (wall != null)
                {
                    // WallCtrl's type wins over the tag, since WallCtrl.Awake always sets the Wall
                    // tag, which alone would mean Regular.
                    wallType = wall.type;
                }
                else
                {
                    // With no WallCtrl the tag is Wall or BreakableWall, so Wall maps to Regular
                    // and BreakableWall to Breakable.
                    wallType = other.CompareTag(Tags.Wall) ? WallType.Regular : WallType.Breakable;
                }

                if (side == Side.Front)
                {
                    _wallCheckCtrl.OnFrontWallFound(wallType, other);
                }
                else
                {
                    _wallCheckCtrl.OnBackWallFound(wallType, other);
                }
            }
        }

        /// <summary>
        /// Mirrors CheckCollisionEnter, so a lost report carries the same type and object as the
        /// found one.
        /// </summary>
        private void CheckCollisionExit(GameObject other)
        {
            WallCtrl wall = other.GetComponent<WallCtrl>();
            if (other.CompareTag(Tags.Wall) || other.CompareTag(Tags.BreakableWall) || wall != null)
            {
                WallType wallType;
                if (wall != null)
                {
                    wallType = wall.type;
                }
                else
                {
                    wallType = other.CompareTag(Tags.Wall) ? WallType.Regular : WallType.Breakable;
                }

                if (side == Side.Front)
                {
                    _wallCheckCtrl.OnFrontWallLost(wallType, other);
                }
                else
                {
                    _wallCheckCtrl.OnBackWallLost(wallType, other);
                }
            }
        }

        public void OnCollisionAborted(Collider other)
        {
            CheckCollisionExit(other.gameObject);
        }

        /// <summary>
        /// Both abort callbacks report a loss exactly as OnTriggerExit does.
        /// </summary>
        public void OnTriggerAborted(Collider other)
        {
            CheckCollisionExit(other.gameObject);
        }
    }
}
