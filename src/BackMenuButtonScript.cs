using UnityEngine;
using UnityEngine.SceneManagement;


public class BackMenuButtonScript : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    /// <summary>
    /// Public and parameterless so a UI button's click event can call it.
    /// </summary>
    public void Clicked()
    {
        //Load menu scene on button click.
        SceneManager.LoadScene("MenuScene");
    }
}
