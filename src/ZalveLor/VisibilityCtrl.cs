/*
 * Tracks whether this object is inside a collider tagged as the visibility checker. Entering sets
 * Visible and exiting clears it.
 */
using UnityEngine;

namespace ZalveLor
{
    public class VisibilityCtrl : BaseBehaviour
    {
        public bool Visible { get; private set; }

        private void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag(Tags.VisibilityChecker))
            {
                Visible = true;
            }
        }

        private void OnTriggerExit(Collider other)
        {
            // If several checkers overlap, leaving any one of them clears Visible.
            if (other.CompareTag(Tags.VisibilityChecker))
            {
                Visible = false;
            }
        }
    }
}
