/*
 * Places one pooled instance of each blood prefab at the owner's position plus offset, using the
 * "Everything" pool key. Instances without a HitFxController are returned to the same pool key
 * after destroyDelay seconds by a coroutine.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using System.Collections;

[ActionCategory("ZalveLor")]
public class ShowPunchBlood : FsmStateAction
{
    private BloodType bloodType;

    public GameObject[] bloodPrefabs;
    public Vector3 offset;
    public FsmFloat destroyDelay = 5f;

    public enum BloodType
    {
        SmallPunch,
        MediumPunch
    }

    public override void Reset()
    {
        destroyDelay = 5f;
    }

    public override void OnEnter()
    {
        Punch();
    }

    private void Punch()
    {
        foreach (var bloodPrefab in bloodPrefabs)
        {
            var i = PoolManager.instantiate(bloodPrefab, true, "Everything");
            i.transform.SetPositionAndRotation(Owner.transform.position + offset, Quaternion.identity);
            // Instances that have a HitFxController are not scheduled for release here.
            if (i.GetComponent<HitFxController>() == null)
            {
                StartCoroutine(DestroyWithDelay(i));
            }
        }
    }

    private IEnumerator DestroyWithDelay(GameObject instance)
    {
        // WaitForSeconds follows Time.timeScale, so slowing time lengthens the delay.
        yield return new WaitForSeconds(destroyDelay.Value);
        PoolManager.release(instance, "Everything");
    }
}
