/*
 * Serializable playable behaviour holding the InputEntry array, filled in through the template of
 * each InputControlClip.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;

namespace ZalveLor.CustomPlayables.Input
{
    [Serializable]
    public class InputControlBehaviour : PlayableBehaviour
    {
        public InputEntry[] inputsRequired;
		
        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            
        }
    }
}
