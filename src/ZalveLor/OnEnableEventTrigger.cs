/*
 * Raises the named EventsManager event each time the object is enabled. If triggerDelay is under
 * 0.001 it is raised at once; otherwise a coroutine waits triggerDelay seconds of scaled time
 * first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace ZalveLor
{

    public class OnEnableEventTrigger : BaseBehaviour
    {
        public string eventName;
        public float triggerDelay;

        void OnEnable()
        {
            if (triggerDelay < 0.001f)
            {
                EventsManager.TriggerEvent(eventName);
            }
            else
            {
                StartCoroutine(TriggerDelayedEvent());
            }
        }

        IEnumerator TriggerDelayedEvent()
        {
            yield return new WaitForSeconds(triggerDelay);
            EventsManager.TriggerEvent(eventName);

        }
    }
}
