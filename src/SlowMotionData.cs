using System;
using UnityEngine;
using UnityEngine.PostProcessing;


/// <summary>
/// Serializable so the settings show up and are edited in the Inspector.
/// </summary>
[Serializable]
public class SlowMotionData
{
	/// <summary>
	/// Should slow motion stop after duration has passed?
	/// </summary>
    public bool autoStop;
	
	/// <summary>
	/// Duration in seconds, before automatically stopping the Slow Motion
	/// (if autoStop is checked).
	/// </summary>
    public float duration = .2f;
	
    /// <summary>
    /// Presumably the time scale during slow motion; 0.2 runs at a fifth of normal speed.
    /// </summary>
    public float slowDownFactor = .2f;
	
	/// <summary>
	/// Amount of time before starting the Slow Motion.
	/// </summary>
	public float delay;
	
	/// <summary>
	/// Should the Slow Motion shows a screen effect that can be controlled by SlowMotionManager.
	/// unity post processing package is required.
	/// </summary>
	public bool showScreenEffect;
	
	/// <summary>
	/// Profile for post processing. This will override the one specified in SlowMotionManager,
	/// so you can have different screen effects for different type of Slow Mo.
	/// </summary>
	public PostProcessingProfile overrideProfile;
	
	/// <summary>
	/// The fade in and fade our time for screen effect profile.
	/// </summary>
	public float profileFadeTime = .3f;

	/// <summary>
	/// Hidden from the Inspector, so these are set from code, not by designers.
	/// </summary>
	[HideInInspector]
	public float slowFadeIn;
	[HideInInspector]
	public float slowFadeOut;

	public bool useSafeAutoStop = true;
    
    public override string ToString()
    {
        return string.Format("SLOW MOTION DATA:" +
                             "\n\tduration: {0}" +
                             "\n\tautoStop: {1}" +
                             "\n\tslowDownFactor: {2}" +
                             "\n\tdelay: {3}" +
                             "\n\tshowScreenEffect: {4}" +
                             "\n\toverrideProfile: {5}" +
                             "\n\ttransitionTime: {6}" +
                             "\n\tuseSafeAutoStop: {7}",
            
                             duration,
                             autoStop,
                             slowDownFactor,
                             delay,
                             showScreenEffect,
                             overrideProfile == null ? "No Override Profile" : overrideProfile.name,
                             profileFadeTime,
                             useSafeAutoStop);
    }
}
