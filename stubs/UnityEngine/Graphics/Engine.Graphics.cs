// Stand-in for the Unity engine (UnityEngine): the UnityException the graphics stand-ins throw, written
// here until the stand-in that owns it brings it (the lead drops this file then). Debug and Screen now
// come from the services stand-in.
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
