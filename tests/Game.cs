/*
 * Sets the game up for the tests and drives it. Menu makes a fresh log and an empty temporary data
 * folder with a SavedScreenshots folder, then starts the program, and Level also loads scene 1.
 * Play feeds text commands one at a time, and the lookups find active objects by name.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the example's scenes with its own commands; the engine's state is shared.</summary>
static class Game
{
    public static StringWriter log;

    public static void Menu(bool levelCreation = false)
    {
        Engine.log = log = new StringWriter();
        // Each call makes a new temporary folder, so screenshots saved by one test are not seen by
        // the next.
        Application.dataPath = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(Application.dataPath + "/SavedScreenshots");
        Program.Start(levelCreation);
    }

    // The level, loaded with no frame run yet.
    public static void Level(bool levelCreation = false)
    {
        Menu(levelCreation);
        Engine.Load(1);
    }

    public static void Play(params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Command(command);
        }
    }

    public static GameObject Find(string name) => GameObject.Find(name);
    public static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
    public static string Text(string name) => Get<UnityEngine.UI.Text>(name).text;
    /// <summary>
    /// Counts root objects only, such as clones from Instantiate, and not children.
    /// </summary>
    public static int Count(string name) => Engine.roots.Count(r => r.name == name);

    public static void Near(Vector3 expected, Vector3 actual, float within = 0.01f) =>
        Assert.True(Vector3.Distance(expected, actual) < within, $"expected {expected}, got {actual}");
}
