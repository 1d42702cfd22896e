/*
 * Respawns a player entity at this generator's position each time one dies. OnEnable finds the
 * EntitiesManager, looks up the entity with entityId and subscribes to the Death event of each
 * initial player. On a death the handler unsubscribes from the dead player and spawns a copy, from
 * the pool or with Instantiate. It then applies the optional rotation, FSM spawn event and AI
 * setting, and subscribes to the copy's own Death event, so each generation keeps the chain going.
 */
using UnityEngine;

namespace ZalveLor
{
    public class PlayerGeneratorCtrl : BaseBehaviour
    {
        public string entityId;
        public PlayerController[] initialPlayers;
        public bool enableAi;
        public string fsmSpawnEvent;
        public bool setInitialRotation;
        public Vector3 initialRotation;
        public bool usePoolManager;
        
        private GameObject _barrel;
        
        private EntitiesManager _em;

        private void OnEnable()
        {
            _em = FindObjectOfType<EntitiesManager>();
            // The prefab is looked up once for each enable, and every respawn reuses it.
            _barrel = _em.GetEntity(entityId);
            
            foreach (PlayerController initialPlayer in initialPlayers)
            {
                initialPlayer.Death += OnPlayerDeath;
            }
        }

        private void OnPlayerDeath(PlayerController obj)
        {
            // Unsubscribing first means the dead player cannot start a second respawn.
            obj.Death -= OnPlayerDeath;
            
            GameObject entityInstantiated;
            
            if (usePoolManager)
            {
                entityInstantiated = PoolManager.instantiate(_barrel);
                // A pooled object is positioned after it is fetched. Its rotation changes only
                // when setInitialRotation is set.
                entityInstantiated.transform.position = transform.position;
            }
            else entityInstantiated = Instantiate(_barrel, transform.position, Quaternion.identity);
            
            PlayerController instantiatedPlayer = entityInstantiated.GetComponent<PlayerController>();

            if (setInitialRotation)
            {
                entityInstantiated.transform.localRotation = Quaternion.Euler(initialRotation);
            }

            // A spawned entity without a PlayerController is still placed and rotated, but no
            // Death handler is attached to it, so respawning ends there.
            if (instantiatedPlayer == null) return;

            // The event name is trimmed, so a value made only of spaces counts as empty and no FSM
            // event is sent.
            if (!string.IsNullOrEmpty(fsmSpawnEvent.Trim()))
            {
                instantiatedPlayer.FsmCtrl.CurrFsm = instantiatedPlayer.reactionsFsm;
                instantiatedPlayer.FsmCtrl.CurrFsm.SendEvent(fsmSpawnEvent);
            }

            instantiatedPlayer.EnableAI(enableAi);
            // Subscribing to the new player's death keeps the respawn chain going.
            instantiatedPlayer.Death += OnPlayerDeath;
        }

        private void OnDrawGizmos()
        {
            // In the editor, each initial player is linked to the generator by a line.
            Gizmos.DrawIcon(transform.position, "generator_icon.tiff");
            if (initialPlayers == null) return;
            foreach (PlayerController initialPlayer in initialPlayers)
            {
                if (initialPlayer == null) continue;
                Gizmos.DrawLine(transform.position, initialPlayer.transform.position);
            }
        }
    }
}
