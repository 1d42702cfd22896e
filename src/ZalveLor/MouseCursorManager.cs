/*
 * Sets the cursor texture once at start from the visible flag and confines the cursor to the
 * window every frame.
 */
using UnityEngine;

namespace ZalveLor {
    
    public class MouseCursorManager : MonoBehaviour {
        public Texture2D visibleTexture;
        public Texture2D hiddenTexture;
        public bool visible;
        
        private void Start() {
            Cursor.SetCursor(visible ? visibleTexture : hiddenTexture, Vector2.zero, CursorMode.Auto);
        }
    
        private void Update() {
            Cursor.lockState = CursorLockMode.Confined;
        }
    }
}
