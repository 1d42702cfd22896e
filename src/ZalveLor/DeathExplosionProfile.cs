/*
 * Asset grouping a particle prefab, an array of sounds and an indicator prefab for a death
 * explosion.
 */
using UnityEngine;

namespace ZalveLor
{
	[CreateAssetMenu(menuName = "ZalveLor/FX/Death Explosion Profile", fileName = "NewDeathExplosionProfile")]
	public class DeathExplosionProfile : ScriptableObject
	{
		public GameObject explosionParticlesPrefab;
		public AudioClip[] explosionSounds;
		public GameObject deathIndicatorPrefab;
	}
}
