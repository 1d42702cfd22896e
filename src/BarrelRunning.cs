/*
 * Sets up and tears down the owner's rolling state. On entry it reads the runner object's
 * PlayerController, starts a looping sound and the Running animator flag, and lays the owner on
 * its side with all rotation frozen. On exit it removes every constraint, plays a one-shot end
 * sound at the owner's position, stops the loop and clears the flag.
 */
using ZalveLor;
using HutongGames.PlayMaker;
using UnityEngine;

public class BarrelRunning : PlayerStateAction
{
    public FsmFloat rotationMultiplier;
    public FsmGameObject runner;
    public AudioClip endRunRollingSound;

    private BarrelLandSensor _sensor;
    private PlayerController _runnerPlayerCtrl;
    private Animator _animator;
    private AudioSource _audio;

    public override void Awake()
    {
        Fsm.HandleFixedUpdate = true;
    }

    public override void OnEnter()
    {
        _runnerPlayerCtrl = runner.Value.GetComponent<PlayerController>();
        _animator = playerCtrl.GetComponentInChildren<Animator>();
        _audio = playerCtrl.GetComponent<AudioSource>();
        
        // The same AudioSource is looped here and stopped in OnExit, so the sound lasts exactly as
        // long as the state.
        _audio.loop = true;
        _audio.Play();

        StartAnimation();
        SetBarrelRotation();
    }

    public override void OnExit()
    {
        playerCtrl.rigidbody.constraints = RigidbodyConstraints.None;
        
        AudioManager.Instance.Play(endRunRollingSound, spawnPosition: playerCtrl.transform.position);
        
        _audio.Stop();
        
        EndAnimation();
    }

    public override void OnFixedUpdate()
    {
        RollBarrel();
    }

    void RollBarrel()
    {
        float speed = rotationMultiplier.Value * (_runnerPlayerCtrl.facingRight ? -1 : 1);
    }

    void SetBarrelRotation()
    {
        Rigidbody rb = playerCtrl.rigidbody;

        // The body is kinematic only for the rotation change and becomes dynamic again right
        // after. The freeze that follows holds the pose until OnExit clears all constraints.
        playerCtrl.rigidbody.isKinematic = true;
        playerCtrl.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
        playerCtrl.rigidbody.isKinematic = false;

        rb.constraints = RigidbodyConstraints.FreezeRotation;
    }

    void StartAnimation()
    {
        _animator.SetBool("Running", true);
    }

    void EndAnimation()
    {
        _animator.SetBool("Running", false);
    }

    void SetTrigger(string value)
    {
        if (_animator != null)
        {
            _animator.SetTrigger(value);
        }
    }
}
