/*
 * Deactivates every object listed in disableOnStart each time this component is enabled, and again
 * whenever Refresh is called.
 */
using ZalveLor.NewZalveLor.Scripts.Utilities;
using UnityEngine;

namespace ZalveLor
{
    public class EffectsGroupCtrl : BaseBehaviour, IRefreshable {
        public GameObject[] disableOnStart;

        private void OnEnable()
        {
            DisableObjects();
        }

        /// <summary>
        /// Objects switched on since the last enable are switched back off.
        /// </summary>
        public void Refresh()
        {
            DisableObjects();
        }

        private void DisableObjects()
        {
            foreach (var element in disableOnStart)
            {
                element.SetActive(false);
            }
        }
    }
}
