/*
 * On entering, stores a unit left or right vector based on the sign of the projectile's horizontal
 * velocity.
 */
using UnityEngine;

using HutongGames.PlayMaker;


[ActionCategory("ZalveLor")]
public class GetProjectileDirection : PlayerStateAction
{
    [CheckForComponent(typeof(PlayerController))]
    public FsmGameObject projectile;
    public FsmVector3 direction;

    public override void Reset()
    {
        projectile = null;
        direction = null;
    }

    public override void OnEnter()
    {
        var projectileCtrl = projectile.Value.GetComponent<PlayerController>();

        // Only a positive x gives right; zero or a negative value gives left.
        direction.Value = (projectileCtrl.rigidbody.velocity.x > 0) ? Vector3.right : Vector3.left;
    
        Finish();
    }
}
