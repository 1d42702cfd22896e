/*
 * When a collider carrying BarrelProperties enters this trigger, the PlayerController on that same
 * object is killed with Die, its GameObject is destroyed, and the assigned cutscene sequence
 * plays.
 */
using UnityEngine;

namespace ZalveLor
{
    [RequireComponent(typeof(Collider))]
    public class BarrelCutsceneTriggerCtrl : BaseBehaviour
    {
        public CutscenesSequenceCtrl targetSequence;

        void OnTriggerEnter(Collider other)
        {
            BarrelProperties barrel = other.GetComponent<BarrelProperties>();
            
            if(barrel == null)
                return;
            
            PlayerController player = barrel.GetComponent<PlayerController>();
            player.Die();
            Destroy(player.gameObject);
            
            targetSequence.PlayCutscenes();
        }

    }
}
