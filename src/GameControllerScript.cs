/*
 * Runs one play session. Each frame it handles the Escape key, counts down the timed bonuses and
 * drives a GameState machine that picks the visible canvas, handles death and the continue offer,
 * and restores speed after a pause countdown. Progress lives in static fields shared with the
 * player, coin, level and input scripts, and is saved as one integer per file under
 * Application.persistentDataPath. Ending a run saves coins and best score, reports achievements
 * and advances the interstitial ad counter. A finished rewarded video reloads the scene and
 * carries score, coins and level progress over.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System.IO;
using UnityEngine.SceneManagement;

public class GameControllerScript : MonoBehaviour {
    /// <summary>
    /// Each bonus is a pair of a timer and a flag. The timer counts in game-speed-scaled units, not
    /// seconds, and UpdateBonuses drains it and clears the flag at zero.
    /// </summary>
    public static float immunitySeconds = 0.0f;
    public static bool gotImmunity = false;

    public static float reverseScreenSeconds = 0.0f;
    public static bool screenReversed = false;

    public static float doubleCoinsSeconds = 0.0f;
    public static bool doubleCoins = false;

    public static float normalScreenSeconds = 0.0f;
    public static bool normalScreen = false;

    /// <summary>
    /// ContinueState is the timed offer of a rewarded video after death. ResumingState is the
    /// countdown between unpausing and play.
    /// </summary>
    public enum GameState {
        PlayingState,
        EndState,
        PausedState,
        ResumingState,
        LevelCompletedState,
        ContinueState
    }
    /// <summary>
    /// Allows one rewarded-video continue per run. A finished video clears it, and EndGameFunc and
    /// RestartGame set it again.
    /// </summary>
    public static bool canContinue = true;

    /// <summary>
    /// Holds the count of ended games since the last interstitial, read in Start and written by
    /// EndGameAdAdd.
    /// </summary>
    private static string adsCounterFile = "ads.txt";
    public static string interstitialAdName = "video";

    public GameState gameState;

    public GameObject gameCanvas;
    public GameObject endCanvas;
    public GameObject pauseCanvas;
    public GameObject pauseLevelCanvas;
    public GameObject resumeCanvas;
    public GameObject levelCompletedCanvas;
    public GameObject continueCanvas;

    public GameObject player;

    public GameObject levelController;

    /// <summary>
    /// Speed saved on every playing frame, so ResumingState can restore it after PausedState has
    /// forced the speed to zero.
    /// </summary>
    private float actualGameSpeed;

    /// <summary>
    /// Countdowns in real seconds, drained in UpdateGameState by Time.deltaTime divided by
    /// Time.timeScale.
    /// </summary>
    public static float resumeTime;
    public static float continueTime;

    /// <summary>
    /// 0 selects the endless mode. Any other value is the number of the level being played and
    /// names that level's coin file.
    /// </summary>
    public static int gameMode = 0;
    /// <summary>
    /// Best coin count saved for the current level. CompletedLevel keeps the larger of it and this
    /// play's coins.
    /// </summary>
    public int coinsThisRun = 0;
    public static int adsGamesPlayed = 0;

    void Start () {
        //Mode
        if (GameControllerScript.gameMode != 0) {
            // ReadFileNumber returns -1 for a missing file. These clamps turn that into 0 coins
            // and at least one unlocked level on first launch.
            coinsThisRun = Mathf.Max(GameControllerScript.ReadFileNumber(GameControllerScript.gameMode.ToString() + ".txt"), 0);
            LevelSelectorScript.unlockedLevels = Mathf.Max(GameControllerScript.ReadFileNumber("/unlockedLevel.txt"), 1);
        }

        //Ads
        GameControllerScript.adsGamesPlayed = Mathf.Max(GameControllerScript.ReadFileNumber(GameControllerScript.adsCounterFile), 0);
    }

    public static void ResetImmunity() {
        immunitySeconds = 0.0f;
        gotImmunity = false;
    }
    public static void ResetReverse() {
        reverseScreenSeconds = 0.0f;
        screenReversed = false;
    }
    public static void ResetCoins() {
        doubleCoinsSeconds = 0.0f;
        doubleCoins = false;
    }
    public static void ResetNormalScreen() {
        normalScreenSeconds = 0.0f;
        normalScreen = false;
    }

    /// <summary>
    /// RestartGame calls this so no bonus carries into a new run.
    /// </summary>
    public static void ResetBonuses() {
        ResetImmunity();
        ResetReverse();
        ResetCoins();
        ResetNormalScreen();
    }

    /// <summary>
    /// Runs only in PlayingState. Each timer loses Time.deltaTime times maxGameSpeed per frame, so
    /// it follows the scaled clock: with deltaTime 0.01 and maxGameSpeed 40 it drops by 0.4. A
    /// timer at or below zero clears its flag, and this also repeats the reset for timers that were
    /// never set.
    /// </summary>
    void UpdateBonuses() {
        if (gameState == GameState.PlayingState) {
            float mult = 1.0f;
            // Skin 19 halves the immunity drain, so a 30-unit immunity lasts twice as long.
            if (SkinButtonScript.targetSkin == 19) {
                mult = 0.5f;
            }
            immunitySeconds = immunitySeconds - Time.deltaTime * InputControllerScript.maxGameSpeed * mult;
            reverseScreenSeconds = reverseScreenSeconds - Time.deltaTime * InputControllerScript.maxGameSpeed;
            doubleCoinsSeconds = doubleCoinsSeconds - Time.deltaTime * InputControllerScript.maxGameSpeed;
            normalScreenSeconds = normalScreenSeconds - Time.deltaTime * InputControllerScript.maxGameSpeed;
            if (immunitySeconds <= 0.0f) {
                ResetImmunity();
            }
            if (reverseScreenSeconds <= 0.0f) {
                ResetReverse();
            }
            if (doubleCoinsSeconds <= 0.0f) {
                ResetCoins();
            }
            if (normalScreenSeconds <= 0.0f) {
                ResetNormalScreen();
            }
        }
    }

    private static void ShowInterstitialAd()
    {
        Advertisement.Show(interstitialAdName);
    }

    /// <summary>
    /// Counts ended games and shows an interstitial once four have passed and the ad is ready.
    /// Example: the counter is 3, becomes 4, the ad is ready, so 4 is subtracted to 0 and the ad
    /// shows. If the ad is not ready the count keeps rising, up to the cap of 8.
    /// </summary>
    public static void EndGameAdAdd() {
        GameControllerScript.adsGamesPlayed = GameControllerScript.adsGamesPlayed + 1;
        bool readyToShowAd = false;
        readyToShowAd = Advertisement.IsReady(interstitialAdName);
        // The cap means a later ready ad can take 4 off at most twice.
        GameControllerScript.adsGamesPlayed = Mathf.Min(GameControllerScript.adsGamesPlayed, 8);
        if (GameControllerScript.adsGamesPlayed >= 4 && readyToShowAd) {
            GameControllerScript.adsGamesPlayed -= 4;
            GameControllerScript.ShowInterstitialAd();
        }
        // The counter is saved after every ended game, so it survives restarts.
        GameControllerScript.WriteFileNumber(GameControllerScript.adsCounterFile, GameControllerScript.adsGamesPlayed);
    }

    /// <summary>
    /// Shared by EndGameFunc and CompletedLevel. It bumps three counters, advances the ad counter
    /// and submits the best score only in the endless mode. The two skin checks unlock one-off
    /// achievements.
    /// </summary>
    private void EndGameAchievements() {
        PlayGamesScript.IncrementAchievement("ACHIEVEMENT_ID_1", 1);
        PlayGamesScript.IncrementAchievement("ACHIEVEMENT_ID_2", 1);

        PlayGamesScript.IncrementAchievement("ACHIEVEMENT_ID_3", 1);

        GameControllerScript.EndGameAdAdd();

        if (gameMode == 0) {
            PlayGamesScript.AddScoreToLeaderboard("LEADERBOARD_ID_1", PlayerScript.bestScore);
        }

        if (SkinButtonScript.targetSkin == 6) {
            PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_4");
        }
        if (SkinButtonScript.targetSkin == 33) {
            PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_5");
        }
    }

    /// <summary>
    /// Called every frame from UpdateGameState. It unlocks one achievement for every five levels
    /// passed and requests ones already unlocked again each time.
    /// </summary>
    void UpdateLevelAchievements()
    {
        if (LevelSelectorScript.unlockedLevels > 5)
        {
            PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_6");
        }
        if (LevelSelectorScript.unlockedLevels > 10)
        {
            PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_7");
        }
        if (LevelSelectorScript.unlockedLevels > 15)
        {
            PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_8");
        }
        if (LevelSelectorScript.unlockedLevels > 20)
        {
            PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_9");
        }
        if (LevelSelectorScript.unlockedLevels > 25)
        {
            PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_10");
        }
        if (LevelSelectorScript.unlockedLevels > 30)
        {
            PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_11");
        }
        if (LevelSelectorScript.unlockedLevels > 35)
        {
            PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_12");
        }
    }

    /// <summary>
    /// Saves coins and best score before switching to EndState, so the end screen shows stored
    /// values.
    /// </summary>
    private void EndGameFunc () {
        WriteCoinsCount();
        WriteBestScore();
        EndGameAchievements();
        gameState = GameState.EndState;
        // Re-arms the continue offer for the next run.
        canContinue = true;
    }

    void ShowRewardedVideo()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleRewardShowResult;
        Advertisement.Show("rewardedVideo", options);
    }

    /// <summary>
    /// Only a finished video continues the run. Skipped or failed results just log, and the game
    /// stays in its current state.
    /// </summary>
    void HandleRewardShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                int oldScore = PlayerScript.score;
                int oldCoins = CoinCollideScript.numCoins;

                int oldIndex1 = LevelControllerScript.actualIndex1;
                int oldIndex2 = LevelControllerScript.actualIndex2;
                int oldActiveSections = LevelControllerScript.activeSectionsCounter;

                // RestartGame zeroes score, level indices and bonuses and reloads GameScene.
                // Static fields outlive the scene load, so the saved values can be put back right
                // after.
                GameControllerScript.RestartGame();

                PlayerScript.score = oldScore;
                CoinCollideScript.numCoins = oldCoins;
                // The restored coin total is saved at once, so a later crash keeps it.
                GameControllerScript.WriteCoinsCount();

                LevelControllerScript.actualIndex1 = oldIndex1;
                LevelControllerScript.actualIndex2 = oldIndex2;
                // This resumes from the section indices the player reached, without rebuilding the
                // level from the start. The active-section count is stepped back by one.
                LevelControllerScript.createSections = false;
                LevelControllerScript.activeSectionsCounter = oldActiveSections - 1;

                // Set after RestartGame has set it to true, so the same run cannot be continued a
                // second time.
                canContinue = false;
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    /// <summary>
    /// Level achievements are checked on every call. The rest runs only when every canvas and the
    /// player with its PlayerScript are assigned; otherwise the state never changes here.
    /// </summary>
    void UpdateGameState() {
        UpdateLevelAchievements();

        if (gameCanvas != null && endCanvas != null &&
            resumeCanvas != null && pauseCanvas != null && pauseLevelCanvas != null && levelCompletedCanvas != null && continueCanvas != null
            && player != null && player.GetComponent<PlayerScript>() != null) {

            // Death while playing shows the continue offer only if a continue is still allowed and
            // a rewarded video is ready. Otherwise the run ends at once.
            if (player.GetComponent<PlayerScript>().IsDead() && gameState == GameState.PlayingState) {
                bool readyToShowAd = Advertisement.IsReady("rewardedVideo");
                
                if (canContinue && readyToShowAd) {
                    gameState = GameState.ContinueState;
                    // The player gets five real seconds to accept. When the countdown runs out,
                    // EndGameFunc is called.
                    continueTime = 5.0f;
                }
                else {
                    EndGameFunc();
                }
            }

            if (gameState == GameState.PlayingState) {
                gameCanvas.SetActive(true);
                endCanvas.SetActive(false);
                pauseCanvas.SetActive(false);
                pauseLevelCanvas.SetActive(false);
                resumeCanvas.SetActive(false);
                levelCompletedCanvas.SetActive(false);
                continueCanvas.SetActive(false);

                // Skin effects are applied again on every playing frame. The double-coin timer for
                // skins 10, 12 and 25, and the reverse timer for skin 23, are reset to 100 each
                // frame, so they do not run out while these skins are used.
                if (SkinButtonScript.targetSkin == 7 || SkinButtonScript.targetSkin == 13) {
                    InputControllerScript.SetGameSpeed(InputControllerScript.maxGameSpeed);
                }
                if (GameControllerScript.gameMode == 0) {
                    if (SkinButtonScript.targetSkin == 10 || SkinButtonScript.targetSkin == 12 || SkinButtonScript.targetSkin == 25) {
                        doubleCoinsSeconds = 100;
                        doubleCoins = true;
                    }
                }
                if (SkinButtonScript.targetSkin == 23) {
                    reverseScreenSeconds = 100;
                    screenReversed = true;
                }
                if (SkinButtonScript.targetSkin == 14) {
                    // This multiplies the time scale that is current at this point.
                    // InputControllerScript.Update sets Time.timeScale again from the game speed
                    // every frame.
                    Time.timeScale = 0.5f * Time.timeScale;
                }
                if (SkinButtonScript.targetSkin == 28) {
                    Time.timeScale = 1.5f * Time.timeScale;
                }
                // Refreshed every playing frame, so it holds the speed from the last frame before
                // a pause.
                actualGameSpeed = InputControllerScript.GetGameSpeed();
            }

            if (gameState == GameState.EndState) {
                gameCanvas.SetActive(false);
                endCanvas.SetActive(true);
                pauseCanvas.SetActive(false);
                pauseLevelCanvas.SetActive(false);
                resumeCanvas.SetActive(false);
                levelCompletedCanvas.SetActive(false);
                continueCanvas.SetActive(false);
            }

            if (gameState == GameState.PausedState) {
                gameCanvas.SetActive(false);
                endCanvas.SetActive(false);

                // The endless mode and level mode use different pause menus.
                if (GameControllerScript.gameMode == 0) {
                    pauseCanvas.SetActive(true);
                }
                else {
                    pauseLevelCanvas.SetActive(true);
                }
                
                // Zero is requested on every paused frame. InputControllerScript raises it to its
                // 0.04 floor, which leaves the game almost frozen.
                InputControllerScript.SetGameSpeed(0.0f);

                resumeCanvas.SetActive(false);
                levelCompletedCanvas.SetActive(false);
                continueCanvas.SetActive(false);
            }

            if (gameState == GameState.ResumingState) {
                gameCanvas.SetActive(false);
                endCanvas.SetActive(false);
                pauseCanvas.SetActive(false);
                pauseLevelCanvas.SetActive(false);
                resumeCanvas.SetActive(true);
                levelCompletedCanvas.SetActive(false);
                continueCanvas.SetActive(false);
                
                // Time.deltaTime is scaled, so dividing by Time.timeScale gives real seconds. The
                // time scale stays above zero because InputControllerScript keeps the speed at
                // 0.04 or more.
                resumeTime -= Time.deltaTime / Time.timeScale;

                if (resumeTime <= 0) {
                    resumeTime = 0;
                    gameState = GameState.PlayingState;
                    // Play resumes at the speed saved in actualGameSpeed, not at the floor speed
                    // used while paused.
                    InputControllerScript.SetGameSpeed(actualGameSpeed);
                }
            }

            if (gameState == GameState.LevelCompletedState) {
                gameCanvas.SetActive(false);
                endCanvas.SetActive(false);
                pauseCanvas.SetActive(false);
                pauseLevelCanvas.SetActive(false);
                resumeCanvas.SetActive(false);
                levelCompletedCanvas.SetActive(true);
                continueCanvas.SetActive(false);
            }

            if (gameState == GameState.ContinueState) {
                gameCanvas.SetActive(false);
                endCanvas.SetActive(false);
                pauseCanvas.SetActive(false);
                pauseLevelCanvas.SetActive(false);
                resumeCanvas.SetActive(false);
                levelCompletedCanvas.SetActive(false);
                continueCanvas.SetActive(true);

                // When the countdown runs out without a video, the run ends as if it had been
                // declined.
                continueTime -= Time.deltaTime / Time.timeScale;
                if (continueTime <= 0) {
                    continueTime = 0;
                    EndGameFunc();
                }
            }
        }
    }

    public static void WriteBestScore () {
        WriteFileNumber("/bestScore.txt", PlayerScript.bestScore);
    }

    public static void ReadBestScore () {
        PlayerScript.bestScore = Mathf.Max(ReadFileNumber("/bestScore.txt"), 0);
    }

    public static void WriteCoinsCount () {
        WriteFileNumber("/coinsCount.txt", CoinCollideScript.numCoins);
    }

    public static void ReadCoinsCount () {
        CoinCollideScript.numCoins = Mathf.Max(ReadFileNumber("/coinsCount.txt"), 0);
    }

    /// <summary>
    /// Stores the int as four raw bytes written by BinaryWriter. The file is opened if it exists
    /// and created if not.
    /// </summary>
    public static void WriteFileNumber(string filename, int value) {
        string dataPath = Application.persistentDataPath + filename;
        FileStream f;
        if (File.Exists(dataPath)) {
            f = File.OpenWrite(dataPath);
        }
        else {
            f = File.Create(dataPath);
        }
        BinaryWriter bw = new BinaryWriter(f);
        bw.Write(value);
        bw.Flush();
        // File.OpenWrite does not truncate. Cutting the file at the write position removes bytes
        // left over from longer older content.
        f.SetLength(f.Position);
        f.Close();
    }

    /// <summary>
    /// Returns -1 for a missing file, and callers clamp that result.
    /// </summary>
    public static int ReadFileNumber(string filename) {
        int res = 0;
        string dataPath = Application.persistentDataPath + filename;
        FileStream f;
        if (File.Exists(dataPath)) {
            f = File.OpenRead(dataPath);
        }
        else {
            Debug.LogError("File not found");
            return -1;
        }
        BinaryReader br = new BinaryReader(f);
        // A file of exactly four bytes is read from its start.
        if (f.Length > 4) {
            // Older saves hold the value just before their single closing byte.
            f.Seek(-5, SeekOrigin.End);
        }
        res = br.ReadInt32();
        f.Close();
        return res;
    }

    public void ResetGame () {
        GameControllerScript.RestartGame();
    }

    public void BackButton () {
        if (gameMode == 0) {
            SceneManager.LoadScene("MenuScene");
        }
        else {
            SceneManager.LoadScene("LevelsScene");
        }
        AttemptCounterScript.ResetAttempts();
    }

    public static void RestartGame () {
        CoinCollideScript.coinThisPlay = 0;
        GameControllerScript.ResetBonuses();
        PlayerScript.score = 0;

        LevelControllerScript.actualIndex1 = 0;
        LevelControllerScript.actualIndex2 = 0;
        LevelControllerScript.createSections = true;
        LevelControllerScript.activeSectionsCounter = 0;

        canContinue = true;

        SceneManager.LoadScene("GameScene");
    }

    public void ResumeGame () {
        gameState = GameState.ResumingState;
        resumeTime = 3.0f;
    }

    /// <summary>
    /// Moves to the next level and wraps after the last one. Example with 10 level sections:
    /// gameMode 3 goes 3, 2, 3, 3 % 10 = 3, then 4; gameMode 10 goes 10 % 10 = 0, then 1.
    /// </summary>
    public void NextLevel () {
        if (levelController != null
            && levelController.GetComponent<LevelControllerScript>() != null) {
            int lvl = gameMode;
            lvl--;
            lvl+=1;
            lvl %= levelController.GetComponent<LevelControllerScript>().levelSections.Length;
            lvl+=1;

            gameMode = lvl;
        }
        // Restarts even when the level controller is missing, and then the same level is replayed.
        GameControllerScript.RestartGame();
    }

    public void PauseGame () {
        InputControllerScript.SetGameSpeed(0.0f);
        gameState = GameState.PausedState;
    }

    public void ContinueGame () {
        ShowRewardedVideo();
    }

    /// <summary>
    /// Capped at 36 and saved at once.
    /// </summary>
    public static void UnlockNewLevel () {
        LevelSelectorScript.unlockedLevels++;
        LevelSelectorScript.unlockedLevels = Mathf.Min(LevelSelectorScript.unlockedLevels, 36);
        GameControllerScript.WriteFileNumber("/unlockedLevel.txt", LevelSelectorScript.unlockedLevels);
    }

    /// <summary>
    /// Guarded by the state so that repeated calls in the same completion save and report only
    /// once.
    /// </summary>
    public void CompletedLevel () {
        if (gameState != GameState.LevelCompletedState) {
            WriteCoinsCount();
            // Unlocks the next level only when the level played is the newest unlocked one.
            if (gameMode == LevelSelectorScript.unlockedLevels) {
                UnlockNewLevel();
            }
            GameControllerScript.WriteFileNumber("/unlockedLevel.txt", LevelSelectorScript.unlockedLevels);
            CoinCollideScript.coinThisPlay = Mathf.Min(CoinCollideScript.coinThisPlay, 3);
            coinsThisRun = Mathf.Min(coinsThisRun, 3);
            // Coins for a level count only up to 3, and the best result is kept. Example: a stored
            // 2 and this play's 5 become 3, so 3 is written.
            GameControllerScript.WriteFileNumber(GameControllerScript.gameMode.ToString() + ".txt", Mathf.Max(CoinCollideScript.coinThisPlay, coinsThisRun));
            AttemptCounterScript.ResetAttempts();

            gameState = GameState.LevelCompletedState;

            EndGameAchievements();
        }
    }

    /// <summary>
    /// Escape, which is the Android back key in Unity, acts by state. It declines a continue,
    /// leaves the end and completed screens, toggles pause and resume, and pauses again during the
    /// resume countdown.
    /// </summary>
    void UpdateBackButtonStates() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            switch (gameState) {
                case GameState.ContinueState:
                    EndGameFunc();
                    break;
                case GameState.EndState:
                    BackButton();
                    break;
                case GameState.LevelCompletedState:
                    BackButton();
                    break;
                case GameState.PausedState:
                    ResumeGame();
                    break;
                case GameState.PlayingState:
                    PauseGame();
                    break;
                case GameState.ResumingState:
                    PauseGame();
                    break;
            }
        }
    }

    /// <summary>
    /// Going to the background pauses an active run. Returning does not resume it automatically.
    /// </summary>
    void OnApplicationPause(bool pauseState) {
        if (pauseState) {
            if (gameState == GameState.PlayingState || gameState == GameState.ResumingState) {
                PauseGame();
            }
        }
    }

    /// <summary>
    /// Input is handled before the timers and the state machine, so a pause takes effect in the
    /// same frame.
    /// </summary>
    void Update () {
        UpdateBackButtonStates();
        UpdateBonuses();
        UpdateGameState();
    }
}
