/*
 * Preset asset of ghost settings: spawn rate, color, additive blending, maximum count, fade speed,
 * shader, texture fade, sorting mode and z offset.
 */
using UnityEngine;

namespace ZalveLor
{
	[CreateAssetMenu(menuName = "ZalveLor/Sheets/Skeleton Ghost Preset", fileName = "New Skeleton Ghost Preset")]
	public class SkeletonGhostPreset : ScriptableObject
	{
		public float spawnRate;
		public Color color;
		public bool additive;
		public int maximumGhosts;
		public float fadeSpeed;
		public Shader ghostShader;

		/// <summary>
		/// Range(0, 1) limits the value only through the inspector slider.
		/// </summary>
		[Range(0, 1)]
		public float textureFade;

		public bool sortWithDistanceOnly;
		public float zOffset;
	}
}
