using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZalveLor.Sensors;
using ZalveLor.SaveGame;
using TMPro;
using UnityEngine;

namespace ZalveLor
{
    /// <summary>
    /// Implements the behavior of the objects that are used to dynamite a wall and therefore continue the game. 
    /// </summary>
    [RequireComponent(typeof(PlayerSensor), typeof(AudioSource))]
    public class BombPlaceCtrl : BaseBehaviour
    {
        /// <summary>
        /// The game object that represents the placed bomb.
        /// </summary>
        [Header("General")] public GameObject bombPlacedObject;

        /// <summary>
        /// References to the objects part of the dynamite.
        /// </summary>
        public List<MeshRenderer> allMeshesRefs;
        public List<Collider> allCollidersRefs;
        public List<SpriteRenderer> allSpritesRefs;
        public List<Light> allLightsRefs;
        
        /// <summary>
        /// Reference to the object used to turn off all the explosion group in the map.
        /// </summary>
        public GameObject explosionTurnOffGroup;
        /// <summary>
        /// Counted down in whole seconds and modified in place, so the starting value is lost once
        /// the countdown runs.
        /// </summary>
        public int timeBeforeExplosion;
        public AudioClip countDownSound;
        public AudioClip explosionSound;
        public GameObject explosionParticlesRef;
        public TextMeshPro countDownText;
        
        /// <summary>
        /// Image that shows the explosion radius.
        /// </summary>
        public GameObject explosionRadiusImage;
        
        public GameObject killParticlesPrefab;
        public AudioClip killBloodSound;

        /// <summary>
        /// Radius of the damage sphere.
        /// </summary>
        public float damageSphereRadius;

        /// <summary>
        /// Offset from the sphere to be damaged from the player.
        /// </summary>
        public Vector3 damageSpherePositionOffset;
        public SaveGameIdentifier saveGameId;
        /// <summary>
        /// Once true, any further bomb drop on this place is ignored.
        /// </summary>
        public bool placeUsed;
        
        [Header("Camera Shake")]
        /// <summary>
        /// The magnitude camera shake.
        /// </summary>
        public float magnitude;

        /// <summary>
        /// The roughness camera shake.
        /// </summary>
        public float roughness;

        /// <summary>
        /// The amount of time that will take to fade in the effect.
        /// </summary>
        public float fadeInTime;

        /// <summary>
        /// The amount of time thant will take for the effect to dissappear.
        /// </summary>
        public float fadeOutTime;

        /// <summary>
        /// The influence of the effect over the position.
        /// </summary>
        public Vector3 positionInfluence;

        /// <summary>
        /// The influence of the effect of the rotation.
        /// </summary>
        public Vector3 rotationInfluence;
        
        PlayerSensor _s;
        AudioSource _a;

        void Awake()
        {
            _s = GetComponent<PlayerSensor>();
            _a = GetComponent<AudioSource>();
            // The place starts with no explosion, countdown, placed bomb or radius shown.
            explosionParticlesRef.SetActive(false);
            countDownText.gameObject.SetActive(false);
            bombPlacedObject.SetActive(false);
            explosionRadiusImage.SetActive(false);
            
            // Get all references
            allMeshesRefs.AddRange(GetComponentsInChildren<MeshRenderer>().ToList());
            // Get all colliders but the trigger
            allCollidersRefs.AddRange(GetComponentsInChildren<Collider>().Where(c => c.isTrigger == false).ToList());
            
            // References are appended to any set in the inspector, so an object listed there and
            // also found here appears twice; disabling it twice is harmless.
            allSpritesRefs.AddRange(GetComponentsInChildren<SpriteRenderer>().ToList());
            allLightsRefs.AddRange(GetComponentsInChildren<Light>().ToList());
        }

        void OnEnable()
        {
            _s.PlayerFound += OnPlayerFound;
        }

        void OnDisable()
        {
            _s.PlayerFound -= OnPlayerFound;
        }
        
        void OnDrawGizmosSelected()
        {
            Gizmos.DrawWireSphere(transform.position + damageSpherePositionOffset, damageSphereRadius);
        }
        
        /// <summary>
        /// Raises the player found event in order to identify wether the player is passing over the game object.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            if (placeUsed) return;
            
            if (e.player.character != PlayerController.Character.Rhino) return;
            // The checks run in order: Rhino only, holding an item, and the item must be a bomb.
            if (e.player.ItemSlot.item == null) return;
            if (e.player.ItemSlot.item.id != CollectableItemNames.Bomb) return;
            // The bomb leaves the player's slot before the countdown starts.
            e.player.ItemSlot.dropItem(true);
            
            bombPlacedObject.SetActive(true);
            // placeUsed is set only at explosion, so another bomb-carrying Rhino entering during
            // the countdown starts a second countdown.
            StartCoroutine(StartCountdown());
        }

        /// <summary>
        /// Starts the coutdown of the dynamite
        /// </summary>
        /// <returns></returns>
        public IEnumerator StartCountdown()
        {
            countDownText.gameObject.SetActive(true);
            explosionRadiusImage.SetActive(true);
            // With a value of 5, this shows 5 to 1, one tick per second, then explodes about 5 s
            // after placing. A value of 0 or less explodes at once.
            while (timeBeforeExplosion > 0)
            {
                countDownText.text = timeBeforeExplosion.ToString();
                _a.PlayOneShot(countDownSound);

                yield return new WaitForSeconds(1.0f);

                timeBeforeExplosion--;
            }

            countDownText.gameObject.SetActive(false);
            explosionRadiusImage.SetActive(false);
            Explode();
        }

        /// <summary>
        /// Executes the explosion 
        /// </summary>
        public void Explode()
        {
            DisableMeshesAndColliders();

            // Recorded before damage is applied, so the place counts as used even if later steps
            // throw.
            SaveGameManager.SaveIdentifier(saveGameId, true);

            _a.PlayOneShot(explosionSound);
            explosionParticlesRef.SetActive(true);
            EZCameraShake.CameraShaker.Instance.ShakeOnce(magnitude, roughness, fadeInTime, fadeOutTime, positionInfluence, rotationInfluence);

            
            var hitColliders = Physics.OverlapSphere(transform.position + damageSpherePositionOffset, damageSphereRadius).GroupBy(c => c.gameObject).Select(g => g.First());
            foreach (var hitter in hitColliders)
            {
                var p = hitter.gameObject.GetComponent<PlayerController>();
                if (p == null) continue;
                // Environment and Slime characters are immune. Every other PlayerController in
                // range dies.
                if (p.character == PlayerController.Character.Environment || p.character == PlayerController.Character.Slime) continue;
                
                p.Die();
                // Uncouple the listener of the dying player before releasing
                var l = p.GetComponentInChildren<AudioListener>();
                // The listener is unparented so audio keeps playing after the player object goes
                // back to the pool.
                if (l != null) l.transform.SetParent(null);
                
                AudioManager.Instance.Play(
                    killBloodSound,
                    1.0f,
                    Random.Range(0.0f, 0.2f),
                    0.0f,
                    1.0f,
                    p.transform.position);
                
                // The position is read before the release, since the kill particles below are
                // placed at the position read just after it.
                PoolManager.release(p.gameObject);

                var go = PoolManager.instantiate(killParticlesPrefab);
                go.transform.position = p.transform.position;
            }
        }

        public void DisableMeshesAndColliders()
        {
            // Marking the place as used first means any later player-found events return
            // immediately.
            placeUsed = true;
            this.bombPlacedObject.SetActive(false);
            this.countDownText.gameObject.SetActive(false);
            this.explosionRadiusImage.SetActive(false);
            this.explosionTurnOffGroup.SetActive(false);
            foreach (var m in allMeshesRefs)
            {
                m.enabled = false;
            }

            foreach (var c in allCollidersRefs)
            {
                c.enabled = false;
            }

            foreach (var s in allSpritesRefs)
            {
                s.enabled = false;
            }

            foreach (var l in allLightsRefs)
            {
                l.enabled = false;
            }
        }
    }
}
