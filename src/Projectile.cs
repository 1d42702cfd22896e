/*
 * While the state is active, moves the owner to the projectile layer and can swap a physic
 * material onto the player's colliders, then restores both on exit. OnEnter gathers the colliders
 * and stores the old layer and materials, and OnExit reuses that same collider array, so the two
 * run as a pair.
 */
using HutongGames.PlayMaker;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[ActionCategory("ZalveLor")]
public class Projectile : PlayerStateAction
{
    public override void OnEnter()
    {
        if (base.Owner.layer != ZalveLor.Layers.Player)
        {
            Debug.LogFormat("{0} - {1} - Trying to set Projectile layer, but the current layer is {2} instead of Default."
                , new object[]
                {
                    this.playerCtrl.name,
                    base.State.Name,
                    this.playerCtrl.gameObject.layer
                });
        }
        this.lastLayer = base.Owner.layer;
        base.Owner.layer = ZalveLor.Layers.Projectile;
        this.colliders = this.playerCtrl.GetComponents<Collider>();
        // Stance colliders are added only when their object carries a StanceCtrl, so other
        // colliders under the stances controller are left untouched.
        ZalveLor.StancesCtrl componentInChildren = this.playerCtrl.GetComponentInChildren<ZalveLor.StancesCtrl>();
        if (componentInChildren != null)
        {
            List<Collider> list = this.colliders.ToList<Collider>();
            list.AddRange(from c in componentInChildren.GetComponentsInChildren<Collider>()
            where c.GetComponent<ZalveLor.StanceCtrl>() != null
            select c);
            this.colliders = list.ToArray();
        }
        if (this.changeMaterial.Value)
        {
            // Original materials are keyed by collider instance ID so OnExit can put each one
            // back; a collider listed twice would make ToDictionary throw on the duplicate key.
            this.savedMaterials = this.colliders.ToDictionary((Collider collider) => collider.GetInstanceID(), (Collider collider) => collider.material);
            foreach (Collider collider2 in this.colliders)
            {
                collider2.sharedMaterial = (this.physicMaterial.Value as PhysicMaterial);
            }
        }
    }

    public override void OnExit()
    {
        base.Owner.layer = this.lastLayer;
        if (this.changeMaterial.Value)
        {
            foreach (Collider collider in this.colliders)
            {
                collider.sharedMaterial = this.savedMaterials[collider.GetInstanceID()];
            }
        }
    }

    [ObjectType(typeof(PhysicMaterial))]
    public FsmObject physicMaterial;

    public FsmBool changeMaterial;

    private Collider[] colliders;

    private Dictionary<int, PhysicMaterial> savedMaterials;

    private int lastLayer;
}
