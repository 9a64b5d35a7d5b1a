/*
 * Shows the coin total every frame and, when dynamicScale is on, pops the text up to maxScale
 * whenever the total changes, then shrinks it back to targetScale.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinCounterScript : MonoBehaviour {

    //VARIABLES-----------------------------------------------

    public Text textComponent; //Counter text

    public static float coinCounterSpeedMultip = 0.1f;

    private int prevFrameCoins = 0;

    public bool dynamicScale;
    public float targetScale = 1.0f;
    public float maxScale = 1.5f;
    private float actualScale = 1.0f;

    //FUNCTIONS-----------------------------------------------

    // Use this for initialization
    void Start()
    {
		textComponent = GetComponent<Text>();
    }

    private void NewCoinAnnimation()
    {
        actualScale = maxScale;
    }

    // Update is called once per frame
    void Update()
    {
        if (actualScale > targetScale)
        {
            // Dividing deltaTime by timeScale gives unscaled frame time, so the shrink keeps its
            // pace when game time is slowed; from 1.5 at game speed 1 it takes 5 seconds to reach
            // 1.0.
            actualScale -= InputControllerScript.maxGameSpeed * (Time.deltaTime / Time.timeScale) * coinCounterSpeedMultip;
        }
        else
        {
            actualScale = targetScale;
        }

        if (prevFrameCoins != CoinCollideScript.numCoins && dynamicScale) {
            NewCoinAnnimation();
        }

        textComponent.text = CoinCollideScript.numCoins.ToString();
        prevFrameCoins = CoinCollideScript.numCoins;

        transform.localScale = new Vector3(actualScale, actualScale, actualScale);

	}
}
