using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: loads scene main, runs its first frames, then reads typed lines from standard input
/// until quit, the end of input, or the game quits, then writes the prefs as the player closing
/// the game does. Progress is kept in game.prefs.json beside the program, or in the file named by
/// the first argument.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        MainScene.Load(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "game.prefs.json"));
        Host.Frame();
        string line = null;
        while (!Host.HasQuit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            if (!Session.Execute(line)) break;
        }
        PlayerPrefs.Save();
    }
}
