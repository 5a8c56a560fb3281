using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the engine stand-in as a player would: a fresh engine, a copy of the shipped Assets
/// (what git tracks, not what a run of the start left there) in a temporary folder, the scene
/// loaded and its first frame run.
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
		string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		var git = Process.Start(new ProcessStartInfo("git", "ls-files -z Assets") { WorkingDirectory = RepoRoot(), RedirectStandardOutput = true });
		foreach (string file in git.StandardOutput.ReadToEnd().Split('\0', StringSplitOptions.RemoveEmptyEntries))
		{
			string target = Path.Combine(data, file);
			Directory.CreateDirectory(Path.GetDirectoryName(target));
			File.Copy(Path.Combine(RepoRoot(), file), target);
		}
		Application.dataPath = Path.Combine(data, "Assets");
		SceneManager.LoadScene(scene);
		EngineHost.RunFrame();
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
