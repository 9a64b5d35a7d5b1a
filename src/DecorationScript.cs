using UnityEngine;

/// <summary>
/// Spins menu decorations by velocity degrees per second, times the game speed.
/// </summary>
public class DecorationScript : MonoBehaviour {
    
    //VARIABLES-----------------------------------------------

    public float velocity = 5.0f;

    //FUNCTIONS-----------------------------------------------

    // Update is called once per frame
    void Update () {

        //Update the rotation of the decorations in the menu

        transform.localEulerAngles = new Vector3(0, 0, transform.localEulerAngles.z + Time.deltaTime * velocity * InputControllerScript.maxGameSpeed);

    }

}
