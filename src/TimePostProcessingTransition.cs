/*
 * Switches a player's post-processing to futureProfile over a fixed duration when it enters the
 * trigger. It attaches a TimeUpdatableProfile beside the PostProcessingBehaviour and records it so
 * the base class can stop it on exit.
 */
using UnityEngine;

public class TimePostProcessingTransition : PostProcessingTransition
{
    public Config config;
    
    private void OnTriggerEnter(Collider other)
    {
        var postProcessingBehaviour = other.GetComponentInChildren<UnityEngine.PostProcessing.PostProcessingBehaviour>();
        if (postProcessingBehaviour != null && postProcessingBehaviour.profile != null)
        {
            TimeUpdatableProfile timeUpdatableProfile = postProcessingBehaviour.gameObject.AddComponent<TimeUpdatableProfile>();
            timeUpdatableProfile.LerpOverTimeTo(postProcessingBehaviour, futureProfile, config.timeForTransition); 
            state.behavioursInTransit.Add(timeUpdatableProfile);
        }
    }

    [System.Serializable]
    public class Config
    {
        /// <summary>
        /// Passed unchanged to LerpOverTimeTo as the transition length.
        /// </summary>
        public float timeForTransition = 3;
    }
}
