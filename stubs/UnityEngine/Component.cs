// Stand-in for the Unity engine's UnityEngine.Component, not the engine: something attached to a GameObject.
using System;

namespace UnityEngine
{
    public partial class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;

        public Transform transform => m_GameObject?.m_Transform;

        public override string name
        {
            get => m_GameObject?.name;
            set { if (m_GameObject != null) m_GameObject.name = value; }
        }

        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();

        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();

        public Component GetComponentInChildren(Type type, bool includeInactive = false) =>
            m_GameObject.GetComponentInChildren(type, includeInactive);

        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();

        public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) =>
            m_GameObject.GetComponentsInChildren(type, includeInactive);

        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
    }
}
