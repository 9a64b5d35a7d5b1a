using UnityEngine;

/// <summary>
/// Rescales every frame so the backdrop keeps matching the camera height if the aspect ratio
/// changes.
/// </summary>
public class BackgroundScript : MonoBehaviour
{
    //Main update procedure.
    void Update()
    {
        //Get current screen height from constant value and screen aspect ratio.
        float cameraHeight = CameraRatioScript.GetCameraHeight();
        //Resize game object to fit the current screen in game environment.
        transform.localScale = new Vector3(CameraRatioScript.targetWidth, cameraHeight, transform.localScale.z);
    }
}
