/*
 * Timeline track with no binding type that holds only InputControlClip clips.
 */
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace ZalveLor.CustomPlayables.Input
{
    [TrackColor(0.9098039f, 0.1254902f, 0.8156863f)]
    [TrackClipType(typeof(InputControlClip))]
    public class InputControlTrack : TrackAsset
    {
        
    }
}
