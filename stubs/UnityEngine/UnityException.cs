// Stand-in for the Unity engine's UnityEngine.UnityException (error raised by engine calls), not the engine.
using System;

namespace UnityEngine
{
    public partial class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
