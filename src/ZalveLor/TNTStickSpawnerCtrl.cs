/*
 * A prop that, while On, spawns a prefab at a random spawn point at a fixed interval, setting each
 * instance's spawn force and starting state. The CurrentState setter starts or stops the spawning
 * coroutine. Awake applies initialState, and ActivateProp toggles between On and Off.
 */
using System.Collections;
using UnityEngine;

namespace ZalveLor
{
    public class TNTStickSpawnerCtrl : PropCtrl
    {
        public GameObject prefab;
        public float spawnRateSeconds;
        public TNTStickCtrl.States startState;
        public GateCtrl.BinaryPropState initialState;
        public Transform[] availableSpawnPoints;
        public Vector3 spawnForceMultiplier;

        private Coroutine _spawner;
        private GateCtrl.BinaryPropState _currentState;

        public GateCtrl.BinaryPropState CurrentState
        {
            get => _currentState;
            set
            {
                _currentState = value;
                
                if (_currentState == GateCtrl.BinaryPropState.On)
                {
                    _spawner = StartCoroutine(PrefabSpawner());
                }
                else
                {
                    // Off stops the running spawner. If no spawner is running, nothing happens.
                    if (_spawner != null)
                    {
                        StopCoroutine(_spawner);
                        _spawner = null;
                    }
                }
            }
        }

        private void Awake()
        {
            // Awake goes through the setter, so an initial On starts spawning immediately.
            CurrentState = initialState;
        }
        public override void EnableProp()
        {
        }

        public override void ActivateProp(float delay = 0)
        {
            CurrentState = CurrentState == GateCtrl.BinaryPropState.On
                               ? GateCtrl.BinaryPropState.Off
                               : GateCtrl.BinaryPropState.On;
        }

        public override void PropUsed()
        {
        }

        private IEnumerator PrefabSpawner()
        {
            while (true)
            {
                GameObject inst = Instantiate(prefab);
                // Random.Range with int arguments excludes the maximum. For example, with 3
                // points, index 0, 1 or 2 is picked.
                inst.transform.position = availableSpawnPoints[Random.Range(0, availableSpawnPoints.Length)].position;

                var ctrl = inst.GetComponent<TNTStickCtrl>();
                // Without a TNTStickCtrl, the coroutine logs an error and ends, and no more spawns
                // happen until the state is set On again.
                if (ctrl == null)
                {
                    Debug.LogError(LogTag + "TNTStickCtrl is required on this GameObject");
                    yield break;
                }

                ctrl.spawnForceMultiplier = spawnForceMultiplier;
                
                ctrl.StateMachine.ChangeState(startState);
                
                // The first spawn happens as soon as the state turns On. Later spawns follow every
                // spawnRateSeconds.
                yield return new WaitForSeconds(spawnRateSeconds);
            }
        }
    }
}
