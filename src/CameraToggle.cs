using UnityEngine;

/// <summary>
/// Cycles the follow camera's distance through the zoomLevels presets, one step per toggle.
/// </summary>
public class CameraToggle : MonoBehaviour {

    public CamSmoothFollow carcamera;
    public float[] zoomLevels; //assign
    public int currentZoomLevel = 0; //change this if you need the camera to start at a specific zoom level

    public void Start (){
        //Finds target to follow if not set already.
        if(carcamera == null)
            carcamera = (CamSmoothFollow)FindObjectOfType(typeof(CamSmoothFollow));
        MoveCamera(currentZoomLevel);
    }

    /// <summary>
    /// zoom_level is not range-checked, so it must lie in 0..zoomLevels.Length-1 or the array index
    /// throws.
    /// </summary>
    public  void  MoveCamera (int zoom_level){
        if((carcamera == null) || (zoomLevels == null) || (zoomLevels.Length == 0)) //protects against camera not being assigned, or if the zoomLevels array is empty
            return;
        carcamera.distance = zoomLevels[zoom_level];
    }

    public  void  toggleCameraZoom (){
        if(zoomLevels == null) //protects against the zoomLevels array not being assigned
            return;
        currentZoomLevel ++; //increase level by 1

            // Wraps around: with three levels the sequence is 0, 1, 2, 0.
            if(currentZoomLevel >= zoomLevels.Length) //return to 0 if it goes past the amount of variables in levels array
        currentZoomLevel = 0;
        MoveCamera(currentZoomLevel); //read code above.
    }
}
