// Stand-in for the Unity engine's UnityEngine.RequireComponent attribute, not the engine: AddComponent adds the
// required components first (also when the attribute sits on a base class).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed partial class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
