/*
 * Timeline clip asset that keeps an InputControlBehaviour template and creates a script playable
 * from it for each clip instance, with no clip capabilities such as blending or looping.
 */
using System;

using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace ZalveLor.CustomPlayables.Input
{
    [Serializable]
    public class InputControlClip : PlayableAsset, ITimelineClipAsset
    {
        [SerializeField]
        private InputControlBehaviour template = new InputControlBehaviour();

        public ClipCaps clipCaps
	    {
		    get
		    {
			    return ClipCaps.None;
		    }
	    }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            // Zero inputs make the playable a leaf, fed only by the template's serialized data.
            return ScriptPlayable<InputControlBehaviour>.Create(graph, template, 0);
        }
    }
}
