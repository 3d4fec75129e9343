/*
 * Keeps a join button disabled until race data is flowing, but only when configuration asks to
 * wait for data. A coroutine rechecks the connection every frame and switches the button's
 * interactable state, the join controller's press flag and its child graphics' tint together.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using bellebex.app;
using bellebex.ui;
using bellebex.unity;
using BelleBex.Config;

[RequireComponent(typeof(Button))]
public class EnableOnValidConnection_uGUI : MonoBehaviour
{
    public JoinButtonController joinButton;
    public Button buttonObject;
    private Button _button;
    public float maxDataInterval = 2.5f;

    private void Start()
    {
        _button = GetComponent<Button>();
        if (RVConfig.Instance.WaitForData)
        {
            enableButton(false);
            StartCoroutine(CheckForValidConnection());
        }
        else
        {
            enableButton(true);
        }
    }

    private IEnumerator CheckForValidConnection()
    {
        RaceDataConnectionState connection_state = AppServices.Instance.Get<RaceDataConnectionState>(true);

        while (true)
        {
            // Needs both a live connection and recent data within maxDataInterval; the button is
            // touched only when this result differs from its current interactable state.
            bool shouldBeEnabled = (connection_state.IsConnected &&
                              connection_state.dataManager.IsConnectionAlive(maxDataInterval));
            if (buttonObject.interactable != shouldBeEnabled)
            {
                enableButton(shouldBeEnabled);
            }
            yield return null;
        }
    }

    private void enableButton(bool enable)
    {
        buttonObject.interactable = enable;
        joinButton.PressEnabled = enable;
        Graphic[] graphics = buttonObject.GetComponentsInChildren<Graphic>();
        foreach (Graphic c in graphics)
        {
            // The tint comes from the Button on this object, which may not be buttonObject.
            c.color = (enable) ? _button.colors.normalColor : _button.colors.disabledColor;
        }
    }
}
