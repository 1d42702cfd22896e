/*
 * Timeline clip asset that declares no clip capabilities and builds no playable, so its clips feed
 * nothing into the graph.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace ZalveLor.CustomPlayables
{
    [Serializable]
    public class DialogueControlClip : PlayableAsset, ITimelineClipAsset
    {
        public ClipCaps clipCaps
	    {
		    get
		    {
			    return ClipCaps.None;
		    }
	    }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            // Returning Playable.Null adds no node for this clip.
            return Playable.Null;
        }
    }
}
