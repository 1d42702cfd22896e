/*
 * Spit projectile fired by a player. It travels horizontally in the owner's facing direction,
 * dissolves after a set time, and is destroyed once its dissolve animation state is reached. If it
 * enters a HitController belonging to another player, it splats, stops, stops colliding and asks
 * that target to play a spit reaction.
 */
using UnityEngine;

namespace ZalveLor
{
public class SheepSlime : MonoBehaviour
{
    public const string TRIGGER_DISSOLVE = "Dissolve";
    public const string TRIGGER_SPLAT = "Splat";
    public const string STATE_DISSOLVED = "Sprite_Dissolved";

    public PlayerController playerCtrl;

    public float duration = 2f;
    public float speed = 1f;

    private Animator animator;
    private Rigidbody rigidbody;
    private Collider collider;
    
    private float time;
    private bool ended;

    private void Start()
    {
        this.animator = GetComponentInChildren<Animator>();
        this.rigidbody = GetComponent<Rigidbody>();
        this.collider = GetComponent<Collider>();

        // Speed is signed by facing; for example, speed 1 facing left gives velocity (-1,0,0).
        var sp = this.playerCtrl.facingRight ? this.speed : -this.speed;
        this.rigidbody.velocity = Vector3.right * sp;

        this.time = 0;
        this.ended = false;
    }

    private void Update()
        {
        // ended makes the Dissolve trigger fire once; after that, each frame only waits for layer
        // 0 to enter the dissolved state.
        if (!this.ended)
        {
            if (this.time >= this.duration)
            {
                this.animator.SetTrigger(TRIGGER_DISSOLVE);
                this.ended = true;
            }
        }
        else if (this.animator.GetCurrentAnimatorStateInfo(0).IsName(STATE_DISSOLVED))
        {
            Destroy(this.gameObject);
            return;
        }
        

        this.time += Time.deltaTime;
    }

    private void OnTriggerEnter(Collider other)
    {
        var hit = other.GetComponent<HitController>();
        if (hit != null && hit.playerCtrl != this.playerCtrl)
        {
            animator.SetTrigger(TRIGGER_SPLAT);

            rigidbody.velocity = Vector3.zero;
            // Disabling the collider keeps one slime from hitting a second time; the timer keeps
            // running, so dissolving still follows after duration.
            collider.enabled = false;

            var reactionData = new ReactionData
            {
                reactionName = "R_SPIT",
                damage = 5f,
                knockback = Vector3.zero
            };

            hit.triggerReaction(reactionData, this.playerCtrl.gameObject);
        }
    }
}
}
