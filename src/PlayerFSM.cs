/*
 * A PlayMakerFSM that lazily finds and caches the PlayerController in its parents and the
 * AnimationController under that player, logging an error and stopping the FSM when either is
 * missing.
 */
using UnityEngine;


public class PlayerFSM : PlayMakerFSM
{
    public PlayerFSM()
    { }

    private PlayerController _playerCtrl;
    public PlayerController playerCtrl
    {
        get
        {
            if (_playerCtrl == null)
            {
                // GetComponentInParent also checks this GameObject itself before its ancestors.
                _playerCtrl = GetComponentInParent<PlayerController>();

                if (_playerCtrl == null)
                {
                    Debug.LogError("No PlayerController found, disabling FSM.");
                    Fsm.Stop();
                }
            }
            return _playerCtrl;
        }
    }

    private AnimationController _animationCtrl;
    public AnimationController animationCtrl
    {
        get
        {
            if (_animationCtrl == null)
            {
                // The lookup goes through playerCtrl, so it also runs the player lookup on first
                // access.
                _animationCtrl = playerCtrl.GetComponentInChildren<AnimationController>();

                if (_animationCtrl == null)
                {
                    Debug.LogError("No AnimationController found, disabling FSM.");
                    Fsm.Stop();
                }
            }

            return _animationCtrl;
        }
    }
}
