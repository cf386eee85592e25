using System;
using System.IO;
using StandIn;
using UnityEngine;
using Object = UnityEngine.Object;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh start for each test: an empty save folder, a fixed random seed, no scene objects,
/// normal time and no handlers left on the game's events by earlier tests.
/// </summary>
public sealed class World : IDisposable
{
    public readonly string Saves = Path.Combine(Path.GetTempPath(), "boxing-tests-" + Guid.NewGuid().ToString("N"));

    public World()
    {
        Directory.CreateDirectory(Saves);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Saves);
        Engine.RegisterScene("Empty", () => { });
        Engine.LoadScene("Empty");
        foreach (Type t in new[] { typeof(GameState), typeof(Dialog), typeof(CurrencyData), typeof(CurrencyEvent), typeof(TutorialData),
            typeof(StoreData), typeof(AudioData), typeof(Atlas), typeof(IAP_STATE), typeof(AdState), typeof(UnitDeathEvent), typeof(VibrateEvent) })
        {
            Type events = typeof(Eventon<>).MakeGenericType(t);
            foreach (string name in new[] { "EventStatic", "EventDynamic" })
            {
                events.GetField(name, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
            }
        }
        // The same crits, stuns and sides on every run.
        UnityEngine.Random.InitState(0);
        Time.timeScale = 1;
        Engine.Online = true;
        Store.PayNext = false;
        Recorder.Clear();
    }

    public string File(string name) => Path.Combine(Saves, name);

    /// <summary>Loads the game's Main scene as the example builds it and runs its first frame.</summary>
    public void Main(bool isSave = true)
    {
        Scenes.Register();
        Engine.LoadScene("Main");
        if (!isSave) Inspector.Set(Object.FindObjectOfType<GameManager>(), "isSave", false);
        Engine.Step();
    }

    /// <summary>From the league to a running fight: PLAY, START, the FIGHT notice gone and the
    /// drag tip, if shown, closed.</summary>
    public void Fight()
    {
        Main();
        NextFight();
    }

    public static void NextFight()
    {
        Click("UILeage/btnPlay");
        Click("UIPreShow/btnStart");
        Engine.Run(1.6f);
        if (Time.timeScale == 0) Click("UIGameplay/tutorial/btnOk");
    }

    /// <summary>The components of type T on go and everything below it.</summary>
    public static System.Collections.Generic.IEnumerable<T> Below<T>(GameObject go)
    {
        T own = go.GetComponent<T>();
        if (own != null) yield return own;
        for (int i = 0; i < go.transform.childCount; i++)
        {
            foreach (T found in Below<T>(go.transform.GetChild(i).gameObject)) yield return found;
        }
    }

    /// <summary>The open dialog T is hidden, not destroyed, when it closes, and its next opening
    /// shows it again.</summary>
    public static void Keep<T>() where T : Dialog<T> => Dialog<T>.Instance.DestroyWhenClosed = false;

    public static T Find<T>() where T : Component => Object.FindObjectOfType<T>();

    public static GameObject At(string path) => Engine.Find(path);

    public static string Text(string path) => At(path).GetComponent<UnityEngine.UI.Text>().text;

    /// <summary>A tap on the object at path, then a frame.</summary>
    public static void Click(string path)
    {
        Xunit.Assert.True(Engine.Click(At(path)), path + " did not respond");
        Engine.Step();
    }

    public void Dispose()
    {
        Engine.LoadScene("Empty");
        Directory.Delete(Saves, true);
    }
}
