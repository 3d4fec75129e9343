using UnityEngine;

namespace bellebex.app
{
    /// <summary>
    /// Finds scene objects that GameObject.Find cannot reach because they are inactive.
    /// </summary>
    public static class Discovery
    {
        /// <summary>
        /// The scene object at hierarchy path "a/b/c", inactive ones included; "a" may sit anywhere
        /// in the hierarchy. Null when none.
        /// </summary>
        public static GameObject FindInAll(string path)
        {
            string[] parts = path.Split(new char[] { '/' }, 2);
            foreach (Transform t in Object.FindObjectsOfType<Transform>(true))
            {
                if (t.name != parts[0])
                {
                    continue;
                }
                Transform found = parts.Length > 1 ? t.Find(parts[1]) : t;
                if (found != null)
                {
                    return found.gameObject;
                }
            }
            return null;
        }
    }
}
