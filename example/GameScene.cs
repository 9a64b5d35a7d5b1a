// GameScene, built in code: the endless run and the 36 levels. Sizes are world units; the screen
// is CameraRatioScript.targetWidth (320) wide, and the player keeps its height while the world
// scrolls down past it.
using UnityEngine;
using UnityEngine.UI;
using Type = GameElementScript.GameElementType;

public static partial class Scenes
{
    /// <summary>
    /// The player's fixed y in world units: the ball is placed here once, and the climb moves the
    /// sections and the background instead; PlayerScript.Move changes only x.
    /// </summary>
    public const float playerHeight = -150;

    /// <summary>
    /// Builds GameScene in dependency order: camera, then the prefabs the level controller takes,
    /// world objects, controllers and canvases, and last the cross-references between the player
    /// and the controllers, which need all of them to exist.
    /// </summary>
    static void BuildGame()
    {
        // Made first so that the object named Main Camera exists when the level controller set-up
        // below finds it by name.
        Camera();
        // Must run before the level controller set-up, which copies the prefab fields; on a later
        // load of the scene it returns at once and the same prefabs are reused.
        GamePrefabs();

        GameObject background = Make("Background");
        background.AddComponent<SpriteRenderer>().sprite = Art("background");
        background.AddComponent<BackgroundScript>();
        BackgroundControllerScript backgroundController = With<BackgroundControllerScript>(background, b =>
        {
            b.decorTemplate = decorationPrefab;
            b.gameObjects = new System.Collections.Generic.List<GameObject>();
            b.translationToCreate = 1000;
        });
        // The margins sit at ±165, so with the 10-wide margin sprite each spans 160 to 170 on its
        // side, just outside the 320-wide screen, whose half width of 160 also bounds the player's
        // steering.
        foreach (float x in new[] { -165f, 165f })
        {
            GameObject margin = Make(x < 0 ? "MarginLeft" : "MarginRight", null, x, 0);
            margin.AddComponent<SpriteRenderer>().sprite = Art("margin", 10, 1);
            margin.AddComponent<MarginScript>();
        }
        Music(new AudioClip("game music"));
        GameObject sfx = Make("SFX");
        sfx.AddComponent<AudioSource>();
        With<SFXControllerScript>(sfx, s => { s.bonusClip = new AudioClip("bonus"); s.shotClip = new AudioClip("shot"); s.teleportClip = new AudioClip("teleport"); });

        // The 12×12 scale gives the ball a 12-unit size; y stays at playerHeight because only x is
        // ever steered, clamped to ±160.
        GameObject player = Make("Player", null, 0, playerHeight);
        player.transform.localScale = new Vector3(12, 12, 1);
        player.AddComponent<SpriteRenderer>().sprite = Art("ball");
        player.AddComponent<BoxCollider2D>();
        // Kinematic, so physics does not move the ball; only PlayerScript.Move changes its
        // position.
        player.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        PlayerScript playerScript = player.AddComponent<PlayerScript>();
        player.AddComponent<TeleportableScript>();
        player.AddComponent<TrailRendererWith2DCollider>();

        GameObject gameObject = Make("GameController");
        GameControllerScript game = gameObject.AddComponent<GameControllerScript>();
        // Input reaches the player and the game controller through these two fields.
        With<InputControllerScript>(Make("InputController"), i => { i.player = player; i.gameController = game; });
        GameObject levelObject = Make("LevelController");
        LevelControllerScript level = With<LevelControllerScript>(levelObject, l =>
        {
            l.cameraObject = GameObject.Find("Main Camera");
            l.player = player;
            l.splitCount = 5;
            l.initialSection = initialSectionPrefab;
            // The six endless sections feed the endless run and the 36 level sections feed the
            // levels; both arrays are the shared prefabs from GamePrefabs.
            l.availableSections = endlessSectionPrefabs;
            l.levelSections = levelSectionPrefabs;
        });

        // The canvases, one per game state.
        game.gameCanvas = Make("GameCanvas");
        // canvas is reassigned to each panel in turn below, and every label and button is parented
        // to whichever panel it points at at that moment.
        Transform canvas = game.gameCanvas.transform;
        // This label is the one handed to PlayerScript at the end, which calls IncrementScore on
        // it for each point climbed; the end panel's two score labels are separate instances.
        GameScoreScript score = Label("Score", canvas, "0", 0, 850).gameObject.AddComponent<GameScoreScript>();
        CoinCounter(canvas, 400, 850);
        Label("Attempts", canvas, "", 0, 600).gameObject.AddComponent<AttemptCounterScript>();
        Clickable("Pause", canvas, "II", -450, 850, game.PauseGame);

        game.endCanvas = Make("EndCanvas");
        canvas = game.endCanvas.transform;
        Label("GameOver", canvas, "GAME OVER", 0, 500);
        Label("EndScore", canvas, "0", 0, 300).gameObject.AddComponent<GameScoreScript>();
        // Same component as EndScore, told apart only by bestScoreBased.
        Label("BestScore", canvas, "0", 0, 200).gameObject.AddComponent<GameScoreScript>().bestScoreBased = true;
        Clickable("Restart", canvas, "RESTART", 0, 0, game.ResetGame);
        Clickable("Back", canvas, "BACK", 0, -200, game.BackButton);

        // Both pause panels come from one builder and differ only in object name and title; each
        // wires RESUME and BACK to the game controller.
        game.pauseCanvas = PauseCanvas("PauseCanvas", "PAUSED", game);
        game.pauseLevelCanvas = PauseCanvas("PauseLevelCanvas", "LEVEL PAUSED", game);

        game.resumeCanvas = Make("ResumeCanvas");
        Label("GetReady", game.resumeCanvas.transform, "GET READY", 0, 0);

        game.levelCompletedCanvas = Make("LevelCompletedCanvas");
        canvas = game.levelCompletedCanvas.transform;
        Label("Completed", canvas, "LEVEL COMPLETED", 0, 500);
        // Coins i = 1, 2, 3 sit at x = -200, 0 and 200. With runs its set-up at once, so each
        // lambda reads i while it is still 1, 2 or 3; a set-up run after the loop would see 4 for
        // all three, since the for variable is shared.
        for (int i = 1; i <= 3; i++)
        {
            GameObject coin = Make("Coin" + i, canvas, -200 + 200 * (i - 1), 250);
            coin.AddComponent<Image>();
            coin.AddComponent<ScaleButtonScript>();
            With<CoinMenuScript>(coin, c => { c.atLeastValue = i; c.emptyImage = Art("coin empty"); c.fullImage = Art("coin full"); });
        }
        Clickable("Next", canvas, "NEXT", 0, 0, game.NextLevel);
        Clickable("Back", canvas, "BACK", 0, -200, game.BackButton);

        game.continueCanvas = Make("ContinueCanvas");
        canvas = game.continueCanvas.transform;
        Label("ContinueTime", canvas, "5", 0, 300).gameObject.AddComponent<ContinueTimeScript>();
        Clickable("Continue", canvas, "CONTINUE", 0, 0, game.ContinueGame);

        // Cross-references are set last, once the player, both controllers, the background
        // controller and the score label all exist.
        game.player = player;
        // The game controller receives the level controller's GameObject here, while the player
        // gets its LevelControllerScript component.
        game.levelController = levelObject;
        playerScript.gameController = game;
        playerScript.levelController = level;
        playerScript.backgroundController = backgroundController;
        playerScript.gameScore = score;
    }

    // Prefabs are assets in Unity, not scene objects: built once and kept over loads, as the level
    // controller's static split points at them after a continue; built again after an engine reset.
    static GameObject decorationPrefab, initialSectionPrefab;
    /// <summary>
    /// Static, so the prefabs outlive the scene; decorationPrefab also serves as the built-once
    /// flag in GamePrefabs.
    /// </summary>
    static GameObject[] endlessSectionPrefabs, levelSectionPrefabs;

    /// <summary>
    /// Builds every game prefab under one Prefabs root that is kept across scene loads; it returns
    /// at once if decorationPrefab already exists, so sprites, sections and arrays are made only
    /// once while the static state lasts.
    /// </summary>
    static void GamePrefabs()
    {
        if (decorationPrefab != null) return;
        Transform prefabs = Prefabs();
        Object.DontDestroyOnLoad(prefabs.gameObject);
        decorationPrefab = Make("Decoration", prefabs);
        decorationPrefab.AddComponent<SpriteRenderer>().sprite = Art("decoration", 8, 8);
        initialSectionPrefab = InitialSection(prefabs);
        endlessSectionPrefabs = EndlessSections(prefabs);
        // Slot n-1 holds level n, so Level1 is at index 0 and Level36 at index 35.
        levelSectionPrefabs = new GameObject[36];
        for (int n = 1; n <= 36; n++) levelSectionPrefabs[n - 1] = LevelSection(prefabs, n);
    }

    static GameObject PauseCanvas(string name, string title, GameControllerScript game)
    {
        GameObject canvas = Make(name);
        Label("Paused", canvas.transform, title, 0, 300);
        Clickable("Resume", canvas.transform, "RESUME", 0, 0, game.ResumeGame);
        Clickable("Back", canvas.transform, "BACK", 0, -200, game.BackButton);
        return canvas;
    }

    // Sections: a root with SectionScript whose element children are stacked from y = 0 up. ---------

    static GameObject Section(Transform prefabs, string name)
    {
        // Sections are parented under the inactive Prefabs root, so each one is a template and not
        // a live part of the scene.
        GameObject section = Make(name, prefabs);
        section.AddComponent<SectionScript>();
        // Side walls give every section its height of 400.
        Element(section, "WallLeft", Type.BlockType, "wall", -145, 200, 10, 400);
        Element(section, "WallRight", Type.BlockType, "wall", 145, 200, 10, 400);
        return section;
    }

    /// <summary>
    /// Builds one element: the w×h scale sizes the placeholder sprite in world units, and (x, y) is
    /// its centre relative to the section, so a block at y = 20 with h = 40 spans 0 to 40. damage
    /// is the flag PlayerScript.TouchElement checks to kill the player or, under immunity, the
    /// element.
    /// </summary>
    static GameObject Element(GameObject parent, string name, Type type, string art, float x, float y, float w, float h,
        bool damage = false, bool trigger = false)
    {
        GameObject go = Make(name, parent.transform, x, y);
        go.transform.localScale = new Vector3(w, h, 1);
        go.AddComponent<SpriteRenderer>().sprite = Art(art);
        go.AddComponent<BoxCollider2D>().isTrigger = trigger;
        GameElementScript element = go.AddComponent<GameElementScript>();
        element.elementType = type;
        element.damage = damage;
        return go;
    }

    /// <summary>
    /// Square variant that adds component T and returns it; unlike the rectangular one, its
    /// collider defaults to a trigger, as the coins and bonuses use it.
    /// </summary>
    static T Element<T>(GameObject parent, string name, Type type, string art, float x, float y, float size,
        bool damage = false, bool trigger = true) where T : Component
        => Element(parent, name, type, art, x, y, size, size, damage, trigger).AddComponent<T>();

    /// <summary>
    /// A 12-unit trigger coin that carries both CoinScript and CoinCollideScript.
    /// </summary>
    static void Coin(GameObject section, float x, float y)
    {
        Element<CoinScript>(section, "Coin", Type.CoinType, "coin", x, y, 12).gameObject.AddComponent<CoinCollideScript>();
    }

    static void Body(GameObject element, RigidbodyType2D type) => element.AddComponent<Rigidbody2D>().bodyType = type;

    static GameObject InitialSection(Transform prefabs)
    {
        GameObject section = Section(prefabs, "InitialSection");
        // The floor spans x -150 to 150 and y 0 to 40, as wide as the walls' outer faces at ±150.
        Element(section, "Floor", Type.BlockType, "block", 0, 20, 300, 40);
        // One hazard off the middle, to learn steering on.
        Element(section, "DamageBlock", Type.DamageBlockType, "damage block", -100, 300, 30, 10, damage: true);
        return section;
    }

    /// <summary>
    /// Builds the six endless sections and returns them in this order; each is 400 high from its
    /// walls and adds one kind of hazard or pickup.
    /// </summary>
    static GameObject[] EndlessSections(Transform prefabs)
    {
        // Double coins below the coins it doubles; immunity below the block it then kills.
        GameObject coins = Section(prefabs, "CoinSection");
        Element<DoubleCoinsBonusScript>(coins, "DoubleCoins", Type.BonusType, "double coins", 0, 40, 14);
        Coin(coins, 0, 80);
        Coin(coins, 0, 140);
        Coin(coins, 0, 200);
        Element<ImmunityBonusScript>(coins, "Immunity", Type.BonusType, "immunity", 0, 260, 14);
        Element(coins, "DamageBlock", Type.DamageBlockType, "damage block", 0, 340, 30, 10, damage: true);

        GameObject lasers = Section(prefabs, "LaserSection");
        // At the climb's pace the ball reaches the button in the laser's first active time and the
        // laser in its second.
        GameObject laser = Element(lasers, "Laser", Type.LaserType, "laser", 70, 200, 130, 6, trigger: true);
        laser.AddComponent<LaserScript>();
        laser.AddComponent<LaserCollideScript>();
        // The button at (100, 100) lies under the laser's right end and is given the laser object
        // to act on.
        Element<LaserButtonScript>(lasers, "LaserButton", Type.ButtonType, "laser button", 100, 100, 14).laserObject = laser;
        Element<JumpBonusScript>(lasers, "Jump", Type.BonusType, "jump", 0, 330, 14);

        GameObject bees = Section(prefabs, "BeeSection");
        // A damaging trigger with a kinematic body, so its script moves it rather than gravity.
        GameObject bee = Element(bees, "Bee", Type.BeeType, "bee", 100, 350, 14, 14, damage: true, trigger: true);
        Body(bee, RigidbodyType2D.Kinematic);
        bee.AddComponent<BeeScript>();
        // Above the height where the bee reaches a ball that does not steer.
        Element<BigJumpBonusScript>(bees, "BigJump", Type.BonusType, "big jump", 0, 300, 14);

        GameObject cannons = Section(prefabs, "CannonSection");
        // Built with the section helper and then moved under the Prefabs root with its local (0,
        // 0) kept, so it is a template handed to the cannon and not part of the section.
        GameObject ball = Element(cannons, "CannonBall", Type.CannonBallType, "cannon ball", 0, 0, 8, 8, damage: true);
        ball.transform.SetParent(prefabs, false);
        Body(ball, RigidbodyType2D.Dynamic);
        ball.AddComponent<CannonBallScript>();
        // A 20-unit cannon block at (110, 100) whose CannonScript gets the ball template above.
        GameObject cannon = Element(cannons, "Cannon", Type.CannonBlockType, "cannon", 110, 100, 20, 20);
        cannon.AddComponent<CannonScript>().ballPrefab = ball;
        cannon.AddComponent<CannonCollideScript>();
        Element<DownJumpBonusScript>(cannons, "DownJump", Type.BonusType, "down jump", 0, 300, 14);
        Element(cannons, "Glass", Type.GlassPiece, "glass", -80, 200, 20, 20);

        GameObject platforms = Section(prefabs, "PlatformSection");
        MovePlatformScript platform = Element(platforms, "Platform", Type.BlockType, "platform", 0, 120, 60, 8).AddComponent<MovePlatformScript>();
        platform.isTrigger = true;
        platform.directonVector = new Vector2(-100, 0);
        // Same template pattern as the cannon ball: an 8-unit trigger moved under Prefabs, given a
        // dynamic body and JumpBonusScript, then handed to the generator.
        GameObject jumpBall = Element(platforms, "JumpBall", Type.JumpBallType, "jump ball", 0, 0, 8, 8, trigger: true);
        jumpBall.transform.SetParent(prefabs, false);
        Body(jumpBall, RigidbodyType2D.Dynamic);
        jumpBall.AddComponent<JumpBonusScript>();
        // Built by hand rather than with Element, so the generator has a sprite and a
        // GameElementScript but no collider and no damage flag.
        GameObject generator = Make("JumpBallsGenerator", platforms.transform, -100, 300);
        generator.transform.localScale = new Vector3(16, 16, 1);
        generator.AddComponent<SpriteRenderer>().sprite = Art("generator");
        generator.AddComponent<GameElementScript>().elementType = Type.JumpBallsGeneratorType;
        generator.AddComponent<JumpBallsGeneratorScript>().jumpBallPrefab = jumpBall;

        GameObject portals = Section(prefabs, "PortalSection");
        GameObject exit = Element(portals, "PortalExit", Type.PortalType, "portal exit", -100, 134, 20, 20, trigger: true);
        // The exit sits lower than the entrance by the half heights that the entrance's snap adds.
        Element<EnterPortalScript>(portals, "Portal", Type.PortalType, "portal", 0, 150, 20).exitPortal = exit;
        // FallBlock and DamageBox get dynamic bodies so that physics moves them; only the box is
        // damaging.
        Body(Element(portals, "FallBlock", Type.FallBlockType, "fall block", -110, 300, 20, 20), RigidbodyType2D.Dynamic);
        Body(Element(portals, "DamageBox", Type.DamageBoxType, "damage box", 110, 250, 16, 16, damage: true), RigidbodyType2D.Dynamic);
        Element(portals, "DamageBlock", Type.DamageBlockType, "damage block", -60, 350, 30, 10, damage: true);

        // This order becomes the level controller's availableSections.
        return new[] { coins, lasers, bees, cannons, platforms, portals };
    }

    /// <summary>Level n: three coins up the middle and a damaging block that moves side to side as n grows.</summary>
    static GameObject LevelSection(Transform prefabs, int n)
    {
        GameObject section = Section(prefabs, "Level" + n);
        Coin(section, 0, 100);
        Coin(section, 0, 200);
        Coin(section, 0, 300);
        // The block alternates sides with n and moves outward and up: n = 1 gives x = -42, y =
        // 155; n = 2 gives x = 44, y = 160; n = 36 gives x = 112, y = 330. Being 20 wide, it never
        // covers the coins at x = 0.
        Element(section, "DamageBlock", Type.DamageBlockType, "damage block", (n % 2 == 0 ? 1 : -1) * (40 + n * 2), 150 + n * 5, 20, 10, damage: true);
        return section;
    }
}
