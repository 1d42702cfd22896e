/*
 * Declares PauseFsm, a player state action that overrides none of its base members.
 */
using ZalveLor.Conditions;
using HutongGames.PlayMaker;
using UnityEngine;
using ZalveLor.Conditions.Generic;
using ZalveLor.Gate;
using ZalveLor.Sensors;

namespace ZalveLor {
    public class PauseFsm : PlayerStateAction { }
}
