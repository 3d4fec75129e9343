using UnityEngine;

using bellebex.unity;

namespace bellebex.app
{
    /// <summary>
    /// The scene's service holder: each service is a component on this object, reached with
    /// Get&lt;T&gt;, which adds it when asked to create it.
    /// </summary>
    public class AppServices : SceneSingleton<AppServices>
    {
        public T Get<T>(bool create) where T : Component
        {
            T service = GetComponent<T>();
            if (service == null && create)
            {
                service = gameObject.AddComponent<T>();
            }
            return service;
        }
    }
}
