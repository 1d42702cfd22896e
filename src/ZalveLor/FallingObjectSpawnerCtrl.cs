/*
 * Spawns one falling object per ActivateProp call at one of the spawner's child transforms. It
 * avoids reusing the previous point when more than one exists. The prefab is picked at random from
 * randomPrefabs and created with Instantiate or from the pool. It is then placed and activated
 * with no owner, so its sensor can react to any non-excluded player.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace ZalveLor
{
    public class FallingObjectSpawnerCtrl : PropCtrl
    {
        public GameObject[] randomPrefabs;
        public bool useUnityInstantiate;

        /// <summary>
        /// Filled once in Awake from the direct children, so children added later are never used as
        /// spawn points.
        /// </summary>
        private List<Transform> _spawnPoints;
        /// <summary>
        /// Null until the first spawn. After that it holds the previously used index so that index
        /// can be avoided.
        /// </summary>
        private int? _lastIndex;

        private void Awake()
        {
            _spawnPoints = new List<Transform>();
            foreach (Transform child in transform)
            {
                _spawnPoints.Add(child);
            }
        }

        public override void EnableProp()
        {
        }

        public override void ActivateProp(float delay = 0)
        {
            int index;
            // Random.Range with ints excludes the upper bound, giving 0..Count-1. With a single
            // point, the Count > 1 test ends the loop and that point is reused.
            if (_lastIndex == null)
            {
                index = Random.Range(0, _spawnPoints.Count);
            }
            else
            {
                do
                {
                    index = Random.Range(0, _spawnPoints.Count);
                } while(index == _lastIndex.Value && _spawnPoints.Count > 1);
            }

            _lastIndex = index;
            
            var point = _spawnPoints.ElementAt(index);
            // The prefab is uniform at random with no repeat avoidance, unlike the spawn point.
            var prefab = randomPrefabs.ElementAt(Random.Range(0, randomPrefabs.Length));

            GameObject fallingRock = useUnityInstantiate
                ? Instantiate(prefab)
                : PoolManager.instantiate(prefab, false, "Everything");

            fallingRock.transform.position = point.position;
            var fallingRockController = fallingRock.GetComponent<FallingObjectCtrl>();
            // A null owner makes the object's reaction source fall back to its own PlayerCtrl.
            fallingRockController.Activate(null);
        }

        public override void PropUsed()
        {
            throw new NotImplementedException();
        }
    }
}
