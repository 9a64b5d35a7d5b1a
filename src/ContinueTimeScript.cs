using UnityEngine;
using UnityEngine.UI;

public class ContinueTimeScript : MonoBehaviour {

    

    private Text textComponent;

	// Use this for initialization
	void Start () {

        textComponent = GetComponent<Text>();

	}
	
	// Update is called once per frame
	void Update () {

        if (textComponent != null)
        {

            // Shows the countdown rounded up and clamped to 1..5, e.g. 2.3 seconds shows 3.
            textComponent.text =  Mathf.Clamp((int) (GameControllerScript.continueTime) + 1, 1, 5).ToString();

        }

	}
}
