/*
 * On entering, stores the direction an enemy was spawned with: the up vector of its LastSpawnedBy,
 * scaled by that object's throwForceMultiplier. E.g. up (0, 1, 0) and a multiplier of 3 give (0,
 * 3, 0).
 */
using HutongGames.PlayMaker;
using ZalveLor.CharacterSpecific;

namespace ZalveLor
{
    public class GetSpawnerDirection : PlayerStateAction
    {
        public FsmVector3 storeDirection;
        public FsmFloat multiplyBy;
        [HasFloatSlider(0, 1)]
        public FsmFloat xzVariation;

        public override void Reset()
        {
            // Starts in variable mode with no variable chosen, so storeDirection counts as None
            // and nothing is written until a variable is bound.
            storeDirection = new FsmVector3() { UseVariable = true };
            multiplyBy = 1;
        }

        public override void OnEnter()
        {
            var enemy = playerCtrl.GetComponent<EnemyCtrl>();
            // Without an EnemyCtrl, the action logs and finishes with the output unchanged.
            if (enemy == null)
            {
                UnityEngine.Debug.Log(LogTag + playerCtrl.name + " has no EnemyCtrl attached.");
                Finish();
                return;
            }

            if (!storeDirection.IsNone)
            {
                var spawnDir = enemy.LastSpawnedBy.transform.up * enemy.LastSpawnedBy.throwForceMultiplier;
                storeDirection.Value = spawnDir;
            }

            Finish();
        }
    }
}
