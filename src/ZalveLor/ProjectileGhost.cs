/*
 * Turns the player into a ghost for the state's duration: the owner and each gathered collider's
 * object move to the ghost layer and the colliders take the given physic material. OnEnter records
 * each collider's material and layer by instance ID, and OnExit restores them from the same
 * collider array.
 */
using HutongGames.PlayMaker;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace ZalveLor {
	public class ProjectileGhost : PlayerStateAction
	{
		public override void OnEnter()
		{
			this.lastLayer = base.Owner.layer;
			base.Owner.layer = Layers.Ghost;
			this.colliders = this.playerCtrl.GetComponents<Collider>();
			// Only stance colliders whose object has a StanceCtrl join the player's own colliders.
			StancesCtrl componentInChildren = this.playerCtrl.GetComponentInChildren<StancesCtrl>();
			if (componentInChildren != null)
			{
				List<Collider> list = this.colliders.ToList<Collider>();
				list.AddRange(from c in componentInChildren.GetComponentsInChildren<Collider>()
				where c.GetComponent<StanceCtrl>() != null
				select c);
				this.colliders = list.ToArray();
			}
			// Both lookups are filled before any collider changes; a collider listed twice would
			// make ToDictionary throw on the duplicate key.
			this.savedMaterials = this.colliders.ToDictionary((Collider collider) => collider.GetInstanceID(), (Collider collider) => collider.material);
			this.savedLayers = this.colliders.ToDictionary((Collider collider) => collider.GetInstanceID(), (Collider collider) => collider.gameObject.layer);
			foreach (Collider collider2 in this.colliders)
			{
				collider2.sharedMaterial = (this.physicMaterial.Value as PhysicMaterial);
				collider2.gameObject.layer = Layers.Ghost;
			}
		}

		public override void OnExit()
		{
			foreach (Collider collider in this.colliders)
			{
				collider.sharedMaterial = this.savedMaterials[collider.GetInstanceID()];
				// Every collider's object gets its own old layer back.
				collider.gameObject.layer = this.savedLayers[collider.GetInstanceID()];
			}
			// Restored last because a collider on the owner itself had its layer saved after the
			// owner was already set to ghost, so this line overrides that saved value.
			base.Owner.layer = this.lastLayer;
		}

		[ObjectType(typeof(PhysicMaterial))]
		public FsmObject physicMaterial;

		private Collider[] colliders;

		private Dictionary<int, PhysicMaterial> savedMaterials;

		private Dictionary<int, int> savedLayers;

		private int lastLayer;
	}
}
