/*
 * Asset holding an ordered array of sprites that serve as animation frames.
 */
using UnityEngine;

namespace ZalveLor
{
    [CreateAssetMenu(menuName = "ZalveLor/Animation/Sprite Sequence", fileName = "NewSpriteSequence")]
    public class SpriteSequence : ScriptableObject
    {
        public Sprite[] frames;
    }
}
