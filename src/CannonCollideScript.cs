/*
 * Lets young cannon balls pass through: on contact with a ball whose activeTime is at most
 * ignoreBallTime, later contacts between the two colliders are ignored.
 */
using UnityEngine;

public class CannonCollideScript : MonoBehaviour {

    //VARIABLES-----------------------------------------------

   

    public float ignoreBallTime = 5.0f;

    //FUNCTIONS-----------------------------------------------

    private void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.GetComponent<CannonBallScript>() != null)
        {
            CannonBallScript ball = col.gameObject.GetComponent<CannonBallScript>();
            // With the default 5, a ball at activeTime 3 is ignored from then on, while one at 6
            // keeps colliding.
            if (ball.activeTime <= ignoreBallTime) {
                Physics2D.IgnoreCollision(col.gameObject.GetComponent<Collider2D>(), GetComponent<Collider2D>());
            }
        }
    }
}
