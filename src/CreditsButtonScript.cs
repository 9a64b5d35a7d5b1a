using UnityEngine;
using UnityEngine.SceneManagement;


public class CreditsButtonScript : MonoBehaviour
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
    /// The unlock is requested before the scene change, so each credits visit issues it again.
    /// </summary>
    public void Clicked()
    {
        //Unlock appropriate achievement.
        PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER");
        //Load credits scene on click.
        SceneManager.LoadScene("CreditsScene");
    }
}
