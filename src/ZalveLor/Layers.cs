/*
 * Holds layer indices used across gameplay, with helpers that compare a component's GameObject
 * layer against the Player or Grabbed index.
 */
using UnityEngine;

namespace ZalveLor
{
    public static class Layers
    {
        public static int Player = 8;
        public static int Transparent = 16;
        public static int Grabbed = 24;

        public static int BiteGrabbed = 23;
        public static int Projectile = 25;
        public static int Spawning = 31;
        public static int NoThrowable = 30;
        public static int Ghost = 26;


        /// <summary>
        /// Checks the component's own GameObject only; a parent or child on another layer does not
        /// count.
        /// </summary>
        public static bool isPlayer(Component component)
        {
            return component.gameObject.layer == Player;
        }

        public static bool isGrabbed(Component component)
        {
            return component.gameObject.layer == Grabbed;
        }
    }
}
