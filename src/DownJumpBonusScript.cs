/*
 * Triggers the player's down jump when an object with PlayerScript enters, then kills the bonus
 * and plays the bonus sound; a bonus whose dieTask is set does nothing.
 */
using UnityEngine;

public class DownJumpBonusScript : MonoBehaviour {

	
    //FUNCTIONS-----------------------------------------------

    private void OnTriggerEnter2D(Collider2D col)
    {
        GameObject go = col.gameObject;
        if (go != null && go.GetComponent<PlayerScript>() != null && GetComponent<GameElementScript>() != null && !GetComponent<GameElementScript>().dieTask)
        {
            go.GetComponent<PlayerScript>().DownJump();
            GetComponent<GameElementScript>().Die();
            SFXControllerScript.GetInstance().PlayBonus();
        }
    }
}
