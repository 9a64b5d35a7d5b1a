/*
 * Fires cannon balls on a timer once the cannon's sprite reaches the bottom of the camera view, or
 * at all times when bilboardPlayer is set. Time builds up scaled by the game speed, and when it
 * reaches cannonTime a ball is spawned at the cannon under the same parent, given a velocity along
 * the cannon's facing, and a shot sound plays. With bilboardPlayer, the cannon first turns to face
 * the object named "Player", found by a scene-wide search.
 */
using UnityEngine;

public class CannonScript : GameElementBehaviourScript
{

    //VARIABLES-----------------------------------------------

    public GameObject ballPrefab;

    public GameObject playerPrefab;

    public bool bilboardPlayer;

    public float cannonTime = 5.0f;
    public float throwIntensity = 30.0f;

    private float accumTime;

    //FUNCTIONS-----------------------------------------------

    protected override void BehaviourUpdate() {

        
       Vector2 actualPos = transform.position;
        Bounds spriteBounds = GetComponent<SpriteRenderer>().sprite.bounds;

        // The sprite's top edge (centre y plus half its scaled height) is compared with
        // -GetCameraHeight()/2, so the timer only runs once that edge is at that height or above.
        if (actualPos.y + spriteBounds.size.y * transform.localScale.y / 2  >= -(CameraRatioScript.GetCameraHeight() / 2) || bilboardPlayer)
        {
            accumTime += Time.deltaTime * InputControllerScript.maxGameSpeed;

            if (playerPrefab == null)
            {

                //Get the player

                GameObject[] gets = FindObjectsOfType(typeof(GameObject)) as GameObject[];
                foreach (GameObject go in gets)
                {
                    if (go.name == "Player")
                    {
                        playerPrefab = go;
                        break;
                    }
                }

            }

            if (bilboardPlayer && playerPrefab != null) {

                Vector3 offset = playerPrefab.transform.position - transform.position;
                Vector2 actualVelocity = new Vector2(offset.x, offset.y);
                actualVelocity.Normalize();
                transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(-actualVelocity.x, actualVelocity.y) * Mathf.Rad2Deg);

            }

            //Check the cannon time and initialize a bullet

            if (accumTime >= cannonTime)
            {
                accumTime = 0;

                if (ballPrefab != null)
                {
                    GameObject go = Object.Instantiate(ballPrefab) as GameObject;

                    go.transform.position = transform.position;
                    go.transform.SetParent(transform.parent);
                    // A z rotation of 0 gives (0, throwIntensity), straight up; 90 degrees gives
                    // (-throwIntensity, 0), to the left, which matches the facing set by the Atan2
                    // turn.
                    go.GetComponent<CannonBallScript>().velocity = new Vector2(-Mathf.Sin(transform.localRotation.eulerAngles.z * (Mathf.PI / 180.0f)) * throwIntensity, Mathf.Cos(transform.localRotation.eulerAngles.z * (Mathf.PI / 180.0f)) * throwIntensity);
                    go.GetComponent<CannonBallScript>().SetInitialVelocity();
                    go.GetComponent<CannonBallScript>().SetIntensity(throwIntensity);
                    SFXControllerScript.GetInstance().PlayShot();
                }
            }
        }
    }

}
