using UnityEngine;

using bellebex.unity;

/// <summary>
/// The older audio selector (AudioSelect): remembers the selected audio button and hands the
/// permission check and the channel switch to the AudioInitializer_Common on the same object.
/// </summary>
[RequireComponent(typeof(AudioInitializer_Common))]
public class PanelSelector : MonoBehaviour
{
    public string currentlySelectedAudioButton { get; private set; }

    public bool IsSelectionPermitted(string buttonName)
    {
        return GetComponent<AudioInitializer_Common>().SelectionPermittedCheck(buttonName);
    }

    public void setSelectedAudioButton(string buttonName)
    {
        currentlySelectedAudioButton = buttonName;
    }

    public void invokeActions(string buttonName)
    {
        GetComponent<AudioInitializer_Common>().SelectionChange(buttonName);
    }
}
