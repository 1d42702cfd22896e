/*
 * Subtracts damage from a player after a delay counted in unscaled real time, so a time scale of
 * zero does not hold it back. Each Apply starts a separate coroutine, and _damageApplier keeps
 * only the latest one.
 */
using System.Collections;
using UnityEngine;

namespace ZalveLor
{
    public class DamageManager : Singleton<DamageManager>
    {
        private Coroutine _damageApplier;

        public static DamageManager Instance
        {
            get { return (DamageManager) mInstance; }
            private set { mInstance = value; }
        }

        public void Apply(PlayerController target, float amount, float delay)
        {
            _damageApplier = StartCoroutine(ApplyDamage(target, amount, delay));
        }

        private IEnumerator ApplyDamage(PlayerController target, float amount, float delay)
        {
            yield return new WaitForSecondsRealtime(delay);
            target.life -= amount;
        }
    }
}
