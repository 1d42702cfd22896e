/*
 * Abstract ScriptableObject base for true/false tests on a pair of GameObjects.
 */
using Rewired;
using UnityEngine;

namespace ZalveLor.Conditions
{
    public abstract class GameObjectCondition : ScriptableObject
    {
        public abstract bool Check(GameObject currObject, GameObject otherObject);
    }
}
