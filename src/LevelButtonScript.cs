/*
 * A button on the level select screen for one levelId. Start loads that level's saved coin count.
 * Each frame the button shows the level number, and if the level is unlocked it shows only its
 * Text children and can be pressed. If the level is locked, it shows its other children and cannot
 * be pressed. Only the highest unlocked level keeps its ScaleButtonScript running. Pressing the
 * button starts that level.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButtonScript : MonoBehaviour {

    /// <summary>
    /// Set by LevelSelectorScript right after the button is created, so the default of 1 is
    /// replaced before Start reads it.
    /// </summary>
    public int levelId = 1;
    private bool levelActive;
    public int coinsButton;

	// Use this for initialization
	void Start () {
        levelActive = false;
        // Taking the max with 0 stops a negative read value from lowering the coin total that
        // LevelSelectorScript adds up.
        coinsButton = Mathf.Max(GameControllerScript.ReadFileNumber(levelId.ToString() + ".txt"), 0);
    }

    void UpdateDisplayLevel() {
        for (int i = 0; i < transform.childCount; i++) {
            GameObject child = transform.GetChild(i).gameObject;
            if(child.GetComponent<Text>() != null) {
                child.GetComponent<Text>().text = levelId.ToString();
            }
            // Every child gets the same test, so levelActive ends up as the unlocked state of this
            // level.
            if (levelId <= LevelSelectorScript.unlockedLevels) {
                levelActive = true;
                if (child.GetComponent<Text>() != null) {
                    child.SetActive(true);
                }
                else
                    child.SetActive(false);
            }
            else {
                levelActive = false;
                if (child.GetComponent<Text>() != null)
                    child.SetActive(false);
                else
                    child.SetActive(true);
            }
        }
    }

    void UpdatePressable() {
        if (this.GetComponent<Button>() != null) {
            this.GetComponent<Button>().interactable = levelActive;
        }
    }

    void UpdateScaleModif() {
        if(this.GetComponent<ScaleButtonScript>() != null) {
            // Only the newest unlocked level gets the ScaleButtonScript effect.
            if (this.levelId == LevelSelectorScript.unlockedLevels)
                this.GetComponent<ScaleButtonScript>().enabled = true;
            else
                this.GetComponent<ScaleButtonScript>().enabled = false;
        }
    }
	
	// Update is called once per frame
	void Update () {
        // The state is rebuilt every frame, so the buttons follow changes to
        // LevelSelectorScript.unlockedLevels without any other signal.
        UpdateDisplayLevel();
        UpdatePressable();
        UpdateScaleModif();
    }

    public void ButtonPressed()
    {
        // MenuControllerScript.Play uses gameMode 0. A level id n makes LevelControllerScript
        // build levelSections[n - 1] just once.
        GameControllerScript.gameMode = levelId;
        GameControllerScript.RestartGame();
    }
}
