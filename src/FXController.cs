/*
 * Replays an effect each time its object is enabled. Awake caches every child Animator and
 * ParticleSystem and takes the longest of their lengths as the duration. OnEnable restarts them
 * all and schedules ReleaseAfter. Depending on endBehaviour, that deactivates the object, returns
 * it to the "Everything" pool, or leaves it as it is.
 */
using System.Collections;
using System.Linq;
using ZalveLor;
using UnityEngine;

public class FXController : MonoBehaviour
{
    public enum FXEndBehaviour
    {
        Disable,
        Destroy,
        None,
    }

    public FXEndBehaviour endBehaviour = FXEndBehaviour.Disable;

    private Animator[] _animators;
    private ParticleSystem[] _particleSystems;
    private float _duration;
    private Coroutine _coroutine;

    void Awake()
    {
        gameObject.SetActive(true);
        _animators = GetComponentsInChildren<Animator>();
        _particleSystems = gameObject.GetComponentsInChildren<ParticleSystem>();

        // Animator length comes from the current state on layer 0. Particle length is duration
        // plus startLifetimeMultiplier, for example 1.5 + 0.5 = 2.
        var anims = _animators.Select(a => a.GetCurrentAnimatorStateInfo(0).length);
        var particles = _particleSystems.Select(ps => ps.main.duration + ps.main.startLifetimeMultiplier);

        // The object needs at least one Animator or ParticleSystem, because Max throws on an empty
        // sequence.
        _duration = anims.Union(particles).Max();
    }

    void OnEnable()
    {
        PlayAnimators();
        PlayParticleSystems();

        _coroutine = StartCoroutine(ReleaseAfter(_duration));
    }

    void PlayAnimators()
    {
        foreach (var animator in _animators)
        {
            var state = animator.GetCurrentAnimatorStateInfo(0);
            // Restarts the current state from normalized time 0; -1 leaves the layer choice to
            // Animator.Play.
            animator.Play(state.fullPathHash, -1, 0);    
        }
    }

    void PlayParticleSystems()
    {
        foreach (var ps in _particleSystems)
        {
            // Systems with playOnAwake start on their own when enabled, so only the others are
            // started here.
            if (!ps.main.playOnAwake && ps != null)
            {
                ps.Play();
            }
        }
    }

    IEnumerator ReleaseAfter(float time)
    {
        yield return new WaitForSeconds(time);

        switch (endBehaviour)
        {
            // A disabled object plays again on its next enable through OnEnable.
            case FXEndBehaviour.Disable:
                gameObject.SetActive(false);
                break;
            case FXEndBehaviour.Destroy:
                Release();
                break;
            case FXEndBehaviour.None:
                break;
        }
    }

    void Release()
    {
        PoolManager.release(gameObject, "Everything");
        _coroutine = null;
    }
}
