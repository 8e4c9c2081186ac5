using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test: a fresh prefs file, the server stand-in on a free loopback port, and the scene that host builds.
public abstract class GameTest : IDisposable
{
    protected readonly gameserver server = new gameserver();
    private readonly int port;

    protected GameTest()
    {
        // PlayerPrefs.path is static and shared by every test, so each test gets its own temp file
        // (deleted in Dispose) and tests run one at a time.
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        // Reachable by default; a test that wants no network sets it again before calling Start.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // Port 0 lets the server pick a free port, which Start hands to the game.
        port = server.Start(0);
    }

    public void Dispose()
    {
        server.Stop();
        File.Delete(PlayerPrefs.path);
    }

    protected static GameController game { get { return GameController.instance; } }
    protected static int Score { get { return int.Parse(game.scoretext.text); } }
    private static string Sprite { get { return game.img.sprite.name; } }

    // Starts the game afresh, as the program does.
    protected string Start()
    {
        Engine.Load(host.Build("127.0.0.1", port));
        return host.Do("wait 0.1");
    }

    protected static string Do(string line)
    {
        return host.Do(line);
    }

    protected static void Prefs(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }

    protected static string[] Login(string name, int score)
    {
        return new[] { "1001", name, score.ToString(), "TW" };
    }

    // Starts a round and waits for GO.
    protected void Round()
    {
        Do("Start");
        Do("wait 2.5");
    }

    // Answers as the sprite asks (a treasure is passed by) and waits for the next one.
    protected static void Correct()
    {
        Do(Sprite.StartsWith("monster") ? "Attack" : "Pass");
        Do("wait 1.1");
    }

    // Plays until the sprite is of this kind; returns the combo won on the way.
    protected static int Until(string kind)
    {
        int combo = 0;
        for (; !Sprite.StartsWith(kind); Correct())
        {
            // A treasure adds nothing to the combo; every other picture answered on the way adds
            // one.
            combo += Sprite.StartsWith("treasure") ? 0 : 1;
        }
        return combo;
    }
}
