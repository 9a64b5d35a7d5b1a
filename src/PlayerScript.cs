using UnityEngine;

/// <summary>
/// The ball the player steers. It keeps its height while its climb scrolls the sections and the
/// background down; the climb raises the score, and contacts with elements may kill it.
/// </summary>
public class PlayerScript : MonoBehaviour {

    public static int score = 0;
    public static int bestScore = 0;

    public GameControllerScript gameController;
    public LevelControllerScript levelController;
    public BackgroundControllerScript backgroundController;
    public GameScoreScript gameScore;

    /// <summary>
    /// How far below the screen's bottom an element's top may go before the level controller
    /// removes it.
    /// </summary>
    public float targetPlayerHeight = 20.0f;

    // Units per game-speed unit, at the elements' pace: a bee or a platform moves 10.
    public float climbVelocity = 10.0f;
    public float moveVelocity = 15.0f;
    public float jumpVelocity = 20.0f;
    public float bigJumpMultiplier = 2.0f;
    // How fast a jump falls back to the normal climb.
    public float jumpFallVelocity = 10.0f;
    // Climb needed for each point of score.
    public float scoreHeight = 50.0f;

    private float jumpExtraVelocity = 0.0f;
    private float climbedHeight = 0.0f;
    private bool dead = false;

    void Start () {
        // Read here, before the end of a game writes it back.
        GameControllerScript.ReadBestScore();
    }

    public bool IsDead () {
        return dead;
    }

    public void Die () {
        dead = true;
    }

    //Steering, scaled like every other movement, within the target width.

    public void MoveLeft () {
        Move(-1.0f);
    }

    public void MoveRight () {
        Move(1.0f);
    }

    void Move (float direction) {
        float halfWidth = CameraRatioScript.targetWidth / 2;
        float x = transform.position.x + direction * moveVelocity * Time.deltaTime * InputControllerScript.maxGameSpeed;
        transform.position = new Vector3(Mathf.Clamp(x, -halfWidth, halfWidth), transform.position.y, transform.position.z);
    }

    //Jumps add to the climb and fall back to it; the down jump climbs the other way.

    public void Jump () {
        AddJump(1.0f);
    }

    public void BigJump () {
        AddJump(bigJumpMultiplier);
    }

    public void DownJump () {
        AddJump(-1.0f);
    }

    void AddJump (float size) {
        jumpExtraVelocity = jumpVelocity * size;
    }

    /// <summary>
    /// Moves the world down by the climb, then counts a point for each scoreHeight climbed.
    /// </summary>
    void Climb () {
        float velocity = climbVelocity + jumpExtraVelocity;
        levelController.TranslateSections(velocity);
        backgroundController.TranslateDown(velocity, false);

        float fall = jumpFallVelocity * Time.deltaTime * InputControllerScript.maxGameSpeed;
        if (jumpExtraVelocity > 0.0f) {
            jumpExtraVelocity = Mathf.Max(jumpExtraVelocity - fall, 0.0f);
        }
        else {
            jumpExtraVelocity = Mathf.Min(jumpExtraVelocity + fall, 0.0f);
        }

        climbedHeight += velocity * Time.deltaTime * InputControllerScript.maxGameSpeed;
        while (climbedHeight >= scoreHeight) {
            climbedHeight -= scoreHeight;
            score++;
            if (gameScore != null) {
                gameScore.IncrementScore();
            }
            if (GameControllerScript.gameMode == 0 && score > bestScore) {
                bestScore = score;
            }
        }
    }

    /// <summary>
    /// A level is completed once the player is above the top of its section.
    /// </summary>
    void UpdateLevelCompleted () {
        if (GameControllerScript.gameMode != 0 && levelController.oneLevelGen) {
            Transform section = LevelControllerScript.GetLastSectionTransform();
            float sectionTop = float.MinValue;
            for (int i = 0; i < section.childCount; i++) {
                GameElementScript element = section.GetChild(i).GetComponent<GameElementScript>();
                if (element != null) {
                    sectionTop = Mathf.Max(sectionTop, element.GetObjectTop());
                }
            }
            if (sectionTop < transform.position.y) {
                gameController.CompletedLevel();
            }
        }
    }

    void Update () {
        if (!dead && gameController.gameState == GameControllerScript.GameState.PlayingState) {
            Climb();
            UpdateLevelCompleted();
        }
    }

    /// <summary>
    /// Marks the element touched. A damaging element kills the player, unless the player is
    /// immune; then the element dies instead.
    /// </summary>
    void TouchElement (GameObject other) {
        GameElementScript element = other.GetComponent<GameElementScript>();
        if (element != null && !dead) {
            element.playerTouched = true;
            if (element.damage) {
                if (GameControllerScript.gotImmunity)
                    element.Die();
                else
                    Die();
            }
        }
    }

    void OnTriggerEnter2D (Collider2D col) {
        TouchElement(col.gameObject);
    }

    void OnCollisionEnter2D (Collision2D col) {
        TouchElement(col.gameObject);
    }
}
