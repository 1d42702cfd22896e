/*
 * Returns a hit effect to the "Everything" pool once its Animator's layer 0 is in a state named
 * "Finish". It checks this by polling every frame.
 */
using ZalveLor;
using UnityEngine;

public class HitFxController : MonoBehaviour
{
    private Animator _animator;

    void Start()
    {
        _animator = GetComponent<Animator>();
    }

    void Update()
    {
        if (_animator.GetCurrentAnimatorStateInfo(0).IsName("Finish"))
        {
            PoolManager.release(gameObject, "Everything");
        }
    }
}
