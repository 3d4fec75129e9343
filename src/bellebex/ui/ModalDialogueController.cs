/*
 * Replaces any open popup with a fresh instance of PopupPrefab under this object. When one of its
 * buttons is a DefaultBackButton, that button's Press is registered with the system back key
 * handler until the popup is closed.
 */
using System;
using UnityEngine;
using bellebex.unity;

namespace bellebex.ui
{
    /// <summary>
    /// Shows one modal popup at a time, made from PopupPrefab. While it is open the back key
    /// presses its DefaultBackButton.
    /// </summary>
    public class ModalDialogueController : SceneSingleton<ModalDialogueController>
    {
        public ModalDialoguePopup PopupPrefab;

        private ModalDialoguePopup _activePopup;
        private Action _backAction;

        public void ShowPopup(string title, string body, ModalDialoguePopup.Button[] buttons)
        {
            // Closing first keeps one popup and at most one registered back action; without it the
            // old back action would stay registered.
            CloseActivePopup();
            _activePopup = (ModalDialoguePopup)Instantiate(PopupPrefab, transform);
            _activePopup.Show(title, body, buttons);

            foreach (ModalDialoguePopup.Button button in buttons)
            {
                if (button is ModalDialoguePopup.DefaultBackButton && SystemBackButtonController.Instance != null)
                {
                    // Kept so CloseActivePopup can remove the same action; only the first
                    // DefaultBackButton is used.
                    _backAction = button.Press;
                    SystemBackButtonController.Instance.addAction(_backAction);
                    break;
                }
            }
        }

        public void CloseActivePopup()
        {
            if (_backAction != null && SystemBackButtonController.Instance != null)
            {
                SystemBackButtonController.Instance.removeAction(_backAction, false);
            }
            _backAction = null;
            if (_activePopup != null)
            {
                Destroy(_activePopup.gameObject);
            }
            _activePopup = null;
        }
    }
}
