// Stand-in for the Unity engine (UnityEngine): UnityException, thrown by the texture stand-ins.
using System;

namespace UnityEngine
{
    public partial class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
