/*
 * Turns held input into game speed and player movement. Speed rises while any touch or movement
 * key is held during play and falls otherwise. Speed is then clamped and turned into
 * Time.timeScale and Time.fixedDeltaTime, so it drives the whole game clock.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputControllerScript : MonoBehaviour {

    /// <summary>
    /// Upper bound for the speed. Other scripts also use it as a multiplier to turn deltaTime into
    /// game-speed units.
    /// </summary>
    public static float maxGameSpeed = 40.0f;

    private static float gameSpeed;

    public GameObject player;
    public GameControllerScript gameController;

    public float gameSpeedMultiplier = 1.0f;

    private void IncrementGameSpeed() {
        if (gameController.gameState == GameControllerScript.GameState.PlayingState) {
            // Increases by gameSpeedMultiplier per real second. At multiplier 1 it takes 36 held
            // seconds to go from the play floor of 4 up to 40.
            gameSpeed += gameSpeedMultiplier * (Time.deltaTime / Time.timeScale);
        }
    }

    private void UpdateGameSpeed() {
        if (gameController.gameState == GameControllerScript.GameState.PlayingState) {
            // Any touch that has not ended or been cancelled counts as input, whichever screen
            // side it is on.
            foreach (Touch touch in InputHelper.GetTouches()) {
                if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled) {
                    IncrementGameSpeed();
                    return;
                }
            }
            if (Input.GetKey("left") || Input.GetKey("right") ||
                Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.RightControl) ||
                Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.LeftControl)) {
                IncrementGameSpeed();
                return;
            }
        }
        float multip = gameSpeedMultiplier;
        if (gameController.gameState != GameControllerScript.GameState.PlayingState) {
            // Outside play the speed falls eight times faster, so a pause stops the game quickly.
            multip *= 8;
        }
        if (gameSpeed > 0.0f) {
            gameSpeed -= multip * (Time.deltaTime / Time.timeScale);
        }
        else {
            gameSpeed = 0.0f;
        }
    }

    private void UpdatePlayer() {
        if (gameController.gameState == GameControllerScript.GameState.PlayingState) {
            PlayerScript playerScript = player.GetComponent<PlayerScript>();
            foreach (Touch touch in InputHelper.GetTouches()) {
                if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled) {
                    // Only the first live touch decides the direction: the left half of the screen
                    // moves left, the right half moves right.
                    if (touch.position.x <= Screen.width / 2.0f) {
                        playerScript.MoveLeft();
                    }
                    else {
                        playerScript.MoveRight();
                    }
                    return;
                }
            }
            // These key checks run only when there is no live touch. Left and right keys held
            // together call both moves in the same frame.
            if (Input.GetKey("right") || Input.GetKey(KeyCode.D) ||
                Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.RightControl)) {
                playerScript.MoveRight();
            }
            if (Input.GetKey("left") || Input.GetKey(KeyCode.A) ||
                Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.LeftControl)) {
                playerScript.MoveLeft();
            }
        }
    }

    public static void SetGameSpeed (float gs) {
        gameSpeed = gs;
    }

    public static float GetGameSpeed () {
        return gameSpeed;
    }

	// Update is called once per frame
	void Update () {

        UpdateGameSpeed();
        // Clamped after the change, so the speed never goes above maxGameSpeed.
        if (gameSpeed > maxGameSpeed) {
            gameSpeed = maxGameSpeed;
        }
        UpdatePlayer();
        float minGameSpeed = 0.04f;
        if (gameController.gameState == GameControllerScript.GameState.PlayingState
            || gameController.gameState == GameControllerScript.GameState.ContinueState) {
            // The floor is 4 while playing or offering a continue and 0.04 otherwise, so time
            // never stops fully even when paused.
            minGameSpeed = 4.0f;
        }
        gameSpeed = Mathf.Max(gameSpeed, minGameSpeed);

        // Example: speed 20 gives 20 / 40 × 0.25 = 0.125. The scale therefore ranges from 0.025 to
        // 0.25 in play and falls to 0.00025 when paused.
        Time.timeScale = gameSpeed / InputControllerScript.maxGameSpeed * 0.25f;
        Time.timeScale = Mathf.Min(Time.timeScale, 100);
        // Scaling the physics step with the time scale keeps physics at one step per 0.015 real
        // seconds at any speed.
        Time.fixedDeltaTime = 0.015f * Time.timeScale;
    }
}
