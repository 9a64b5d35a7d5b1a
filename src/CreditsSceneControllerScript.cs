using UnityEngine;
using UnityEngine.SceneManagement;

public class CreditsSceneControllerScript : MonoBehaviour 
{
	
	//Use this for initialization
	void Start () 
	{
        // Loads the saved total so coin displays in this scene are current.
        GameControllerScript.ReadCoinsCount();
	}

	//Update back button

	void UpdateBackButton()
	{
        
        // Escape is also the Android back key.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene("MenuScene");
        }
	}

	//Update the scene

	void Update () 
	{
		UpdateBackButton ();	
	}
}
