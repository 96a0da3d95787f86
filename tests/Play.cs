using System;
using System.IO;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The shared start of every test: a fresh world, the example's scenes, and a few moves.</summary>
public static class Play
{
    /// <summary>A new prefs file (a first run), the language, an empty engine.</summary>
    public static void Fresh(string lang = null, int? seed = null)
    {
        string old = Environment.GetEnvironmentVariable("PLAYERPREFS");
        if (old != null && old.Contains("slide-test-"))
            File.Delete(old);
        string prefs = Path.Combine(Path.GetTempPath(), "slide-test-" + Guid.NewGuid().ToString("N") + ".txt");
        File.Delete(prefs);
        Environment.SetEnvironmentVariable("PLAYERPREFS", prefs);
        Environment.SetEnvironmentVariable("LANG", lang);
        Host.Reset();
        if (seed.HasValue)
            UnityEngine.Random.InitState(seed.Value);
    }

    /// <summary>A fresh world up to the game scene's start screen.</summary>
    public static GameManager Start(string lang = null, int? seed = null)
    {
        Fresh(lang, seed);
        return Restart(false);
    }

    /// <summary>Starts the game again on the same prefs file, as after quitting the app.</summary>
    public static GameManager Restart(bool reset = true)
    {
        if (reset)
            Host.Reset();
        Scenes.Start();
        Host.Run(2);
        return Object.FindObjectOfType<GameManager>();
    }

    public static PlayerController Player(GameManager gm) => gm.player.GetComponent<PlayerController>();

    public static PathCreator Track() => Object.FindObjectOfType<PathCreator>();

    public static EnemyController Rival(GameManager gm, int i) => gm.enemies[i].GetComponent<EnemyController>();

    public static void Do(params string[] commands)
    {
        foreach (string command in commands)
            Assert.Null(Program.Run(command));
    }

    /// <summary>Taps the start screen and waits out the camera's opening move.</summary>
    public static void StartRace(GameManager gm)
    {
        Do("tap 540 900", "wait 1.2");
        Assert.True(gm.gameHasStarted);
    }

    /// <summary>Runs frames until the player is at the finish, at most 40 seconds.</summary>
    public static void RideToFinish(PlayerController player)
    {
        for (int i = 0; i < 40 * 60 && !player.isAtTheEnd; i++)
            Host.Frame();
        Assert.True(player.isAtTheEnd);
    }

    /// <summary>Puts a rival level with the player's model, 1.5 to its right (side 1) or left (side -1).</summary>
    public static void PutBeside(GameManager gm, GameObject rival, float side)
    {
        Transform player = gm.player.transform;
        rival.transform.rotation = player.rotation;
        rival.transform.position = player.GetChild(0).position + player.right * 1.5f * side + player.up * 3.5f;
    }
}
