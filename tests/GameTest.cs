using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a clean state: the scripts' and the stand-ins' statics as they were at
/// load, a clean engine, save files in a new folder, and the example's scene builders.
/// </summary>
public abstract class GameTest : IDisposable
{
    private static readonly List<(FieldInfo field, object value)> initialStatics = new[]
        { typeof(PlayerScript).Assembly, typeof(Engine).Assembly }
        .SelectMany(a => a.GetTypes())
        .Where(t => !t.ContainsGenericParameters)
        .SelectMany(t =>
        {
            RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            return t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Where(f => !f.IsLiteral && !f.IsInitOnly);
        })
        .Select(f => (f, f.GetValue(null)))
        .ToList();

    protected readonly string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        foreach (var (field, value) in initialStatics) field.SetValue(null, value);
        Engine.Reset(Path.Combine(folder, "save"));
        SceneManager.sceneLoaded += Scenes.Build;
    }

    /// <summary>Loads a scene as the program does and runs its first frame.</summary>
    protected void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    protected static GameObject Find(string name) => GameObject.Find(name);

    protected static T Get<T>(string name) => Find(name).GetComponent<T>();

    /// <summary>Taps a button and runs the frame its click happens in.</summary>
    protected static void Click(string name)
    {
        Assert.True(Engine.Click(name), "no button to click: " + name);
        Engine.Frame();
    }

    /// <summary>
    /// The endless run from its first frame; with section names, only the scene's sections of those
    /// names come after the initial one, in that order, again and again.
    /// </summary>
    protected static void StartEndless(params string[] sections)
    {
        GameControllerScript.gameMode = 0;
        GameControllerScript.RestartGame();
        if (sections.Length > 0)
        {
            LevelControllerScript.createSections = false;
            LevelControllerScript.splitSections = new[] { sections.Select(s => Engine.Objects.First(o => o.name == s)).ToArray() };
        }
        Engine.Frame();
    }

    /// <summary>Runs frames until done, at most max.</summary>
    protected static void Until(Func<bool> done, int max = 1000)
    {
        for (int i = 0; i < max && !done(); i++) Engine.Frame();
        Assert.True(done(), "not reached in " + max + " frames");
    }

    /// <summary>The player climbs through the sections without touching them.</summary>
    protected static void Untouchable() => Find("Player").GetComponent<BoxCollider2D>().enabled = false;

    protected static string Scene => SceneManager.GetActiveScene().name;

    protected static string Screen => Program.StatusLine();

    protected static bool Logged(string line) => Engine.log.Contains(line);

    public void Dispose()
    {
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
        Assert.Empty(Engine.exceptions);
    }
}
