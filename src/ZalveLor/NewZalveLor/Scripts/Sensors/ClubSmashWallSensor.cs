/*
 * Trigger sensor that sets isWalling when a collider with a WallCtrl component, or tagged
 * Tags.Wall, enters, and clears it when such a collider leaves. Since it is a single flag, leaving
 * one of two overlapping walls clears it.
 */
using ZalveLor.Gate;
using UnityEngine;

namespace ZalveLor.NewZalveLor.Scripts.Sensors
{
    public class ClubSmashWallSensor : BaseBehaviour
    {
        public bool isWalling;

        private void OnTriggerEnter(Collider other)
        {
            bool found = false;

            // A WallCtrl component counts as a wall whatever its tag; the tag is checked only when
            // that component is missing.
            WallCtrl wc = other.GetComponent<WallCtrl>();
            if (wc != null)
            {
                found = true;
            }
            else if (other.CompareTag(Tags.Wall))
            {
                found = true;
            }

            // found wall
            if (found)
            {
                isWalling = true;
            }
        }


        private void OnTriggerExit(Collider other)
        {
            bool found = false;

            WallCtrl wc = other.GetComponent<WallCtrl>();
            if (wc != null)
            {
                found = true;
            }
            else if (other.CompareTag(Tags.Wall))
            {
                found = true;
            }

            // found wall
            if (found)
            {
                isWalling = false;
            }

        }
    }
}
