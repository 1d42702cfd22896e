/*
 * A Player1-driven list menu that pauses the game while open. Pressing showButton opens it; while
 * open, vertical input moves a wrapping highlight, Jump runs the highlighted MenuAction, and any
 * hide button closes it along with the MenuManager menu. Opening and closing go through show,
 * which pauses or resumes time and BaseInputControllers and raises ScreenChanged. The component
 * starts hidden and disabled and follows SceneManager load and unload events, so Update only runs
 * after a scene has loaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZalveLor
{
    public class MovesListCtrl : UIMenuCtrl
    {
        /// <summary>
        /// buttons and indicators are parallel lists: indicator i marks button i.
        /// </summary>
        public List<MenuAction> buttons;
        public List<GameObject> indicators;
        public Camera camera;
        public MenuManager menuManager;
        public bool isVisible;

        /// <summary>
        /// Index of the highlighted entry in both lists.
        /// </summary>
        private int _currentIndex;
        public bool enableInput = true;
        /// <summary>
        /// Time scale captured on opening and restored on closing; it starts at 1.
        /// </summary>
        private float _oldTimeScale = 1f;



        public event EventHandler<UIScreenChangedEventArgs> ScreenChanged;

        public void Start()
        {
            reset();
            // Hiding at start also runs PauseGame(false), which sets time scale to 1 and enables
            // every active BaseInputController, unless canShowMenu is false.
            show(false);
            enabled = false;

            enableInput = true;
            SceneManager.SceneLoaded += onSceneLoaded;
            SceneManager.SceneUnload += onSceneUnload;
        }

        public void OnDestroy()
        {
            // Puts normal time back if the object is destroyed while paused.
            Time.timeScale = 1f;
            Time.fixedDeltaTime = Utilities.DEFAULT_FIXED_DELTA_TIME;
            SceneManager.SceneLoaded -= onSceneLoaded;
            SceneManager.SceneUnload -= onSceneUnload;
        }

        public void Update()
        {
            if (!enableInput)
                return;

            // Read every frame but only used while the menu is hidden.
            bool validate = InputManager.GetInputDown(InputManager.InputSource.Player1, showButton);

            if (isVisible)
            {
                bool back = InputManager.GetInputDown(InputManager.InputSource.Player1, hideButton) || InputManager.GetInputDown(InputManager.InputSource.Player1, hideButtonAlt) || InputManager.GetInputDown(InputManager.InputSource.Player1, hideButtonAlt2);
                // A vertical press this frame counts as up or down by the sign of the axis value.
                bool navigateUp = InputManager.GetInputDown(InputManager.InputSource.Player1, InputManager.InputAction.MoveVertical) && InputManager.GetInput(InputManager.InputSource.Player1, InputManager.InputAction.MoveVertical) > 0;
                bool navigateDown = InputManager.GetInputDown(InputManager.InputSource.Player1, InputManager.InputAction.MoveVertical) && InputManager.GetInput(InputManager.InputSource.Player1, InputManager.InputAction.MoveVertical) < 0;
                bool enter = InputManager.GetInputDown(InputManager.InputSource.Player1, InputManager.InputAction.Jump);

                // Only one input is handled per frame, in this order: back, up, down, enter.
                if (back)
                {
                    show(false);
                    menuManager.show(false, false);
                }

                else if (navigateUp)
                {
                    goUp();
                }
                else if (navigateDown)
                {
                    goDown();
                }

                else if (enter)
                {
                    executeAction();
                }
            }

            else if (validate)
            {
                show(true);
            }
        }

        public void reset()
        {
            // With input disabled, the highlight stays where it was.
            if (enableInput)
                highlight(0);
        }

        public void show(bool visibile)
        {
            // When canShowMenu is false, both opening and closing are ignored.
            if (!canShowMenu)
                return;

            if (visibile)
            {
                // Captured before PauseGame sets time scale to 0, so closing restores it; e.g. 0.5
                // is back to 0.5 after closing.
                _oldTimeScale = Time.timeScale;
                menuManager.show(false, false);
                reset();
            }

            PauseGame(visibile);
            camera.enabled = visibile;
            isVisible = visibile;

            if(ScreenChanged != null)
                ScreenChanged(this, new UIScreenChangedEventArgs() { isVisible = visibile} );

        }

        public void PauseGame(bool pause)
        {
            // FindObjectsOfType returns only active controllers, so inactive ones keep their
            // enabled state.
            BaseInputController[] inputControllers = FindObjectsOfType<BaseInputController>();

            if (pause )
            {
                Time.timeScale = 0.0f;
                foreach(BaseInputController inputController in inputControllers)
                {
                    inputController.enabled = false;
                }
            }
            else
            {
                Time.timeScale = _oldTimeScale;
                foreach (BaseInputController inputController in inputControllers)
                {
                    inputController.enabled = true;
                }
            }
            // Keeps the physics step in line with time: scale 0.5 gives 0.01 seconds, and a paused
            // game gives 0.
            Time.fixedDeltaTime = Time.timeScale * 0.02f;
        }

        public void ResumeGame()
        {
            show(false);
        }

        private void goUp()
        {
            highlight(_currentIndex - 1);
        }

        private void goDown()
        {
            highlight(_currentIndex + 1);
        }

        private void executeAction()
        {
            buttons[_currentIndex].ExecuteAction();
        }

        private void highlight(int index)
        {
            // Wraps at both ends: with three buttons, -1 becomes 2 and 3 becomes 0.
            if (index == -1)
                index = buttons.Count - 1;
            else if (index > buttons.Count - 1)
                index = 0;

            _currentIndex = index;
            for (int i = 0; i < indicators.Count; i++)
            {
                // Only the indicator for the chosen entry stays active.
                indicators[i].SetActive(i == index);
            }
        }

        void onSceneLoaded(SceneEventArgs args)
        {
            // Enabling the component lets Update start reading input.
            enabled = true;
        }

        void onSceneUnload(SceneEventArgs args)
        {
            enabled = false;
        }
    }
}
