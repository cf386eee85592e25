/*
 * Reads commands from standard input one line at a time and prints the screen after each one. Run
 * turns a line's first word into an Engine call and, for input commands, one Engine.Step, and
 * returns an optional answer. Main prints that answer and then ScreenPrinter.Show. The Start scene
 * is registered, loaded and stepped once before the first print, so the first screen already shows
 * it. The loop stops at end of input or at "quit".
 */
using System;
using System.Globalization;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host: loads the Start scene, runs frames of 1/60 s and takes the player's commands, one a
/// line, printing the screen after each.
/// </summary>
public static class Program
{
    private const string Help = "commands: click PATH | slide PATH VALUE | press X Y | drag X Y | release | back | wait SECONDS | offline | online | quit";

    public static void Main(string[] args)
    {
        Scenes.Register();
        Engine.LoadScene("Start");
        Engine.Step();
        Console.WriteLine(Help);
        Console.Write(ScreenPrinter.Show());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "") continue;
            if (line == "quit") break;
            Console.WriteLine("> " + line);
            // A limit of 2 keeps everything after the first word whole, so a path may contain
            // spaces: "slide A/b c 0.5" gives ["slide", "A/b c 0.5"].
            string answer = Run(line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries));
            if (answer != null) Console.WriteLine(answer);
            Console.Write(ScreenPrinter.Show());
        }
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same on every locale; text that is not a number
    /// throws FormatException, which Run turns into the help line.
    /// </summary>
    private static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    private static string Run(string[] words)
    {
        string rest = words.Length > 1 ? words[1].Trim() : "";
        // Only press and drag read xy; fewer than two numbers makes xy[1] throw
        // IndexOutOfRangeException, which also ends in the help line.
        string[] xy = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words[0])
            {
                case "click":
                    // The whole rest of the line is the path, so a click path may hold spaces.
                    GameObject target = Engine.Find(rest);
                    if (target == null) return "no " + rest + " on screen";
                    bool clicked = Engine.Click(target);
                    Engine.Step();
                    // Engine.Click's result is kept from before the step, so the answer reflects
                    // the click itself.
                    return clicked ? null : rest + " did not respond";
                case "slide":
                    // The value is the last space-separated word: "A/b c 0.5" cuts at the last
                    // space, giving path "A/b c" and value 0.5; with no space at all the slider is
                    // not looked up.
                    int cut = rest.LastIndexOf(' ');
                    Slider slider = cut < 0 ? null : Engine.Find(rest.Substring(0, cut))?.GetComponent<Slider>();
                    if (slider == null) return "no slider " + rest;
                    slider.value = Number(rest.Substring(cut + 1));
                    Engine.Step();
                    return null;
                case "press":
                    Engine.Press(Number(xy[0]), Number(xy[1]));
                    Engine.Step();
                    return null;
                case "drag":
                    Engine.Drag(Number(xy[0]), Number(xy[1]));
                    Engine.Step();
                    return null;
                case "release":
                    Engine.Release();
                    Engine.Step();
                    return null;
                case "back":
                    Engine.Back();
                    Engine.Step();
                    return null;
                case "wait":
                    // No separate Step here: Engine.Run is given the whole duration in seconds.
                    Engine.Run(Number(rest));
                    return null;
                case "offline":
                    // Switching connectivity takes no frame; the next command's step sees the new
                    // state.
                    Engine.Online = false;
                    return "internet: not reachable";
                case "online":
                    Engine.Online = true;
                    return "internet: reachable";
                default:
                    return Help;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            return Help;
        }
    }
}
