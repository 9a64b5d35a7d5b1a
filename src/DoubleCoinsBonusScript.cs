/*
 * When an object with PlayerScript enters, kills the bonus, plays the bonus sound, and turns on
 * doubleCoins with doubleCoinsSeconds set to doubleCoinsTime; CoinCollideScript reads doubleCoins
 * to count coins twice.
 */
using UnityEngine;

public class DoubleCoinsBonusScript : MonoBehaviour {
    public float doubleCoinsTime = 30.0f;
    private void OnTriggerEnter2D(Collider2D col)
    {
        GameObject go = col.gameObject;
        if (go != null && go.GetComponent<PlayerScript>() != null && GetComponent<GameElementScript>() != null && !GetComponent<GameElementScript>().dieTask)
        {
            GetComponent<GameElementScript>().Die();
            GameControllerScript.doubleCoinsSeconds = doubleCoinsTime;
            GameControllerScript.doubleCoins = true;
            SFXControllerScript.GetInstance().PlayBonus();
        }
    }
}
