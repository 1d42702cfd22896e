/*
 * Trigger sensor on the player that decides when a wall can be stood against and raises WallFound
 * and WallLost for listeners such as WallJumpListener. An object counts if its tag contains Wall
 * or it has a WallCtrl; WallCtrl walls also need allowWallJump, while tag-only walls always
 * qualify. Found events are withheld while CloseToGroundListener reports being close to the
 * ground. IsSensingWall follows every wall enter and exit, whether or not an event is raised.
 */
using System;
using System.Linq;
using ZalveLor.Sensors;
using UnityEngine;

namespace ZalveLor
{
    public class WallStandSensor : PlayerBehaviour, ISenseDestroyable
    {
        public float minGroundDistance;
        
        private CloseToGroundListener _closeToGroundListener;

        public bool IsSensingWall { get; private set; }

        public event EventHandler<WallStandEventArgs> WallFound;
        public event EventHandler<WallStandEventArgs> WallLost;

        private void Awake()
        {
            // Optional; when it is absent the ground check is skipped.
            _closeToGroundListener = PlayerCtrl.GetComponentInChildren<CloseToGroundListener>();
        }

        private void OnTriggerEnter(Collider other)
        {
            HandleCollisionEnter(other.gameObject);
        }

        private void OnTriggerStay(Collider other)
        {
            // Stay re-runs the enter logic each physics step, so WallFound repeats while touching
            // and can first fire once the ground check clears; WallJumpListener keeps only the
            // first wall.
            HandleCollisionEnter(other.gameObject);
        }

        private void OnTriggerExit(Collider other)
        {
            HandleCollisionExit(other.gameObject);
        }

        public void OnCollisionAborted(Collider other)
        {
            HandleCollisionExit(other.gameObject);
        }
        
        public void OnTriggerAborted(Collider other)
        {
            HandleCollisionExit(other.gameObject);
        }

        public void HandleCollisionEnter(GameObject other)
        {
            if (!IsWall(other, out var wall))
            {
                return;
            }
            
            // Set even for walls that do not allow jumping.
            IsSensingWall = true;

            bool allowJump = false;
            if (wall != null)
            {
                if (wall.allowWallJump)
                {
                    allowJump = true;
                }
            }
            else
            {
                allowJump = true;
            }

            if (allowJump && (_closeToGroundListener == null || !_closeToGroundListener.CloseToGround))
            {
                if (WallFound != null)
                {
                    var args = new WallStandEventArgs {wallRef = wall == null ? other : wall.gameObject};
                    WallFound(this, args);
                }
            }
        }

        public void HandleCollisionExit(GameObject other)
        {
            if (!IsWall(other, out var wall))
            {
                return;
            }
            
            // Cleared on any wall exit, even if another wall is still being touched.
            IsSensingWall = false;

            bool allowJump = false;
            if (wall != null)
            {
                if (wall.allowWallJump)
                {
                    allowJump = true;
                }
            }
            else
            {
                allowJump = true;
            }

            // Loss events skip the ground check, so one can arrive for a wall that never raised a
            // found event.
            if (allowJump && WallLost != null)
            {
                // Falls back to the touched object, as the found event does, for tag-only walls.
                var args = new WallStandEventArgs {wallRef = wall == null ? other : wall.gameObject};
                WallLost(this, args);
            }
        }

        private bool IsWall(GameObject other, out WallCtrl wall)
        {
            wall = other.GetComponent<WallCtrl>();
            // This is a substring test, so any tag containing Wall counts, not only an exact
            // match.
            return other.tag.Contains("Wall") || wall != null;
        }

        private void OnDrawGizmosSelected()
        {
            var playerCtrl = GetComponentInParent<PlayerController>();
            var distanceFromGround = playerCtrl.gameObject.GetDistanceFromGround();
            // Draws the minGroundDistance ray upward from the player's position in the editor.
            Gizmos.DrawRay(playerCtrl.transform.position, Vector3.up * minGroundDistance);
        }
    }
}
