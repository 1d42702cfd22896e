/*
 * Turns the player who owns the state into an explosion. It spawns explosion effects, scatters
 * piece prefabs in a ring around the owner with outward forces, damages nearby players, and then
 * kills and removes the source. OnEnter runs these steps once, in that order. Spawned objects come
 * from the pool under one group name, and the source is either destroyed or released back to that
 * pool.
 */
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor.FsmActions {
    public class Explode : PlayerStateAction {

        [Header("Prefabs")]
        public FsmBool useUnityDestroy;

        public FsmGameObject explosionPrefab;

        public FsmVector3 explosionPrefabOffset = Vector3.zero;

        public FsmGameObject postExplosionPrefab;

        public FsmVector3 postExplosionPrefabOffset = Vector3.zero;

        [ArrayEditor(VariableType.GameObject)]
        public FsmArray spawnPrefabs;

        public FsmFloat spawnPrefabsCircleRadius = 0.3f;

        public FsmVector3 spawnPrefabsOriginOffset;

        [Header("Explosion")] public FsmFloat explosionForceMin;

        public FsmFloat explosionForceMax;

        public ForceMode explosionForceMode;

        [Header("Damage")]
        public FsmBool doDamageOnExplosion = true;

        public FsmBool destroySourceOnExplosion = true;

        public FsmFloat sphereDamageRadius = 10;

        public FsmVector3 sphereCenterOffset = Vector3.zero;

        public FsmString hitCharacterReactionName = "R_JUGGLE_LIFT";

        public FsmBool excludeOwner = true;

        public FsmInt damageAmount = 7;

        private float _piecesDelay = 0.2f;

        private Coroutine _pieceSpawner;
        private PlayerController _playerCtrl;

        public override void OnEnter() {
            Init();
            SpawnPieces();
            DestroySelf();
        }

        private void Init() {
            if (explosionPrefab.Value != null) {
                // Each effect is optional; a null prefab skips only that one.
                var explosion = PoolManager.instantiate(explosionPrefab.Value, true, "Everything");
                explosion.transform.position = playerCtrl.transform.position + explosionPrefabOffset.Value;
                // LookRotation(Vector3.up) points the effect's forward axis straight up.
                explosion.transform.rotation = Quaternion.LookRotation(Vector3.up);
            }

            if (postExplosionPrefab.Value != null) {
                var postExplosion = PoolManager.instantiate(postExplosionPrefab.Value, true, "Everything");
                postExplosion.transform.position = playerCtrl.transform.position + postExplosionPrefabOffset.Value;
                postExplosion.transform.rotation = Quaternion.LookRotation(Vector3.up);
            }
        }

        private void TriggerReaction(System.Collections.Generic.List<PlayerController> playersHit) {
            foreach (var player in playersHit) {
                var hitCtrl = player.GetComponentInChildren<HitController>();
                // Every reaction breaks block, uses the front lower collider and has no knockback;
                // the exploding player is passed as the source.
                hitCtrl.triggerReaction(new ReactionData {
                    blockBreak = true,
                    damage = damageAmount.Value,
                    hitCollider = HitCollider.Position.FrontLower,
                    knockback = Vector3.zero,
                    reactionName = hitCharacterReactionName.Value
                }, playerCtrl.gameObject);
            }
        }

        private void SpawnPieces() {
            // An empty spawn array spawns nothing; otherwise each piece gets its own slot on the
            // ring.
            for (var i = 0; i < spawnPrefabs.Values.Length; i++) {
                var item = spawnPrefabs.Values[i] as GameObject;
                var piece = PoolManager.instantiate(item, true, "Everything");
                piece.transform.position = GetSpawnPosition(spawnPrefabs.Values.Length, i, Owner.transform.position + spawnPrefabsOriginOffset.Value);
                // The rotation looks along the owner's world position vector, taken as a direction
                // from the origin.
                piece.transform.rotation = Quaternion.LookRotation(Owner.transform.position);
                // Unparenting makes each piece a root object, whatever parent the pool gave it.
                piece.transform.SetParent(null);
                AddForce(piece);
            }
        }

        private void DestroySelf() {
            // The two branches differ only in dropping the owner's own controller; the sphere is
            // centred on the owner's position plus the offset.
            if (doDamageOnExplosion.Value) {
                // A fighter with several colliders inside the sphere is counted once, so it takes
                // the reaction once.
                var playersHit = excludeOwner.Value
                    ? Physics.OverlapSphere(Owner.transform.position + sphereCenterOffset.Value, sphereDamageRadius.Value)
                        .Where(c => c.GetComponent<PlayerController>() != null && playerCtrl != c.GetComponent<PlayerController>())
                        .Where(c => !c.GetComponent<PlayerController>().knockedOut)
                        .Where(c => c.GetComponent<PlayerController>().hittable)
                        .Where(c => c.GetComponent<PlayerController>().life > 0)
                        .Select(c => c.GetComponent<PlayerController>())
                        .Distinct()
                        .ToList()
                    : Physics.OverlapSphere(Owner.transform.position + sphereCenterOffset.Value, sphereDamageRadius.Value)
                        .Where(c => c.GetComponent<PlayerController>() != null)
                        .Where(c => !c.GetComponent<PlayerController>().knockedOut)
                        .Where(c => c.GetComponent<PlayerController>().hittable)
                        .Where(c => c.GetComponent<PlayerController>().life > 0)
                        .Select(c => c.GetComponent<PlayerController>())
                        .Distinct()
                        .ToList();

                TriggerReaction(playersHit);
            }

            // Damage is dealt before this check, so turning off destruction still hurts nearby
            // players.
            if (!destroySourceOnExplosion.Value) {
                return;
            }

            // Die runs before the object is destroyed or released.
            playerCtrl.Die();
            if (useUnityDestroy.Value) {
                Object.Destroy(playerCtrl.gameObject);
            } else {
                PoolManager.release(playerCtrl.gameObject, "Everything");
            }
        }

        /// <summary>
        /// Spaces count points evenly around a circle in the XZ plane. For 4 pieces, indices 0 to 3
        /// give angles of 0, 90, 180 and 270 degrees. With a radius of 0.3, index 1 lands at x 0.3,
        /// z 0 from the centre, and index 0 at x 0, z 0.3.
        /// </summary>
        private Vector3 GetSpawnPosition(int count, int current, Vector3 center) {
            // Multiplying by 1d forces a double division, so the integer indices do not truncate
            // to zero.
            var t = current * 1d / count;
            var angle = t * Mathf.PI * 2d;
            var x = (float) (Mathf.Sin((float) angle) * spawnPrefabsCircleRadius.Value);
            var z = (float) (Mathf.Cos((float) angle) * spawnPrefabsCircleRadius.Value);
            // Y is left at the centre's height, so the pieces start level with the origin point.
            return new Vector3(x, 0, z) + center;
        }

        private void AddForce(GameObject piece) {
            var rigidbody = piece.GetComponent<Rigidbody>();
            // A piece without a rigidbody stays where it spawned and gets no force; only a warning
            // is logged.
            if (rigidbody == null) {
                Debug.LogWarning(LogTag + " Explosion prefab does not have a rigidbody attached");
                return;
            }
            // The force points away from the owner, with a random magnitude between min and max.
            // It is applied in world space.
            var randomForce = (piece.transform.position - Owner.transform.position).normalized * Random.Range(explosionForceMin.Value, explosionForceMax.Value);
            rigidbody.AddForce(randomForce, explosionForceMode);
        }
    }
}
