using UnityEngine;

public class CameraRatioScript : MonoBehaviour {

  //VARIABLES-----------------------------------------------

    public static float targetWidth = 320.0f; //How many units must be equal with the screen width

    public Texture blackScreenTexture; //Texture to fill

    public Font sansFont;

    //FUNCTIONS-----------------------------------------------

    //Get camera height with just one line instead of many

    public static float GetCameraHeight(){

        // Width is fixed at targetWidth units and height follows the aspect, e.g. 1920x1080 gives
        // 320*1080/1920 = 180 units.
        return (Screen.height * targetWidth / Screen.width);

    }

    //Update the size of the camera (just a matter of calculations)

    private static bool changedResolution = false;

    void Start(){

        UpdateCamera();

        if (!changedResolution) {
			changedResolution = true;
        }

    }

    /// <summary>
    /// Never set false in the shown code, so the resize overlay below is not drawn.
    /// </summary>
    bool goodAspectRatio = true;

    void OnGUI(){

        GUIStyle fontStyle = new GUIStyle();
        GUIContent content = new GUIContent();

        if (!goodAspectRatio) {

            // Draws a near-black full-screen panel, stretched, under the centered resize message.
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackScreenTexture, ScaleMode.StretchToFill, false, (float)Screen.width / (float)Screen.height, new Color(20.0f / 255.0f, 20.0f / 255.0f, 20.0f / 255.0f), 0, 0);

            fontStyle.font = sansFont;
            fontStyle.normal.textColor = new Color(235.0f / 255.0f, 235.0f / 255.0f, 235.0f / 255.0f, 1.0f);
            fontStyle.fontSize = 14;
            fontStyle.alignment = TextAnchor.MiddleCenter;
            content.text = "PLEASE RESIZE OR RESTART THE GAME";
            GUI.Label(new Rect(0, 0, Screen.width, Screen.height), content, fontStyle);

        }

    }

    //Update the size of the camera (just a matter of calculations)

    void UpdateCamera(){

        Camera gameCamera = GetComponent<Camera>();
        // Orthographic size is half the visible height, e.g. 180 units tall gives 90.
        gameCamera.orthographicSize = GetCameraHeight() / 2;

    }

    //Update the size of the camera (just a matter of calculations)

    void Update(){

        Camera gameCamera = GetComponent<Camera>();

		// Recomputed every frame so a window resize or rotation keeps the width fitted.
		UpdateCamera ();
	
		// The 180 degree flip applies only when the screen is reversed and normal mode is off;
		// every other case resets to upright.
		if (GameControllerScript.screenReversed && !GameControllerScript.normalScreen) {

			transform.localEulerAngles = new Vector3(0, 0, 180.0f);

		} else {
	
			transform.localEulerAngles = new Vector3(0, 0, 0);
		}

	}
}
