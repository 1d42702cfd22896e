/*
 * Spawns a prefab from the pool after an optional delay and stores it in the instantiated
 * variable. The instance is placed at a spawn target with an offset and scale mirrored to the
 * player's facing. Settings are read into a SpawnData at entry, then a coroutine on the player
 * does the spawn and finishes the action. On exit with destroyOnExit set, a pending spawn is
 * stopped and an active instance goes back to its pool.
 */
using System.Collections;
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor")]
public class InstantiatePrefab : PlayerStateAction
{
    public FsmBool useSpawnData;
    public ZalveLor.SpawnDataProfile data;
    public FsmGameObject prefab;
    public FsmOwnerDefault spawnTarget;
    public FsmBool parent;
    public FsmBool keepFacing;
    public FsmBool flipRotation;
    public FsmVector3 position;
    public FsmVector3 scale;
    public FsmFloat delay;
    public FsmBool destroyOnExit;


    [UIHint(UIHint.Variable)]
    public FsmGameObject instantiated;

    public FsmBool overrideSpawnPoolName;
    public FsmString spawnPoolName;

    private GameObject _instantiated;

    private Coroutine delayedInstantiator;

    public override void Reset()
    {
        prefab = null;
        spawnTarget = null;
        parent = false;
        keepFacing = true;
        position = Vector3.zero;
        scale = Vector3.one;
        instantiated = null;
        delay = 0f;
        destroyOnExit = false;
    }

    public override void OnEnter()
    {
        var spawnTargetGameObject = Fsm.GetOwnerDefaultTarget(spawnTarget);

        // Values are read here once, so changes to the FSM variables during the delay do not
        // affect the spawn.
        var spawnData = new SpawnData
        {
            delay = delay.Value,
            destroyOnExit = destroyOnExit.Value,
            flipRotation = flipRotation.Value,
            keepFacing = keepFacing.Value,
            parent = parent.Value,
            position = position.Value,
            prefab = prefab.Value,
            scale = scale.Value,
            spawnTarget = spawnTargetGameObject
        };

        if (prefab.Value == null || prefab == null)
        {
            Logger.Log(Channel.Action, Priority.High, LogTag + "Prefab cannot be null!");
            Finish();
            return;
        }
        
        // Kept so OnExit can stop a spawn that is still waiting out its delay.
        delayedInstantiator = playerCtrl.StartCoroutine(delayedInstantiate(spawnData));
    }

    public override void OnExit()
    {
        if (destroyOnExit.Value)
        {
            if(delayedInstantiator != null)
                playerCtrl.StopCoroutine(delayedInstantiator);
            if (_instantiated != null && _instantiated.activeSelf)
            {
                // Uses the same pool name as the spawn so the instance returns to the pool it came
                // from.
                PoolManager.release(_instantiated, overrideSpawnPoolName.Value ? spawnPoolName.Value : "Everything");
            }
        }
    }

    private IEnumerator delayedInstantiate(SpawnData spawnData)
    {
        if (spawnData.delay > 0)
        {
            yield return new WaitForSeconds(spawnData.delay);
        }

        if (overrideSpawnPoolName.Value)
        {
            _instantiated = PoolManager.instantiate(spawnData.prefab, true, spawnPoolName.Value);
        }
        else
        {
            _instantiated = PoolManager.instantiate(spawnData.prefab, true, "Everything");
        }
        
        if (instantiated != null)
        {
            instantiated.Value = _instantiated;
        }

        // The resolved target object is checked, so this branch is skipped when it is null.
        var st = spawnData.spawnTarget;

        if (st != null)
        {
            _instantiated.transform.position = st.transform.position;

            if (spawnData.parent)
            {
                _instantiated.transform.parent = st.transform;
            }
        }

        var offset = spawnData.position;

        // Mirrors the offset when facing left, so (1, 2, 0) becomes (-1, 2, 0).
        if (!playerCtrl.facingRight)
        {
            offset.x = -offset.x;
        }

        var scale = spawnData.scale;

        // Flipping the scale is skipped for a parented instance; otherwise a scale of (1, 1, 1)
        // becomes (-1, 1, 1) for a left-facing player.
        if (!spawnData.parent && spawnData.keepFacing && !playerCtrl.facingRight)
        {
            scale.x = -scale.x;

            if (flipRotation.Value)
            {
                // Turns the instance 180 degrees about y on top of its current local angles.
                var rotation = _instantiated.transform.localEulerAngles;
                rotation.y += 180f;
                _instantiated.transform.rotation = Quaternion.Euler(rotation);
            }
        }

        // The offset is added in world space after the move to the target.
        _instantiated.transform.position += offset;
        _instantiated.transform.localScale = scale;

        // Marks that no spawn is pending once this point is reached.
        delayedInstantiator = null;
        Finish();
    }
}
