/*
 * Holds the Game helper that every test class uses, and the main-menu test. Parallel test runs are
 * turned off for the whole assembly, because the engine, scenes, input and preferences are shared
 * static state that each test resets through Game.Open.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
    /// <summary>
    /// Releases every key and touch and runs one frame before clearing preferences, registering
    /// scenes and loading the requested scene.
    /// </summary>
    public static void Open(int scene)
    {
        foreach (var key in (KeyCode[])System.Enum.GetValues(typeof(KeyCode))) Input.SetKey(key, false);
        Input.SetTouches();
        Engine.Frame();
        PlayerPrefs.DeleteAll();
        Scenes.Register();
        Engine.Load(scene);
    }

    public static void Do(params string[] commands)
    {
        // Runs the commands one by one, in order, such as "down 0" or "wait 0.1".
        foreach (var c in commands) Program.Execute(c);
    }

    /// <summary>
    /// Passes when the two points are less than 0.05 apart and names both in the message on
    /// failure.
    /// </summary>
    public static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.05f, $"expected {expected}, got {actual}");

    /// <summary>
    /// First throws if no button has that name.
    /// </summary>
    public static Button Button(string name) => Object.FindObjectsOfType<Button>().First(b => b.name == name);
}

public class MainMenuTests
{

    [Fact]
    public void IntroFadesInTitleThenPagesSwitchAndLevelStartsWithFade()
    {
        Game.Open(0);
        Engine.Run(4);
        var menu = Object.FindObjectOfType<MainMenu>();
        // After four seconds, the menu must rest at (0, 18.7, 20.5) with the first panel at alpha
        // 0.95.
        Assert.Equal(new Vector3(0, 18.7f, 20.5f), menu.transform.position);
        Assert.Equal(0.95f, menu.menus[0].GetComponent<CanvasGroup>().alpha, 2);
        Program.Click("Play", 1);
        Engine.Run(1);
        Assert.Equal(1, menu.curmenu);
        Assert.Equal(0.9f, menu.menus[1].GetComponent<CanvasGroup>().alpha, 2);
        Assert.True(Program.Responds(Game.Button("Level1")));
        // With preferences cleared, only Level1 may respond; the preference string "time1" must be
        // written by the menu.
        Assert.False(Program.Responds(Game.Button("Level2")));
        Assert.Equal("60,120,180", PlayerPrefs.GetString("time1"));
        Program.Click("Level1", 1);
        Engine.Run(1.4f);
        // At 1.4 seconds the fader must be fully opaque, and the level must load 0.2 seconds
        // later.
        Assert.Equal(1f, Object.FindObjectOfType<fader>().img.color.a, 2);
        Engine.Run(0.2f);
        Assert.Equal(1, Application.loadedLevel);
    }
}
