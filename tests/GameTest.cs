/*
 * Base for the test classes: the constructor routes Console output into a buffer read by Output,
 * sets Application.persistentDataPath to a new temporary folder and calls
 * PlayerData.deleteSavedData, and Dispose removes that folder. Tests drive the game only through
 * Game.Start and text commands to Game.Run, and look objects up by name through Game.Find.
 * Console, data path and game are shared by the whole process, which is why parallel test runs are
 * turned off.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets its own saved-data folder with nothing saved, and reads what the game prints.
/// </summary>
public abstract class GameTest : IDisposable {
    readonly StringWriter output = new StringWriter();
    protected readonly string data = Directory.CreateTempSubdirectory().FullName;

    protected GameTest() {
        Console.SetOut(output);
        Application.persistentDataPath = data;
        PlayerData.deleteSavedData();
    }

    protected string Output => output.ToString();

    protected static void Start(params string[] args) => Game.Start(args);

    protected static void Run(params string[] commands) {
        foreach (string command in commands) Game.Run(command);
    }

    protected static T Get<T>(string name) => Game.Find(name).GetComponent<T>();

    protected static GameObject Child(string parent, string child) => Game.Find(parent).transform.Find(child).gameObject;

    protected static int Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex;

    // A tap on empty space plays or stops the level.
    protected static void Play() => Run("tap -3 -3");

    protected static void Complete(params int[] levels) {
        var levelData = PlayerData.loadLevelData();
        // Overwrites each listed scene's saved entry with a dictionary holding only completed =
        // true, then saves.
        foreach (int level in levels) levelData[(sbyte)level] = new SerializableDictionary<string, object> { ["completed"] = true };
        PlayerData.saveLevelData(levelData);
    }

    public void Dispose() => Directory.Delete(data, true);
}
