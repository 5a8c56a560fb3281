using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the engine stand-in as a player would: a fresh engine, a copy of the repo's Assets in a
/// temporary folder, the scene loaded and its first frame run.
/// </summary>
static class Play
{
    public static string RepoRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "Game.csproj")))
            dir = dir.Parent;
        return dir.FullName;
    }

    public static void Load(string scene)
    {
        EngineHost.Reset();
        BlockBlast.GameHandler.LevelJson = null;
        BlockBlast.GameHandler.LevelNumber = 1;
        BubbleShooter.GameHandler.CurrentLevel = 1;
        BubbleShooter.GameHandler.CurrentJsonObject = null;
        BubbleShooter.GameHandler.BotTest = false;
        BlockBlast.Builder.LevelBuilderInput.Clicked = false;
        IAPMobile.instance = new IAPMobile();
        CrossPromotion.instance = new CrossPromotion();
        WebLevelsRequest.instance = new WebLevelsRequest();
        OverRideEvents.instance = null;
        string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"), "Assets");
        CopyDir(Path.Combine(RepoRoot(), "Assets"), data);
        Application.dataPath = data;
        SceneManager.LoadScene(scene);
        EngineHost.RunFrame();
    }

    static void CopyDir(string from, string to)
    {
        Directory.CreateDirectory(to);
        if (!Directory.Exists(from))
            return;
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(to, Path.GetRelativePath(from, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
    }

    public static void Frames(int n) => EngineHost.RunFrames(n);

    /// <summary>The n-th active button of that name, as the host's "click NAME N" finds it.</summary>
    public static Button Button(string name, int n = 0) =>
        UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.name == name).ElementAt(n);

    public static void Click(string name, int n = 0)
    {
        Button(name, n).onClick.Invoke();
        EngineHost.RunFrame();
    }
}
