/*
 * Moves an element back and forth along directonVector at a speed scaled by game speed. Without
 * isTrigger it always moves; with isTrigger it moves only while the element's playerTouched is
 * set. screenVector holds the offset from the starting point.
 */
using UnityEngine;

public class MovePlatformScript : GameElementBehaviourScript {

    public Vector2 directonVector;
    public float speed = 10f;
    public bool isTrigger = false;

    private Vector2 screenVector = new Vector2(0f, 0f);

    private bool forward = true;

	protected override void BehaviourUpdate () {
        if (this.isTrigger) {
            if (GetComponent<GameElementScript>() != null && GetComponent<GameElementScript>().playerTouched) {
                this.MoveFunc();
            }
        }
        else {
            this.MoveFunc();
        }
	}

    void MoveFunc() {
        Vector2 normDif = this.directonVector;
        // Only the direction is used. The length of directonVector sets how far the element
        // travels.
        normDif.Normalize();
        Vector2 toAdd = normDif * this.speed * Time.deltaTime * InputControllerScript.maxGameSpeed;
        if (forward) {
            // The element turns back once the offset is longer than the vector, so it overshoots
            // by up to one step. On the way back it turns again once the offset is more than one
            // vector length from the far end, which is just past the start.
            if (screenVector.magnitude > this.directonVector.magnitude) {
                this.forward = false;
            }
        }
        else {
            toAdd = -toAdd;
            if ((this.directonVector - screenVector).magnitude > this.directonVector.magnitude) {
                this.forward = true;
            }
        }
        this.screenVector += toAdd;
        this.transform.position = this.transform.position + new Vector3(toAdd.x, toAdd.y, 0f);
    }
}
