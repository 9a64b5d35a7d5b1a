/*
 * Drives whole runs of the game scene through the engine's frame loop. It checks the results
 * through the status line, the save files, the log and the game's static fields. Each test starts
 * a run through the menu, StartEndless or StartLevel, advances frames, and calls Die to end the
 * run at a chosen moment.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Endless runs, levels, pausing and continuing, played through keys, clicks and frames.</summary>
public class GameRunTests : GameTest
{
    static int Saved(string file) => GameControllerScript.ReadFileNumber(file);

    /// <summary>
    /// Single throws unless exactly one object has that name, so a renamed or duplicated canvas
    /// fails the test instead of passing by accident.
    /// </summary>
    static bool Shown(string canvas) => Engine.Objects.Single(o => o.name == canvas).activeSelf;

    static void StartLevel(int level)
    {
        // The level number goes into gameMode before RestartGame is called, and one frame runs
        // before the caller asserts anything.
        GameControllerScript.gameMode = level;
        GameControllerScript.RestartGame();
        Engine.Frame();
    }

    static void Die()
    {
        // Kills the player directly instead of steering into an obstacle, so the test decides
        // exactly when a run ends.
        Get<PlayerScript>("Player").Die();
        Engine.Frame();
    }

    [Fact]
    public void Endless_run_counts_sections_scores_speeds_up_and_saves_when_it_ends()
    {
        Load("MenuScene");
        Click("Play");
        Engine.Frame();
        Assert.Equal("GameScene", Scene);

        Engine.Frames(500);
        int early = PlayerScript.score;
        Assert.True(early > 0);
        // The status line shows the running score between separators.
        Assert.Contains("| " + early + " |", Screen);

        // Holding a key speeds the run up; untouchable, the ball gets through whatever sections come.
        float slow = Time.timeScale;
        Untouchable();
        // Holding left for 60 frames must raise Time.timeScale above its earlier value; with the
        // collider off, the long hold that follows lets the ball pass every section.
        Engine.Hold(60, "left");
        Engine.Frames(60);
        Assert.True(Time.timeScale > slow, $"timeScale {Time.timeScale} after holding, {slow} before");
        Engine.Hold(4000, "left");
        Engine.Frames(4000);
        Assert.True(LevelControllerScript.activeSectionsCounter >= 11, "sections: " + LevelControllerScript.activeSectionsCounter);
        Assert.True(Logged("Achievement unlocked: ACHIEVEMENT_EASY_ID"));
        Assert.True(PlayerScript.score > early);

        Die();
        Assert.True(Shown("ContinueCanvas"));
        Assert.Contains("CONTINUE", Screen);
        Engine.Press("escape");
        Engine.Frames(2);
        Assert.True(Shown("EndCanvas"));
        Assert.Contains("GAME OVER", Screen);

        int score = PlayerScript.score;
        // The end screen shows the score twice; with no best saved before, the saved best equals
        // this run's score.
        Assert.Contains("| " + score + " | " + score + " |", Screen);
        Assert.Equal(score, Saved("/bestScore.txt"));
        Assert.Equal(CoinCollideScript.numCoins, Saved("/coinsCount.txt"));
        // After one ended game the ad counter in ads.txt is 1 and no interstitial has been shown.
        Assert.Equal(1, Saved("ads.txt"));
        Assert.True(Logged("Achievement ACHIEVEMENT_ID_1: 1 steps"));
        Assert.True(Logged("Leaderboard LEADERBOARD_ID_1: " + score));
        Assert.False(Logged("Ad shown: video"));
    }

    [Fact]
    public void Every_fourth_game_ends_with_an_interstitial_ad()
    {
        // Starting the counter at 3 makes this ended game the fourth, so the ad is shown and the
        // counter is written back as 0.
        GameControllerScript.WriteFileNumber("ads.txt", 3);
        StartEndless();
        Engine.Frames(60);
        Die();
        Engine.Press("escape");
        Engine.Frame();

        Assert.True(Shown("EndCanvas"));
        Assert.True(Logged("Ad shown: video"));
        Assert.Equal(0, Saved("ads.txt"));
    }

    [Fact]
    public void Level_run_shows_the_attempt_completes_and_goes_on_to_the_next_level()
    {
        StartLevel(1);
        Assert.Contains("ATTEMPT 1", Screen);
        Engine.Frames(300);
        Assert.True(PlayerScript.score > 0);
        // In a level run the score still rises, but the Score text is fully transparent and the
        // status line leaves it out.
        Assert.Equal(0f, Get<Text>("Score").color.a);
        Assert.DoesNotContain("| " + PlayerScript.score + " |", Screen);

        Until(() => Shown("LevelCompletedCanvas"), 4000);
        Assert.Contains("LEVEL COMPLETED", Screen);
        // Completing level 1 unlocks level 2 and stores the run's coins, between 1 and 3, in
        // 1.txt.
        Assert.Equal(2, Saved("/unlockedLevel.txt"));
        int coins = Saved("1.txt");
        Assert.InRange(coins, 1, 3);
        Assert.Equal(CoinCollideScript.coinThisPlay, coins);

        Click("Next");
        Engine.Frame();
        Assert.Equal(2, GameControllerScript.gameMode);
        Assert.True(Shown("GameCanvas"));
        Assert.Contains("ATTEMPT 1", Screen);

        // Next after level 36 leads to level 1, so the level order wraps around.
        StartLevel(36);
        Until(() => Shown("LevelCompletedCanvas"), 4000);
        Click("Next");
        Engine.Frame();
        Assert.Equal(1, GameControllerScript.gameMode);

        Until(() => Shown("LevelCompletedCanvas"), 4000);
        Click("Back");
        Assert.Equal("LevelsScene", Scene);

        // A level run that ends leaves the endless run's saved best score as it was.
        GameControllerScript.WriteFileNumber("/bestScore.txt", 1);
        // The level run must score above the saved best of 1, so an unchanged file shows that the
        // level's end did not write it.
        StartLevel(1);
        Engine.Frames(600);
        Assert.True(PlayerScript.score > 1);
        Die();
        Engine.Press("escape");
        Engine.Frames(2);
        Assert.True(Shown("EndCanvas"));
        Assert.Equal(1, Saved("/bestScore.txt"));
    }

    [Fact]
    public void Pause_stops_the_climb_and_resume_waits_three_seconds()
    {
        StartEndless();
        Engine.Frames(100);
        Click("Pause");
        Assert.True(Shown("PauseCanvas"));
        Assert.Contains("PAUSED", Screen);
        Assert.True(Time.timeScale < 0.001f, "timeScale " + Time.timeScale);
        int score = PlayerScript.score;
        Engine.Frames(300);
        Assert.Equal(score, PlayerScript.score);

        Click("Resume");
        Assert.True(Shown("ResumeCanvas"));
        // The resume countdown still reads GET READY with a frozen score after 170 frames, and by
        // 190 frames the game canvas is back.
        Engine.Frames(170);
        Assert.Contains("GET READY", Screen);
        Assert.Equal(score, PlayerScript.score);
        Engine.Frames(20);
        Assert.True(Shown("GameCanvas"));
        Until(() => PlayerScript.score > score, 400);

        Engine.SendApplicationPause(true);
        Engine.Frame();
        Assert.True(Shown("PauseCanvas"));

        StartLevel(1);
        // In a level run, escape opens the level pause canvas and not the endless one.
        Engine.Press("escape");
        Engine.Frame();
        Assert.True(Shown("PauseLevelCanvas"));
        Assert.False(Shown("PauseCanvas"));
        Assert.Contains("LEVEL PAUSED", Screen);
    }

    [Fact]
    public void Continue_after_a_rewarded_ad_keeps_score_and_coins_once()
    {
        // Dies in the second section of a fixed order that a ball which does not steer gets through.
        StartEndless("CoinSection", "CannonSection", "PortalSection");
        Until(() => LevelControllerScript.activeSectionsCounter == 2, 5000);
        int score = PlayerScript.score, coins = CoinCollideScript.numCoins;
        Assert.True(coins > 0, "no coins picked up");
        int sections = LevelControllerScript.activeSectionsCounter;
        // Records which section is queued before the death, so the test knows what the continued
        // run must rebuild.
        GameObject next = LevelControllerScript.splitSections[LevelControllerScript.actualIndex1][LevelControllerScript.actualIndex2];

        Die();
        Assert.Equal("5", Get<Text>("ContinueTime").text);
        Engine.Frames(150);
        Assert.Equal("3", Get<Text>("ContinueTime").text);
        Click("Continue");
        Assert.True(Logged("Ad shown: rewardedVideo"));
        Engine.Frame();
        Assert.True(Shown("GameCanvas"));
        // The one continue is used up, the score is kept within a point, and the coin total is
        // unchanged both in memory and on disk.
        Assert.False(GameControllerScript.canContinue);
        Assert.InRange(PlayerScript.score, score, score + 1);
        Assert.Equal(coins, CoinCollideScript.numCoins);
        Assert.Equal(coins, Saved("/coinsCount.txt"));

        // The run goes on from the section it died in, with its elements, down to the player.
        Assert.Equal("CannonSection", next.name);
        Engine.Frames(60);
        GameObject section = GameObject.Find(next.name + "(Clone)");
        Assert.True(section != null, "no " + next.name + " after the continue");
        Assert.True(section.transform.childCount > 2, "walls only");
        // Back at the section count of the death, a second death goes straight to the end screen,
        // and the higher score becomes the saved best.
        Until(() => LevelControllerScript.activeSectionsCounter == sections, 2000);
        Die();
        Assert.True(Shown("EndCanvas"));
        Assert.False(Shown("ContinueCanvas"));
        Assert.True(PlayerScript.score > score);
        Assert.Equal(PlayerScript.score, Saved("/bestScore.txt"));
    }

    [Fact]
    public void Continue_countdown_runs_out_into_the_end_screen()
    {
        StartEndless();
        Engine.Frames(60);
        Die();
        var seen = new List<string>();
        for (int i = 0; i < 290; i++)
        {
            string t = Get<Text>("ContinueTime").text;
            // Keeps only changes of the countdown text, so the list holds each shown value once
            // and in order.
            if (seen.Count == 0 || seen[seen.Count - 1] != t) seen.Add(t);
            Engine.Frame();
        }
        Assert.Equal(new[] { "5", "4", "3", "2", "1" }, seen);
        Assert.True(Shown("ContinueCanvas"));
        Engine.Frames(20);
        Assert.True(Shown("EndCanvas"));
        Assert.Contains("GAME OVER", Screen);
        // canContinue stays true because the offer ran out unused.
        Assert.True(GameControllerScript.canContinue);
    }
}
