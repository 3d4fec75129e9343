using System;
using UnityEngine;
using UnityEngine.UI;

namespace bellebex.ui
{
    /// <summary>
    /// A modal popup: a title, a body and one UI button per popup button (ButtonSlots past the
    /// given buttons are hidden).
    /// </summary>
    public class ModalDialoguePopup : MonoBehaviour
    {
        /// <summary>
        /// A popup button: its label and the action run when it is pressed.
        /// </summary>
        public class Button
        {
            public string Label { get; private set; }
            private readonly Action _action;

            public Button(string label, Action action)
            {
                Label = label;
                _action = action;
            }

            public void Press()
            {
                if (_action != null)
                {
                    _action();
                }
            }
        }

        /// <summary>
        /// The button the device's back key presses while the popup is open.
        /// </summary>
        public class DefaultBackButton : Button
        {
            public DefaultBackButton(string label, Action action) : base(label, action) { }
        }

        public Text TitleLabel;
        public Text BodyLabel;
        public UnityEngine.UI.Button[] ButtonSlots;

        public void Show(string title, string body, Button[] buttons)
        {
            TitleLabel.text = title;
            BodyLabel.text = body;
            for (int i = 0; i < ButtonSlots.Length; i++)
            {
                ButtonSlots[i].gameObject.SetActive(i < buttons.Length);
                if (i < buttons.Length)
                {
                    Button button = buttons[i];
                    ButtonSlots[i].GetComponentInChildren<Text>().text = button.Label;
                    ButtonSlots[i].onClick.AddListener(button.Press);
                }
            }
        }
    }
}
