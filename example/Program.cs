using System;
using StandIn;
using UnityEngine;

/// <summary>
/// The host: does what loading the game's scenes does in Unity, runs frames and shows the screen.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Engine.RegisterScene("Start", () =>
        {
            GameObject splash = new GameObject("UIStarting");
            splash.SetActive(false);
            Inspector.Set(splash.AddComponent<UIStarting>(), "sceneName", "Main");
            splash.SetActive(true);
        });
        Engine.RegisterScene("Main", () => new GameObject("Main"));
        Engine.LoadScene("Start");
        Engine.Run(2);
        Console.WriteLine("scene: " + Engine.ActiveScene);
    }
}
