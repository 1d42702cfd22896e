// Stand-in for UnityEngine.Serialization, UnityEngine.Experimental.UIElements, UnityEngine.Assertions, UnityEngine.Animations and UnityEngine.UI.Effects:
// FormerlySerializedAs, the UIElements Image that one field holds, and the smallest type that makes each imported-but-unused namespace exist.
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}

namespace UnityEngine.Experimental.UIElements
{
    public class Image
    {
    }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage) : base(message + " " + userMessage)
        {
        }
    }
}

namespace UnityEngine.Animations
{
    public enum Axis
    {
        None = 0,
        X = 1,
        Y = 2,
        Z = 4
    }
}

namespace UnityEngine.UI.Effects
{
    public enum EffectPlaceholder
    {
    }
}
