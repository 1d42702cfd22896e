/*
 * On entering, takes a trail instance from PoolManager, parents it to the player at zero local
 * position with unit scale, and starts a coroutine. The coroutine eases the trail's x scale from 1
 * to 1.5 over 3 seconds with Curves.EaseInCubic. OnExit returns the instance under the
 * "Everything" key and stops the coroutine.
 */
using HutongGames.PlayMaker;
using System.Collections;
using UnityEngine;

namespace ZalveLor
{
    /// <summary>
    /// Spawns a TSFX effect that is stretched as the player reaches its target speed.
    /// The effect instance will be released when the Action ends
    /// </summary>
    [ActionCategory("ZalveLor/Effects")]
    public class TrailEffect : PlayerStateAction
    {
        [UIHint(UIHint.Prefab)]
        public FsmGameObject trailPrefab;

        private GameObject trailInstance;

        private Coroutine strechCoroutine;

        public override void Reset()
        {
            trailPrefab = null;
        }

        public override void OnEnter()
        {
            trailInstance = PoolManager.instantiate(trailPrefab.Value, true);
            trailInstance.transform.parent = playerCtrl.transform;
            trailInstance.transform.localPosition = Vector3.zero;
            // The scale is reset here, before any stretching, because the coroutine changes the
            // scale of this instance.
            trailInstance.transform.localScale = Vector3.one;

            strechCoroutine = StartCoroutine(stretchTrail());
        }

        public override void OnExit()
        {
            // The instance goes back to the pool under "Everything".
            PoolManager.release(trailInstance, "Everything");
            StopCoroutine(strechCoroutine);
        }

        private IEnumerator stretchTrail()
        {
            float duration = 3f;
            float start = 1f;
            float end = 1.5f;
            Vector3 localScale = trailInstance.transform.localScale;

            // t grows by the frame time, so t / duration runs from 0 up to 1 over about 3 seconds.
            for (float t = 0; t <= duration; t += Time.deltaTime)
            {
                localScale.x = Curves.EaseInCubic(start, end, t / duration);
                trailInstance.transform.localScale = localScale;
                yield return null;
            }

            // The loop can end with t just past duration before sampling exactly 1, so the final
            // scale is set explicitly.
            localScale.x = end;
            trailInstance.transform.localScale = localScale;
        }
    }
}
