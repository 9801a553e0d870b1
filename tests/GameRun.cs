using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>Starts the game as the example does, each test on a new data folder, and finds its objects.</summary>
public abstract class GameRun : IDisposable
{
    protected readonly string data = Path.Combine(Path.GetTempPath(), "storygame-tests", Guid.NewGuid().ToString("N"));

    protected GameRun() { Program.Start(data); }

    /// <summary>The next app run on the same data folder.</summary>
    protected void Relaunch() { Program.Start(data); }

    protected static string Run(params string[] commands)
    {
        return string.Concat(commands.Select(Program.Run));
    }

    protected static GameObject Find(string path)
    {
        string[] names = path.Split('/');
        GameObject go = Host.Objects.First(g => g.name == names[0] && g.transform.parent == null);
        foreach (string n in names.Skip(1)) go = go.transform.Find(n).gameObject;
        return go;
    }

    protected static T Get<T>(string path) { return Find(path).GetComponent<T>(); }

    public void Dispose() { if (Directory.Exists(data)) Directory.Delete(data, true); }
}
