// Stand-in for the Unity engine's UnityEngine.GameObject, not the engine: a named, tagged holder of components
// with an active state; prefab objects (EngineHost.CreatePrefab) are kept out of the scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal Transform m_Transform;
        [NonSerialized] internal bool m_ActiveSelf = true;
        [NonSerialized] internal bool m_IsPrefabRoot;
        [NonSerialized] internal bool m_Dying;

        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type type in components) AddComponent(type);
        }

        internal GameObject(string name, bool rectTransform)
        {
            this.name = name;
            m_Transform = rectTransform ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            EngineLoop.Register(this);
        }

        public Transform transform => m_Transform;

        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws a UnityException when the tag
        /// is not defined in the Tag Manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        // In the scene: not part of a prefab, not destroyed.
        internal bool InScene
        {
            get
            {
                if (m_Destroyed) return false;
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (t.m_GameObject.m_IsPrefabRoot) return false;
                return true;
            }
        }

        // Scripts on it run: active in the scene and not being destroyed.
        internal bool IsLive => !m_Dying && InScene && activeInHierarchy;

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            EngineLoop.RefreshSubtree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform))
                    ReplaceTransform(new RectTransform());
                return m_Transform;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.m_Type0 != null && !req.m_Type0.IsAbstract && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            Component component = (Component)Activator.CreateInstance(componentType, true);
            Attach(component);
            if (component is MonoBehaviour script) EngineLoop.Refresh(script);
            return component;
        }

        internal void Attach(Component component)
        {
            component.m_GameObject = this;
            m_Components.Add(component);
            if (component is MonoBehaviour script) EngineLoop.Register(script);
        }

        void ReplaceTransform(Transform replacement)
        {
            Transform old = m_Transform;
            replacement.m_GameObject = this;
            replacement.CopyLocalFrom(old);
            replacement.m_Parent = old.m_Parent;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = replacement;
            replacement.m_Children.AddRange(old.m_Children);
            foreach (Transform child in replacement.m_Children) child.m_Parent = replacement;
            m_Components[m_Components.IndexOf(old)] = replacement;
            m_Transform = replacement;
            old.m_Destroyed = true;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c) && c.IsAlive) return c;
            return null;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in m_Components)
                if (c is T t && c.IsAlive) found.Add(t);
            return found.ToArray();
        }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            Component[] all = GetComponentsInChildren(type, includeInactive);
            return all.Length > 0 ? all[0] : null;
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var found = new List<Component>();
            Collect(this, type, includeInactive, found);
            return found.ToArray();
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) => Cast<T>(GetComponentsInChildren(typeof(T), includeInactive));

        static void Collect(GameObject go, Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.m_Components)
                if (type.IsInstanceOfType(c) && c.IsAlive) found.Add(c);
            foreach (Transform child in go.m_Transform.m_Children) Collect(child.m_GameObject, type, includeInactive, found);
        }

        static T[] Cast<T>(Component[] components)
        {
            T[] result = new T[components.Length];
            for (int i = 0; i < result.Length; i++) result[i] = (T)(object)components[i];
            return result;
        }

        // Active scene objects only, like the engine.
        public static GameObject FindWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>
        /// An undefined tag simply finds nothing here, while Unity throws a UnityException for a
        /// tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var found = new List<GameObject>();
            foreach (GameObject go in EngineLoop.SceneGameObjects())
                if (go.activeInHierarchy && go.tag == tag) found.Add(go);
            return found.ToArray();
        }

        // An active scene object by name, or by path "a/b" ("/a/b": "a" is a root object).
        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject go in EngineLoop.SceneGameObjects())
            {
                if (!go.activeInHierarchy || go.name != parts[0] || (rooted && go.m_Transform.m_Parent != null)) continue;
                Transform found = parts.Length > 1 ? go.m_Transform.Find(parts[1]) : go.m_Transform;
                if (found != null && found.m_GameObject.activeInHierarchy) return found.m_GameObject;
            }
            return null;
        }
    }
}
