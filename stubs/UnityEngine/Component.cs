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

        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();

        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
    }
}
