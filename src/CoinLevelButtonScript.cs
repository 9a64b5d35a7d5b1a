/*
 * Shows a full or empty coin sprite depending on the coinsButton value of the LevelButtonScript on
 * this object's grandparent.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinLevelButtonScript : MonoBehaviour {

    //VARIABLES-----------------------------------------------

    public Sprite emptyTexture;

    public Sprite fullTexture;

    public int minValue = 1;

    // Use this for initialization
    void Start()
    {

    }

	// Update is called once per frame
	void Update () {
	

        if (transform.parent != null) {

            Transform p = transform.parent;
            if (p.parent != null) {

                // If the parent, grandparent or LevelButtonScript is missing, the sprite is left
                // unchanged.
                Transform actualLevelButton = p.parent;

                if (actualLevelButton.GetComponent<LevelButtonScript>() != null) {

                    // With minValue 2, a coinsButton of 1 shows the empty sprite, and 2 or 3 shows
                    // the full one.
                    if (actualLevelButton.GetComponent<LevelButtonScript>().coinsButton >= minValue) {
                        GetComponent<Image>().sprite = fullTexture;
                    }
                    else{
                        GetComponent<Image>().sprite = emptyTexture;
                    }

                }

            }

        }

	}
}
