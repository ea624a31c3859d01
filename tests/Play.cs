using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the start does, from the main menu, and fails a test in which the game printed an exception.
public abstract class Play : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new();

    /// <summary>
    /// The game writes to the console, so output is captured in order to fail any test in which an
    /// exception was printed.
    /// </summary>
    protected Play()
    {
        Console.SetOut(output);
        // Engine and time state are static and shared between tests, which is also why the tests
        // are not run in parallel.
        Engine.quit = false;
        Time.timeScale = 1;
        // A fixed seed makes upgrade choices and shakes repeat the same way on every run.
        UnityEngine.Random.InitState(1);
        Game.Start();
    }

    public void Dispose()
    {
        // The console is restored before the check, so a failing assertion still leaves output
        // working.
        Console.SetOut(console);
        Assert.DoesNotContain("Exception", output.ToString());
    }

    protected static void Do(params string[] commands)
    {
        foreach (string command in commands) Game.Command(command);
    }

    // Opens the game scene with its spawner stopped, so that only the test's enemies come.
    protected static void Quiet()
    {
        Do("click PlayButton");
        Find("EnemySpawner").SetActive(false);
        Do("wait 0.02");
    }

    protected static GameObject Find(string name) => GameObject.Find(name);
    protected static GameObject Spawn(string prefab, float x, float y) => UnityEngine.Object.Instantiate(Game.prefabs[prefab], new Vector3(x, y), Quaternion.identity);
    protected static string Text(string name) => Find(name).GetComponent<TextMeshProUGUI>().text;
    protected static float Width(string name) => ((RectTransform)Find(name).transform).sizeDelta.x;
    protected static RectTransform[] Bars => Find("EnemysHealtBar").transform.Cast<RectTransform>().ToArray();
    protected static Vector2 At(string name) => Find(name).transform.position;
    protected static Health PlayerHealth => Find("Player").GetComponent<Health>();

    // The text view's line for an object.
    protected static string Line(string name) => Engine.Show().Split('\n').Select(l => l.Trim()).First(l => l.StartsWith(name + " "));

    // Walks up through the three XP pickups laid above the start: level 1, the game paused on the upgrade panel.
    protected static void LevelUp() => Do("move 0 1", "wait 1.2", "move 0 0");
}
