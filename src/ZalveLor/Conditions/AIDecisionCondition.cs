/*
 * Abstract ScriptableObject base whose subclasses answer a true/false test about a
 * PlayerController.
 */
using Rewired;
using UnityEngine;

namespace ZalveLor.Conditions
{
    public abstract class AIDecisionCondition : ScriptableObject
    {
        public abstract bool Check(PlayerController player);
    }
}
