using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the attempt number and fades it out; the count is static, so it persists across scene
/// loads until ResetAttempts is called.
/// </summary>
public class AttemptCounterScript : MonoBehaviour
{
    //Reference to Text component to display text.
    public Text textComponent;
    //Actual opacity of display text.
    public float opacity = 1;
    //Speed for opacity to decrease.
    private float disappearSpeed = 0.5f;
    //Holds amount of attempts able to be used across scripts.
    public static int attemptsCount = 0;

    //Resets amount of attempts.
    public static void ResetAttempts()
    {
        attemptsCount = 0;
    }

    //Mainstream code execution.
    void Start()
    {
        //Sets game object constraints from current game mode.
        if (GameControllerScript.gameMode == 0)
        {
            // Deactivating here does not stop the rest of Start, so the attempt is still counted
            // in this mode.
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }
        //Increments attempt counter at start.
        attemptsCount++;
        //Sets text component to current game object's.
        textComponent = GetComponent<Text>();
    }

    //Main update routine.
    void Update()
    {

        //Display the amount of attempts currently used.
        if (textComponent != null)
        {
            textComponent.text = "ATTEMPT " + attemptsCount;
            // Keeps the existing RGB and replaces only the alpha with the fading opacity.
            textComponent.color = new Color(
                textComponent.color.r,
                textComponent.color.g,
                textComponent.color.b,
                opacity);
        }
      
        //Sets the opacity of the text in the scene over time.
        //Divides by the time scale so the fade rate does not depend on the time scale.
        opacity -= Time.deltaTime / Time.timeScale * disappearSpeed;
        //Ensures opacity is only positive.
        opacity = Mathf.Max(opacity, 0.0f);
    }
}
