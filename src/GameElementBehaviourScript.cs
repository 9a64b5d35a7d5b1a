/*
 * Base class for element behaviours. Subclasses override BehaviourStart and BehaviourUpdate, which
 * run only while the GameElementScript on the same object has activeUpdate set; Start checks this
 * once and Update checks it every frame.
 */
using UnityEngine;

public class GameElementBehaviourScript : MonoBehaviour {

    // Use this for initialization
	void Start () {
        if (this.GetComponent<GameElementScript>() != null &&
		    this.GetComponent<GameElementScript>().activeUpdate) {

            BehaviourStart();
        }
	}

    protected virtual void BehaviourStart() {}

    // Update is called once per frame
    void Update () {
        if (this.GetComponent<GameElementScript>() != null &&
            this.GetComponent<GameElementScript>().activeUpdate) {

            BehaviourUpdate();
        }
    }

    protected virtual void BehaviourUpdate() {}
}
