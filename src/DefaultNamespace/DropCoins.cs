/*
 * PlayMaker player-state action holding coin-drop settings: a prefab, a count, a spawn circle
 * radius, an offset and a force range.
 */
using HutongGames.PlayMaker;

namespace DefaultNamespace
{
    public class DropCoins : PlayerStateAction
    {
        public FsmGameObject coinPrefab;

        public FsmInt amount;

        public FsmFloat spawnCircleRadius;

        public FsmVector3 spawnOffset;

        public FsmFloat spawnMinForce;

        public FsmFloat spawnMaxForce;

        public override void OnEnter()
        {
        }
    }
}
