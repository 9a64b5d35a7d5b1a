/*
 * Collects a coin when an object with PlayerScript enters its trigger: the coin is killed, the
 * bonus sound plays, and both the running total and this play's count rise by one.
 */
using UnityEngine;

public class CoinCollideScript : MonoBehaviour {

    //VARIABLES-----------------------------------------------

    //Total of coins

    public static int numCoins = 0;

    public static int coinThisPlay = 0;

    //FUNCTIONS-----------------------------------------------

    // Use this for initialization
    void Start () {
	
	}
	
    private void OnTriggerEnter2D(Collider2D col)
    {
        GameObject go = col.gameObject;
        if (go != null && go.GetComponent<PlayerScript>() != null && GetComponent<GameElementScript>() != null && !GetComponent<GameElementScript>().dieTask)
        {
            GetComponent<GameElementScript>().Die();
            numCoins++;
            coinThisPlay++;
            SFXControllerScript.GetInstance().PlayBonus();

            // While doubleCoins is set, a second coin is added to both counts, so each pickup
            // counts twice.
            if (GameControllerScript.doubleCoins) {
                numCoins++;
                coinThisPlay++;
            }
        }
    }
}
