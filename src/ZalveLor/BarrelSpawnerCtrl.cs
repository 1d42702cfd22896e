/*
 * A prop that spawns a prefab at a random spawn point on a fixed interval while its state is Open.
 * Setting CurrentState starts or stops the spawning coroutine; Awake applies initialState and
 * ActivateProp toggles between Open and Closed. EnableProp and PropUsed do nothing.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ZalveLor
{
    public class BarrelSpawnerCtrl : PropCtrl
    {
        public GameObject prefab;
        public float spawnRateSeconds;
        public string spawnFsmEvent;
        public GateCtrl.BinaryPropState initialState;
        public Transform[] availableSpawnPoints;

        private Coroutine _spawner;

        private GateCtrl.BinaryPropState _currentState;
        public GateCtrl.BinaryPropState CurrentState
        {
            get { return _currentState; }
            // Each assignment of Open starts a spawner coroutine; any other value stops the stored
            // one.
            set
            {
                _currentState = value;
                if (_currentState == GateCtrl.BinaryPropState.Open)
                {
                    _spawner = StartCoroutine(PrefabSpawner());
                }
                else if (_spawner != null)
                {
                    StopCoroutine(_spawner);
                    _spawner = null;
                }
            }
        }

        void Awake()
        {
            CurrentState = initialState;
        }

        public override void EnableProp()
        {
        }

        public override void ActivateProp(float delay = 0f)
        {
            CurrentState = CurrentState == GateCtrl.BinaryPropState.Open
                ? GateCtrl.BinaryPropState.Closed
                : GateCtrl.BinaryPropState.Open;
        }

        public override void PropUsed()
        {
        }

        private IEnumerator PrefabSpawner()
        {
            while (true)
            {
                // The prefab must carry a PlayerController; the integer Random.Range excludes its
                // upper bound, so every spawn point in the array can be chosen.
                var inst = Instantiate(prefab);
                var pc = inst.GetComponent<PlayerController>();
                pc.SetPosition(availableSpawnPoints[UnityEngine.Random.Range(0, availableSpawnPoints.Length)]);
                // spawnFsmEvent must not be null since Trim is called on it; a blank value sends
                // nothing. Otherwise the event is sent after two end-of-frame waits, which also
                // delays the next spawn by that much.
                if (!string.IsNullOrEmpty(spawnFsmEvent.Trim()))
                {
                    var fsm = pc.GetComponent<PlayMakerFSM>();
                    yield return new WaitForEndOfFrame();
                    yield return new WaitForEndOfFrame();
                    fsm.Fsm.Event(spawnFsmEvent);
                }
                yield return new WaitForSeconds(spawnRateSeconds);
            }
        }
    }
}
