/*
 * Shows the bullets counter only when rhinoShotgunUnlocked is set in GlobalDataManager, checked
 * each time the panel is enabled; the coins and bottles counters are not touched here.
 */
using ZalveLor.SaveGame;
using UnityEngine;

namespace ZalveLor
{
    public class ShopStatsUICtrl : BaseBehaviour
    {
        public GameObject bulletsCounter;
        public GameObject coinsCounter;
        public GameObject bottlesCounter;

        private GlobalDataManager _global;

        private void Awake()
        {
            _global = FindObjectOfType<GlobalDataManager>();
        }

        private void OnEnable()
        {
            bulletsCounter.SetActive(_global.rhinoShotgunUnlocked);
        }
    }
}
