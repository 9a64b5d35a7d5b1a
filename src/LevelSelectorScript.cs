/*
 * The level select screen. Start creates numLevels buttons and reads the unlocked level count.
 * Each frame it resizes the grid to the panel, treats Escape as going back to the menu scene, and
 * unlocks an achievement once the coin counts across all buttons reach targetLevelsCoins.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelSelectorScript : MonoBehaviour {

	public int numLevels;
	public GameObject buttonPrefab;
    public static int unlockedLevels = 1;
    public int rows;
    public int cols;

    public const float targetLevelsCoins = 105f;

	// Use this for initialization
	void Start () {
        SetGridStuff();
        GameControllerScript.ReadCoinsCount();
        // Buttons are created from the highest id down, so the first child in the grid is the
        // highest level.
        for (int i = numLevels-1; i >= 0; i--) {
			GameObject button = (GameObject)GameObject.Instantiate(buttonPrefab);
			button.transform.SetParent(transform, false);
			if (button.GetComponent<LevelButtonScript>() != null)
				button.GetComponent<LevelButtonScript>().levelId = i + 1;
		}
        // At least level 1 is always unlocked, even if the saved value is missing or lower.
        unlockedLevels = Mathf.Max(GameControllerScript.ReadFileNumber("/unlockedLevel.txt"), 1);
    }

    void UpdateBackButtonStates() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            this.BackButton();
        }
    }

    void UpdateButtonNumCoins() {
        int totalCoins = 0;
        // Assumes the first numLevels children are the buttons created in Start.
        for(int i = 0; i < numLevels; i++) {
            GameObject child = transform.GetChild(i).gameObject;
            if(child.GetComponent<LevelButtonScript>() != null) {
                totalCoins += child.GetComponent<LevelButtonScript>().coinsButton;
            }
        }
        if(totalCoins >= LevelSelectorScript.targetLevelsCoins) {
            PlayGamesScript.UnlockAchievement("ACHIEVEMENT_STRIKER_ID");
        }
    }

    /// <summary>
    /// Cells are square, sized to the smaller of a share of the panel's width and a share of its
    /// height. The spacing along the longer axis takes up the difference.
    /// </summary>
    private void SetGridStuff() {
        RectTransform rectTransform = this.gameObject.GetComponent<RectTransform>();
        GridLayoutGroup grid = this.gameObject.GetComponent<GridLayoutGroup>();
        float widthCell = 0.13513513f * rectTransform.rect.width;
        float heightCell = 0.08453085f * rectTransform.rect.height;
        float minSize = Mathf.Min(widthCell, heightCell);
        float diff = Mathf.Abs(widthCell - heightCell);
        float hsSpace = 0.08108108f * rectTransform.rect.width;
        float vsSpace = 0.042265426f * rectTransform.rect.height;
        if(widthCell > heightCell) {
            // For example, a width cell of 100 and a height cell of 80 give diff 20. With cols 5,
            // the cells become 80 and the horizontal spacing grows by 20 + 20 / 4 = 25.
            hsSpace += diff + (1.0f / (this.cols -1)) * diff;
        } else {
            vsSpace += diff + (1.0f / (this.rows -1)) * diff;
        }
        grid.cellSize = new Vector2(minSize, minSize);
        grid.spacing = new Vector2(hsSpace, vsSpace);
    }

    // Update is called once per frame
    void Update () {
        // Recomputed every frame so the grid follows changes in panel size.
        SetGridStuff();
        UpdateBackButtonStates();
        UpdateButtonNumCoins();
    }

    public void BackButton() {
        SceneManager.LoadScene("MenuScene");
    }
}
