/*
 * Hands any entering object with TeleportableScript to TeleportTo, along with exitPortal and this
 * portal, then moves it onto this portal and plays the teleport sound.
 */
using UnityEngine;

public class EnterPortalScript : MonoBehaviour {
    public GameObject exitPortal;

	// Update is called once per frame
	void Update () {
	
	}

    private void OnTriggerEnter2D(Collider2D col)
    {
        GameObject go = col.gameObject;

        if (go != null && go.GetComponent<TeleportableScript>() != null) {

            go.GetComponent<TeleportableScript>().TeleportTo(exitPortal, gameObject);

            go.transform.position = transform.position;
            SFXControllerScript.GetInstance().PlayTeleport();
        }

    }
}
