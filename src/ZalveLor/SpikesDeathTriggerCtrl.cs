/*
 * Kills any non-Environment player its PlayerSensor finds: the AudioListener is moved off the
 * player, pooled explosion particles spawn and every explosion sound plays at the player's
 * position, then Die is called and the player's object is released to the pool.
 */
using ZalveLor.Sensors;
using UnityEngine;

namespace ZalveLor
{
    [RequireComponent(typeof(PlayerSensor))]
    public class SpikesDeathTriggerCtrl : BaseBehaviour
    {
        public DeathExplosionProfile explosionProfile;

        private PlayerSensor _ps;

        private void Awake()
        {
            _ps = GetComponent<PlayerSensor>();
        }

        private void OnEnable()
        {
            _ps.PlayerFound += OnPlayerFound;
        }

        private void OnDisable()
        {
            _ps.PlayerFound -= OnPlayerFound;
        }

        private void OnPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            if (e.player.character != PlayerController.Character.Environment)
            {
                var listener = e.player.GetComponentInChildren<AudioListener>();

                if (listener != null)
                {
                    // The listener is detached and left where the player stood, so audio keeps a
                    // listener after the player object is released.
                    listener.transform.SetParent(null);
                    listener.transform.position = e.player.transform.position;
                }

                var prtc = PoolManager.instantiate(explosionProfile.explosionParticlesPrefab);
                prtc.transform.position = e.player.transform.position;

                foreach (var clip in explosionProfile.explosionSounds)
                    AudioManager.Instance.Play(clip, 1f, 0, 0, 1f, spawnPosition: e.player.transform.position);

                // Die runs before the object goes back to the pool, so Death subscribers such as
                // PlayerSensor still see the player.
                e.player.Die();

                PoolManager.release(e.player.gameObject);
            }
        }
    }
}
