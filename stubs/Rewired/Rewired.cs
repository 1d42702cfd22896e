// Stand-in for the Rewired input plug-in (ReInput, Player, Controller, ControllerType, controller templates): players read their action values from Rewired.InputScript.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public enum ControllerType
    {
        Keyboard,
        Mouse,
        Joystick,
        Custom
    }

    public delegate void ActiveControllerChangedDelegate(Controller controller);

    public delegate void PlayerActiveControllerChangedDelegate(Player player, Controller controller);

    public class Controller
    {
        public readonly ControllerType type;
        public readonly int id;
        public readonly string name;

        internal Controller(ControllerType type, int id)
        {
            this.type = type;
            this.id = id;
            // The name is always the type's name, such as "Joystick", rather than the device name
            // that Rewired reports for a real joystick.
            name = type.ToString();
        }
    }

    public interface IControllerTemplate
    {
    }

    public interface IControllerTemplateAxis
    {
    }

    public static class ReInput
    {
        public static bool isReady
        {
            // Always reports ready, so code that waits for Rewired to initialise goes straight on;
            // real Rewired gives false until its input manager has started.
            get { return true; }
        }

        public static readonly PlayerHelper players = new PlayerHelper();
        public static readonly ControllerHelper controllers = new ControllerHelper();

        public sealed class PlayerHelper
        {
            private readonly Dictionary<int, Player> byId = new Dictionary<int, Player>();

            /// <summary>Players exist for every id >= 0 (made on first use); a negative id gives null.</summary>
            public Player GetPlayer(int playerId)
            {
                if (playerId < 0)
                {
                    return null;
                }
                Player player;
                if (!byId.TryGetValue(playerId, out player))
                {
                    player = new Player(playerId);
                    byId[playerId] = player;
                }
                return player;
            }

            internal IEnumerable<int> CreatedIds()
            {
                return new List<int>(byId.Keys);
            }
        }

        public sealed class ControllerHelper
        {
            private Controller lastActive;
            private ActiveControllerChangedDelegate changed;

            /// <summary>The controller most recently made active for any player (player 0's keyboard at first).</summary>
            public Controller GetLastActiveController()
            {
                return lastActive ?? players.GetPlayer(0).controllers.GetLastActiveController();
            }

            public void AddLastActiveControllerChangedDelegate(ActiveControllerChangedDelegate callback)
            {
                changed += callback;
            }

            public void RemoveLastActiveControllerChangedDelegate(ActiveControllerChangedDelegate callback)
            {
                changed -= callback;
            }

            internal void Activated(Controller controller)
            {
                lastActive = controller;
                changed?.Invoke(controller);
            }
        }
    }

    public class Player
    {
        public readonly int id;
        public readonly ControllerHelper controllers;
        private readonly float[] vibrationLevel = new float[2];
        private readonly float[] vibrationEnd = new float[2];

        internal Player(int id)
        {
            this.id = id;
            controllers = new ControllerHelper(this);
        }

        public float GetAxis(string actionName)
        {
            return InputScript.Current(id, actionName);
        }

        /// <summary>Pressed when |value| >= 0.5.</summary>
        public bool GetButton(string actionName)
        {
            return Pressed(InputScript.Current(id, actionName));
        }

        public bool GetButtonDown(string actionName)
        {
            return Pressed(InputScript.Current(id, actionName)) && !Pressed(InputScript.Previous(id, actionName));
        }

        public bool GetButtonUp(string actionName)
        {
            return !Pressed(InputScript.Current(id, actionName)) && Pressed(InputScript.Previous(id, actionName));
        }

        /// <summary>The negative button is pressed when value &lt;= -0.5.</summary>
        public bool GetNegativeButtonUp(string actionName)
        {
            return InputScript.Current(id, actionName) > -0.5f && InputScript.Previous(id, actionName) <= -0.5f;
        }

        public bool GetAnyButton()
        {
            // Only actions that InputScript holds a current or previous value for are checked, so
            // an action never set or scripted cannot count as pressed; real Rewired looks at every
            // button mapped to the player's controllers.
            foreach (string action in InputScript.Actions(id))
            {
                if (GetButton(action))
                {
                    return true;
                }
            }
            return false;
        }

        public bool GetAnyButtonDown()
        {
            foreach (string action in InputScript.Actions(id))
            {
                if (GetButtonDown(action))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Keeps the motor level for the duration (nothing rumbles); read it back with GetVibration.</summary>
        public void SetVibration(int motorIndex, float motorLevel, float duration)
        {
            vibrationLevel[motorIndex] = motorLevel;
            vibrationEnd[motorIndex] = duration > 0f ? Time.unscaledTime + duration : float.PositiveInfinity;
        }

        public float GetVibration(int motorIndex)
        {
            return Time.unscaledTime < vibrationEnd[motorIndex] ? vibrationLevel[motorIndex] : 0f;
        }

        private static bool Pressed(float value)
        {
            return Math.Abs(value) >= 0.5f;
        }

        public sealed class ControllerHelper
        {
            private readonly Player player;
            private readonly Dictionary<ControllerType, Controller> byType = new Dictionary<ControllerType, Controller>();
            private Controller lastActive;
            private PlayerActiveControllerChangedDelegate changed;

            internal ControllerHelper(Player player)
            {
                this.player = player;
                lastActive = Get(ControllerType.Keyboard);
            }

            public Controller GetLastActiveController()
            {
                return lastActive;
            }

            public void AddLastActiveControllerChangedDelegate(PlayerActiveControllerChangedDelegate callback)
            {
                changed += callback;
            }

            public void RemoveLastActiveControllerChangedDelegate(PlayerActiveControllerChangedDelegate callback)
            {
                changed -= callback;
            }

            internal void SetLastActive(ControllerType type)
            {
                Controller controller = Get(type);
                if (controller == lastActive)
                {
                    return;
                }
                lastActive = controller;
                changed?.Invoke(player, controller);
                ReInput.controllers.Activated(controller);
            }

            private Controller Get(ControllerType type)
            {
                Controller controller;
                if (!byType.TryGetValue(type, out controller))
                {
                    controller = new Controller(type, player.id);
                    byType[type] = controller;
                }
                return controller;
            }
        }
    }
}

namespace Rewired.Utils.Libraries.TinyJson
{
    /// <summary>Placeholder: src/ imports this namespace but calls nothing in it.</summary>
    public static class JsonWriter
    {
    }
}

namespace RewiredConsts
{
    /// <summary>Placeholder for Rewired's generated constants: src/ imports the namespace but uses none.</summary>
    public static class Category
    {
    }
}
