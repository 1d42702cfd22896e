/*
 * Marks a lock point on a player, tagged Front, Back or Charge, that another player can claim.
 * ownerPlayer holds the claim: acquire sets it, release clears it and isFree tests it.
 * targetPlayer finds the PlayerController this point belongs to among its parents.
 */
using System;
using UnityEngine;

namespace ZalveLor
{
    public class TargetLock : MonoBehaviour
    {
        public enum Position
        {
            Front,
            Back,
            Charge
        }

        public Position position;
        public PlayerController ownerPlayer;

        private void Start()
        {
            available = true;
        }

        public bool available { get; set; }

        public PlayerController targetPlayer
        {
            get
            {
                // If the lookup fails because the object is missing or destroyed, this returns
                // null instead of throwing.
                try
                {
                    return GetComponentInParent<PlayerController>();
                }
                catch (NullReferenceException)
                {
                    return null;
                }
                catch (MissingReferenceException)
                {
                    return null;
                }
            }
        }

        public void acquire(PlayerController player)
        {
            // Replaces any current owner without consulting isFree.
            ownerPlayer = player;
        }

        public void release()
        {
            ownerPlayer = null;
        }

        public bool isFree()
        {
            return ownerPlayer == null;
        }
    }
}
