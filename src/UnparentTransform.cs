/*
 * Detaches game objects from their parents: either the owner target itself or every descendant
 * whose name matches transformName, optionally after a delay. DoActivateGameObject resolves the
 * target on enter and also on each update when everyFrame is set. SetActiveRecursively walks the
 * hierarchy depth-first, and the stopSearch field, shared by all levels of the recursion, cuts the
 * walk short. The last resolved target is kept so OnExit can repeat the work when resetOnExit is
 * set.
 */
using System.Collections;
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class UnparentTransform : FsmStateAction
{
    public FsmOwnerDefault gameObject;

    public FsmString transformName;

    public FsmBool activate;

    public FsmBool recursiveSearch;

    public FsmBool stopAtFirstInstance;

    public bool resetOnExit;

    public bool everyFrame;

    public FsmFloat delay;

    /// <summary>
    /// The last owner target resolved by DoActivateGameObject; OnExit does nothing while it is
    /// null.
    /// </summary>
    private GameObject activatedGameObject;

    /// <summary>
    /// Set when a match is found with stopAtFirstInstance, and checked by every level of the
    /// recursion so that it unwinds. It is cleared before each new walk.
    /// </summary>
    private bool stopSearch;

    public override void Reset()
    {
        transformName = string.Empty;
        gameObject = null;
        activate = true;
        recursiveSearch = true;
        resetOnExit = false;
        everyFrame = false;
        delay = 0.0f;
    }

    public override void OnEnter()
    {
        DoActivateGameObject();

        // Without everyFrame the action finishes after a single pass, so OnUpdate does not repeat
        // it.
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
        if (activatedGameObject == null)
        {
            return;
        }

        if (resetOnExit)
        {
            if (recursiveSearch.Value)
            {
                stopSearch = false;
                // With resetOnExit the walk over the last target runs again, and matching
                // descendants are unparented a second time.
                SetActiveRecursively(activatedGameObject, !activate.Value);
            }
            else
            {
                activatedGameObject.transform.SetParent(null);
            }
        }
    }

    private void DoActivateGameObject()
    {
        var go = Fsm.GetOwnerDefaultTarget(gameObject);

        if (go == null)
        {
            return;
        }

        // With recursiveSearch off, transformName is ignored and the target itself is unparented.
        if (recursiveSearch.Value)
        {
            stopSearch = false;
            SetActiveRecursively(go, activate.Value);
        }
        else
        {
            go.transform.SetParent(null);
        }

        activatedGameObject = go;
    }

    public void SetActiveRecursively(GameObject go, bool state)
    {
        // The name test runs on the object itself before its children, so the root can match too.
        // For example, with transformName "Hand", a root named "Hand" is detached before its
        // children are searched.
        if (go.name == transformName.Value)
        {
            if (delay.Value == 0)
            {
                go.transform.SetParent(null);
            }
            else
            {
                // A non-zero delay starts one coroutine per match. With delay 0.5, each matching
                // object leaves its parent half a second after it was found.
                StartCoroutine(UnparentDelayed(state, go));
            }

            // Finish ends the action and the search stops here.
            if (stopAtFirstInstance.Value)
            {
                stopSearch = true;
                Finish();
                return;
            }
        }

        foreach (Transform t in go.transform)
        {
            SetActiveRecursively(t.gameObject, state);
            // Returning as soon as a deeper call sets stopSearch means no later siblings are
            // visited after the first match.
            if (stopSearch)
            {
                return;
            }
        }
    }

    private IEnumerator UnparentDelayed(bool state, GameObject go)
    {
        yield return new WaitForSeconds(delay.Value);
        go.transform.SetParent(null);
    }

}
