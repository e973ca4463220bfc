/*
 * Base class for the tests: it gives each test its own save folder and captures all console output
 * into log, and on disposal it deletes the folder.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test: a save folder of its own and the scripts' output kept; Example.Start begins a fresh world.
public abstract class World : IDisposable {
    protected readonly StringWriter log = new StringWriter();

    protected World() {
        // persistentDataPath and Console are shared by the whole process, which is why the
        // assembly runs its tests one at a time.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Console.SetOut(log);
    }

    protected static GameManager Game => GameManager.instance;
    protected static LookAtTargetController Arrow => Game.player.GetComponentInChildren<LookAtTargetController>();

    protected static void Play(params string[] lines) {
        foreach (string line in lines) {
            Example.Do(line);
        }
    }

    protected static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual);

    public void Dispose() => Directory.Delete(Application.persistentDataPath, true);
}
