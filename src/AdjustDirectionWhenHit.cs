/*
 * Sets the sign of an FSM knockback vector's x from the attacking player when the state is
 * entered. The attacker's last two recorded positions give a first sign, which is then brought in
 * line with the attacker's isFacingRight and negated for PlayerBack. With no attacker the action
 * finishes at once and the vector keeps its value.
 */
using UnityEngine;

/// <summary>
/// Orients knockBack x by the enemy's facing; PlayerBack then flips it.
/// </summary>
public class AdjustDirectionWhenHit : PlayerStateAction
{
    /// <summary>
    /// TOWARDS_ATTACKER has the same value as PlayerFront, so both names select the unflipped
    /// direction.
    /// </summary>
    public enum EDirection
    {
        PlayerFront,
        PlayerBack,
        TOWARDS_ATTACKER = PlayerFront
    };

    [HutongGames.PlayMaker.Tooltip("GameObject who hits this character")]
    public HutongGames.PlayMaker.FsmGameObject enemy;

    [HutongGames.PlayMaker.Tooltip("PlayMaker variable used to apply force to this character")]
    public HutongGames.PlayMaker.FsmVector3 knockBack;

    [HutongGames.PlayMaker.Tooltip("The direction of the force applied to this character")]
    public EDirection forceDirection;

    public override void OnEnter()
    {
        AdjustDirection();
    }

    private void AdjustDirection()
    {
        if (enemy.Value == null)
        {
            Debug.Log(LogTag + "EnemyPlayer value is null, Im gonna exit now");
            Finish();
            return;
        }

        PlayerController enemyController = enemy.Value.GetComponent<PlayerController>();

        if (enemyController != null)
        {
            // Index 0 and 1 are read without a length check, so the attacker's positionHistory
            // must hold at least two entries here.
            var backX = enemyController.positionHistory[1].x;
            var frontX = enemyController.positionHistory[0].x;
            
            var xDifference = backX - frontX;
            // Mathf.Sign returns 1 for a zero difference, so an attacker that has not moved counts
            // as positive.
            var orientationCorrection = Mathf.Sign(xDifference);

            // Whatever the movement sign, these branches end at -1 for a left-facing attacker and
            // 1 for a right-facing one; for example, moving right (1) while facing left becomes
            // -1.
            if (! enemyController.isFacingRight)
            {
                if (orientationCorrection > 0)
                    orientationCorrection *= -1;
            }
            else
            {
                if (orientationCorrection < 0)
                    orientationCorrection *= -1;
            }

            // Example: attacker facing left gives -1, PlayerBack turns it into 1, so a knockBack.x
            // of 3 stays 3.
            if (forceDirection == EDirection.PlayerBack)
                orientationCorrection *= -1;

            if (orientationCorrection == 0)
            {
                if(enemyController.isFacingRight)
                    orientationCorrection = 1;
                else
                    orientationCorrection = -1;
            }

            knockBack.Value = new Vector3(knockBack.Value.x * orientationCorrection, knockBack.Value.y, knockBack.Value.z);
        }
    }
}
