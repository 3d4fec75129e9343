using UnityEngine;

namespace bellebex.unity
{
    public static class HierarchyUtil
    {
        /// <summary>
        /// The names from the root down to the transform, joined with '/' (for log lines).
        /// </summary>
        public static string Path(Transform t)
        {
            string path = t.name;
            for (Transform parent = t.parent; parent != null; parent = parent.parent)
            {
                path = parent.name + "/" + path;
            }
            return path;
        }
    }
}
