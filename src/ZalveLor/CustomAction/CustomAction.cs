/*
 * Empty ScriptableObject base shared by player-controller and generic actions.
 */
using ZalveLor.CustomAction.GenericAction;
using UnityEngine;

namespace ZalveLor.CustomAction
{
    public class CustomAction : ScriptableObject
    {
    }
}
