/*
 * A debug console. F12 shows or hides an on-screen text field drawn in OnGUI, and F11 passes that
 * field's text to ParseCommand. A command is a label plus at most one argument. The two HP
 * commands set the life of StoryManager's rhino or metalRhino and report the outcome as a
 * CommandResult code and message.
 */
using System;
using UnityEngine;

namespace ZalveLor {
    public class QuickScriptManager : BaseBehaviour {
        /// <summary>
        /// Labels are matched exactly and case-sensitively against the first space-separated token.
        /// </summary>
        private const string FunSetPlayer1Hp = "SetP1Hp";
        private const string FunSetPlayer2Hp = "SetP2Hp";
        private const string FunRestartLevel = "RestartLevel";

        private bool _consoleOpen;
        private string _textContent = "";

        /// <summary>
        /// Console command function entry point.
        /// </summary>
        /// <param name="command">Strings in this format: 'COMMAND dataToPassToFunction'</param>
        /// <returns> -1: warning, 0: success, 1: error</returns>
        public CommandResult ParseCommand(string command) {
            // Text made only of spaces is rejected as a warning. Other whitespace, such as tabs,
            // passes this check.
            if (command == string.Empty || command.Trim(' ') == string.Empty) {
                return new CommandResult {
                    code = -1,
                    message = "WARNING: Command cannot be empty string."
                };
            }

            // Splitting on single spaces keeps empty tokens. So "SetP1Hp  5", with two spaces,
            // gives an empty argument and an error. Tokens after the second are ignored.
            string[] splittedCommand = command.Split(' ');
            string functionLabel = splittedCommand[0];
            string functionData = string.Empty;
            if (splittedCommand.Length > 1) {
                functionData = splittedCommand[1];
            }

            switch (functionLabel) {
                case FunSetPlayer1Hp:
                    if (functionData == string.Empty) {
                        return new CommandResult {
                            code = 1,
                            message = "ERROR: SetP1Hp requires 1 argument."
                        };
                    }

                    // TryParse accepts only whole numbers within int range: "50" sets life to 50,
                    // while "5.5" or "99999999999" is reported as not an integer.
                    bool parseResult = Int32.TryParse(functionData, out int hpAmount);
                    if (!parseResult) {
                        return new CommandResult {
                            code = 1,
                            message = "ERROR: SetP1Hp argument must be an integer."
                        };
                    }

                    StoryManager.Instance.rhino.life = hpAmount;
                    return new CommandResult {
                        code = 0,
                        message = string.Empty
                    };

                case FunSetPlayer2Hp:
                    if (functionData == string.Empty) {
                        return new CommandResult {
                            code = 1,
                            message = "ERROR: SetP2Hp requires 1 argument."
                        };
                    }

                    parseResult = Int32.TryParse(functionData, out hpAmount);
                    if (!parseResult) {
                        return new CommandResult {
                            code = 1,
                            message = "ERROR: SetP2Hp argument must be an integer."
                        };
                    }

                    StoryManager.Instance.metalRhino.life = hpAmount;
                    return new CommandResult {
                        code = 0,
                        message = string.Empty
                    };

                case FunRestartLevel:
                    return new CommandResult {
                        code = -1,
                        message = "WARNING: Nothing happened"
                    };
                // Unknown labels get the warning code -1, not the error code 1.
                default:
                    return new CommandResult {
                        code = -1,
                        message = "WARNING: Default case reached"
                    };
            }
        }

        void Update() {
            // Toggling only shows or hides the field. The typed text is kept between toggles.
            if (Input.GetKeyDown(KeyCode.F12)) // toggle console
            {
                _consoleOpen = !_consoleOpen;
            }

            if (Input.GetKeyDown(KeyCode.F11)) // Confirm
            {
                // F11 parses the current text even while the console is hidden.
                CommandResult parseResult = ParseCommand(_textContent);
            }
        }

        void OnGUI() {
            if (_consoleOpen) {
                // Redrawn every frame while open, storing back whatever the user typed.
                _textContent = GUI.TextField(new Rect(100, 100, 300, 200), _textContent);
            }
        }
    }
}
