/*
 * Holds a static Instance and spawns message boxes from a pool on request. It can pause the game
 * through the menu manager before it starts the box's show animation.
 */
using System;
using UnityEngine;

namespace ZalveLor {
    
    public class MessageBoxManager : MonoBehaviour {
        
        public static MessageBoxManager Instance { get; private set; }
        
        public MessageBoxCtrl messageBoxPrefab;
        public MenuManager menuManager;
        
        private bool _awoken;
        private Animator _boxAnimator;

        private void Awake() {
            // The flag limits the Instance assignment to the first Awake of this component.
            if (!_awoken) {
                _awoken = true;
                Instance = this;
                _boxAnimator = messageBoxPrefab.GetComponent<Animator>();
            }
        }

        public void Show(string message = "", MessageBoxCtrl prefabOverride = null, MessageBoxType type = MessageBoxType.Mid, bool pauseGame = true) {
            
            var obj = PoolManager.instantiate(prefabOverride != null ? prefabOverride.gameObject : messageBoxPrefab.gameObject, true, "Everything");
            var mbc = obj.GetComponent<MessageBoxCtrl>();
            mbc.MenuManager = menuManager;

            // A prefab override keeps its own text and type; only the default box gets the
            // upper-cased message and the requested type.
            if (prefabOverride == null) {
                mbc.content.text = message.ToUpper();
                mbc.Type = type;
            }
            
            var boxAnim = mbc.GetComponent<Animator>();
            
            if (menuManager != null && pauseGame) menuManager.PauseGame(true);
            
            // The trigger name is built from the type argument, so Mid gives "StartMid", even when
            // an override was used.
            var showTrigger = "Start" + type.ToString();
            boxAnim.SetTrigger(showTrigger);
        }
    }
}
