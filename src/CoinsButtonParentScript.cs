/*
 * Every frame, shows the first child only while the ad placement named by CoinsButtonScript.adId
 * is ready, and hides it otherwise.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class CoinsButtonParentScript : MonoBehaviour {

	// Update is called once per frame
	void Update () {
	
        bool ready = false;


        ready = Advertisement.IsReady(CoinsButtonScript.adId);

        

        if (ready) {

            transform.GetChild(0).gameObject.SetActive(true);

        } else {

            transform.GetChild(0).gameObject.SetActive(false);
        }
	
	}
}
