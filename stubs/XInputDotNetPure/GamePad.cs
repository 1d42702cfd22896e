// Stand-in for XInputDotNetPure.GamePad and PlayerIndex (XInputDotNet): records the last vibration set per pad; no pad is driven.
using System.Collections.Generic;
using UnityEngine;

namespace XInputDotNetPure
{
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four
    }

    public static class GamePad
    {
        private static readonly Dictionary<PlayerIndex, Vector2> Vibrations = new Dictionary<PlayerIndex, Vector2>();

        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            Vibrations[playerIndex] = new Vector2(leftMotor, rightMotor);
        }

        // Read-back of the recorded state (x = left motor, y = right motor); zero for a pad never set.
        public static Vector2 GetVibration(PlayerIndex playerIndex)
        {
            Vector2 vibration;
            return Vibrations.TryGetValue(playerIndex, out vibration) ? vibration : new Vector2(0f, 0f);
        }
    }
}
