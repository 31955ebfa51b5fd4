// The host's command line: starts the game, then plays it from commands on standard input, one a line.
using System;
using System.Globalization;
using System.IO;
using InControl;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        string dataPath = Environment.GetEnvironmentVariable("GAME_DATA"), scene = null;
        // Only flag-value pairs count: a flag given last with no value after it is skipped, and a
        // repeated flag keeps its last value.
        for (int i = 0; i + 1 < args.Length; i++)
            if (args[i] == "--data") dataPath = args[i + 1];
            else if (args[i] == "--scene") scene = args[i + 1];
        // The engine reports the system's language; one the game does not list reads as English, as in DetectLanguage.
        Application.systemLanguage = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName switch
        {
            "ja" => SystemLanguage.Japanese, "ru" => SystemLanguage.Russian, "zh" => SystemLanguage.Chinese, _ => SystemLanguage.English
        };
        World.PutStandInToolsOnPath();
        // This runs after the option loop, so the fallback to game-data under the current
        // directory applies only when neither GAME_DATA nor --data gave a non-empty path.
        if (string.IsNullOrEmpty(dataPath)) dataPath = Path.Combine(Directory.GetCurrentDirectory(), "game-data");

        HostGame.Start(dataPath, scene);
        string line;
        // Stops when the engine asks to quit, when standard input ends (ReadLine gives null), or
        // on a quit line.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Empty entries are dropped, so runs of spaces act as one separator and a blank line
            // is skipped.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") break;
            // Errors go to standard error, which leaves standard output to the text the screen
            // command prints.
            if (!Run(words)) Console.Error.WriteLine("unknown command: " + line);
        }
    }

    /// <summary>
    /// Tries each command form in order and returns false if none matches: a leading number runs
    /// that many frames, so "30" steps 30 frames, and a lone key name is tried last, so named
    /// commands are matched first.
    /// </summary>
    static bool Run(string[] words)
    {
        int frames;
        KeyCode key;
        InputControlType control;
        float x, y;
        // A pad command with no count presses for one frame; tracker alone, or with any word
        // except off, marks the tracker connected.
        if (int.TryParse(words[0], out frames))
            HostGame.Frames(frames);
        else if (words[0] == "screen")
            foreach (string text in UIScreen.VisibleTexts()) Console.WriteLine(text);
        else if (words[0] == "hold" && words.Length == 3 && int.TryParse(words[2], out frames))
            HostGame.Hold(Array.ConvertAll(words[1].Split('+'), k => Enum.Parse<KeyCode>(k, true)), frames);
        else if (words[0] == "pad" && words.Length >= 2 && Enum.TryParse(words[1], true, out control))
            HostGame.Pad(control, words.Length > 2 && int.TryParse(words[2], out frames) ? frames : 1);
        else if (words[0] == "tracker")
            Tobii.Gaming.TobiiAPI.IsConnected = words.Length < 2 || words[1] != "off";
        else if ((words[0] == "down" || words[0] == "up") && words.Length == 2 && Enum.TryParse(words[1], true, out key))
            Input.SetKey(key, words[0] == "down");
        else if (words[0] == "mouse" && words.Length == 3 && float.TryParse(words[1], out x) && float.TryParse(words[2], out y))
            Input.mousePosition = new Vector3(x, y, 0f);
        else if (words[0] == "gaze" && words.Length == 3 && float.TryParse(words[1], out x) && float.TryParse(words[2], out y))
            Tobii.Gaming.TobiiAPI.GazeOnScreen = new Vector2(x, y);
        else if (words.Length == 1 && Enum.TryParse(words[0], true, out key))
            HostGame.Press(key);
        else
            return false;
        return true;
    }
}
