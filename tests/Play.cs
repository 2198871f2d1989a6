using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through the example's scene and runs typed lines, keeping what it prints.</summary>
public static class Play
{
    public static string PrefsPath { get; private set; }

    /// <summary>A first run: the logo plays and StartScreen opens; with a language, it is chosen.</summary>
    public static string Start(bool chooseLanguage = true, string prefs = null)
    {
        PrefsPath = prefs ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid() + ".json");
        return Capture(() =>
        {
            MainScene.Load(PrefsPath);
            Host.Run(0.1f);
            if (chooseLanguage) Lines("tap btnLanguage0", "wait 1.1");
        });
    }

    public static string Lines(params string[] lines)
    {
        return Capture(() =>
        {
            foreach (string line in lines) Session.Execute(line);
        });
    }

    static string Capture(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>Level select, then the level of that chapter (1-based), its tutorial closed.</summary>
    public static string Level(int chapter, int level)
    {
        string output = Lines("tap btnSingle", "wait 0.2");
        while (GameManager.Instance.SelectedGroupLevel != chapter - 1) output += Lines("tap btnNext", "wait 0.1");
        return output + Capture(() =>
        {
            Lines("tap Level" + level + " " + chapter, "wait 0.2");
            TutorialPopup.DestroyPopup();
            Host.Run(0.2f);
        });
    }

    /// <summary>Runs frames until the condition holds, for at most that many seconds.</summary>
    public static string Until(Func<bool> condition, float seconds = 15)
    {
        return Capture(() =>
        {
            for (float t = 0; t < seconds && !condition(); t += Time.deltaTime) Host.Frame();
        });
    }

    public static T Find<T>(string name) where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().First(c => c.name == name);
    }

    public static string Label(string name) { return Find<UILabel>(name).text; }

    /// <summary>The beam's segments as "x1,y1>x2,y2 COLOUR", rounded to tenths.</summary>
    public static string[] Beam()
    {
        return InGameController.Instance.LightController.transform.Cast<Transform>()
            .Where(t => t.name.StartsWith("Light(") && t.position.x < 5000)
            .Select(t => string.Format("{0:0.#},{1:0.#}>{2:0.#},{3:0.#} {4}", t.position.x, t.position.y, (t.position + t.right * t.localScale.x).x,
                (t.position + t.right * t.localScale.x).y, t.GetComponent<SpriteRenderer>().color.r > 0.99f ? "RED" : "WHITE").Replace("-0,", "0,").Replace("-0 ", "0 "))
            .ToArray();
    }
}
