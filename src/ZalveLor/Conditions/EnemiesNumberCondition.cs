/*
 * Counts a player's distinct AI targets and compares that count with a threshold. Before counting,
 * targets can be filtered by distance and by whether they stand in front of or behind the player.
 * Check reads AvailableTargets from the AITargetCtrl in the player's children and maps each target
 * to its player. The distance and position filters run only when enabled, and numberCheckType
 * picks the final comparison.
 */
using System.Linq;
using Rewired;
using UnityEngine;

namespace ZalveLor.Conditions
{
    [CreateAssetMenu(fileName = "EnemiesNumberCondition", menuName = "ZalveLor/Conditions/AI Decision/Enemies Number Condition")]
    public class EnemiesNumberCondition : AIDecisionCondition
    {
        #region Types

        /// <summary>
        /// Compares value against threshold: for example, GreaterThan with a threshold of 2 is true
        /// for a count of 3 and false for 2.
        /// </summary>
        public enum CheckType
        {
            LessThan,
            LessOrEqualTo,
            EqualTo,
            GreaterOrEqualTo,
            GreaterThan
        }

        public enum PositionType
        {
            Any,
            Front,
            Back,
        }

        #endregion // Types

        #region Fields

        public int numberThreshold;
        public CheckType numberCheckType;

        public bool checkDistance;
        public float distanceThreshold;
        public CheckType distanceCheckType;
        /// <summary>
        /// Any skips the side filter. Front keeps enemies on the side the player faces, and Back
        /// keeps those on the other side.
        /// </summary>
        public PositionType positionType;

        #endregion // Fields

        #region ScriptableObject

        /// <summary>
        /// Unity calls Reset when the asset is created or reset in the editor. With numberThreshold
        /// left at 0, the GreaterThan default means at least one enemy.
        /// </summary>
        void Reset()
        {
            numberCheckType = CheckType.GreaterThan;
            checkDistance = false;
            distanceCheckType = CheckType.LessThan;
            positionType = PositionType.Any;
        }

        #endregion // ScriptableObject

        #region Public

        public override bool Check(PlayerController player)
        {
            var playerAI = player.GetComponentInChildren<AITargetCtrl>();

            // Distinct removes repeated players, so several targets on the same enemy count once.
            var enemies = playerAI.AvailableTargets()
                .Select(t => t.targetPlayer)
                .Distinct();
            
            if (checkDistance)
            {
                // Where is lazy, so the filters run only when Count enumerates the sequence below.
                enemies = enemies.Where(enemy => CheckEnemyDistance(player, enemy));
            }

            if (positionType != PositionType.Any)
            {
                enemies = enemies.Where(enemy => CheckEnemyPosition(player, enemy));
            }
            
            var enemiesCount = enemies.Count();

            switch (numberCheckType)
            {
                case CheckType.LessThan:
                    return enemiesCount < numberThreshold;

                case CheckType.LessOrEqualTo:
                    return enemiesCount <= numberThreshold;

                case CheckType.EqualTo:
                    return enemiesCount == numberThreshold;

                case CheckType.GreaterOrEqualTo:
                    return enemiesCount >= numberThreshold;

                case CheckType.GreaterThan:
                    return enemiesCount > numberThreshold;

                default:
                    return false;
            }
        }

        #endregion // Public

        #region Private

        bool CheckEnemyDistance(PlayerController player, PlayerController enemy)
        {
            // Uses full 3D distance: a player at the origin and an enemy at (3,4,0) are 5 apart,
            // which passes LessThan with a threshold of 6.
            var distance = Vector3.Distance(player.transform.position, enemy.transform.position);

            switch (distanceCheckType)
            {
                case CheckType.LessThan:
                    return distance < distanceThreshold;

                case CheckType.LessOrEqualTo:
                    return distance <= distanceThreshold;

                case CheckType.EqualTo:
                    return distance == distanceThreshold;

                case CheckType.GreaterOrEqualTo:
                    return distance >= distanceThreshold;

                case CheckType.GreaterThan:
                    return distance > distanceThreshold;

                default:
                    return false;
            }
        }

        // IF ENEMY.X > PLAYER.X & PLAYER FACING RIGHT -> Front
        // IF ENEMY.X < PLAYER.X & PLAYER FACING LEFT -> Front
        bool CheckEnemyPosition(PlayerController player, PlayerController enemy)
        {
            // Only the x axis decides the side. An enemy 2 units to the right of a player facing
            // right is in front. An enemy at exactly the same x fails x > 0, so it counts as in
            // front only when the player faces left.
            var vectorToEnemy = (enemy.transform.position - player.transform.position);
            var enemyInFront = (vectorToEnemy.x > 0) == player.facingRight;

            switch (positionType)
            {
                case PositionType.Front:
                    return enemyInFront;
                
                case PositionType.Back:
                    return !enemyInFront;
                
                // Any never reaches here because Check skips this filter for it.
                default:
                    return false;
            }
        }

        bool CheckThreshold<T>(CheckType checkType, T threshold, T value) where T : System.IComparable
        {
            switch (checkType)
            {
                case CheckType.LessThan:
                    return value.CompareTo(threshold) < 0;
                
                case CheckType.LessOrEqualTo:
                    return value.CompareTo(threshold) <= 0;

                case CheckType.EqualTo:
                    return value.CompareTo(threshold) == 0;

                case CheckType.GreaterOrEqualTo:
                    return value.CompareTo(threshold) >= 0;

                case CheckType.GreaterThan:
                    return value.CompareTo(threshold) > 0;

                default:
                    return false;
            }
        }

        #endregion // Private
    }
}
