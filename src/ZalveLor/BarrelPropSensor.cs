/*
 * Trigger sensor that raises BarrelFound when a collider with BarrelProperties enters and
 * BarrelLost when one leaves, and mirrors that state in isSensingBarrel. Because the flag is a
 * single boolean, with two barrels inside, the first one to leave clears it while the other is
 * still there.
 */
using System;
using ZalveLor.Gate;
using UnityEngine;

namespace ZalveLor
{
    public class BarrelPropSensor : BaseBehaviour
    {
        public event EventHandler BarrelFound;
        public event EventHandler BarrelLost;

        public bool isSensingBarrel;


        private void OnTriggerEnter(Collider other)
        {
            BarrelProperties barrelProps = other.GetComponent<BarrelProperties>();
            if (barrelProps == null)
            {
                return;
            }

            isSensingBarrel = true;
            // Raised only when there are subscribers; EventArgs.Empty carries no reference to the
            // barrel.
            if (BarrelFound != null) BarrelFound(this, EventArgs.Empty);
        }

        private void OnTriggerExit(Collider other)
        {
            BarrelProperties barrelProps = other.GetComponent<BarrelProperties>();
            if (barrelProps == null)
            {
                return;
            }

            isSensingBarrel = false;
            if (BarrelLost != null) BarrelLost(this, EventArgs.Empty);
        }
    }
}
