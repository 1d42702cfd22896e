/*
 * Instantiates a prefab at this object's position with no rotation, both on a timer and whenever
 * StoryManager raises FirstCardPickedUp. OnEnable finds the StoryManager and subscribes, and
 * OnDisable unsubscribes. Start runs a coroutine that waits startDelay seconds and then spawns
 * every betweenDelay seconds, either endlessly or spawnTimes times.
 */
using UnityEngine;
using System.Collections;

namespace ZalveLor
{
    public class SpawnerController : MonoBehaviour
    {
        public GameObject prefab;

        public bool endlessSpawning;
        public int spawnTimes;
        public float betweenDelay;
        public float startDelay;

        private StoryManager _storyManager;
        
        /// <summary>
        /// Counts timer spawns only. For example, with spawnTimes 3, startDelay 1 and betweenDelay
        /// 2, spawns happen at 1, 3 and 5 seconds.
        /// </summary>
        private int _counter;

        private void OnEnable()
        {
            _storyManager = FindObjectOfType<StoryManager>();
            _storyManager.FirstCardPickedUp += OnFirstCardPickedUp;
        }
        
        private void OnDisable()
        {
            _storyManager.FirstCardPickedUp -= OnFirstCardPickedUp;
        }
        
        void OnFirstCardPickedUp()
        {
            Debug.Log($"SpawnerController - Card picked up, spawning ");
            InstantiatePrefab();
        }

        void Start()
        {
            StartCoroutine(RepeatedlyInvokeSpawn());
        }

        private IEnumerator RepeatedlyInvokeSpawn()
        {
            yield return new WaitForSeconds(startDelay);
            while (endlessSpawning || _counter < spawnTimes)
            {
                InstantiatePrefab();
                _counter++;
                yield return new WaitForSeconds(betweenDelay);
            }
        }

        public void InstantiatePrefab()
        {
            Instantiate(prefab, transform.position, Quaternion.identity);
        }
    }
}
