/*
 * Tracks the last spawn point the Rhino character reached. Awake collects every SpawnPointCtrl in
 * the scene. OnEnable then subscribes to each point's PlayerFound event and to WorldManager's
 * LevelLoadingEnded event, and OnDisable removes the same handlers. Spawn points created after
 * Awake are never subscribed.
 */
using ZalveLor.Sensors;
using UnityEngine;

namespace ZalveLor
{
    public class CheckpointsManager : BaseBehaviour 
    {
        private SpawnPointCtrl[] _checkpoints;
        private bool _awoken;
        
        private WorldManager _wm;

        public static CheckpointsManager Instance { get; private set; }
        
        public SpawnPointCtrl LastCheckpoint { get; private set; }

        private void Awake()
        {
            if (!_awoken)
            {
                _awoken = true;
                // Each instance sets Instance on its own first Awake, and OnLevelLoadingEnded sets
                // it again after every level load, so the most recent of those calls wins.
                Instance = this;
            }
            _checkpoints = FindObjectsOfType<SpawnPointCtrl>();
        }

        private void OnEnable()
        {
            _wm = FindObjectOfType<WorldManager>();
            _wm.LevelLoadingEnded += OnLevelLoadingEnded;
            foreach (var point in _checkpoints)
                point.PlayerFound += OnPlayerFound;
        }

        private void OnDisable()
        {
            _wm.LevelLoadingEnded -= OnLevelLoadingEnded;
            foreach (var point in _checkpoints)
                point.PlayerFound -= OnPlayerFound;
        }

        private void OnLevelLoadingEnded(object sender, WorldManager.LevelLoadingEventArgs e)
        {
            Instance = this;
        }

        private void OnPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            // When any other character reaches a spawn point, LastCheckpoint keeps its previous
            // value.
            if (e.player.character != PlayerController.Character.Rhino)
                return;
            LastCheckpoint = ((SpawnPointCtrl) sender);
            Debug.Log("Last checkpoint updated: " + LastCheckpoint.name);
        }
    }
}
