/*
 * Asset types for a player character. A definition pairs Spine skeleton data with state
 * definitions. Each state definition holds one FSM template for actions and one for reactions.
 */
using ZalveLor;
using UnityEngine;
using Spine.Unity;

namespace ZalveLor
{
    [CreateAssetMenu(fileName = "CharacterDefinition", menuName = "ZalveLor/Player/CharacterDefinition")]
    public class CharacterDefinition : ScriptableObject
    {
        public SkeletonDataAsset skeletonData;
        public CharacterStateDefinition[] stateDefinitions;
    }

    [CreateAssetMenu(fileName = "CharacterStateDefinition", menuName = "ZalveLor/Player/CharacterStateDefinition")]
    public class CharacterStateDefinition : ScriptableObject
    {
        public FsmTemplate actionsFsmTemplate;
        public FsmTemplate reactionsFsmTemplate;
    }
}
