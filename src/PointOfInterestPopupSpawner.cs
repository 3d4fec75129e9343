using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on a point of interest marker and spawns its popup: PopupPrefab placed at the marker,
/// tagged "popup" (so OnClickClearPopups removes it), its first two texts showing the menu title
/// and the description.
/// </summary>
public class PointOfInterestPopupSpawner : MonoBehaviour
{
    const string POPUP_TAG = "popup";

    public GameObject PopupPrefab;

    private PointOfInterestData interestData;
    private GameObject popup;

    public PointOfInterestData InterestData
    {
        get { return interestData; }
    }

    public void Initialize(PointOfInterestData data)
    {
        interestData = data;
    }

    /// <summary>
    /// Spawns the popup; unless again is true, a popup of this point that is still showing is kept
    /// instead of spawning a second one.
    /// </summary>
    public void Spawn(bool again)
    {
        if (!again && popup != null)
        {
            return;
        }

        popup = Instantiate(PopupPrefab, transform.position, Quaternion.identity) as GameObject;
        popup.transform.parent = transform;
        popup.tag = POPUP_TAG;

        Text[] labels = popup.GetComponentsInChildren<Text>();
        if (labels.Length > 0) labels[0].text = interestData.MenuTitle;
        if (labels.Length > 1) labels[1].text = interestData.Description;
    }
}
