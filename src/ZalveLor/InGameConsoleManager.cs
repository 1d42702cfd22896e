/*
 * Collects Unity log messages into an immediate-mode GUI window that can also send typed commands
 * to the VirtualScriptManager. The window can only be toggled in the editor or when the game was
 * started with -d. HandleLog stores each non-warning message through the log callback registered
 * in OnEnable, and a buffer-clear request from the script manager empties the list. OnGUI draws
 * the window and handles Return and Up/Down history navigation, while ConsoleWindow renders the
 * logs and the input row. Both Return and the Enter button lead to RegisterCommand, which parses
 * the command, pushes it onto a stack-based history and resets the history cursor.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ZalveLor
{
    public class InGameConsoleManager : BaseBehaviour
    {
        public KeyCode toggleKey = KeyCode.BackQuote;
        List<Log> _logs = new List<Log>();
        Vector2 _scrollPosition;
        bool _show;
        bool _collapse;
        string _command;
        bool _parseCommand;

        Stack<string> _commandsHistory = new Stack<string>();
        /// <summary>
        /// -1 means no history entry is selected. 0 is the newest command, because a Stack
        /// enumerates from the most recent push.
        /// </summary>
        int _currentHistoryPosition = -1;
        
        private VirtualScriptManager _vcm;
        private bool _debugArg;

        // Visual elements:
        const int margin = 20;
        /// <summary>
        /// Sized from the screen when the component is constructed, with a 20-pixel margin on each
        /// side, e.g. 1920x1080 gives a 1880x1040 window at (20,20). After that it changes only
        /// through the rect that GUILayout.Window returns.
        /// </summary>
        Rect windowRect = new Rect(margin, margin, Screen.width - (margin*2), Screen.height - (margin*2));
        /// <summary>
        /// The very large width covers any title bar, so the whole top 20 pixels act as the drag
        /// handle.
        /// </summary>
        Rect titleBarRect = new Rect(0, 0, 10000, 20);
        GUIContent clearLabel = new GUIContent("Clear", "Clear the contents of the console.");
        GUIContent collapseLabel = new GUIContent("Collapse", "Hide repeated messages.");

        static readonly Dictionary<LogType, Color> logTypeColors = new Dictionary<LogType, Color>
        {
            {LogType.Assert, Color.white},
            {LogType.Error, Color.red},
            {LogType.Exception, Color.red},
            {LogType.Log, Color.white},
            {LogType.Warning, Color.yellow},
        };
        
        struct Log
        {
            public string message;
            public string stackTrace;
            public LogType type;
        }

        private void Awake()
        {
            //check for -d argument to force-enable the console outside the editor
            string[] args = System.Environment.GetCommandLineArgs();
            // Only an exact match counts; an argument such as -debug does not enable the console.
            foreach (string arg in args)
            {
                if (arg == "-d")
                {
                    _debugArg = true;
                    break;
                }
            }
        }

        private void OnEnable()
        {
            // OnDisable passes null to stop receiving log messages.
            Application.RegisterLogCallback(HandleLog);
            _vcm = FindObjectOfType<VirtualScriptManager>();
            _vcm.BufferClearRequested += OnBufferClearRequested;
        }
        
        private void OnDisable()
        {
            Application.RegisterLogCallback(null);
            _vcm.BufferClearRequested -= OnBufferClearRequested;
        }

        private void OnBufferClearRequested(object sender, System.EventArgs e)
        {
            _logs.Clear();
        }

        private void Update()
        {
            // Outside the editor and without -d, the toggle key is ignored, so _show stays false
            // and OnGUI draws nothing.
            if(!_debugArg && !Application.isEditor) return;

            if (Input.GetKeyUp(toggleKey))
            {
                _show = !_show;
            }
        }

        void OnGUI()
        {
            if (!_show)
            {
                return;
            }

            // The window ID must stay the same across frames so Unity can track the window.
            // Storing the returned rect keeps any drag movement.
            windowRect = GUILayout.Window(123456, windowRect, ConsoleWindow, "Console");

            // Event processing:
            Event e = Event.current;
            // Checking for KeyUp means one key release submits once, even though OnGUI runs
            // several times per frame.
            if (e.keyCode == KeyCode.Return && e.type == EventType.KeyUp)
            {
                RegisterCommand(_command);
            }


            // With an empty history, the arrow keys do nothing.
            if (_commandsHistory.Count == 0) return;

            // Example: after three commands, positions 0, 1 and 2 run from newest to oldest, and
            // Up stops at 2.
            if (e.keyCode == KeyCode.UpArrow && e.type == EventType.KeyUp && _currentHistoryPosition < _commandsHistory.Count-1)
            {
                _currentHistoryPosition++;
                _command = _commandsHistory.ElementAt(_currentHistoryPosition);
            }
            // Down from position 0 leaves the history, sets the cursor back to -1 and clears the
            // input.
            if (e.keyCode == KeyCode.DownArrow && e.type == EventType.KeyUp)
            {
                if (_currentHistoryPosition > 0)
                {
                    _currentHistoryPosition--;
                    _command = _commandsHistory.ElementAt(_currentHistoryPosition);
                }
                else if (_currentHistoryPosition == 0)
                {
                    _currentHistoryPosition = -1;
                    _command = string.Empty;
                }
            }
        }

        // Console window GUI:
        void ConsoleWindow(int windowID)
        {
            _scrollPosition = GUILayout.BeginScrollView(_scrollPosition);
            // Iterate through the recorded logs.
            for (int i = 0; i < _logs.Count; i++)
            {
                var log = _logs[i];

                // Combine identical messages if collapse option is chosen.
                if (_collapse)
                {
                  // Only consecutive duplicates are hidden; a repeat with a different message
                  // between them still shows.
                  var  messageSameAsPrevious = i > 0 && log.message == _logs[i - 1].message;

                    if (messageSameAsPrevious)
                    {
                        continue;
                    }
                }

                // The colour is set for each label and reset to white after the scroll view, so
                // later controls are not tinted.
                GUI.contentColor = logTypeColors[log.type];
                GUILayout.Label(log.message);
            }
            GUILayout.EndScrollView();
            GUI.contentColor = Color.white;
            
            GUILayout.BeginVertical();
            
            // First Row:
            GUILayout.BeginHorizontal();

            if (GUILayout.Button(clearLabel))
            {
                _logs.Clear();
            }
            _collapse = GUILayout.Toggle(_collapse, collapseLabel, GUILayout.ExpandWidth(false));
            GUILayout.EndHorizontal();
            
            GUILayout.BeginHorizontal();
            _command = GUILayout.TextField(_command);
            // The click result is acted on in the same GUI pass that draws the button.
            _parseCommand = GUILayout.Button("Enter", GUILayout.ExpandWidth(false));
            if (_parseCommand)
            {
                RegisterCommand(_command);
            }

            GUILayout.EndHorizontal();

            
            
            GUILayout.EndVertical();

            // Allow the window to be dragged by its title bar.
            GUI.DragWindow(titleBarRect);
        }

        /// <summary>
        /// The command is parsed before being pushed. Empty and repeated commands are still added
        /// to the history, and the history position resets so Up recalls the newest entry.
        /// </summary>
        private void RegisterCommand(string cmd, bool resetTextField = true)
        {
            VirtualScriptManager.Instance.ParseCommand(cmd);

            _currentHistoryPosition = -1;
            _commandsHistory.Push(cmd);

            if (resetTextField)
            {
                _command = string.Empty;
            }
        }

        // Record log messages.
        void HandleLog(string message, string stackTrace, LogType type)
        {
            // Warnings are dropped before they are stored, so they never appear in the window.
            if(type == LogType.Warning) return;
            _logs.Add(new Log()
            {
                message = message,
                stackTrace = stackTrace,
                type = type,
            });
        }
    }
}
