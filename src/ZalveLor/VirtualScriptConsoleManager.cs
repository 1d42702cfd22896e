/*
 * Drives an animated TextMeshPro console that sends typed commands to the VirtualScriptManager and
 * shows coloured messages. In the editor, or when started with -d, player 0's ShowConsole button
 * toggles the Animator's Show flag. Opening disables player input, remembers the current UI
 * selection and moves focus to the input field; closing reverses these steps. Return submits the
 * input field text through RegisterCommandFromInputField. Messages reach the log only through
 * LogMessage, which calls HandleLog to append the entry and rebuild the displayed text. A
 * buffer-clear request empties the list, but the shown text stays until the next message arrives.
 */
using System.Collections.Generic;
using ZenroNix.UI;
using Rewired.Integration.UnityUI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZalveLor
{
    [RequireComponent(typeof(Animator))]
    public class VirtualScriptConsoleManager : BaseBehaviour
    {
        public KeyCode toggleKey = KeyCode.BackQuote;
        public TextMeshProUGUI _logText;
        public TextMeshProUGUI consoleInputField;

        List<Log> _logs = new List<Log>();
        Vector2 _scrollPosition;
        bool _show;
        bool _collapse;
        string _command;
        bool _parseCommand;

        Stack<string> _commandsHistory = new Stack<string>();
        int _currentHistoryPosition;
        
        private VirtualScriptManager _vcm;
        private bool _debugArg;

        private Animator _animator;
        private EventSystem _es;
        private GameObject _previousFocused;
        private TMP_InputField _inputField;
        private PlayersManager _pm;
        private ZenroNix.UI.UIManager _ui;

        static readonly Dictionary<LogType, Color> logTypeColors = new Dictionary<LogType, Color>
        {
            {LogType.Assert, Color.white},
            {LogType.Error, Color.red},
            {LogType.Exception, Color.red},
            {LogType.Log, Color.white},
            {LogType.Warning, Color.yellow},
        };
        
        /// <summary>
        /// Hashed once so animator calls avoid hashing the string on each use.
        /// </summary>
        static readonly int Show = Animator.StringToHash("Show");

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
            foreach (string arg in args)
            {
                if (arg == "-d")
                {
                    _debugArg = true;
                    break;
                }
            }

            _animator = GetComponent<Animator>();
            // Focus changes use the EventSystem on the same object as the Rewired input module.
            _es = FindObjectOfType<RewiredStandaloneInputModule>().GetComponent<EventSystem>();
            // The TMP_InputField sits on a parent of the text component, which is why a parent
            // lookup is used.
            _inputField = consoleInputField.GetComponentInParent<TMP_InputField>();
            _ui = FindObjectOfType<ZenroNix.UI.UIManager>();
        }

        private void OnEnable()
        {
            _vcm = FindObjectOfType<VirtualScriptManager>();
            _pm = FindObjectOfType<PlayersManager>();
            _vcm.BufferClearRequested += OnBufferClearRequested;
        }
        
        private void OnDisable()
        {
            _vcm.BufferClearRequested -= OnBufferClearRequested;
        }

        private void OnBufferClearRequested(object sender, System.EventArgs e)
        {
            _logs.Clear();
        }

        private void ToggleVisiblity()
        {
            // Visibility is read back from the Animator's Show flag rather than kept in a separate
            // field.
            var isShowing = _animator.GetBool(Show);
            var willShow = !isShowing;
            _animator.SetBool(Show, willShow);

            if (willShow)
            {
                if (_pm != null)
                {
                    _pm.EnablePlayersInput(false);
                }

                // Remembered so that closing the console can return focus to whatever was selected
                // before.
                _previousFocused = _es.currentSelectedGameObject;
                _es.SetSelectedGameObject(_inputField.gameObject);
                _ui.ConsoleVisible = true;
            }
            else
            {
                if (_pm != null)
                {
                    _pm.EnablePlayersInput(true);
                }

                _es.SetSelectedGameObject(_previousFocused);
                _ui.ConsoleVisible = false;
            }
        }

        private void Update()
        {
            if(!_debugArg && !Application.isEditor) return;

            if (Rewired.ReInput.players.GetPlayer(0).GetButtonDown("ShowConsole"))
            {
                ToggleVisiblity();
            }
            // Return is checked whether or not the console is showing.
            if (Input.GetKeyUp(KeyCode.Return))
            {
                RegisterCommandFromInputField();
            }
        }
        
        public void RegisterCommandFromInputField()
        {
            var cmd = consoleInputField.text;
            VirtualScriptManager.Instance.ParseCommand(cmd);

            _currentHistoryPosition = 0;
            _commandsHistory.Push(cmd);

            _command = string.Empty;
        }

        public void RegisterCommand(string cmd, bool resetTextField = true)
        {
            VirtualScriptManager.Instance.ParseCommand(cmd);

            _currentHistoryPosition = 0;
            _commandsHistory.Push(cmd);

            if (resetTextField)
            {
                _command = string.Empty;
            }
        }

        // Record log messages.
        void HandleLog(string message, string stackTrace, LogType type)
        {
            if(type == LogType.Warning) return;
            _logs.Add(new Log()
            {
                message = message,
                stackTrace = stackTrace,
                type = type,
            });

            // The whole text is rebuilt from every stored entry on each message. Each entry is
            // prepended, so the newest appears at the top: logging A and then B gives B, a blank
            // line, then A.
            string completelog = string.Empty;
            foreach (var l in _logs)
            {
                string col = string.Empty;
                
                // Separate ifs map each log type to a rich-text colour name used in the color tag
                // below.
                if (l.type == LogType.Assert) col = "purple";
                if (l.type == LogType.Error) col = "red";
                if (l.type == LogType.Warning) col = "yellow";
                if (l.type == LogType.Exception) col = "red";
                if (l.type == LogType.Log) col = "white";

                completelog = $"<color=\"{col}\">{l.message}</color>\n\n" + completelog;
            }

            _logText.text = completelog;
        }

        public void LogMessage(string message)
        {
            // Messages logged here carry no stack trace and always use the white Log colour.
            HandleLog(message, string.Empty, LogType.Log);
        }
    }
}
