/*
 * Sets this object's vertical scale to the camera height every frame, keeping its x and z scale.
 */
using UnityEngine;

public class MarginScript : MonoBehaviour {
    void Update() {
        float cameraHeight = CameraRatioScript.GetCameraHeight();
        this.transform.localScale = new Vector3(this.transform.localScale.x, cameraHeight, this.transform.localScale.z);
    }
}
