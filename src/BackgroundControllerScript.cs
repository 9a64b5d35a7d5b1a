using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spawns decorations at the top as the playfield scrolls and destroys them once they pass below
/// the screen.
/// </summary>
public class BackgroundControllerScript : MonoBehaviour
{
    //Template game object for background decor creation.
    public GameObject decorTemplate;
    //List of background decor currently in scene.
    public List<GameObject> gameObjects;
    //Holds increment for next added decor padding.
    public float accumTranslation = 0.0f;
    //Sets translation of each decor added.
    public float translationToCreate = 10;
    //Padding use to spawn decor a short distance of screen creation and destruction.
    public float createDestroyPadding = 20;
    //Flag used to simulate start time decor addition.
    public bool isSimulated = false;

    //Main overrider of algorithm procedure.
    void Start()
    {
        //Initial calculation of target amount of decor to be instanciated at once.
        //Set is simulated to true for this.
        float TARGETS = (int)CameraRatioScript.GetCameraHeight();
        // Example: a camera height of 640 gives 10 pre-fill steps; a fractional result like 10.5
        // runs 11, since i is compared against a float.
        TARGETS = TARGETS / 64.0f;
        // While set, Update spawns at random heights across the screen, so the first frame already
        // looks populated.
        isSimulated = true;
        //Loop for setting up creation of decor.
        for(int i = 0; i < TARGETS; i++)
        {
            //Execute update rotuine.
            Update();
            //Perform instant high speed vertical translation for simulation.
            TranslateDown(500, true);
        }
        //End is simulated.
        isSimulated = false;
    }
    //Main update routine.
    void Update()
    {
        //Add decor only if it has passed a certain amount of translation.
        //Used to space out examples in scene.
        if (accumTranslation >= translationToCreate)
        {
            //Reset accumulator.
            accumTranslation = 0;
            //Instanciate new GameObject with decon template as original.
            GameObject object1 = Object.Instantiate(decorTemplate);
            //Evaluates y level constraints for top of screen.
            //Simulated constraints requires randomly generated position to be in screen.
            float heightLevel = CameraRatioScript.GetCameraHeight() / 2;
            // Spreads decorations across the full target width, centred on zero.
            float xPos = Random.Range(-CameraRatioScript.targetWidth / 2, CameraRatioScript.targetWidth / 2);
            // Each simulated step adds 500 to the accumulator, so every Update after the first in
            // the pre-fill loop spawns one decoration.
            float yPos = 0;
            if (isSimulated)
            {
                yPos = Random.Range(-heightLevel, heightLevel);
            }
                else
            {
                // During normal play, decorations appear at the top edge and are lifted further by
                // the padding below.
                yPos = heightLevel;
            }
            //Add padding above the spawn level.
            yPos += createDestroyPadding;
            //Set game object's position.
            object1.transform.position = new Vector3(xPos, yPos);
            //Get random integer between being secondray and main colour to be used by decor.
            int randomColorMod = Random.Range(0, 2);
            //Set secondary colour for decor if integer is 1.
            if (randomColorMod == 1)
            {
                object1.GetComponent<SpriteRenderer>().color = new Color(132.0f / 255.0f, 268.0f / 255.0f, 488.0f / 255.0f);
            }
            //Add and assign decor script to game object.
            DecorationScript ColorScript = object1.AddComponent<DecorationScript>();
            //Set vertical velocity to random value.
            ColorScript.velocity = Random.Range(-5.0f, 5.0f);
            //Add reference to game object to list.
            gameObjects.Add(object1);
        }
        //Call remove of useless decor.
        RemoveUseless();
    }
    //Optimisation used to clear amount of excessive decor in game environment.
    void RemoveUseless()
    {
        //Get current screen bottom height bounds.
        float bottomScreenHeight = -CameraRatioScript.GetCameraHeight()/ 2;
        //List of decor to delete.
        List<GameObject> deletionList = new List<GameObject>();
        //Iterate through each object.
        foreach(GameObject e in gameObjects)
        {
            //Add to deletion list if passed bottom screen threshold.
            if(e.transform.position.y + createDestroyPadding <= bottomScreenHeight)
            {
                // Objects are only collected here, because removing from gameObjects inside its
                // own foreach would throw.
                deletionList.Add(e);
            }
        }
        //Remove each object from game environment.
        foreach(GameObject d in deletionList)
        {
            // Removing from the list first keeps TranslateDown from touching a destroyed object.
            gameObjects.Remove(d);
            // Destroy is deferred to the end of the frame.
            Object.Destroy(d);
        }
        //Clear deletion list.
        deletionList.Clear();
    }
    //Translation procedure of game objects.
    public void TranslateDown(float translation, bool simulated)
    {
        //If not simulated apply translation with respect to input game speed.
        //If simulated apply the translation directly.
        if (!simulated)
        {
            //Get increment of translation.
            accumTranslation += translation * (InputControllerScript.GetGameSpeed() / InputControllerScript.maxGameSpeed);
        } else
        {
            //Get increment of translation with no regard of game speed.
            accumTranslation += translation;
        }
        //Iterate through game object list.
        foreach (GameObject g in gameObjects)
        {
            //Get frame time.
            float deltaTime = Time.deltaTime;
            //Perform translation of each game object, translate in reverse direction to get sense of downward movement.
            g.transform.position = new Vector3(g.transform.position.x, g.transform.position.y - InputControllerScript.maxGameSpeed * deltaTime * translation);
        }
    }
}
