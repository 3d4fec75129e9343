using System.Collections.Generic;
using UnityEngine;

namespace bellebex.unity
{
    /// <summary>
    /// Keeps the opened panels as a stack: only the top one is shown. Pop destroys the top panel
    /// and shows the one under it.
    /// </summary>
    public class NavigationController : SceneSingleton<NavigationController>
    {
        private readonly Stack<GameObject> _panels = new Stack<GameObject>();

        public void Push(GameObject panel)
        {
            if (_panels.Count > 0 && _panels.Peek() != null)
            {
                _panels.Peek().SetActive(false);
            }
            _panels.Push(panel);
            panel.SetActive(true);
        }

        public void Pop()
        {
            if (_panels.Count == 0)
            {
                return;
            }
            GameObject top = _panels.Pop();
            if (top != null)
            {
                Destroy(top);
            }
            if (_panels.Count > 0 && _panels.Peek() != null)
            {
                _panels.Peek().SetActive(true);
            }
        }
    }
}
