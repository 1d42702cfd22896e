/*
 * A UI page whose onNavigationEnter event, while the page is enabled, moves selection to
 * defaulSelected in the EventSystem used by Rewired's input module and sets player input from
 * stopGameWhileShowing. The other fields are only data here.
 */
using ZalveLor;
using Rewired.Integration.UnityUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ZenroNix.UI
{
    public class UIPageCtrl : ZalveLor.BaseBehaviour
    {
        public int level;
        public string id;
        public bool showBackground;
        public bool overrideBackgroundColor;
        public Color backgroundColor;
        public GameObject defaulSelected;

        
        public bool stopGameWhileShowing;
        public UnityEvent onNavigationEnter;
        public UnityEvent onNavigationLeave;

        EventSystem _eventSystem;
       
        void Awake()
        {
            // Takes the EventSystem on the object that holds the RewiredStandaloneInputModule.
            _eventSystem = FindObjectOfType<RewiredStandaloneInputModule>().GetComponent<EventSystem>();
        }

        void OnEnable()
        {
            onNavigationEnter.AddListener(SetDefaulGameObject);
            onNavigationEnter.AddListener(StopGame);
        }

        void OnDisable()
        {
            onNavigationEnter.RemoveListener(SetDefaulGameObject);
            onNavigationEnter.RemoveListener(StopGame);
        }

        void SetDefaulGameObject()
        {
            // Without a default selection, navigation events are switched off.
            if (defaulSelected == null)
            {
                _eventSystem.sendNavigationEvents = false;
                return;
            }

            _eventSystem.sendNavigationEvents = true;
            _eventSystem.SetSelectedGameObject(defaulSelected);
        }

        void StopGame()
        {
            // stopGameWhileShowing true turns players' input off; false turns it on.
            PlayersManager.Instance.EnablePlayersInput(!stopGameWhileShowing);
        }
    }

}
