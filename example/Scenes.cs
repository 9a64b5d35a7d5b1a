// The scenes, built in code when the engine stand-in loads them, in their plainest form: the
// objects the scripts need and look up, the fields a scene file would set, placeholder sprites and
// clips, each button's onClick wired to the method its name says, prefabs under one inactive object.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Called through SceneManager.sceneLoaded on every load; a scene name not listed here builds
    /// nothing.
    /// </summary>
    public static void Build(Scene scene, LoadSceneMode mode)
    {
        switch (scene.name)
        {
            case "MenuScene": BuildMenu(); break;
            case "LevelsScene": BuildLevels(); break;
            case "CreditsScene": BuildCredits(); break;
            case "GameScene": BuildGame(); break;
        }
    }

    // Helpers ----------------------------------------------------------------------------------

    private static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    /// <summary>A blank placeholder sprite of that size in world units, one per name.</summary>
    static Sprite Art(string name, float width = 1, float height = 1)
    {
        // Cached per name: the first call's width and height stay for that name, and later calls
        // with other sizes get the same sprite.
        if (!sprites.TryGetValue(name, out Sprite sprite)) sprites[name] = sprite = new Sprite(name, width, height);
        return sprite;
    }

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        // Parenting with worldPositionStays false and then setting localPosition makes x and y
        // relative to the parent; with a null parent they are world coordinates.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>An inactive root for the scene's prefabs, so they don't run.</summary>
    static Transform Prefabs()
    {
        // A new root on each call; GamePrefabs keeps its root across loads with DontDestroyOnLoad,
        // while the levels and credits scenes do not keep theirs.
        var root = new GameObject("Prefabs");
        root.SetActive(false);
        return root.transform;
    }

    static Text Label(string name, Transform parent, string text, float x = 0, float y = 0)
    {
        Text t = Make(name, parent, x, y).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static GameObject ButtonObject(string name, Transform parent, string label, float x = 0, float y = 0)
    {
        GameObject go = Make(name, parent, x, y);
        go.AddComponent<Image>().sprite = Art("button");
        go.AddComponent<Button>();
        // A null label leaves the button without a Label child, as for the music button, whose
        // sprites come from its own script.
        if (label != null) Label("Label", go.transform, label);
        return go;
    }

    /// <summary>
    /// Adds onClick as a listener to the new button and returns the button.
    /// </summary>
    static Button Clickable(string name, Transform parent, string label, float x, float y, UnityAction onClick)
    {
        Button button = ButtonObject(name, parent, label, x, y).GetComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// setUp runs on the new component before With returns, so a lambda sees loop variables at
    /// their current value and the caller gets the component already filled in.
    /// </summary>
    static T With<T>(GameObject go, Action<T> setUp) where T : Component
    {
        T c = go.AddComponent<T>();
        setUp(c);
        return c;
    }

    static void Camera()
    {
        // The name matters: GameScene's level controller finds the camera by looking up Main
        // Camera.
        GameObject camera = Make("Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraRatioScript>();
    }

    static void CoinCounter(Transform parent, float x, float y)
    {
        // All four scenes place this counter at (400, 850), each with dynamicScale on.
        Label("CoinCounter", parent, "0", x, y).gameObject.AddComponent<CoinCounterScript>().dynamicScale = true;
    }

    static void Music(AudioClip clip)
    {
        GameObject music = Make("Music");
        music.AddComponent<AudioSource>();
        music.AddComponent<AudioLowPassFilter>();
        music.AddComponent<AudioHighPassFilter>();
        music.AddComponent<MusicControllerScript>().audioClips = new[] { clip };
    }

    // MenuScene ------------------------------------------------------------------------------

    static void BuildMenu()
    {
        Camera();
        Music(new AudioClip("menu music"));
        MenuControllerScript menu = Make("MenuController").AddComponent<MenuControllerScript>();
        Transform canvas = Make("Canvas").transform;
        Label("Title", canvas, "CLIMB", 0, 700);
        Clickable("Play", canvas, "PLAY", 0, 200, menu.Play);
        Clickable("Levels", canvas, "LEVELS", 0, 0, menu.SelectLevels);
        // The Credits button's handler lives on a separate CreditsButton object, not on the button
        // itself.
        Clickable("Credits", canvas, "CREDITS", 0, -200, Make("CreditsButton").AddComponent<CreditsButtonScript>().Clicked);

        GameObject musicButton = ButtonObject("MusicButton", canvas, null, -400, -700);
        // The listener is added after With, once the script holding both sprites exists.
        MusicButtonScript music = With<MusicButtonScript>(musicButton, m => { m.onSprite = Art("music on"); m.offSprite = Art("music off"); });
        musicButton.GetComponent<Button>().onClick.AddListener(music.OnPressed);

        // Ads are a phone's: a standalone build would hide the coins button's parent.
        GameObject coinsParent = Make("CoinsButtonParent", canvas, 400, -700);
        coinsParent.AddComponent<CoinsButtonParentScript>();
        coinsParent.AddComponent<HideStandaloneScript>();
        GameObject coins = ButtonObject("Coins", coinsParent.transform, "+5");
        // The script is added and its OnClick is taken in one expression, so the listener is bound
        // to the component on this same object.
        coins.GetComponent<Button>().onClick.AddListener(coins.AddComponent<CoinsButtonScript>().OnClick);

        GameObject site = ButtonObject("Site", canvas, "STUDIO", 0, -850);
        site.GetComponent<Button>().onClick.AddListener(site.AddComponent<SyriTecButtonScript>().Pressed);

        CoinCounter(canvas, 400, 850);
        GameObject decoration = Make("Decoration", null, 0, 150);
        decoration.AddComponent<SpriteRenderer>().sprite = Art("decoration", 40, 40);
        decoration.AddComponent<DecorationScript>();
    }

    // LevelsScene ----------------------------------------------------------------------------

    static void BuildLevels()
    {
        Camera();
        Transform prefabs = Prefabs();

        // Built with a RectTransform under the inactive Prefabs root, so it is a template given to
        // the level selector as buttonPrefab, not a button on screen.
        GameObject levelButton = new GameObject("LevelButton", typeof(RectTransform));
        levelButton.transform.SetParent(prefabs, false);
        levelButton.AddComponent<Image>().sprite = Art("level button");
        Button button = levelButton.AddComponent<Button>();
        levelButton.AddComponent<ScaleButtonScript>();
        button.onClick.AddListener(levelButton.AddComponent<LevelButtonScript>().ButtonPressed);
        Transform number = Label("Number", levelButton.transform, "").transform;
        // Three coin images under the Number label at x = -30, 0 and 30, y = -40, with minValue 1,
        // 2 and 3.
        for (int i = 1; i <= 3; i++)
        {
            GameObject coin = Make("Coin" + i, number, -30 + 30 * (i - 1), -40);
            coin.AddComponent<Image>();
            With<CoinLevelButtonScript>(coin, c => { c.minValue = i; c.emptyTexture = Art("coin empty"); c.fullTexture = Art("coin full"); });
        }
        Make("Lock", levelButton.transform).AddComponent<Image>().sprite = Art("lock");

        GameObject grid = new GameObject("Grid", typeof(RectTransform));
        ((RectTransform)grid.transform).sizeDelta = new Vector2(1000, 1500);
        grid.AddComponent<GridLayoutGroup>();
        // The 36 levels fill 9 rows of 4 exactly.
        With<LevelSelectorScript>(grid, s => { s.numLevels = 36; s.rows = 9; s.cols = 4; s.buttonPrefab = levelButton; });

        Transform canvas = Make("Canvas").transform;
        GameObject back = ButtonObject("Back", canvas, "BACK", -400, 850);
        back.GetComponent<Button>().onClick.AddListener(back.AddComponent<BackMenuButtonScript>().Clicked);
        CoinCounter(canvas, 400, 850);
    }

    // CreditsScene ---------------------------------------------------------------------------

    static void BuildCredits()
    {
        Camera();
        Transform prefabs = Prefabs();
        Make("CreditsController").AddComponent<CreditsSceneControllerScript>();
        Transform canvas = Make("Canvas").transform;
        GameObject back = ButtonObject("Back", canvas, "BACK", -400, 850);
        back.GetComponent<Button>().onClick.AddListener(back.AddComponent<BackMenuButtonScript>().Clicked);
        GameObject site = ButtonObject("Site", canvas, "STUDIO", 0, -850);
        site.GetComponent<Button>().onClick.AddListener(site.AddComponent<SyriTecButtonScript>().Pressed);
        CoinCounter(canvas, 400, 850);

        // The name label is a template under the inactive Prefabs root, passed to the 2×2 grid as
        // inputFieldPrefab.
        GameObject name = Label("Name", prefabs, "THE TEAM").gameObject;
        GameObject grid = new GameObject("Credits", typeof(RectTransform));
        grid.transform.SetParent(canvas, false);
        ((RectTransform)grid.transform).sizeDelta = new Vector2(900, 600);
        grid.AddComponent<GridLayoutGroup>();
        With<GridContentScript>(grid, g => { g.rows = 2; g.cols = 2; g.inputFieldPrefab = name; });
    }
}
