/*
 * Accumulates a coin reward and an adrenaline reward through the Increase and Reset methods. When
 * the player dies, it drops currentCoinReward coins built from the EntitiesManager's Item_Coin
 * entity. The manager is looked up again on each enable.
 */
using UnityEngine;

namespace ZalveLor
{
    public class ComboSequenceTargetCtrl : PlayerBehaviour
    {
        public int currentCoinReward;
        public float currentAdrenalineReward;
        
        private EntitiesManager _em;
        

        private void OnEnable()
        {
            _em = FindObjectOfType<EntitiesManager>();
            
            PlayerCtrl.Death += OnDeath;
        }

        private void OnDisable()
        {
            PlayerCtrl.Death -= OnDeath;
        }

        private void OnDeath(PlayerController obj)
        {
            // Uses the total accumulated at the moment of death.
            PlayerCtrl.DropCoins(_em.GetEntity("Item_Coin"), currentCoinReward,
                new Vector3(0.8f, 1f, 0.8f), 0.5f, 4f, 6f);
        }

        public void IncreaseCurrentCoinReward(int coins)
        {
            // Adds as given, so a negative amount lowers the reward.
            currentCoinReward += coins;
        }

        public void IncreaseCurrentAdrenalineReward(float adrenaline)
        {
            currentAdrenalineReward += adrenaline;
        }

        public void ResetCoins()
        {
            currentCoinReward = 0;
        }

        public void ResetAdrenaline()
        {
            currentAdrenalineReward = 0;
        }
    }
}
