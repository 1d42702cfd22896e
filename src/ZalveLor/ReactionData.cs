/*
 * Serializable description of one hit reaction, as SheepSlime passes to
 * HitController.triggerReaction: target collider, reaction name, damage, knockback and flags.
 */
using System;
using UnityEngine;

namespace ZalveLor
{
	[Serializable]
	public class ReactionData
	{
		public HitCollider.Position hitCollider;
		public string reactionName;
		public float damage;
		public Vector3 knockback;
		public bool blockBreak;
		public bool silent;
		public bool isTriggerReaction;
	}
}
