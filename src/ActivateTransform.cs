/*
 * Switches a GameObject on or off from a PlayMaker state: either the owner target itself or, with
 * recursiveSearch, every object in its hierarchy (root included) whose name equals transformName.
 * Matches found in the search can be switched after a delay through a coroutine, and the latest
 * match is stored in savedInstance. With stopAtFirstInstance the search ends at the first match.
 * The work runs on entry and, with everyFrame, again on each update, and resetOnExit applies the
 * opposite state to the same root on exit.
 */
using UnityEngine;
using System.Collections;
using HutongGames.PlayMaker;


[ActionCategory("ZalveLor")]
public class ActivateTransform : FsmStateAction
{
    public FsmOwnerDefault gameObject;
    public FsmString transformName;
    public FsmGameObject savedInstance;
    public FsmBool activate;
    public FsmBool recursiveSearch;
    public FsmBool stopAtFirstInstance;
    public bool resetOnExit;
    public bool everyFrame;
    public FsmFloat delay;

    GameObject activatedGameObject;

    bool instanceFound;

    public FsmBool flipBeforeActivation = false;

    public ActivateTransform()
    {
    }

    public override void Reset()
    {
        transformName = string.Empty;
        gameObject = null;
        activate = true;
        recursiveSearch = true;
        resetOnExit = false;
        everyFrame = false;
        delay = 0f;
    }

    public override void OnEnter()
    {
        DoActivateGameObject();

        if (!everyFrame)
        {
            Finish();
        }
    }

    public override void OnUpdate()
    {
        DoActivateGameObject();
    }

    public override void OnExit()
    {
        if (activatedGameObject == null) return;

        if (resetOnExit)
        {
            if (recursiveSearch.Value)
            {
                instanceFound = false;
                SetActiveRecursively(activatedGameObject, !activate.Value);
            }
            else
            {
                activatedGameObject.SetActive(!activate.Value);
            }
        }
    }

    void DoActivateGameObject()
    {
        var go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (go == null) return;

        if (recursiveSearch.Value)
        {
            instanceFound = false;
            SetActiveRecursively(go, activate.Value);
        }
        else
        {
            // Turning the object off before turning it on makes it go through a disable and enable
            // even when it was already active.
            if (flipBeforeActivation.Value && activate.Value)
                go.SetActive(false);

            go.SetActive(activate.Value);
        }

        activatedGameObject = go;
    }

    public void SetActiveRecursively(GameObject go, bool state)
    {
        if (go.name == transformName.Value)
        {
            // The non-recursive path ignores delay; only name matches found here honour it.
            if (delay.Value == 0)
                go.SetActive(state);
            else
                StartCoroutine(SetActiveDelayed(state, go));

            if (savedInstance != null)
            {
                savedInstance.Value = go;
            }

            // This returns before any children are visited.
            if (stopAtFirstInstance.Value)
            {
                instanceFound = true;
                Finish();
                return;
            }
        }

        foreach (Transform childTransform in go.transform)
        {
            SetActiveRecursively(childTransform.gameObject, state);
            // instanceFound carries the stop signal up through the recursion so parent calls skip
            // their remaining children.
            if (instanceFound) return;
        }
    }

    IEnumerator SetActiveDelayed(bool state, GameObject go)
    {
        yield return new WaitForSeconds(delay.Value);

        if(flipBeforeActivation.Value && state)
            go.SetActive(false);

        go.SetActive(state);
    }
}
