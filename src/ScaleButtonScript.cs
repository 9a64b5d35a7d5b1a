using UnityEngine;

/// <summary>
/// Pulses its object's scale while enabled.
/// </summary>
public class ScaleButtonScript : MonoBehaviour {

    public float targetScale = 1.0f;
    public float scaleDeviation = 0.1f;
    public float scaleSpeed = 5.0f;

    private float accumTime = 0;

    void Update () {
        float newScale = targetScale + Mathf.Sin(accumTime) * scaleDeviation;
        transform.localScale = new Vector3(newScale, newScale, newScale);
        // Real time, since the menus run at a tiny timeScale.
        accumTime += Time.deltaTime / Time.timeScale * scaleSpeed;
    }
}
