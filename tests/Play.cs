/*
 * Static helpers that put the game into a known starting state and then drive it the way a player
 * would, through scene loads, button clicks, input axes and simulated time. NewInstall clears
 * saved prefs, the Controller's static flag, the time scale, the platform, the random seed and all
 * input, and then loads the menu. Most tests call it first and then use the other helpers. All of
 * this state is static and shared, so the assembly attribute turns off parallel test runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the example's scenes as the player would: a fresh install, clicks, the joystick and frames.
public static class Play
{
    /// <summary>
    /// Runs once, before any member of Play is first used, so Scenes.Register has been called
    /// before any Load.
    /// </summary>
    static Play() { Scenes.Register(); }

    public static void NewInstall(RuntimePlatform platform = RuntimePlatform.WindowsPlayer, int seed = 7)
    {
        KTPlayerPrefs.Reset();
        // Sets the private static flag back through reflection, so the next scene finds Controller
        // not yet initialized, as after a real install.
        typeof(Controller).GetField("isInitialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        Controller.adventureNumber = 0;
        Time.timeScale = 1f;
        Application.platform = platform;
        // A fixed seed gives the same random sequence on every run, so tests that depend on random
        // spawning see the same spawns.
        UnityEngine.Random.InitState(seed);
        // Input values are static and would otherwise keep whatever an earlier test left held.
        foreach (string axis in new[] { "Horizontal", "Vertical", "Mouse X", "Mouse Y" }) Input.SetAxis(axis, 0f);
        Input.SetMouseButton(0, false);
        Input.SetKey(KeyCode.F, false);
        Input.SetTouches();
        Load("MenuScene");
    }

    public static void Load(string scene)
    {
        Application.LoadLevel(scene);
        // Two frames let the loaded scene run its first updates before the caller inspects it.
        Engine.Frame();
        Engine.Frame();
    }

    /// <summary>
    /// A missing or inactive button fails the test with its name instead of being quietly skipped.
    /// </summary>
    public static void Click(string button) { Assert.True(Program.Click(button), "no active button " + button); }
    public static void Wait(float seconds) { Engine.Run(seconds); }
    public static T Find<T>() where T : Component { return UnityEngine.Object.FindObjectOfType<T>(); }
    public static GameObject Object(string name) { return GameObject.Find(name); }
    public static string Text(string label) { return GameObject.Find(label).GetComponent<UILabel>().text; }

    // From the menu into GamePlayScene by a button, the loading panel sliding in first.
    public static GameController Start(string button, params string[] before)
    {
        foreach (string b in before) Click(b);
        Click(button);
        // Covers the loading panel sliding in; the assertion below then checks that the scene has
        // really switched.
        Wait(0.6f);
        Assert.Equal("GamePlayScene", Application.loadedLevelName);
        Wait(0.1f);
        return GameController.SharedController();
    }

    // Until the camera's intro ends and the enemies come.
    public static void Intro() { for (int i = 0; i < 400 && Enemies().Length == 0; i++) Engine.Frame(); }

    public static float Stamina() { return Find<UISlider>().value; }

    public static Enemy[] Enemies() { return UnityEngine.Object.FindObjectsOfType<Enemy>(); }

    /// <summary>
    /// Example: a player at the origin facing +z with the default distance puts the enemy at (0, 0,
    /// 4).
    /// </summary>
    public static Enemy InFront(Enemy enemy, float distance = 4f)
    {
        Transform player = GameController.SharedController().player.transform;
        enemy.transform.position = player.position + player.forward * distance;
        return enemy;
    }

    // Bites until it dies, keeping it in reach.
    public static void Kill(Enemy enemy)
    {
        // The energy bar being active stands for the enemy being alive; at most 30 bites of 0.9 s
        // each are tried, about 27 s of play.
        for (int i = 0; i < 30 && enemy.energyBar.gameObject.activeSelf; i++)
        {
            InFront(enemy);
            Click("Attack");
            Wait(0.9f);
        }
    }

    // Until an animal of that kind is out, or three minutes of play.
    public static Enemy Await(string tag)
    {
        for (int i = 0; i < 5400 && !Enemies().Any(e => e.CompareTag(tag)); i++) Engine.Frame();
        Engine.Frame();
        // LINQ's First throws when nothing matches, so a kind that never appears fails the test
        // here.
        return Enemies().First(e => e.CompareTag(tag));
    }

    /// <summary>
    /// Returns everything written to the console while act runs; the tests look in it for the
    /// game's "sound:" and "ad shown" lines.
    /// </summary>
    public static string Log(Action act)
    {
        TextWriter previous = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { act(); }
        finally { Console.SetOut(previous); }
        return log.ToString();
    }
}
