/*
 * Runs the pause menu for player one. The Pause action opens it; while it is open, the hide
 * bindings close it, the vertical axis moves a wrapping cursor over buttons, and Jump executes the
 * selected button. Showing and hiding go through show, which saves the current time scale, pauses
 * or resumes the game through PauseGame, toggles the menu camera and raises ScreenChanged. The
 * component starts disabled and is switched on and off by the scene loaded and unload events, so
 * Update only polls input while a scene is loaded.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using ZalveLor;

public class UIScreenChangedEventArgs : EventArgs {
    public bool isVisible;
}

public class MenuManager : UIMenuCtrl {
    public List<MenuAction> buttons;
    public List<GameObject> indicators;
    public Camera camera;
    public MovesListCtrl movesListCtrl;

    /// <summary>
    /// Raised at the end of every show call that passes canShowMenu, with the requested visibility,
    /// even if it did not change.
    /// </summary>
    public event EventHandler<UIScreenChangedEventArgs> ScreenChanged;

    public bool isVisible;

    private int _currentIndex;

    public bool enableInput = true;

    /// <summary>
    /// Time scale saved when the menu opens; closing restores it unless the caller asks for a reset
    /// to 1.
    /// </summary>
    private float _oldTimeScale = 1f;

    public void Start() {
        reset();
        show(false);
        // Update stays off until onSceneLoaded turns the component back on.
        enabled = false;
        enableInput = true;
        
        ZalveLor.SceneManager.SceneLoaded += onSceneLoaded;
        ZalveLor.SceneManager.SceneUnload += onSceneUnload;
    }

    public void OnDestroy() {
        // Restores normal time and physics step, so a pause does not outlive this object.
        Time.timeScale = 1f;
        Time.fixedDeltaTime = Utilities.DEFAULT_FIXED_DELTA_TIME;
        ZalveLor.SceneManager.SceneLoaded -= onSceneLoaded;
        ZalveLor.SceneManager.SceneUnload -= onSceneUnload;
    }

    public void Update() {
        if (!enableInput) return;
        
        var openMenu = InputManager.GetInputDown(InputManager.InputSource.Player1, InputManager.InputAction.Pause);
        
        if (isVisible) {
            
            // Closing is tested before navigation, and at most one action runs per frame.
            var closeMenu = InputManager.GetInputDown(InputManager.InputSource.Player1, hideButton) 
                || InputManager.GetInputDown(InputManager.InputSource.Player1, hideButtonAlt)
                || InputManager.GetInputDown(InputManager.InputSource.Player1, hideButtonAlt2);
            
            var goUp = InputManager.GetInputDown(InputManager.InputSource.Player1, InputManager.InputAction.MoveVertical) 
                       && InputManager.GetInput(InputManager.InputSource.Player1, InputManager.InputAction.MoveVertical) > 0;
            
            var goDown = InputManager.GetInputDown(InputManager.InputSource.Player1, InputManager.InputAction.MoveVertical) 
                         && InputManager.GetInput(InputManager.InputSource.Player1, InputManager.InputAction.MoveVertical) < 0;
            
            var enter = InputManager.GetInputDown(InputManager.InputSource.Player1, InputManager.InputAction.Jump);
            
            if (closeMenu) {
                show(false);
                movesListCtrl.show(false);
            
            } else if (goUp) {
                this.goUp();
            
            } else if (goDown) {
                this.goDown();
            
            } else if (enter) {
                executeAction();
            }
        } else {
            if (openMenu) {
                this.show(true);
            }
        }
    }

    public void reset() {
        // Skipped while enableInput is false, so the cursor keeps its position.
        if (enableInput)
            highlight(0);
    }

    public void show(bool visibile, bool resetTimeScale = false) {
        // When canShowMenu is false nothing changes: no pause, no camera toggle and no event.
        if (!canShowMenu) return;
        if (visibile) {
            // Must be read before PauseGame sets the scale to 0, or closing would restore 0.
            _oldTimeScale = Time.timeScale;
            movesListCtrl.show(false);
            reset();
        }
        PauseGame(visibile, resetTimeScale);
        camera.enabled = visibile;
        isVisible = visibile;
        ScreenChanged?.Invoke(this, new UIScreenChangedEventArgs { isVisible = visibile });
    }

    public void PauseGame(bool pause, bool resetTimeScale = false) {
        
        // Looked up on every call, so controllers spawned since the last pause are included.
        var bc = FindObjectsOfType<BaseInputController>();
        
        if (pause) {
            Time.timeScale = 0f;
            foreach (var inputController in bc) {
                inputController.enabled = false;
            }
        } else {
            Time.timeScale = resetTimeScale ? 1f : _oldTimeScale;
            
            foreach (var inputController in bc) {
                inputController.enabled = true;
            }
        }
        
        // Keeps the physics step in proportion to game time: 0.02 s at scale 1, 0.01 s at 0.5, and
        // 0 while paused.
        Time.fixedDeltaTime = Time.timeScale * 0.02f;        
    }

    public void ResumeGame() {
        this.show(false);
    }

    private void goUp() {
        highlight( _currentIndex - 1);
    }

    private void goDown() {
        highlight(_currentIndex + 1);
    }

    private void executeAction() {
        buttons[_currentIndex].ExecuteAction();
    }

    private void highlight(int index) {
        // Wraps against buttons.Count: with three buttons, -1 becomes 2 and 3 becomes 0.
        // Indicators are then toggled by the same index.
        if (index == -1) {
            index = buttons.Count - 1;
        } else if (index > buttons.Count - 1) {
            index = 0;
        }
        _currentIndex = index;
        for (var i = 0; i < indicators.Count; i++) {
            indicators[i].SetActive(i == index);
        }
    }
    
    private void onSceneLoaded(SceneEventArgs args) {
        enabled = true;
    }

    private void onSceneUnload(SceneEventArgs args) {
        enabled = false;
    }
}
