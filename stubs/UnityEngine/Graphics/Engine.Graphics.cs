// Stand-in for the Unity engine (UnityEngine): UnityException, which the graphics stand-ins
// call, written here until the stand-in that owns it brings it (the lead drops this file then).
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
