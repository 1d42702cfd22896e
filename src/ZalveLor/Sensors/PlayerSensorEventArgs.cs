/*
 * Event data carrying the PlayerController that a player sensor event refers to.
 */
using System;

namespace ZalveLor.Sensors
{
    public class PlayerSensorEventArgs : EventArgs
    {
        public PlayerController player;
    }
}
