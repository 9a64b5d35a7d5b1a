using UnityEngine;

/// <summary>
/// Lets a portal move this object. The entrance snaps the object onto itself right after the
/// call, so the move to the exit happens on the next frame.
/// </summary>
public class TeleportableScript : MonoBehaviour {

    private GameObject targetPortal;

    public void TeleportTo (GameObject exitPortal, GameObject enterPortal) {
        targetPortal = exitPortal;
    }

    void Update () {
        if (targetPortal != null) {
            transform.position = targetPortal.transform.position;
            targetPortal = null;
        }
    }
}
