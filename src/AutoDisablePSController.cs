/*
 * Turns its game object off once its longest-running child particle system should be done. Each
 * time it is enabled, it starts a coroutine that waits that system's duration plus its start
 * lifetime.
 */
using System.Linq;
using UnityEngine;

public class AutoDisablePSController : MonoBehaviour
{
    void OnEnable()
    {
        StartCoroutine(DisableSelf(GetMaxParticlesDuration()));
    }

    private float GetMaxParticlesDuration()
    {
        var allParticles = this.GetComponentsInChildren<ParticleSystem>();
        // Aggregate keeps whichever system has the larger main duration. On a tie it keeps the
        // later one.
        var maxLastingParticle = allParticles.Length == 1 ? allParticles.First() : allParticles.Aggregate((i, j) => i.main.duration > j.main.duration ? i : j);

        float maxTime = maxLastingParticle.main.duration;
        // Example: a duration of 2 and a start lifetime multiplier of 1.5 give a 3.5 second wait
        // before the object is deactivated.
        return maxTime + maxLastingParticle.main.startLifetimeMultiplier;
    }

    System.Collections.IEnumerator DisableSelf(float time)
    {
        yield return new WaitForSeconds(time);

        this.gameObject.SetActive(false);
    }
}
