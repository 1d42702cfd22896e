/*
 * Turns a player's sheep skins into their acid variants when the component starts. Start gives the
 * reactions FSM the acid no-arms and trunk skin names, then walks every SkeletonAnimation under
 * the player, inactive ones included, and maps each skin name through skinMap.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using HutongGames.PlayMaker;
using Spine;

public class AcidSheep : MonoBehaviour {

    const string SKIN_REGULAR = "PECORA_ACID";
    const string SKIN_NO_ARMS = "PECORA_ACID_SENZA_BRACCE";
    const string SKIN_TRUNK = "PECORA_ACID_TRONCO";
    const string SKIN_BOTTOM = "PECORA_ACID_BOTTOM";

    /// <summary>
    /// Maps plain skin names to acid ones; a name missing from the map leaves that skeleton
    /// unchanged.
    /// </summary>
    Dictionary<string, string> skinMap = new Dictionary<string, string>()
    {
        { "PECORA_INTERA", SKIN_REGULAR },
        { "PECORA_SENZA_BRACCE", SKIN_NO_ARMS },
        { "PECORA_TORNCO", SKIN_TRUNK },
        { "PECORA_BOTTOM", SKIN_BOTTOM }
    };

    PlayerController playerCtrl;


    void Start() {
        playerCtrl = GetComponent<PlayerController>();

        playerCtrl.reactionsFsm.FsmVariables.GetFsmString("SkinNoArms").Value = SKIN_NO_ARMS;
        playerCtrl.reactionsFsm.FsmVariables.GetFsmString("SkinTrunk").Value = SKIN_TRUNK;

        SkeletonAnimation[] spineCharacters = playerCtrl.GetComponentsInChildren<SkeletonAnimation>(true);

        foreach (SkeletonAnimation sa in spineCharacters)
        {
            Skeleton skeleton = sa.Skeleton;
            // A skeleton that already has a skin is switched at once; otherwise only its
            // initialSkinName is rewritten.
            if(skeleton.Skin != null) //if change once the player is spawned
            {
                if (skinMap.ContainsKey(skeleton.Skin.Name))
                    skeleton.SetSkin(skinMap[skeleton.Skin.Name]);
            }
            
            else if(skinMap.ContainsKey(sa.initialSkinName)) //if setted in the prefab
            {
                sa.initialSkinName = skinMap[sa.initialSkinName];
            }
        }
    }
}
