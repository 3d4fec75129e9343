using UnityEngine;
using Prime31;

/// <summary>
/// The share button's content: the text to share, the optional image (a local file path) and
/// the car number of the driver shared, which the share tracking reports.
/// </summary>
public class OnPressShare : MonoBehaviour
{
    public string ShareContent;
    public string OptionalAndroidShareTexturePath;
    public string CarNumber;

    /// <summary>
    /// Hands the text and the optional image to the device's share sheet.
    /// </summary>
    public void OnClick()
    {
        EtceteraAndroid.share(ShareContent, OptionalAndroidShareTexturePath);
    }
}
