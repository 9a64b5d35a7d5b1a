using UnityEngine;

/// <summary>
/// Bee that steers straight at the object named "Player", with speed scaled by the global game
/// speed.
/// </summary>
public class BeeScript : GameElementBehaviourScript
{
    
    //VARIABLES-----------------------------------------------

  

    public float beeSpeed = 10.0f; //Speed of bee

   public GameObject player;

    //FUNCTIONS-----------------------------------------------

    // Use this for initialization
    protected override void BehaviourStart()
    {
     
    }

    // Update is called once per frame
    protected override void BehaviourUpdate()
    {
        //Finds the player if it hasn't found it
        if (player == null)
        {
            // Search by name runs every frame until a match is found, so a scene with no "Player"
            // keeps paying for a full scan.
            GameObject[] gets = FindObjectsOfType(typeof(GameObject)) as GameObject[];
            foreach (GameObject go in gets)
            {
                if (go.name == "Player")
                {
                    player = go;
                    break;
                }
            }
        }
        else
        {
            //Rotate the object in the direction it is moving

            Vector3 offset = player.transform.position - transform.position;
            Vector2 actualVelocity = new Vector2(offset.x, offset.y);
            actualVelocity.Normalize();
            // Atan2(-x, y) gives the angle from the up axis, so the sprite's top faces the player;
            // a zero offset yields angle 0.
            transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(-actualVelocity.x, actualVelocity.y) * Mathf.Rad2Deg);
            actualVelocity *= beeSpeed * InputControllerScript.maxGameSpeed;

            //Modify speed according to direction with a rigidbody2d

            if (GetComponent<Rigidbody2D>() != null)
            {
                // Velocity is set, not added, so the bee turns instantly each frame; without a
                // Rigidbody2D it only rotates.
                GetComponent<Rigidbody2D>().velocity = actualVelocity;
            }
        }

      

    }

}
