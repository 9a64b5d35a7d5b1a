using UnityEngine;

public class CannonBallScript : GameElementBehaviourScript {

    //VARIABLES-----------------------------------------------

    public float cannonBallGravityMultip = 0.1f; //Modifier factor of rigidbody2d gravity

    public float activeTime;

    private float ballIntensity = 1.0f; //Ball scale multiplicator

    public Vector2 velocity; //Ball initial velocity

    private bool firstUpdate;

    //FUNCTIONS-----------------------------------------------

    //Set ball initial velocity

    public void SetInitialVelocity()
    {

        // Scaled by the global game speed so a shot keeps pace with everything else when the game
        // speeds up or slows down.
        GetComponent<Rigidbody2D>().velocity = velocity * InputControllerScript.maxGameSpeed;

    }

    //Set intensity of ball

    public void SetIntensity(float intensity)
    {

        // Stored only; nothing here reads ballIntensity.
        ballIntensity = intensity;

    }

    //Calculations individually for each ball

    protected override void BehaviourUpdate() {

     

    }
}
