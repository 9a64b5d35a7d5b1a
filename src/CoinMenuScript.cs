/*
 * Each frame, shows the full image and enables the ScaleButtonScript when this play's coin count
 * reaches atLeastValue; otherwise shows the empty image and disables it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinMenuScript : MonoBehaviour {

    //VARIABLES-----------------------------------------------

    public Sprite emptyImage;
    public Sprite fullImage;

    public int atLeastValue = 1;


    //FUNCTIONS-----------------------------------------------

    // Use this for initialization
    void Start()
    {
    
    }

    // Update is called once per frame
    void Update()
    {

        // Nothing changes unless both an Image and a ScaleButtonScript are on this object.
        if (GetComponent<Image>() != null && GetComponent<ScaleButtonScript>() != null)
        {

            if (CoinCollideScript.coinThisPlay >= atLeastValue)
            {
                GetComponent<Image>().sprite = fullImage;
                GetComponent<ScaleButtonScript>().enabled = true;
            }
            else
            {
                GetComponent<Image>().sprite = emptyImage;
                GetComponent<ScaleButtonScript>().enabled = false; ;
            }
        }

    }
}
