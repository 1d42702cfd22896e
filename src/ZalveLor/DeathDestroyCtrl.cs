/*
 * Destroys every object listed in toDestroy and then invokes onDestroy when the owning player
 * raises Death; the subscription lasts only while this component is enabled.
 */
using Rewired;
using UnityEngine;
using UnityEngine.Events;

namespace ZalveLor
{
    public class DeathDestroyCtrl : PlayerBehaviour {

        public GameObject[] toDestroy;
        public UnityEvent onDestroy;

        private void OnEnable()
        {
            PlayerCtrl.Death += OnDeath;
        }

        private void OnDisable()
        {
            PlayerCtrl.Death -= OnDeath;
        }

        void OnDeath(PlayerController obj)
        {
            foreach (var element in toDestroy)
            {
                Destroy(element);
            }
            onDestroy.Invoke();
        }
    }
}
