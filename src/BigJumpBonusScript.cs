/*
 * Grants a big jump to any object with PlayerScript that enters this trigger, then kills the bonus
 * and plays the bonus sound.
 */
using UnityEngine;

public class BigJumpBonusScript : MonoBehaviour {

	
    //FUNCTIONS-----------------------------------------------

    private void OnTriggerEnter2D(Collider2D col)
    {
        GameObject go = col.gameObject;
        // Nothing happens if this bonus has no GameElementScript or its dieTask flag is already
        // set.
        if (go != null && go.GetComponent<PlayerScript>() != null && GetComponent<GameElementScript>() != null && !GetComponent<GameElementScript>().dieTask)
        {
            go.GetComponent<PlayerScript>().BigJump();
            GetComponent<GameElementScript>().Die();
            SFXControllerScript.GetInstance().PlayBonus();
        }
    }
}
