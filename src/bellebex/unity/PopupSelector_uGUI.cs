using System;
using UnityEngine;
using UnityEngine.UI;

namespace bellebex.unity
{
    /// <summary>
    /// Keeps one of the buttons among its children selected. A click selects the clicked button
    /// (voluntary) when IsClickingPermitted allows it; code selects with SelectButton. Every attempt on
    /// a known button raises OnSelectionAttempted; a selection that changes raises OnSelectionChange.
    /// </summary>
    public class PopupSelector_uGUI : MonoBehaviour
    {
        /// <summary> Selected when the selector starts, if nothing is selected yet. </summary>
        public string defaultButtonName;

        public Button currentSelection { get; private set; }

        public Func<string, bool> IsClickingPermitted { get; set; }
        public Func<string, bool> IsSelectionPermitted { get; set; }

        public event Action<string, bool> OnSelectionAttempted;
        public event Action<string, bool> OnSelectionChange;

        private Button[] buttons;

        void Awake()
        {
            foreach (Button button in Buttons())
            {
                string buttonName = button.name;
                button.onClick.AddListener(delegate { OnButtonClicked(buttonName); });
            }
        }

        void Start()
        {
            if (currentSelection == null && !string.IsNullOrEmpty(defaultButtonName))
            {
                SelectButton(defaultButtonName, false, true, true, false);
            }
        }

        private Button[] Buttons()
        {
            if (buttons == null)
            {
                buttons = GetComponentsInChildren<Button>(true);
            }
            return buttons;
        }

        private void OnButtonClicked(string buttonName)
        {
            if (IsClickingPermitted != null && !IsClickingPermitted(buttonName))
            {
                return;
            }
            SelectButton(buttonName, true, true, true, false);
        }

        /// <summary>
        /// Selects the named button. voluntary: the user chose it; checkPermission: ask
        /// IsSelectionPermitted first; notify: raise OnSelectionChange; reselect: go through even when
        /// the button is already selected. Returns false only when no such button exists.
        /// </summary>
        public bool SelectButton(string buttonName, bool voluntary, bool checkPermission, bool notify, bool reselect)
        {
            Button button = null;
            foreach (Button candidate in Buttons())
            {
                if (candidate != null && candidate.name == buttonName)
                {
                    button = candidate;
                    break;
                }
            }
            if (button == null)
            {
                return false;
            }

            if (OnSelectionAttempted != null)
            {
                OnSelectionAttempted(buttonName, voluntary);
            }
            if (checkPermission && IsSelectionPermitted != null && !IsSelectionPermitted(buttonName))
            {
                return true;
            }
            if (button == currentSelection && !reselect)
            {
                return true;
            }

            currentSelection = button;
            if (notify && OnSelectionChange != null)
            {
                OnSelectionChange(buttonName, voluntary);
            }
            return true;
        }
    }
}
