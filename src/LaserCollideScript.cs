/*
 * Handles a player touching a laser element. If the element is damaging and no immunity is set,
 * the player dies. If immunity is set, the laser element is killed instead, whether or not it is
 * damaging.
 */
using UnityEngine;

public class LaserCollideScript : MonoBehaviour {

    void OnTriggerEnter2D(Collider2D col) {
        GameObject jumpTarget = col.gameObject;
        if(jumpTarget != null)
            if(jumpTarget.GetComponent<PlayerScript>() != null)
                if (GetComponent<GameElementScript>() != null) {
                    if (GetComponent<GameElementScript>().damage) {
                        if (!GameControllerScript.gotImmunity)
                            jumpTarget.GetComponent<PlayerScript>().Die();
                        else
                            GetComponent<GameElementScript>().Die();
                    }
                    // With immunity, any player contact kills the element, even when its damage
                    // flag is off.
                    if (GameControllerScript.gotImmunity)
                        GetComponent<GameElementScript>().Die();
                }
    }
}
