/*
 * Timeline track that binds to a DialogueConversation and accepts only DialogueControlClip clips.
 */
using UnityEngine.Timeline;

namespace ZalveLor.CustomPlayables
{
    [TrackColor(0.9098039f, 0.1254902f, 0.8156863f)]
    [TrackBindingType(typeof(DialogueConversation))]
    [TrackClipType(typeof(DialogueControlClip))]
    public class DialogueControlTrack : TrackAsset
    {
        
    }
}
