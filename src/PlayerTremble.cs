/*
 * Shakes the player's Spine skeleton after a delay. OnUpdate first counts delayTimer up to delay.
 * It then moves the skeleton each frame to a random offset from its position at entry, until
 * trembleTimer reaches duration. At that point it puts the skeleton back and finishes. The timers
 * are zeroed in OnExit, not OnEnter.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor/PlayerCtrl")]
public class PlayerTremble : PlayerStateAction
{
	public FsmFloat magnitude;
    public FsmFloat duration;
    public FsmFloat delay;

    private bool isDelayed;
    private float delayTimer;
    private float trembleTimer;

    Spine.Unity.SkeletonAnimation skeleton;
    Vector3 originalPosition;

	public override void Reset()
	{
		magnitude = 1;
        duration = 0.3f;
	}

	public override void OnEnter()
	{
        isDelayed = false;
        
        skeleton = playerCtrl.GetComponentInChildren<Spine.Unity.SkeletonAnimation>();
        // The world position at entry is the base for every offset and for the final restore.
        originalPosition = skeleton.transform.position;
        
	}
    
    public override void OnUpdate()
    {
        if (!isDelayed) {
            delayTimer += Time.deltaTime;
            // The frame that reaches the delay still returns, so with a delay of 0 the shaking
            // starts on the second update.
            if (delayTimer >= delay.Value)
            {
                isDelayed = true;
            }
            return;
        }


        if (trembleTimer >= duration.Value)
        {
            skeleton.transform.position = originalPosition;
            Finish ();
            return;
        }

        // insideUnitSphere includes z, so with magnitude 1 the skeleton can move up to 1 unit in
        // any direction, including depth.
        skeleton.transform.position = originalPosition + Random.insideUnitSphere * magnitude.Value;
        trembleTimer += Time.deltaTime;
    }

    public override void OnExit()
    {
		delayTimer = 0;
		trembleTimer = 0;
    }
}
