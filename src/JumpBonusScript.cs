/*
 * A pickup that, when a player's collider enters its trigger, makes that player jump, kills this
 * element and plays the bonus sound.
 */
using UnityEngine;

public class JumpBonusScript : MonoBehaviour {

    void OnTriggerEnter2D(Collider2D col) {
        GameObject jumpTarget = col.gameObject;
        if (jumpTarget != null)
            if (jumpTarget.GetComponent<PlayerScript>() != null)
                if (GetComponent<GameElementScript>() != null)
                    if (!GetComponent<GameElementScript>().dieTask) {
                        jumpTarget.GetComponent<PlayerScript>().Jump();
                        GetComponent<GameElementScript>().Die();
                        SFXControllerScript.GetInstance().PlayBonus();
                    }
    }
}
