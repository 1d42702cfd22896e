/*
 * An empty serializable playable behaviour with no per-frame logic of its own.
 */
using System;
using UnityEngine.Playables;

namespace ZalveLor.CustomPlayables
{
    [Serializable]
    public class DialogueControlBehaviour : PlayableBehaviour
    {
    }
}
