using System;
using System.Collections.Generic;
using UnityEngine;

namespace bellebex.unity
{
    /// <summary>
    /// Runs the most recently registered action when the device's back key is pressed. Actions of
    /// destroyed objects are dropped.
    /// </summary>
    public class SystemBackButtonController : SceneSingleton<SystemBackButtonController>
    {
        private readonly List<Action> _actions = new List<Action>();

        public void addAction(Action action)
        {
            _actions.Add(action);
        }

        /// <summary>
        /// Removes the latest registration of the action (equal delegates match); runAction also
        /// runs it once removed.
        /// </summary>
        public void removeAction(Action action, bool runAction)
        {
            int index = _actions.LastIndexOf(action);
            if (index >= 0)
            {
                _actions.RemoveAt(index);
                if (runAction)
                {
                    action();
                }
            }
        }

        void Update()
        {
            if (!Input.GetKeyDown(KeyCode.Escape))
            {
                return;
            }
            _actions.RemoveAll(a => a.Target is UnityEngine.Object && (UnityEngine.Object)a.Target == null);
            if (_actions.Count > 0)
            {
                _actions[_actions.Count - 1]();
            }
        }
    }
}
