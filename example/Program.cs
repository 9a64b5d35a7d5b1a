// The start. Unity is not here: this program does the engine's part for a player. It builds each
// scene's objects when the engine stand-in loads it (Scenes), reads typed commands, runs frames
// and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        // Invariant culture makes float.Parse in the touch command read 1.5 the same way on every
        // machine.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        Engine.echo = Console.Out;
        Engine.Reset(Application.persistentDataPath);
        // Subscribed before the first LoadScene, so MenuScene's objects are built by Scenes.Build
        // when it loads.
        SceneManager.sceneLoaded += Scenes.Build;
        SceneManager.LoadScene("MenuScene");
        // One frame so the menu is on screen before the first status line is printed.
        Engine.Frame();
        Console.WriteLine(StatusLine());
        string line;
        // The loop ends on quit, on end of input (ReadLine returns null) or when the game itself
        // requests a quit; blank lines are skipped without a status line.
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") break;
            // Load count taken before the command; a change afterwards means the command loaded a
            // scene.
            int loads = Engine.loadCount;
            try
            {
                Run(words);
                // A scene that was just loaded shows its first frame.
                if (Engine.loadCount != loads) Engine.Frame();
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                // A missing argument raises IndexOutOfRangeException, and a bad number or an
                // unknown command raises FormatException; both print the usage, and the status
                // line still follows.
                Console.WriteLine("usage: frames N | hold KEY... N | press KEY | touch X Y N | click NAME | background | foreground | show | quit");
            }
            Console.WriteLine(StatusLine());
        }
        return 0;
    }

    static void Run(string[] words)
    {
        // Everything after the command word, rejoined with single spaces, so a multi-word key or
        // object name passes whole.
        string rest = string.Join(" ", words.Skip(1));
        switch (words[0])
        {
            case "frames":
                Engine.Frames(int.Parse(words[1]));
                break;
            case "hold":
                // The last word is the frame count and the words between are keys: hold left shift
                // 10 holds left shift for 10 frames, and hold 10 holds no key.
                int frames = int.Parse(words[words.Length - 1]);
                Engine.Hold(frames, KeyNames(words.Skip(1).Take(words.Length - 2)).ToArray());
                Engine.Frames(frames);
                break;
            case "press":
                Engine.Press(rest);
                Engine.Frame();
                break;
            case "touch":
                // The frame count is read first, so a short touch command fails here before any
                // touch is made.
                int touchFrames = int.Parse(words[3]);
                Engine.Touch(new Vector2(float.Parse(words[1]), float.Parse(words[2])), touchFrames);
                Engine.Frames(touchFrames);
                break;
            case "click":
                // A frame runs only when something was actually clicked.
                if (Engine.Click(rest)) Engine.Frame();
                else Console.WriteLine("nothing to click: " + rest);
                break;
            case "background":
                Engine.SendApplicationPause(true);
                break;
            case "foreground":
                Engine.SendApplicationPause(false);
                break;
            case "show":
                Console.Write(Show());
                break;
            default:
                throw new FormatException();
        }
    }

    /// <summary>Unity's key names; "left shift" and "right ctrl" are two words.</summary>
    static IEnumerable<string> KeyNames(IEnumerable<string> words)
    {
        // Listed once so that each word can look ahead at the next.
        var list = words.ToList();
        for (int i = 0; i < list.Count; i++)
        {
            // A word followed by shift or ctrl is joined to it and the next word is skipped: a,
            // left, shift, b gives a, left shift, b.
            if (i + 1 < list.Count && (list[i + 1] == "shift" || list[i + 1] == "ctrl"))
            {
                yield return list[i] + " " + list[i + 1];
                i++;
            }
            else yield return list[i];
        }
    }

    /// <summary>Frame count, scene, and the texts on screen.</summary>
    public static string StatusLine()
    {
        // Only visible text counts: active and enabled, non-empty and not fully transparent, in
        // Engine.Objects order.
        var texts = Engine.Objects
            .Select(o => o.GetComponent<Text>())
            .Where(t => t != null && t.isActiveAndEnabled && t.text != "" && t.color.a > 0)
            .Select(t => t.text);
        return $"[frame {Time.frameCount}] {SceneManager.GetActiveScene().name} | {string.Join(" | ", texts)}";
    }

    /// <summary>Every active object that shows something: name, position, text, sprite, and whether a button can be pressed.</summary>
    public static string Show()
    {
        var sb = new StringBuilder();
        // Objects with an inactive parent are skipped, so prefab templates under an inactive root
        // never appear.
        foreach (GameObject go in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            var parts = new List<string>();
            Text text = go.GetComponent<Text>();
            if (text != null && text.enabled && text.color.a > 0) parts.Add($"text \"{text.text}\"");
            SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
            if (sprite != null && sprite.enabled && sprite.sprite != null && sprite.color.a > 0)
                parts.Add("sprite " + sprite.sprite.name + (sprite.color.a < 1 ? $" (alpha {sprite.color.a:0.##})" : ""));
            Image image = go.GetComponent<Image>();
            if (image != null && image.enabled && image.sprite != null) parts.Add("image " + image.sprite.name);
            Button button = go.GetComponent<Button>();
            // A disabled button is left out, and a non-interactable one is listed as locked.
            if (button != null && button.enabled) parts.Add(button.interactable ? "button" : "button (locked)");
            if (parts.Count > 0) sb.AppendLine($"  {go.name} at {go.transform.position}: {string.Join(", ", parts)}");
        }
        return sb.ToString();
    }
}
