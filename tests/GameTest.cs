using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game afresh in-process: a new engine (objects, time, prefs in memory),
/// the host's scene, and the launch run until home.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Sound.uniques.Clear();
        DoodleGame.IS_PLAYING = false; // as at a launch: an earlier test may have left a round running
        typeof(InAppHandler).GetField("_storeController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null); // and the store initialized
        SoundManager.sounds.Clear();
        UnityEngine.Random.InitState(7);
    }

    /// <summary>Launches with the prefs given (written before the launch) and runs to home.</summary>
    protected static void Launch(Action prefs = null, float seconds = 1)
    {
        Host.Start(null, prefs);
        Engine.Run(seconds);
    }

    protected static GameObject Find(string path)
    {
        GameObject go = Engine.FindPath(path);
        Assert.True(go != null, "no object at " + path);
        return go;
    }

    protected static T Get<T>(string path) { return Find(path).GetComponent<T>(); }

    /// <summary>Taps the object at the path, which must be active.</summary>
    protected static void Tap(string path)
    {
        GameObject go = Find(path);
        Assert.True(go.activeInHierarchy, path + " is not active");
        Engine.Tap(go);
    }

    protected static void Wait(float seconds) { Engine.Run(seconds); }

    protected static string Text(string path) { return Get<UnityEngine.UI.Text>(path).text; }

    protected static bool Logged(string part) { return Engine.log.Exists(l => l.Contains(part)); }

    /// <summary>The host in a process of its own, on the prefs file, fed the commands: what it
    /// printed. For the game's statics that live as long as the process (the store, AppRate).</summary>
    protected static string RunHost(string prefsFile, string commands)
    {
        ProcessStartInfo psi = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
        psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
        psi.ArgumentList.Add(prefsFile);
        psi.Environment["LANG"] = "en_US.UTF-8";
        using (Process p = Process.Start(psi))
        {
            var output = p.StandardOutput.ReadToEndAsync();
            try { p.StandardInput.Write(commands); p.StandardInput.Close(); } catch (IOException) { } // it quit
            p.WaitForExit();
            return output.Result;
        }
    }
}
