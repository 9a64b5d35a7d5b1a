using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The game's elements through their scripts on GameScene's objects, in the endless run.</summary>
public class ElementTests : GameTest
{
    GameObject Player => Find("Player");
    PlayerScript PlayerScript => Player.GetComponent<PlayerScript>();
    Vector3 AtPlayer => Player.transform.position;
    static Vector3 Above(float x, float y) => new Vector3(x, Scenes.playerHeight + y, 0);

    void StartGame()
    {
        GameControllerScript.gameMode = 0;
        GameControllerScript.RestartGame();
        Engine.Frame();
    }

    /// <summary>The run without its climb: no section comes down to the player.</summary>
    void StartStill()
    {
        StartGame();
        PlayerScript.climbVelocity = 0;
    }

    /// <summary>The player climbs through the sections without touching them.</summary>
    void Untouchable() => Player.GetComponent<BoxCollider2D>().enabled = false;

    /// <summary>A prefab element's copy in the live initial section, which the level controller activates.</summary>
    static GameObject Spawn(string prefab, Vector3 at)
    {
        GameObject go = Object.Instantiate(Engine.Objects.First(o => o.name == prefab && !o.activeInHierarchy));
        go.transform.SetParent(Find("InitialSection(Clone)").transform);
        go.transform.position = at;
        return go;
    }

    static GameElementScript Element(GameObject go) => go.GetComponent<GameElementScript>();

    static void Immune() { GameControllerScript.gotImmunity = true; GameControllerScript.immunitySeconds = 30; }

    static void Until(Func<bool> done, int max = 1000)
    {
        for (int i = 0; i < max && !done(); i++) Engine.Frame();
        Assert.True(done(), "not reached in " + max + " frames");
    }

    /// <summary>How far the newest section goes down over n frames.</summary>
    static float Climbed(int frames)
    {
        Transform section = LevelControllerScript.lastSection.transform;
        float y = section.position.y;
        Engine.Frames(frames);
        return y - section.position.y;
    }

    // Player

    [Fact]
    public void Touching_an_element_marks_it_touched()
    {
        StartStill();
        GameObject wall = Spawn("WallLeft", AtPlayer);
        Engine.Frame();
        Assert.True(Element(wall).playerTouched);
    }

    [Fact]
    public void A_damaging_element_kills_the_player()
    {
        StartStill();
        Spawn("DamageBlock", AtPlayer);
        Engine.Frame();
        Assert.True(PlayerScript.IsDead());
    }

    [Fact]
    public void With_immunity_the_damaging_element_dies_instead()
    {
        StartStill();
        Immune();
        GameElementScript block = Element(Spawn("DamageBlock", AtPlayer));
        Engine.Frame();
        Assert.True(block.dieTask);
        Assert.False(PlayerScript.IsDead());
    }

    [Fact]
    public void The_climb_moves_sections_down_and_raises_score_and_best_score()
    {
        StartGame();
        Assert.True(Climbed(60) > 0);
        Assert.True(PlayerScript.score > 0);
        Assert.Equal(PlayerScript.score, PlayerScript.bestScore);
    }

    [Fact]
    public void A_jump_climbs_faster_for_a_while_and_a_down_jump_moves_sections_up()
    {
        StartGame();
        Untouchable();
        float normal = Climbed(5);
        PlayerScript.Jump();
        Assert.True(Climbed(5) > 2 * normal);
        Engine.Frames(150);
        Assert.Equal(normal, Climbed(5), 2);
        PlayerScript.DownJump();
        Assert.True(Climbed(5) < 0);
    }

    [Fact]
    public void Steering_left_stops_at_half_the_target_width()
    {
        StartStill();
        Engine.Hold(150, "left");
        Engine.Frames(150);
        Assert.Equal(-CameraRatioScript.targetWidth / 2, Player.transform.position.x);
    }

    [Fact]
    public void A_portal_moves_the_player_to_its_exit()
    {
        StartStill();
        GameObject exit = Spawn("PortalExit", Above(-60, 50));
        Spawn("Portal", AtPlayer).GetComponent<EnterPortalScript>().exitPortal = exit;
        Engine.Frame();
        Assert.Equal(exit.transform.position, Player.transform.position);
    }

    // Bonuses

    [Fact]
    public void Immunity_runs_down_in_play_and_is_reset_by_a_new_section()
    {
        StartGame();
        GameElementScript pickup = Element(Spawn("Immunity", AtPlayer));
        Engine.Frame();
        Assert.True(pickup.dieTask);
        Assert.True(GameControllerScript.gotImmunity);
        float seconds = GameControllerScript.immunitySeconds;
        Assert.InRange(seconds, 29f, 30f);
        Engine.Frames(10);
        Assert.True(GameControllerScript.immunitySeconds < seconds);
        Until(() => LevelControllerScript.activeSectionsCounter == 1);
        Assert.Equal(0f, GameControllerScript.immunitySeconds);
        Assert.False(GameControllerScript.gotImmunity);
    }

    [Fact]
    public void With_double_coins_a_coin_counts_twice()
    {
        StartStill();
        Spawn("Coin", AtPlayer);
        Engine.Frame();
        Assert.Equal(1, CoinCollideScript.coinThisPlay);
        Spawn("DoubleCoins", AtPlayer);
        Engine.Frame();
        Assert.True(GameControllerScript.doubleCoins);
        Assert.InRange(GameControllerScript.doubleCoinsSeconds, 29f, 30f);
        Spawn("Coin", AtPlayer);
        Engine.Frame();
        Assert.Equal(3, CoinCollideScript.coinThisPlay);
    }

    [Fact]
    public void The_jump_bonus_makes_the_player_jump()
    {
        StartGame();
        float normal = Climbed(1);
        GameElementScript bonus = Element(Spawn("Jump", AtPlayer));
        Assert.True(Climbed(1) > 2 * normal);
        Assert.True(bonus.dieTask);
    }

    // Hazards

    [Fact]
    public void A_laser_damages_only_while_active()
    {
        StartStill();
        LaserScript laser = Spawn("Laser", Above(0, 200)).GetComponent<LaserScript>();
        Engine.Frame();
        Assert.True(laser.Idle());
        Until(() => laser.state == LaserScript.LaserStates.Appearing);
        Assert.False(Element(laser.gameObject).damage);
        Until(() => laser.Active());
        Engine.Frame();
        Assert.True(Element(laser.gameObject).damage);
        Until(() => laser.state == LaserScript.LaserStates.Disappearing);
        Engine.Frame();
        Assert.False(Element(laser.gameObject).damage);
        Until(() => laser.Idle());
    }

    [Fact]
    public void An_active_laser_dies_on_an_immune_player_and_kills_a_mortal_one()
    {
        StartStill();
        GameObject first = Spawn("Laser", Above(0, 200)), second = Spawn("Laser", Above(0, 300));
        Until(() => first.GetComponent<LaserScript>().Active());
        Engine.Frame();
        Immune();
        first.transform.position = AtPlayer;
        Engine.Frame();
        Assert.True(Element(first).dieTask);
        Assert.False(PlayerScript.IsDead());
        GameControllerScript.ResetImmunity();
        second.transform.position = AtPlayer;
        Engine.Frame();
        Assert.True(PlayerScript.IsDead());
    }

    [Fact]
    public void Touching_the_button_of_an_active_laser_switches_it_off()
    {
        StartStill();
        GameObject laser = Spawn("Laser", Above(0, 200));
        Until(() => laser.GetComponent<LaserScript>().Active());
        Spawn("LaserButton", AtPlayer).GetComponent<LaserButtonScript>().laserObject = laser;
        Engine.Frame();
        Assert.Equal(LaserScript.LaserStates.Disappearing, laser.GetComponent<LaserScript>().state);
    }

    [Fact]
    public void A_cannon_fires_a_ball_upward_that_ignores_its_cannon()
    {
        StartStill();
        GameObject cannon = Spawn("Cannon", Above(100, 0));
        Until(() => Engine.Objects.Any(o => o.name == "CannonBall(Clone)"));
        GameObject ball = Engine.Objects.First(o => o.name == "CannonBall(Clone)");
        Engine.Frames(3);
        Assert.True(ball.GetComponent<Rigidbody2D>().velocity.y > 0);
        Assert.True(ball.transform.position.y > cannon.transform.position.y);
        Assert.True(Physics2D.GetIgnoreCollision(ball.GetComponent<Collider2D>(), cannon.GetComponent<Collider2D>()));
    }

    [Fact]
    public void A_bee_flies_toward_the_player()
    {
        StartStill();
        GameObject bee = Spawn("Bee", Above(100, 100));
        float distance = (bee.transform.position - AtPlayer).magnitude;
        Engine.Frames(60);
        Assert.True((bee.transform.position - AtPlayer).magnitude < distance - 5);
    }

    [Fact]
    public void A_trigger_platform_moves_only_once_touched()
    {
        StartStill();
        GameObject platform = Spawn("Platform", Above(0, 50));
        Engine.Frames(30);
        Assert.Equal(0f, platform.transform.position.x);
        platform.transform.position = AtPlayer;
        Engine.Frames(30);
        Assert.True(Element(platform).playerTouched);
        Assert.True(platform.transform.position.x < -1);
    }

    [Fact]
    public void The_jump_ball_generator_spawns_balls()
    {
        StartStill();
        GameObject generator = Spawn("JumpBallsGenerator", Above(-100, 150));
        Until(() => generator.transform.childCount > 0, 200);
        Assert.Equal("JumpBall(Clone)", generator.transform.GetChild(0).name);
    }

    [Fact]
    public void A_falling_block_gets_squared_speed_gravity_and_falls()
    {
        StartStill();
        GameObject block = Spawn("FallBlock", Above(-100, 150));
        float y = block.transform.position.y;
        Engine.Frame();
        Assert.Equal(InputControllerScript.maxGameSpeed * InputControllerScript.maxGameSpeed, block.GetComponent<Rigidbody2D>().gravityScale);
        Engine.Frames(30);
        Assert.True(block.transform.position.y < y);
    }

    [Fact]
    public void A_glass_piece_fades_and_is_removed()
    {
        StartStill();
        GameObject glass = Spawn("Glass", Above(-80, 150));
        Engine.Frames(30);
        Assert.True(Element(glass).dieTask);
        Assert.InRange(glass.GetComponent<SpriteRenderer>().color.a, 0.1f, 0.9f);
        Until(() => glass == null, 100);
    }

    [Fact]
    public void Death_spreads_to_a_damaging_parent_and_its_damaging_children()
    {
        StartStill();
        Immune();
        GameObject parent = Spawn("DamageBlock", Above(60, 100));
        GameObject sibling = Spawn("DamageBlock", Above(100, 150)), wall = Spawn("WallLeft", Above(-100, 100));
        GameObject touched = Spawn("DamageBlock", AtPlayer);
        foreach (GameObject child in new[] { sibling, wall, touched }) child.transform.SetParent(parent.transform);
        Engine.Frame();
        Assert.True(Element(touched).dieTask);
        Assert.True(Element(parent).dieTask);
        Assert.True(Element(sibling).dieTask);
        Assert.False(Element(wall).dieTask);
        Assert.False(PlayerScript.IsDead());
    }

    [Fact]
    public void A_coin_pulses_in_scale()
    {
        StartStill();
        GameObject coin = Spawn("Coin", Above(100, 100));
        Until(() => coin.transform.localScale.x > 14);
        Until(() => coin.transform.localScale.x < 10);
    }

    // Screen

    [Fact]
    public void The_camera_shows_the_screen_height_for_the_target_width()
    {
        StartStill();
        UnityEngine.Screen.SetResolution(1440, 2560, false);
        Engine.Frame();
        Assert.Equal(320f * 2560 / 1440 / 2, Get<Camera>("Main Camera").orthographicSize, 3);
    }

    [Fact]
    public void The_camera_turns_while_the_screen_is_reversed_and_back_with_normal_screen()
    {
        StartStill();
        Transform camera = Find("Main Camera").transform;
        GameControllerScript.screenReversed = true;
        GameControllerScript.reverseScreenSeconds = 30;
        Engine.Frame();
        Assert.Equal(180f, camera.localEulerAngles.z);
        GameControllerScript.normalScreen = true;
        GameControllerScript.normalScreenSeconds = 30;
        Engine.Frame();
        Assert.Equal(0f, camera.localEulerAngles.z);
    }

    [Fact]
    public void Background_and_margins_follow_the_camera_height()
    {
        StartStill();
        UnityEngine.Screen.SetResolution(1080, 2160, false);
        Engine.Frame();
        Assert.Equal(new Vector3(320, 640, 1), Find("Background").transform.localScale);
        foreach (string margin in new[] { "MarginLeft", "MarginRight" })
            Assert.Equal(new Vector3(1, 640, 1), Find(margin).transform.localScale);
    }

    [Fact]
    public void Decorations_are_made_at_the_top_as_the_player_climbs_and_dropped_below_the_screen()
    {
        StartGame();
        Untouchable();
        BackgroundControllerScript background = Get<BackgroundControllerScript>("Background");
        float half = CameraRatioScript.GetCameraHeight() / 2, padding = background.createDestroyPadding;
        List<GameObject> before = background.gameObjects.ToList();
        Until(() => background.gameObjects.Count > before.Count(d => d != null), 200);
        GameObject decoration = background.gameObjects.Last();
        Assert.InRange(decoration.transform.position.y, half + padding - 5, half + padding);
        float y = 0;
        Until(() => { if (decoration != null) y = decoration.transform.position.y; return decoration == null; }, 600);
        Assert.True(y - padding <= -half);
    }

    [Fact]
    public void The_credits_grid_gets_a_name_per_cell()
    {
        Load("CreditsScene");
        GridContentScript grid = Get<GridContentScript>("Credits");
        Assert.Equal(grid.rows * grid.cols, grid.transform.childCount);
        Assert.All(grid.transform.Cast<Transform>(), t => Assert.Equal("Name(Clone)", t.name));
    }
}
