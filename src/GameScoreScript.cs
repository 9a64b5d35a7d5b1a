/*
 * Shows the current or best score as UI text that grows to maxScale when IncrementScore is called
 * and shrinks back to targetScale. The text is fully visible in the endless mode and fully
 * transparent in level mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameScoreScript : MonoBehaviour {

    public Text textComponent;
    public bool bestScoreBased;
    public float targetScale = 1.0f;
    public float maxScale = 2.0f;
    private float actualScale = 1.0f;

    public float scoreSpeedMultipChange = 0.5f;

    // Use this for initialization
    void Start () {
        textComponent = this.GetComponent<Text>();
    }

    /// <summary>
    /// Only sets the pulse size. Update shrinks it back.
    /// </summary>
    public void IncrementScore () {
        if (textComponent != null) {
            actualScale = maxScale;
        }
    }

    void Update () {
        if (!bestScoreBased) {
            textComponent.text = PlayerScript.score.ToString();
        }
        else {
            textComponent.text = PlayerScript.bestScore.ToString();
        }
        if (actualScale > targetScale) {
            // Shrinks in real time: with maxGameSpeed 40 and a multiplier of 0.5, the scale falls
            // by 20 per second, so a pulse from 2 to 1 lasts about 0.05 s.
            actualScale -= InputControllerScript.maxGameSpeed * (Time.deltaTime / Time.timeScale) * scoreSpeedMultipChange;
        }
        else {
            actualScale = targetScale;
        }
        if (textComponent != null) {
            if (GameControllerScript.gameMode == 0) {
                textComponent.color = new Color(textComponent.color.r, textComponent.color.g, textComponent.color.b, 1.0f);
            }
            else {
                textComponent.color = new Color(textComponent.color.r, textComponent.color.g, textComponent.color.b, 0.0f);
            }
        }
        this.transform.localScale = new Vector3(actualScale, actualScale, actualScale);
    }
}
