/*
 * Action base whose Execute and Revert take no arguments.
 */
using UnityEngine;

namespace ZalveLor.CustomAction.GenericAction
{
    public abstract class GenericAction : CustomAction
    {
        public abstract void Execute();
        public abstract void Revert();
    }
}
