/*
 * Drives a vertical list menu: each frame it reads the vertical axis and the Jump action, moves a
 * wrapping cursor over items, and runs the selected item's MenuAction. Highlight keeps
 * _currentIndex and the indicators in step, turning on only the chosen item's indicator, and plays
 * the attached AudioSource on every move except a reset.
 */
using System.Collections.Generic;
using UnityEngine;

public class Menu : MonoBehaviour {
    
    [System.Serializable]
    public class Item {
        public MenuAction button;
        public GameObject indicator;
    }
    public List<Item> items;
    
    public bool inputEnabled = true;
    
    private int _currentIndex;
    private AudioSource _audioSource;
    
    public void Start() {
        Reset();
    }

    public void OnEnable() {
        // On first enable this runs before Start, so both reset; on later enables it alone puts
        // the cursor back on the first item.
        Reset();
        _audioSource = GetComponent<AudioSource>();
        inputEnabled = true;
    }

    private void OnDisable() {
        inputEnabled = false;
    }

    public void Update() {
        if (!inputEnabled) return;
        // Up is checked before down and both before Jump, so at most one action runs per frame.
        if (InputManager.GetInputDown(InputManager.InputAction.MoveVertical) &&
            InputManager.GetInput(InputManager.InputAction.MoveVertical) > 0) {
            GoUp();
        } else if (InputManager.GetInputDown(InputManager.InputAction.MoveVertical) &&
                   InputManager.GetInput(InputManager.InputAction.MoveVertical) < 0) {
            GoDown();
        } else if (InputManager.GetInputDown(InputManager.InputAction.Jump)) {
            ExecuteAction();
        }
    }

    public void Reset() {
        Highlight(0, false);
    }

    private void GoUp() {
        Highlight(_currentIndex - 1);
    }

    private void GoDown() {
        Highlight(_currentIndex + 1);
    }

    private void ExecuteAction() {
        Debug.Log("Execute action");
        items[_currentIndex].button.ExecuteAction();
    }

    private void PlaySound() {
        if (_audioSource != null) {
            _audioSource.Play();
        }
    }

    private void Highlight(int index, bool playSound = true) {
            
        if (playSound) PlaySound();
            
        // Wraps one step past either end: with three items, -1 becomes 2 and 3 becomes 0.
        if (index == -1) {
            index = items.Count - 1;
        } else if (index > items.Count - 1) {
            index = 0;
        }
        _currentIndex = index;
        for (var i = 0; i < items.Count; i++) {
            if (i == index) {
                items[i].indicator.SetActive(true);
            } else {
                items[i].indicator.SetActive(false);
            }
        }
    }
}
