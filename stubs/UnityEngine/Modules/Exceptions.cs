// Stand-in for UnityEngine.MissingReferenceException and MissingComponentException (Unity engine): the exceptions for a destroyed object and a missing component.
using System;

namespace UnityEngine
{
    public class MissingReferenceException : SystemException
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }

    public class MissingComponentException : SystemException
    {
        public MissingComponentException(string message) : base(message)
        {
        }
    }
}
