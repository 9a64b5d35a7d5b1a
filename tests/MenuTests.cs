/*
 * Exercises the menu, credits and level-select scenes by loading them, clicking named buttons and
 * pressing escape, then checking the active scene, the log, the save files and the components on
 * screen. Save files are written before a scene loads, to set up the coin total, the unlocked
 * level and the coins for each level. The level tests read the buttons under Grid to check locks,
 * highlighting and coin sprites.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    static string SpriteOf(string name) => Get<Image>(name).sprite.name;

    static Transform[] LevelButtons() => Find("Grid").transform.Cast<Transform>().ToArray();

    /// <summary>
    /// Single throws unless the transform has exactly one child of that name.
    /// </summary>
    static GameObject Child(Transform t, string name) => t.Cast<Transform>().Single(c => c.gameObject.name == name).gameObject;

    static Transform Level(int id) => LevelButtons().Single(b => b.GetComponent<LevelButtonScript>().levelId == id);

    static void Escape()
    {
        Engine.Press("escape");
        Engine.Frame();
    }

    [Fact]
    public void Menu_sets_up_notifications_shows_saved_coins_and_leads_to_the_game_the_levels_or_out()
    {
        GameControllerScript.WriteFileNumber("/coinsCount.txt", 42);
        Load("MenuScene");
        Assert.NotNull(OneSignal.notificationOpened);
        Assert.True(Logged("OneSignal: set up for YOUR_ONESIGNAL_APP_ID"));
        // The saved coin total appears both in the counter's Text and in the status line.
        Assert.Equal("42", Get<Text>("CoinCounter").text);
        Assert.Contains("| 42", Screen);

        GameControllerScript.gameMode = 3; // as after playing level 3
        Click("PLAY");
        Assert.Equal("GameScene", Scene);
        // PLAY starts the endless mode: the gameMode left at 3 is back to 0.
        Assert.Equal(0, GameControllerScript.gameMode);

        Load("MenuScene");
        Click("LEVELS");
        Assert.Equal("LevelsScene", Scene);

        Load("MenuScene");
        Escape();
        // Escape on the menu asks the application to quit.
        Assert.True(Engine.quitRequested);
        Assert.True(Logged("Application.Quit"));
    }

    [Fact]
    public void Credits_unlocks_its_achievement_and_escape_or_back_return_to_the_menu()
    {
        Load("MenuScene");
        Click("CREDITS");
        Assert.True(Logged("Achievement unlocked: ACHIEVEMENT_ID_PLACEHOLDER"));
        Assert.Equal("CreditsScene", Scene);
        Engine.Frame();
        Assert.Contains("THE TEAM", Screen);

        Escape();
        Assert.Equal("MenuScene", Scene);

        Engine.Frame();
        Click("CREDITS");
        Assert.Equal("CreditsScene", Scene);
        Engine.Frame();
        Click("BACK");
        Assert.Equal("MenuScene", Scene);
    }

    [Fact]
    public void Music_button_toggles_and_saves_the_music_and_the_choice_survives_a_reload()
    {
        InputControllerScript.SetGameSpeed(20f);
        Load("MenuScene");
        AudioSource audio = Get<AudioSource>("Music");
        Assert.Equal("music on", SpriteOf("MusicButton"));
        // At game speed 20 the expected volume is 20 / 40 * 0.5 = 0.25; at speed 40 the final
        // check expects 0.5.
        Assert.Equal(20f / 40f * 0.5f, audio.volume, 4);

        Click("MusicButton");
        Assert.False(MusicControllerScript.musicOn);
        // Turning music off writes 0 to music.txt and mutes the source; the reload below takes its
        // state from that file, not from the static.
        Assert.Equal(0, GameControllerScript.ReadFileNumber("music.txt"));
        Assert.Equal("music off", SpriteOf("MusicButton"));
        Assert.Equal(0f, audio.volume);

        MusicControllerScript.musicOn = true; // a fresh launch starts with the default
        Load("MenuScene");
        Assert.False(MusicControllerScript.musicOn);
        Assert.Equal("music off", SpriteOf("MusicButton"));
        Assert.Equal(0f, Get<AudioSource>("Music").volume);

        Click("MusicButton");
        Assert.Equal(1, GameControllerScript.ReadFileNumber("music.txt"));
        Assert.Equal("music on", SpriteOf("MusicButton"));
        InputControllerScript.SetGameSpeed(40f);
        Engine.Frame();
        Assert.Equal(0.5f, Get<AudioSource>("Music").volume, 4);
    }

    [Fact]
    public void Coins_button_shows_while_an_ad_is_ready_and_a_watched_ad_pays_five_saved_coins()
    {
        GameControllerScript.WriteFileNumber("/coinsCount.txt", 10);
        Load("MenuScene");
        Assert.True(Find("Coins").activeSelf);

        Click("Coins");
        Assert.True(Logged("Ad shown: rewardedVideo"));
        // A watched ad adds five coins, so 10 becomes 15 both in the save file and on the counter.
        Assert.Equal(15, GameControllerScript.ReadFileNumber("/coinsCount.txt"));
        Assert.Equal("15", Get<Text>("CoinCounter").text);
    }

    [Fact]
    public void Studio_button_opens_the_studio_site()
    {
        Load("MenuScene");
        Click("STUDIO");
        Assert.True(Logged("OpenURL: https://studio-site.example/"));
    }

    [Fact]
    public void Level_selector_lists_locks_rates_starts_levels_goes_back_and_unlocks_striker_at_105_coins()
    {
        GameControllerScript.WriteFileNumber("/unlockedLevel.txt", 2);
        GameControllerScript.WriteFileNumber("1.txt", 2);
        for (int level = 2; level <= 35; level++) GameControllerScript.WriteFileNumber(level + ".txt", 3);
        Load("MenuScene");
        Click("LEVELS");
        Engine.Frame();

        Transform[] buttons = LevelButtons();
        // The grid holds 36 buttons in reverse order, with level 36 first and level 1 last.
        Assert.Equal(36, buttons.Length);
        Assert.Equal(36, buttons[0].GetComponent<LevelButtonScript>().levelId);
        Assert.Equal(1, buttons[35].GetComponent<LevelButtonScript>().levelId);

        Transform three = Level(3);
        // With level 2 the highest unlocked, level 3 shows its lock, is not interactable and
        // ignores clicks, and only level 2 has its scale effect enabled.
        Assert.True(Child(three, "Lock").activeSelf);
        Assert.False(three.GetComponent<Button>().interactable);
        Assert.False(Engine.Click("3"));
        Assert.False(Child(Level(2), "Lock").activeSelf);
        Assert.Equal(new[] { 2 }, buttons.Where(b => b.GetComponent<ScaleButtonScript>().enabled)
            .Select(b => b.GetComponent<LevelButtonScript>().levelId));

        Transform number = Child(Level(1), "Number").transform;
        // 1.txt holds 2, so level 1 shows two full coins and one empty coin.
        Assert.Equal(new[] { "coin full", "coin full", "coin empty" },
            new[] { "Coin1", "Coin2", "Coin3" }.Select(c => Child(number, c).GetComponent<Image>().sprite.name));
        Assert.False(Logged("Achievement unlocked: ACHIEVEMENT_STRIKER_ID")); // 2 + 34 * 3 = 104

        Escape();
        Assert.Equal("MenuScene", Scene);
        Engine.Frame();
        Click("LEVELS");
        Engine.Frame();
        Click("BACK");
        Assert.Equal("MenuScene", Scene);

        GameControllerScript.WriteFileNumber("36.txt", 1); // 105: the striker achievement
        // The new coin file takes effect once the level list is opened again.
        Engine.Frame();
        Click("LEVELS");
        Engine.Frame();
        Assert.True(Logged("Achievement unlocked: ACHIEVEMENT_STRIKER_ID"));
        Click("1");
        Assert.Equal("GameScene", Scene);
        Assert.Equal(1, GameControllerScript.gameMode);
    }
}
