/*
 * On entry, finds a SoundtrackManager in the scene and asks it to play the track with the given
 * id.
 */
using UnityEngine;

namespace ZalveLor
{
    public class PlaySoundtrack : HutongGames.PlayMaker.FsmStateAction
    {
        public HutongGames.PlayMaker.FsmString id;

        public override void OnEnter()
        {
            var track = Object.FindObjectOfType<SoundtrackManager>();
            
            track.PlayTrack(id.Value);
        }
    }
}
