/*
 * Blends a player's post-processing toward futureProfile according to distance from a target
 * point. Awake fills in a missing target and, when maxRange is set, replaces the target's
 * colliders with one sphere trigger of that radius. On entry, a RangeUpdatableProfile is attached
 * next to the PostProcessingBehaviour and given the target position, minRange and the distance
 * measured at entry.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

public class RangePostProcessingTransition : PostProcessingTransition
{
    public Config config;
    
    protected override void Awake()
    {
        base.Awake();
        // Defaulting to this object's transform keeps later position reads from hitting null.
        if (config.target == null) config.target = transform;
        // A maxRange of 0 keeps the existing colliders as they are.
        if (config.maxRange != 0)
        {
            // make sure we destroy all other colliders, if applicable
            foreach (Collider col in config.target.GetComponentsInChildren<Collider>())
            {
                Destroy(col);
            }
        
            // set the range properly
            SphereCollider sphere = config.target.gameObject.AddComponent<SphereCollider>();
            sphere.isTrigger = true;
            // The radius is in the target's local units, so it only equals world distance at unit
            // scale, as the tooltip asks.
            sphere.radius = config.maxRange;
        }
        
    }
    private void OnTriggerEnter(Collider other)
    {
        PostProcessingBehaviour postProcessingBehaviour = other.GetComponentInChildren<PostProcessingBehaviour>();
        if (postProcessingBehaviour != null && postProcessingBehaviour.profile != null)
        {
            RangeUpdatableProfile rangeUpdatableProfile = postProcessingBehaviour.gameObject.AddComponent<RangeUpdatableProfile>();
            // The entry distance plus a 0.5 margin becomes the far end of the blend, e.g. entering
            // 10 units away gives maxDist 10.5.
            float maxDist = Vector3.Distance(other.transform.position, config.target.position) + 0.5f; // you can add a safetyMarginDistance if you want, to be sure the player doesn't stop lerping after 1 frame
            rangeUpdatableProfile.LerpOverDistTo(postProcessingBehaviour, futureProfile, config.target.position, config.minRange, maxDist);
            // Recording it lets the base OnTriggerExit stop this blend when the player leaves.
            state.behavioursInTransit.Add(rangeUpdatableProfile);
        }
    }

    [System.Serializable]
    public class Config
    {
        [Tooltip("The closer the player gets to this object, the stronger we apply the newProfile. It should be a child of this " +
                 "object and have (1,1,1) scale")]
        public Transform target;
        [Tooltip("If you set this, all colliders in target and its children will be destroyed and I will make a sphere collider with this much range. Leave 0 to " +
                 "use your own colliders")]
        public float maxRange;
        [Tooltip("If the player is less than this distance away from the target, we just set the newProfile on him")]
        public float minRange = 1;
    }
}
