/*
 * Keeps a single scene-wide registry that maps event names to UnityEvents, so unrelated objects
 * can subscribe, unsubscribe and fire events by string name. The static methods reach the registry
 * through `instance`, which finds the scene's EventsManager and initialises its dictionaries on
 * first use. An event is created the first time someone listens to its name and is never removed.
 * Firing a name invokes every listener added under it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace ZalveLor
{
    public class EventsManager : BaseBehaviour
    {
        //Dictionary of events
        Dictionary<string, UnityEvent> eventDictionary;
        Dictionary<string, GlobalEvent> globalEventsDictionary;

        //EventsManager.
        static EventsManager eventManager;

        /// <summary>
        /// On first access, searches the scene for an EventsManager, caches it and calls Init on
        /// it. If none is found, it logs an error and returns null.
        /// </summary>
        public static EventsManager instance
        {
            get
            {
                if (!eventManager)
                {
                    eventManager = FindObjectOfType(typeof(EventsManager)) as EventsManager;

                    if (!eventManager)
                    {
                        Debug.LogError("There needs to be one active EventManger script on a GameObject in your scene.");
                    }
                    else
                    {
                        eventManager.Init();
                    }
                }

                return eventManager;
            }
        }

        /// <summary>
        /// Creates each dictionary only when it is null, so a repeated call keeps the listeners
        /// already registered.
        /// </summary>
        void Init()
        {
            if (eventDictionary == null)
            {
                eventDictionary = new Dictionary<string, UnityEvent>();
            }

            if (globalEventsDictionary == null)
            {
                globalEventsDictionary = new Dictionary<string, GlobalEvent>();
            }
        }

        /// <summary>
        /// The first listener for a name creates its UnityEvent. Later listeners for the same name
        /// are added to that same event.
        /// </summary>
        public static void StartListening(string eventName, UnityAction listener)
        {
            if (useGlobalEvents)
            {
                GlobalEvent thisEvent;
                thisEvent.ev = null;
                thisEvent.data = null;
                if (instance.globalEventsDictionary.TryGetValue(eventName, out thisEvent))
                {
                    thisEvent.ev.AddListener(listener);
                }
                else
                {
                    thisEvent.ev = new UnityEvent();
                    thisEvent.ev.AddListener(listener);
                    instance.globalEventsDictionary.Add(eventName, thisEvent);
                }
            }
            else
            {
                UnityEvent thisEvent = null;
                if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
                {
                    thisEvent.AddListener(listener);
                }
                else
                {
                    thisEvent = new UnityEvent();
                    thisEvent.AddListener(listener);
                    instance.eventDictionary.Add(eventName, thisEvent);
                }

            }
        }

        /// <summary>
        /// Checks the cached static field rather than `instance`, so it never searches the scene.
        /// If no manager has been found yet, or the name was never listened to, it does nothing.
        /// </summary>
        public static void StopListening(string eventName, UnityAction listener)
        {
            GlobalEvent globalEvent = new GlobalEvent();

            if (useGlobalEvents)
            {
                if (eventManager == null)
                {
                    return;
                }
                globalEvent.ev = null;

                if (instance.globalEventsDictionary.TryGetValue(eventName, out globalEvent))
                {
                    globalEvent.ev.RemoveListener(listener);
                }
            }
            else
            {
                if (eventManager == null)
                {
                    return;
                }
                UnityEvent thisEvent = null;
                if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
                {
                    thisEvent.RemoveListener(listener);
                }
            }
        }

        /// <summary>
        /// A name with no registered event is ignored. The data argument is only used on the
        /// global-events path.
        /// </summary>
        public static void TriggerEvent(string eventName, System.Object data = null)
        {
            if (useGlobalEvents)
            {
                GlobalEvent thisEvent;
                thisEvent.ev = null;
                if (instance.globalEventsDictionary.TryGetValue(eventName, out thisEvent))
                {
                    thisEvent.data = data;
                    thisEvent.ev.Invoke();
                }
            }
            else
            {
                UnityEvent thisEvent = null;
                if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
                {
                    thisEvent.Invoke();
                }
            }
        }

        /// <summary>
        /// This is false, and nothing here sets it, so every call uses the plain UnityEvent
        /// dictionary.
        /// </summary>
        private static bool useGlobalEvents = false;

        /// <summary>
        /// Pairs a UnityEvent with a payload object for the global-events path.
        /// </summary>
        public struct GlobalEvent
        {
            public UnityEvent ev;
            public System.Object data;
        }
    }
}
