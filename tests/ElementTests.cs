/*
 * Tests that drive the game's element scripts frame by frame on GameScene's objects and check
 * their effects on the player, the sections, the camera and the background. Most tests start the
 * endless run in one of two ways: still, with the climb velocity set to zero so no section
 * scrolls, or in a single named section so that section's own layout plays out. Elements are added
 * by copying the scene's inactive object of that name into the live initial section. Tests then
 * advance with Engine.Frame, Engine.Frames or Until and read the scripts' static and instance
 * fields. Climbed measures scrolling as the drop of the newest section, so a positive value means
 * the player is climbing.
 */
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

    /// <summary>The run without its climb: no section comes down to the player.</summary>
    void StartStill()
    {
        StartEndless();
        PlayerScript.climbVelocity = 0;
    }

    /// <summary>A prefab element's copy in the live initial section, which the level controller activates.</summary>
    static GameObject Spawn(string prefab, Vector3 at)
    {
        // The source must be an inactive object with exactly that name; First throws if there is
        // none, which fails the test.
        GameObject go = Object.Instantiate(Engine.Objects.First(o => o.name == prefab && !o.activeInHierarchy));
        go.transform.SetParent(Find("InitialSection(Clone)").transform);
        // Position is set in world coordinates, so the copy lands at the given point whatever the
        // section's own position.
        go.transform.position = at;
        return go;
    }

    /// <summary>The endless run at its own pace with only that section of the scene; the first copy is returned.</summary>
    static GameObject StartIn(string section)
    {
        StartEndless(section);
        return LevelControllerScript.lastSection;
    }

    /// <summary>
    /// Only direct children are enumerated, and First throws when none has that name.
    /// </summary>
    static GameObject Child(GameObject section, string name) => section.transform.Cast<Transform>().First(t => t.name == name).gameObject;

    /// <summary>Frames until the player reaches the new section: about 26 game-speed units.</summary>
    static void ReachSection() => Until(() => LevelControllerScript.activeSectionsCounter == 1, 2000);

    static GameElementScript Element(GameObject go) => go.GetComponent<GameElementScript>();

    /// <summary>
    /// Thirty seconds of immunity outlasts every test that uses it here.
    /// </summary>
    static void Immune() { GameControllerScript.gotImmunity = true; GameControllerScript.immunitySeconds = 30; }

    /// <summary>How far the newest section goes down over n frames.</summary>
    static float Climbed(int frames)
    {
        // The transform is taken before the frames run, so the same section is measured even if a
        // newer one becomes lastSection meanwhile.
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
        // The wall is placed on the player, so one frame is enough for the overlap to be reported.
        Assert.True(Element(wall).playerTouched);
    }

    [Fact]
    public void The_climb_moves_sections_down_and_raises_score_and_best_score()
    {
        StartEndless();
        Assert.True(Climbed(300) > 0);
        Assert.True(PlayerScript.score > 0);
        // The best score is expected to follow the score in a fresh run.
        Assert.Equal(PlayerScript.score, PlayerScript.bestScore);
    }

    [Fact]
    public void A_jump_climbs_faster_for_a_while_and_a_down_jump_moves_sections_up()
    {
        StartEndless();
        Untouchable();
        // Five frames of plain climbing give the baseline against which the jump is compared.
        float normal = Climbed(5);
        PlayerScript.Jump();
        Assert.True(Climbed(5) > 2 * normal);
        Engine.Frames(150);
        // After 150 frames the jump's boost is expected to be over, so the drop matches the
        // baseline to two decimal places.
        Assert.Equal(normal, Climbed(5), 2);
        PlayerScript.DownJump();
        // A negative drop means the newest section rose, so the player is moving back down.
        Assert.True(Climbed(5) < 0);
    }

    [Fact]
    public void Steering_left_stops_at_half_the_target_width()
    {
        StartStill();
        Engine.Hold(450, "left");
        Engine.Frames(450);
        // Exact equality: after 450 frames of holding left, the player must sit exactly on the
        // clamp at minus half the target width.
        Assert.Equal(-CameraRatioScript.targetWidth / 2, Player.transform.position.x);
    }

    [Fact]
    public void A_portal_moves_the_player_to_its_exit()
    {
        StartStill();
        // The exit is 60 units left of centre and 50 units above the player's height, away from
        // the player, so only the portal can move him there.
        GameObject exit = Spawn("PortalExit", Above(-60, 50));
        Spawn("Portal", AtPlayer).GetComponent<EnterPortalScript>().exitPortal = exit;
        Engine.Frame();
        Assert.Equal(exit.transform.position, Player.transform.position);
    }

    // Bonuses

    [Fact]
    public void In_play_double_coins_doubles_the_coins_above_it_and_immunity_kills_the_block_above_it()
    {
        GameObject section = StartIn("CoinSection");
        GameElementScript block = Element(Child(section, "DamageBlock"));
        ReachSection();
        Until(() => GameControllerScript.doubleCoins, 600);
        // Double coins is picked up before any coin, so no coin has been counted yet.
        Assert.Equal(0, CoinCollideScript.coinThisPlay);
        Until(() => GameControllerScript.gotImmunity, 1500);
        // The 6 already includes the doubling of the coins collected between the two pickups.
        Assert.Equal(6, CoinCollideScript.coinThisPlay);
        float seconds = GameControllerScript.immunitySeconds;
        // The block starts dying while the player stays alive, and the fight costs immunity
        // seconds.
        Until(() => block.dieTask, 600);
        Assert.False(PlayerScript.IsDead());
        Assert.True(GameControllerScript.immunitySeconds < seconds);
        Until(() => LevelControllerScript.activeSectionsCounter == 2, 1000);
        // By the time the next section is active, immunity has ended.
        Assert.False(GameControllerScript.gotImmunity);
    }

    [Fact]
    public void The_jump_bonus_makes_the_player_jump()
    {
        StartEndless();
        float normal = Climbed(1);
        GameElementScript bonus = Element(Spawn("Jump", AtPlayer));
        // A single frame after the bonus appears on the player, the sections already drop more
        // than twice as fast.
        Assert.True(Climbed(1) > 2 * normal);
        Assert.True(bonus.dieTask);
    }

    // Hazards

    [Fact]
    public void In_play_a_laser_hides_appears_disappears_and_kills_the_ball_when_met_active()
    {
        GameObject section = StartIn("LaserSection");
        LaserScript laser = Child(section, "Laser").GetComponent<LaserScript>();
        var states = new List<LaserScript.LaserStates> { laser.state };
        var damage = new HashSet<(LaserScript.LaserStates, bool)>();
        // Each frame records a state only when it differs from the last one, along with the state
        // and damage pair seen in that frame, until the player dies.
        Until(() =>
        {
            if (states[states.Count - 1] != laser.state) states.Add(laser.state);
            damage.Add((laser.state, Element(laser.gameObject).damage));
            return PlayerScript.IsDead();
        }, 4000);
        var idle = LaserScript.LaserStates.IdleState;
        var appearing = LaserScript.LaserStates.Appearing;
        var active = LaserScript.LaserStates.Active;
        var disappearing = LaserScript.LaserStates.Disappearing;
        // One full cycle followed by a second appearance: the player is expected to die during the
        // second Active phase.
        Assert.Equal(new[] { idle, appearing, active, disappearing, idle, appearing, active }, states);
        Assert.DoesNotContain((idle, true), damage);
        Assert.DoesNotContain((appearing, true), damage);
        // At death the laser is drawn fully opaque.
        Assert.Equal(1f, laser.GetComponent<SpriteRenderer>().color.a);
    }

    [Fact]
    public void An_active_laser_dies_on_an_immune_player_and_kills_a_mortal_one()
    {
        StartStill();
        GameObject first = Spawn("Laser", Above(0, 200)), second = Spawn("Laser", Above(0, 300));
        // The first laser is awaited until it is active; the second was spawned in the same frame,
        // and the test expects it to be active too when it is moved onto the player.
        Until(() => first.GetComponent<LaserScript>().Active());
        Engine.Frame();
        Immune();
        first.transform.position = AtPlayer;
        Engine.Frame();
        // An immune player makes the laser die instead of the player.
        Assert.True(Element(first).dieTask);
        Assert.False(PlayerScript.IsDead());
        // With immunity reset, the same contact with the second laser kills the player.
        GameControllerScript.ResetImmunity();
        second.transform.position = AtPlayer;
        Engine.Frame();
        Assert.True(PlayerScript.IsDead());
    }

    [Fact]
    public void In_play_touching_the_laser_button_while_the_laser_is_active_switches_it_off()
    {
        GameObject section = StartIn("LaserSection");
        LaserScript laser = Child(section, "Laser").GetComponent<LaserScript>();
        GameElementScript button = Element(Child(section, "LaserButton"));
        ReachSection();
        // The player is steered right one frame at a time until he is level with the button, so
        // that the climb carries him into it.
        while (Player.transform.position.x < button.transform.position.x)
        {
            Engine.Hold(1, "right");
            Engine.Frame();
        }
        Until(() => button.playerTouched, 600);
        // A touch during Active moves the laser on to Disappearing.
        Assert.Equal(LaserScript.LaserStates.Disappearing, laser.state);
    }

    [Fact]
    public void In_play_a_cannon_fires_balls_upward_that_ignore_it()
    {
        GameObject cannon = Child(StartIn("CannonSection"), "Cannon");
        // Waits for either the first cannonball or the cannon's removal; the next assertion tells
        // the two apart.
        Until(() => cannon == null || Engine.Objects.Any(o => o.name == "CannonBall(Clone)"), 3000);
        Assert.True(cannon != null, "the cannon left the screen before it fired");
        GameObject ball = Engine.Objects.First(o => o.name == "CannonBall(Clone)");
        Engine.Frames(3);
        Assert.True(ball.GetComponent<Rigidbody2D>().velocity.y > 0);
        Assert.True(ball.transform.position.y > cannon.transform.position.y);
        // Ball and cannon must ignore each other, so the ball cannot hit the cannon that fired it.
        Assert.True(Physics2D.GetIgnoreCollision(ball.GetComponent<Collider2D>(), cannon.GetComponent<Collider2D>()));
    }

    [Fact]
    public void In_play_a_bee_reaches_a_ball_that_does_not_steer()
    {
        GameObject bee = Child(StartIn("BeeSection"), "Bee");
        Until(() => PlayerScript.IsDead(), 3000);
        // No steering is input, so the bee is expected to end within 20 units of the player when
        // he dies.
        Assert.True((bee.transform.position - AtPlayer).magnitude < 20);
    }

    [Fact]
    public void A_trigger_platform_moves_only_once_touched()
    {
        StartStill();
        GameObject platform = Spawn("Platform", Above(0, 50));
        Engine.Frames(30);
        // Thirty untouched frames leave the platform at its spawn x of 0.
        Assert.Equal(0f, platform.transform.position.x);
        platform.transform.position = AtPlayer;
        Engine.Frames(30);
        Assert.True(Element(platform).playerTouched);
        // Once touched, the platform must have moved left by more than one unit.
        Assert.True(platform.transform.position.x < -1);
    }

    [Fact]
    public void The_jump_ball_generator_spawns_balls()
    {
        StartStill();
        GameObject generator = Spawn("JumpBallsGenerator", Above(-100, 150));
        Until(() => generator.transform.childCount > 0, 200);
        // The generator's first child is a copy of JumpBall, parented under the generator.
        Assert.Equal("JumpBall(Clone)", generator.transform.GetChild(0).name);
    }

    [Fact]
    public void A_falling_block_gets_squared_speed_gravity_and_falls()
    {
        StartStill();
        GameObject block = Spawn("FallBlock", Above(-100, 150));
        float y = block.transform.position.y;
        Engine.Frame();
        // Checked after one frame: the gravity scale is set to the square of the maximum game
        // speed.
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
        // After 30 frames the glass is mid-fade, its alpha strictly between fully shown and gone,
        // and it is removed within 100 more frames.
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
        // The wall is a child too, but it is not a damaging element, so the spread of death must
        // skip it.
        foreach (GameObject child in new[] { sibling, wall, touched }) child.transform.SetParent(parent.transform);
        Engine.Frame();
        Assert.True(Element(touched).dieTask);
        // Only the touched block meets the player, yet death spreads to its damaging parent and,
        // through the parent, to the damaging sibling.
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
        // The coin's scale must rise above 14 and then fall below 10, so both halves of one pulse
        // are seen.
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
        // 320 × 2560 / 1440 = 568.9 units tall, and the orthographic size is half of that, about
        // 284.44, checked to three decimals.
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
        // Normal screen is set while the reversed flag is still on, and it must win and turn the
        // camera back to 0.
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
        // At 1080 × 2160 the screen is twice as tall as it is wide, so a 320-wide view is 640
        // tall; the background is scaled to 320 × 640.
        Assert.Equal(new Vector3(320, 640, 1), Find("Background").transform.localScale);
        foreach (string margin in new[] { "MarginLeft", "MarginRight" })
            Assert.Equal(new Vector3(1, 640, 1), Find(margin).transform.localScale);
    }

    [Fact]
    public void Decorations_are_made_at_the_top_as_the_player_climbs_and_dropped_below_the_screen()
    {
        StartEndless();
        Untouchable();
        BackgroundControllerScript background = Get<BackgroundControllerScript>("Background");
        float half = CameraRatioScript.GetCameraHeight() / 2, padding = background.createDestroyPadding;
        List<GameObject> before = background.gameObjects.ToList();
        // Only the snapshot's live entries are counted, so one created decoration is detected even
        // if some older ones were destroyed meanwhile.
        Until(() => background.gameObjects.Count > before.Count(d => d != null), 1100);
        GameObject decoration = background.gameObjects.Last();
        // The new decoration starts within five units below the top of the view plus the
        // create/destroy padding.
        Assert.InRange(decoration.transform.position.y, half + padding - 5, half + padding);
        float y = 0;
        // Its last y is kept, because the object is null once it has been destroyed.
        Until(() => { if (decoration != null) y = decoration.transform.position.y; return decoration == null; }, 4000);
        // Destruction happens only once the decoration is at least the padding below the bottom of
        // the view.
        Assert.True(y + padding <= -half);
    }

    [Fact]
    public void The_credits_grid_gets_a_name_per_cell()
    {
        Load("CreditsScene");
        GridContentScript grid = Get<GridContentScript>("Credits");
        // The grid holds exactly one child per cell, rows times columns, each a copy of Name.
        Assert.Equal(grid.rows * grid.cols, grid.transform.childCount);
        Assert.All(grid.transform.Cast<Transform>(), t => Assert.Equal("Name(Clone)", t.name));
    }
}
