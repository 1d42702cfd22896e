/*
 * Applies reactionData to players hit by this object's particles, passing offender along. The
 * particle system's collision messages must be enabled. Only a PlayerController on the struck
 * object itself counts, and Environment and Slime characters are skipped.
 */
using UnityEngine;

namespace ZalveLor
{
    public class VomitFXCtrl : BaseBehaviour
    {
        public ReactionData reactionData;

        public GameObject offender;
        
        private ParticleSystem _ps;

        void Awake()
        {
            _ps = GetComponent<ParticleSystem>();
        }

        void OnParticleCollision(GameObject other)
        {
            var pc = other.GetComponent<PlayerController>();
            if (pc != null)
            {
                if(pc.character != PlayerController.Character.Environment && pc.character != PlayerController.Character.Slime)
                {
                    pc.TriggerReaction(reactionData, offender);
                }
            }
        }
    }
}
