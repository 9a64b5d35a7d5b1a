using UnityEngine;

/// <summary>
/// Root of a section of obstacles; the level controller moves it down as the player climbs.
/// </summary>
public class SectionScript : MonoBehaviour {

    // Set once, when the player reaches the section.
    public bool activeUpdate;

    public void TranslateDown (float velocity) {
        transform.position = transform.position - new Vector3(0, velocity * Time.deltaTime * InputControllerScript.maxGameSpeed, 0);
    }

    /// <summary>
    /// Called each frame for each section. The level controller and the elements' own scripts do
    /// all the per-frame work, so a section has none of its own.
    /// </summary>
    public void CustomUpdate () {
    }
}
