// Stand-in for the Unity engine's UnityEngine.Object (base of every engine object), not the engine:
// null-comparison of destroyed objects, Destroy at the end of the frame, Instantiate, FindObjectOfType.
using System;

namespace UnityEngine
{
    public partial class Object
    {
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] string m_Name;

        public virtual string name { get => m_Name; set => m_Name = value; }

        internal bool IsAlive => !m_Destroyed;

        // Like the engine: a destroyed object compares equal to null (through ==, != and bool).
        public static implicit operator bool(Object exists) => !(exists is null) && exists.IsAlive;

        public static bool operator ==(Object x, Object y)
        {
            if (x is null && y is null) return true;
            if (y is null) return !x.IsAlive;
            if (x is null) return !y.IsAlive;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public override bool Equals(object other)
        {
            if (other is null) return !IsAlive;
            return other is Object o && this == o;
        }

        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public override string ToString() => $"{name} ({GetType().FullName})";

        // Takes effect at the end of the current frame (or after t seconds).
        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (obj is null) return;
            EngineLoop.QueueDestroy(obj, t);
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in EngineLoop.FindSceneObjects(type)) return o;
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Cloner.Clone(original, null, true, position, rotation);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, true, null, null);

        // Keeps the local position, rotation and scale under the new parent.
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Cloner.Clone(original, null, true, position, rotation);

        // Copy of a plain (non-hierarchy) object such as a Material or Mesh.
        internal virtual Object ShallowClone() => (Object)MemberwiseClone();
    }
}
