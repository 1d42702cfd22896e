// Stand-in for EZCameraShake.CameraShaker (EZ Camera Shake): keeps the running shakes and ages them each frame; moves no camera.
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
    public class CameraShaker : MonoBehaviour
    {
        private static CameraShaker _instance;

        public Vector3 DefaultPosInfluence = new Vector3(0.15f, 0.15f, 0.15f);
        public Vector3 DefaultRotInfluence = new Vector3(1f, 1f, 1f);

        private readonly List<CameraShakeInstance> _shakeInstances = new List<CameraShakeInstance>();

        // The scene's shaker; one is created when the scene has none.
        public static CameraShaker Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<CameraShaker>();
                }
                if (_instance == null)
                {
                    // Unlike EZ Camera Shake, whose Instance is a plain static field that stays
                    // null until a shaker's Awake sets it, this stub finds an existing shaker or
                    // makes a new one on first read.
                    _instance = new GameObject("CameraShaker").AddComponent<CameraShaker>();
                }
                return _instance;
            }
        }

        public List<CameraShakeInstance> ShakeInstances
        {
            get { return new List<CameraShakeInstance>(_shakeInstances); }
        }

        private void Awake()
        {
            _instance = this;
        }

        private void Update()
        {
            _shakeInstances.RemoveAll(shake => shake.Tick(Time.deltaTime));
        }

        public CameraShakeInstance ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            return ShakeOnce(magnitude, roughness, fadeInTime, fadeOutTime, DefaultPosInfluence, DefaultRotInfluence);
        }

        public CameraShakeInstance ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime, Vector3 posInfluence, Vector3 rotInfluence)
        {
            CameraShakeInstance shake = new CameraShakeInstance(magnitude, roughness, fadeInTime, fadeOutTime);
            shake.PositionInfluence = posInfluence;
            shake.RotationInfluence = rotInfluence;
            _shakeInstances.Add(shake);
            return shake;
        }

        public void StopAllShakes()
        {
            _shakeInstances.Clear();
        }
    }
}
