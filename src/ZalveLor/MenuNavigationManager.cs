/*
 * Runs a pause menu from Player1 input. The show input opens the root menu, starts slow motion
 * through SlowMotionManager and disables the InputControllers cached on enable. The hide input
 * steps back through a stack of visited menus until it closes the root. NavigationMenuCtrl screens
 * are shown one at a time through the CurrentMenu setter, which also records history. The
 * component also hides the game UI during StoryManager cutscenes and asks SceneManager to unload
 * and transition after an async scene load.
 */
using System.Collections.Generic;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ZalveLor
{
    public class MenuNavigationManager : BaseBehaviour
    {
        public InputManager.InputAction showRootInput;
        public InputManager.InputAction hideRootInput;
        public InputManager.InputAction submitInput;
        public NavigationMenuCtrl root;

        public GameObject gameUI;

        public bool canShowMenu = true;

        /// <summary>
        /// Every assignment to CurrentMenu pushes onto this stack, including showing root again, so
        /// root can appear in it several times. Closing the menu never clears it.
        /// </summary>
        private Stack<NavigationMenuCtrl> _menusHistory = new Stack<NavigationMenuCtrl>();

        private NavigationMenuCtrl _currentMenu;
        private bool _menuVisible;
        private bool _awoken;

        private InputController[] _inputControllers;

        public static MenuNavigationManager Instance { get; private set; }

        private NavigationMenuCtrl CurrentMenu
        {
            get => _currentMenu;
            // Deactivates the previous menu, activates the new one and pushes it. The back step in
            // Update depends on this push.
            set
            {
                if (_currentMenu != null)
                    _currentMenu.gameObject.SetActive(false);

                _currentMenu = value;
                _currentMenu.gameObject.SetActive(true);
                _menusHistory.Push(_currentMenu);
            }
        }

        void Awake()
        {
            // Keeps the setup from running twice on the same instance. Instance ends up pointing
            // at the most recently awoken instance.
            if (_awoken) return;
            _awoken = true;
            Instance = this;
        }

        void OnEnable()
        {
            // Cached once per enable. Controllers created later are not toggled by
            // EnableInputControllers.
            _inputControllers = FindObjectsOfType<InputController>();

            StoryManager.Instance.CutsceneStarted += OnCutsceneStarted;
            StoryManager.Instance.CutsceneEnded += OnCutsceneEnded;
            SceneManager.SceneLoadedAsync += OnSceneLoadedAsync;
        }

        void OnDisable()
        {
            StoryManager.Instance.CutsceneStarted -= OnCutsceneStarted;
            StoryManager.Instance.CutsceneEnded -= OnCutsceneEnded;
            SceneManager.SceneLoadedAsync -= OnSceneLoadedAsync;
        }

        private void OnCutsceneStarted(object sender, CutsceneEventArgs e)
        {
            gameUI.SetActive(false);
        }

        private void OnCutsceneEnded(object sender, CutsceneEventArgs e)
        {
            gameUI.SetActive(true);
        }

        void OnSceneLoadedAsync(SceneEventArgs args)
        {
            SceneManager.AsyncUnloadAndTransition();
        }

        void Update()
        {
            // Submit and hide count only while the menu is visible. Show counts whenever
            // canShowMenu is true, even if the menu is already open.
            bool submit = InputManager.GetInputDown(InputManager.InputSource.Player1, submitInput) && _menuVisible;
            bool showRoot = InputManager.GetInputDown(InputManager.InputSource.Player1, showRootInput) && canShowMenu;
            bool hideRoot = InputManager.GetInputDown(InputManager.InputSource.Player1, hideRootInput) && _menuVisible;

            if (submit)
            {
                // Clicks whichever Button the EventSystem has selected by invoking its onClick
                // directly.
                GameObject currentGameObject = EventSystem.current.currentSelectedGameObject;
                if (currentGameObject != null)
                {
                    Button btn = currentGameObject.GetComponent<Button>();
                    if (btn != null) btn.onClick.Invoke();
                }
            }

            if (showRoot)
            {
                // SetMenuShowing assigns root again, so each show pushes root twice.
                CurrentMenu = root;
                SetMenuShowing();
            }

            if (hideRoot)
            {
                // At depth 1 or less, the whole menu closes instead of going back one screen.
                if (CurrentMenu.depth <= 1)
                {
                    SetMenuHiding();
                    root.gameObject.SetActive(false);
                }
                else
                {
                    // The first pop removes the current menu, the second takes the previous one,
                    // and the setter then pushes that menu again.
                    _menusHistory.Pop();
                    CurrentMenu = _menusHistory.Pop();
                }
            }
        }

        public void NavigateTo(NavigationMenuCtrl target)
        {
            CurrentMenu = target;
        }

        public void OnResume()
        {
            SetMenuHiding();
        }

        public void OnRestart()
        {
            var sceneName = PlayerPrefs.GetString("scene_name", "TrainStation");
            var gameType = PlayerPrefs.GetString("game_type", "Game");
            var key = sceneName + "_" + gameType;

            SetMenuHiding();
            // Reloads the active scene by its build index, after normal time and input have been
            // restored.
            UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        }

        public void OnGoToLevelSpawn()
        {
            SetMenuHiding();
            // Hides the menu first, then passes the two level spawn points to
            // StoryManager.MovePlayers.
            StoryManager.Instance.MovePlayers(StoryManager.Instance.rhinoLevelSpawn,
                StoryManager.Instance.metalRhinoLevelSpawn, true);
        }

        public void OnQuitGame()
        {
            Application.Quit();
        }

        private void SetMenuShowing()
        {
            CurrentMenu = root;
            // These settings stay in effect with autoStop off until SetMenuHiding calls Disable.
            var data = new SlowMotionData
            {
                autoStop = false,
                delay = 0,
                duration = 1,
                overrideProfile = null,
                profileFadeTime = 0,
                showScreenEffect = false,
                slowDownFactor = 0,
                slowFadeIn = 0,
                slowFadeOut = 0,
                useSafeAutoStop = false
            };

            SlowMotionManager.Instance.Enable(data, null);
            _menuVisible = true;

            // Gameplay InputControllers are switched off, while this component keeps reading
            // Player1 input itself.
            EnableInputControllers(false);
        }

        private void SetMenuHiding()
        {
            // Deactivates only the root object and resets visibility, slow motion and input. It
            // does not touch the history stack.
            root.gameObject.SetActive(false);
            SlowMotionManager.Instance.Disable(false);
            _menuVisible = false;

            EnableInputControllers(true);
        }

        private void EnableInputControllers(bool enable)
        {
            foreach (InputController ctrl in _inputControllers)
            {
                ctrl.enabled = enable;
            }
        }
    }
}
