/*
 * Sets the sign of a knockback vector's x so an area hit pushes this character according to which
 * side of its attacker it stands on. It reads the second entry of each player's positionHistory,
 * compares the x values, and negates knockBack.x when the owner is left of the enemy or level with
 * a left-facing enemy. It logs an error and leaves the vector unchanged if either history is null
 * or shorter than two entries, and does nothing if either object lacks a PlayerController.
 */
using System;
using UnityEngine;

public class AdjustDirectionAOE : HutongGames.PlayMaker.FsmStateAction
{
    [HutongGames.PlayMaker.Tooltip("GameObject who hits this character")]
    public HutongGames.PlayMaker.FsmGameObject enemy;

    [HutongGames.PlayMaker.Tooltip("PlayMaker variable used to apply force to this character")]
    public HutongGames.PlayMaker.FsmVector3 knockBack;

    [HutongGames.PlayMaker.Tooltip("The direction of the force applied to this character")]
    public override void OnEnter()
    {
        AdjustDirectionCircle();
    }

    private void AdjustDirectionCircle()
    {
        var enemyController = enemy.Value.GetComponent<PlayerController>();
        var ownerController = Owner.GetComponent<PlayerController>();
        
        if (enemyController != null && ownerController != null)
        {
            if (enemyController.positionHistory == null)
            {
                Debug.LogError("enemyController.positionHistory is null");
                return;
            }
            if (enemyController.positionHistory.Count < 2)
            {
                Debug.LogError("enemyController.positionHistory.Count is < 2");
                return;
            }
            if (ownerController.positionHistory == null)
            {
                Debug.LogError("ownerController.positionHistory is null");
                return;
            }
            if (ownerController.positionHistory.Count < 2)
            {
                Debug.LogError("ownerController.positionHistory.Count is < 2");
                return;
            }
            // Index 1 is read for both players; the checks above guarantee it exists.
            var tontonX = enemyController.positionHistory[1].x;
            var rhinoX = ownerController.positionHistory[1].x;
            var distanceDiffX = rhinoX - tontonX;
            var signFactor = 1;
            
            // Rhino on the left of Tonton
            if (distanceDiffX < 0)
            {
                signFactor *= -1;
            }
            
            // Same X position: fall back on the enemy's facing
            if (!enemyController.facingRight && Math.Abs(distanceDiffX) < float.Epsilon)
            {
                // Example: owner at x 3 and enemy at x 5 give distanceDiffX -2, so signFactor
                // becomes -1 and a knockBack.x of 4 becomes -4. With equal x and the enemy facing
                // left, the sign is also -1.
                signFactor *= -1;
            }
            
            // Writes back into the shared FSM variable, so running the action again on the same
            // variable applies the sign to the already adjusted value.
            knockBack.Value = new Vector3(
                knockBack.Value.x * signFactor, 
                knockBack.Value.y, 
                knockBack.Value.z
            );
        }
   
    }
}
