/*
 * Raises the named EventsManager event whenever the attached PlayerSensor reports a found player
 * whose character is Rhino; other characters are ignored. A triggerDelay below 0.001 raises the
 * event at once, and any larger value makes a coroutine wait that many seconds first. Each
 * qualifying find starts its own trigger, so several finds can queue several delayed events.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using ZalveLor.Sensors;

namespace ZalveLor
{
    [RequireComponent(typeof(PlayerSensor))]
    public class OnPlayerFoundEventTrigger : BaseBehaviour
    {
        public string eventName;
        public float triggerDelay;

        private PlayerSensor _ps;


        private void Awake()
        {
            _ps = GetComponent<PlayerSensor>();
        }

        private void OnEnable()
        {
            _ps.PlayerFound += OnPlayerFound;
        }

        private void OnDisable()
        {
            _ps.PlayerFound -= OnPlayerFound;
        }


        private void OnPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            if (e.player.character != PlayerController.Character.Rhino)
            {
                return;
            }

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
