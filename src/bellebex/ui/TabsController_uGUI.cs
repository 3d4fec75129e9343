using System;
using UnityEngine;
using UnityEngine.UI;

namespace bellebex.ui
{
    /// <summary>
    /// Tabs of a panel: turning one tab's toggle on shows its content and turns the other tabs off.
    /// Each content starts shown only when its toggle is on.
    /// </summary>
    public class TabsController_uGUI : MonoBehaviour
    {
        [Serializable]
        public class TabButton
        {
            public Toggle toggle;
            public GameObject content;
        }

        public TabButton[] TabButtons;

        void Awake()
        {
            foreach (TabButton tab in TabButtons)
            {
                if (tab == null)
                    continue;
                TabButton current = tab;
                if (tab.content != null)
                {
                    tab.content.SetActive(tab.toggle.isOn);
                }
                tab.toggle.onValueChanged.AddListener(isOn => OnTabToggled(current, isOn));
            }
        }

        private void OnTabToggled(TabButton tab, bool isOn)
        {
            if (tab.content != null)
            {
                tab.content.SetActive(isOn);
            }
            if (!isOn)
                return;
            foreach (TabButton other in TabButtons)
            {
                if (other != null && other != tab)
                {
                    other.toggle.isOn = false;
                }
            }
        }
    }
}
