/*
 * Makes a coin pulse by setting its uniform scale each update to targetScale plus scaleDeviation
 * times the sine of accumulated game time.
 */
using UnityEngine;

public class CoinScript : GameElementBehaviourScript {

    //VARIABLES-----------------------------------------------

    public float targetScale = 12.0f;
    public float scaleDeviation = 3.0f;

    private float accumTime = 0;

    //FUNCTIONS-----------------------------------------------


    //Calculations for scaling behaviour

    void ScaleFunc() {
        // With the defaults, the scale swings between 9 and 15, one full cycle per 2π of
        // accumulated time.
        float newScale = targetScale + Mathf.Sin(accumTime) * scaleDeviation;
        transform.localScale = new Vector3(newScale, newScale, newScale);
    }

    //Update coins indivitually

    protected override void BehaviourUpdate()
	{
		ScaleFunc ();
		accumTime += Time.deltaTime * InputControllerScript.maxGameSpeed;

    }
}
