/*
 * Base for trigger volumes that move a player's post-processing toward futureProfile. Subclasses
 * add a per-player UpdatableProfile when something enters and record it in the shared State list.
 * On exit, this base stops lerping only for components found in that list. State is created in
 * Awake, so subclasses overriding Awake must call base first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PostProcessing;

public abstract class PostProcessingTransition : MonoBehaviour
{
    [Tooltip("The profile to switch to")]
    public PostProcessingProfile futureProfile;
    protected State state;

    protected virtual void Awake()
    {
        state = new State();
    }
    
    protected virtual void OnTriggerExit(Collider other)
    {
        // Nothing tracked means no exit can concern this transition, so the component lookup is
        // skipped.
        if (state.behavioursInTransit.Count == 0) return;

        UpdatableProfile currentTransition =
            other.GetComponentInChildren<UpdatableProfile>();
        // The Contains check limits StopLerping to components this transition created, not to ones
        // added by another volume.
        if (currentTransition != null && state.behavioursInTransit.Contains(currentTransition))
        {
            currentTransition.StopLerping();
        }
    }

    public class State
    {
        public List<UpdatableProfile> behavioursInTransit =
            new List<UpdatableProfile>();
    }
}
