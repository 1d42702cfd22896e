/*
 * Declares a state action class in the ZalveLor namespace that adds no members to FsmStateAction.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
  public class SteamUnlockAchievement : FsmStateAction
  {
  }
}
