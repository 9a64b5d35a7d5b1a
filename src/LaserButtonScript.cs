/*
 * A button tied to a laser. Its sprite fades in as the laser's idle timer fills. A player touching
 * it while the laser is active sends the laser into its fade-out and plays the bonus sound.
 */
using UnityEngine;

public class LaserButtonScript : MonoBehaviour {

    public GameObject laserObject;
    private LaserScript laserScript;

	// Use this for initialization
	void Start () {
        // laserScript stays null if laserObject has no LaserScript, and then the button stays
        // fully opaque and ignores the player.
        laserScript = laserObject.GetComponent<LaserScript>();
	}
	
	// Update is called once per frame
	void Update () {
        float opacity = 1f;
        SpriteRenderer spriteR = GetComponent<SpriteRenderer>();
		// Outside the idle state the alpha stays at 1.
		if(laserScript != null && laserScript.Idle()) {
            // The alpha is the idle progress. For example, accumulatedTime 2.5 with idleTime 5
            // gives 0.5. The checks below clamp the value to the range 0 to 1.
            opacity = laserScript.accumulatedTime / laserScript.idleTime;
            if (opacity >= 1f)
                opacity = 1f;
            if (opacity <= 0f)
                opacity = 0f;
        }
        if(spriteR != null)
        {
            spriteR.color = new Color(spriteR.color.r, spriteR.color.g, spriteR.color.b, opacity);
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (laserScript != null)
        {
            GameObject jumpTarget = col.gameObject;
            if (jumpTarget != null)
                if (jumpTarget.GetComponent<PlayerScript>() != null)
                    if(laserScript.Active())
                    {
                        laserScript.Disappear();
                        SFXControllerScript.GetInstance().PlayBonus();
                    }
        }
    }
}
