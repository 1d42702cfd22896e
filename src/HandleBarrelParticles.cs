/*
 * Declares the barrel particle kinds Drag, DragEnhanced and Explosion as an enum nested in a
 * PlayMaker state action.
 */
using UnityEngine;

public class HandleBarrelParticles : HutongGames.PlayMaker.FsmStateAction
{
    public enum EParticleType
    {
        Drag,
        DragEnhanced,
        Explosion
    }

    public override void OnEnter()
    {
       
    }
}
