/*
 * Player state action with an empty OnEnter, so entering it has no effect.
 */
using UnityEngine;
using ZalveLor;

public class RegisterScoreOnPlayer : PlayerStateAction {

    public override void OnEnter()
    {
    }

}
