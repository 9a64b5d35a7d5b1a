/*
 * When the player enters its trigger, the bonus plays a sound, starts dying and grants
 * immunityBonusTime units of immunity. GameControllerScript counts those units down.
 */
using UnityEngine;

public class ImmunityBonusScript : MonoBehaviour {

    public float immunityBonusTime = 30;

    void OnTriggerEnter2D(Collider2D col) {
        GameObject otherObject = col.gameObject;
        // If we are colliding with the player,
        if (otherObject != null && otherObject.GetComponent<PlayerScript>() != null &&
            this.GetComponent<GameElementScript>() != null && !this.GetComponent<GameElementScript>().dieTask) {
            SFXControllerScript.GetInstance().PlayBonus();
            this.GetComponent<GameElementScript>().Die();
            GameControllerScript.immunitySeconds = immunityBonusTime;
            GameControllerScript.gotImmunity = true;

        }
    }
}
