using UnityEngine;

namespace bellebex.unity
{
    /// <summary>
    /// Gives the one instance of a scene component; found again once the old one is destroyed.
    /// </summary>
    public class SceneSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T s_instance;

        public static T Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = (T)FindObjectOfType(typeof(T));
                }
                return s_instance;
            }
        }
    }
}
