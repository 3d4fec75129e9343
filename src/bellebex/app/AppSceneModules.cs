using UnityEngine;
using bellebex.unity;

namespace bellebex.app
{
    /// <summary>
    /// Switches the app between its scene modules. Each module is a component on its own child
    /// object; changing to a module creates it, and unless additive, destroys the current one.
    /// </summary>
    public class AppSceneModules : SceneSingleton<AppSceneModules>
    {
        private MonoBehaviour _current;

        public void ChangeToScene<T>(bool additive) where T : MonoBehaviour
        {
            if (_current is T)
                return;
            if (!additive && _current != null)
            {
                Destroy(_current.gameObject);
            }
            GameObject module = new GameObject(typeof(T).Name);
            module.transform.SetParent(transform);
            _current = module.AddComponent<T>();
        }
    }
}
