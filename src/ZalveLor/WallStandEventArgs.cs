/*
 * Event data carrying the wall GameObject that WallStandSensor found or lost.
 */
using System;
using UnityEngine;

namespace ZalveLor
{
    public class WallStandEventArgs : EventArgs
    {
        public GameObject wallRef;
    }
}
