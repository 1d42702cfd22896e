/*
 * Sense-player condition asset that is true only while the sensed player is stunned and this
 * asset's own stunned flag is also set.
 */
using UnityEngine;
using ZalveLor.Conditions;

[CreateAssetMenu(fileName = "StunnedCondition", 
	menuName = "ZalveLor/Conditions/Sense Player/Stunned Condition")]
public class StunnedCondition : SensePlayerCondition
{
    public bool stunned;

    public override bool Check(PlayerController currPlayer, PlayerController otherPlayer)
    {
        return otherPlayer.stunned && stunned;
    }
}
