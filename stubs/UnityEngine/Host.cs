// Stands in for Unity's engine (only what the project calls): time, input, camera, logging, prefs, scenes and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>Stand-in only: the player loop, driven by the start program and the tests.</summary>
	public static class EngineHost
	{
		/// <summary>Game time of one frame, before Time.timeScale.</summary>
		public const float FrameTime = 1f / 60f;

		public static void Reset()
		{
			foreach (GameObject go in Engine.objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			Engine.objects.Clear();
			Engine.updaters.Clear();
			Engine.coroutines.Clear();
			Engine.timers.Clear();
			Engine.defer = 0;
			Time.time = Time.deltaTime = 0;
			Time.timeScale = 1;
			Time.frameCount = 0;
			Input.Reset();
			PlayerPrefs.DeleteAll();
			Application.dataPath = Path.Combine(Directory.GetCurrentDirectory(), "Assets");
			Application.identifier = "com.company.game";
			Random.InitState(1);
			Camera.main = null;
			SceneManager.Reset();
			Scenes.Register();
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++) RunFrame();
		}

		public static void RunFrame()
		{
			Time.frameCount++;
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			List<MonoBehaviour> ups = Engine.updaters;
			int n = ups.Count;
			for (int i = 0; i < n; i++)
			{
				MonoBehaviour mb = ups[i];
				if (mb.started || !mb.awoken || mb.destroyed || !mb.isActiveAndEnabled) continue;
				mb.started = true;
				var m = Engine.Messages(mb.GetType());
				if (m.update != null) mb.update = (Action)Delegate.CreateDelegate(typeof(Action), mb, m.update);
				if (m.start?.Invoke(mb, System.Reflection.BindingFlags.DoNotWrapExceptions, null, null, null) is IEnumerator e) mb.StartCoroutine(e);
			}
			for (int i = 0; i < n; i++)
			{
				MonoBehaviour mb = ups[i];
				if (mb.update != null && mb.started && !mb.destroyed && mb.isActiveAndEnabled) mb.update();
			}
			Engine.RunCoroutines();
			Engine.RunTimers();
			SceneManager.LoadPending();
		}

		/// <summary>A prefab asset: a GameObject outside the scene, to be cloned with Object.Instantiate.</summary>
		public static GameObject Prefab(string name) => new GameObject(name) { asset = true };
	}

	public static class Time
	{
		public static float time, deltaTime, timeScale = 1;
		public static int frameCount;
	}

	public static class Screen
	{
		/// <summary>
		/// The screen is fixed at 720 by 1280 in this stub, unlike Unity, where these report the
		/// real screen or window size.
		/// </summary>
		public static int width => 720;
		public static int height => 1280;
	}

	public enum KeyCode
	{
		None, Return = 13, Escape = 27, Space = 32,
		RightShift = 303, LeftShift, RightControl, LeftControl, Mouse0 = 323
	}

	/// <summary>The host sets the pointer and presses buttons and keys; a press or release shows in
	/// GetXDown/GetXUp during the next frame only.</summary>
	public static class Input
	{
		static readonly Dictionary<int, (bool held, int down, int up)> keys = new Dictionary<int, (bool, int, int)>();
		public static Vector3 mousePosition { get; set; }

		internal static void Reset() { keys.Clear(); mousePosition = Vector3.zero; }
		static void Set(int key, bool down)
		{
			keys.TryGetValue(key, out var k);
			if (k.held == down) return;
			int next = Time.frameCount + 1;
			keys[key] = (down, down ? next : k.down, down ? k.up : next);
		}
		static (bool held, int down, int up) Get(int key) { keys.TryGetValue(key, out var k); return k; }

		public static void SetMouseButton(int button, bool down) => Set((int)KeyCode.Mouse0 + button, down);
		public static void SetKey(KeyCode key, bool down) => Set((int)key, down);
		public static bool GetMouseButton(int button) => Get((int)KeyCode.Mouse0 + button).held;
		public static bool GetMouseButtonDown(int button) => Get((int)KeyCode.Mouse0 + button).down == Time.frameCount;
		public static bool GetMouseButtonUp(int button) => Get((int)KeyCode.Mouse0 + button).up == Time.frameCount;
		public static bool GetKey(KeyCode key) => Get((int)key).held;
	}

	/// <summary>The main camera: orthographic, at (0,0,-10), size 5 on a 720x1280 screen.</summary>
	public class Camera : Behaviour
	{
		static Camera main_;
		public float orthographicSize = 5f;
		public static Camera main
		{
			get
			{
				// When no main camera exists, this stub creates one and keeps it across scene
				// loads. Unity instead returns null when no enabled camera is tagged MainCamera.
				if (main_ == null)
				{
					var go = new GameObject("Main Camera");
					go.transform.position = new Vector3(0, 0, -10);
					main_ = go.AddComponent<Camera>();
					Object.DontDestroyOnLoad(go);
				}
				return main_;
			}
			internal set => main_ = value;
		}
		float UnitsPerPixel => 2f * orthographicSize / Screen.height;
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			// This maps screen to world using position and orthographic size only, so any camera
			// rotation is ignored, unlike Unity.
			return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Out.WriteLine(message);
		public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.Out.WriteLine("Error: " + message);
	}

	public static class Application
	{
		public static string dataPath = Path.Combine(Directory.GetCurrentDirectory(), "Assets");
		public static string identifier = "com.company.game";
		/// <summary>
		/// This stub only logs the link, where Unity opens it in the browser or a handling app.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
	}

	/// <summary>Kept in memory, and in a file once Load has named one (the start does; the tests do not).</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> prefs = new Dictionary<string, int>();
		static string file;
		public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out int v) ? v : defaultValue;
		/// <summary>
		/// Each change is written to the named file at once in this stub, where Unity writes prefs
		/// on PlayerPrefs.Save or on quit.
		/// </summary>
		public static void SetInt(string key, int value) { prefs[key] = value; Save(); }
		public static void DeleteAll() { prefs.Clear(); Save(); }

		/// <summary>
		/// Stand-in only: reads the prefs from the file if it is there, and writes them to it on each change.
		/// </summary>
		public static void Load(string path)
		{
			file = path;
			if (File.Exists(path))
				foreach (string line in File.ReadAllLines(path))
					prefs[line.Split('=')[0]] = int.Parse(line.Split('=')[1]);
		}
		static void Save()
		{
			if (file != null) File.WriteAllLines(file, System.Linq.Enumerable.Select(prefs, p => p.Key + "=" + p.Value));
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	/// <summary>Scenes are builders registered by name (stubs/Scenes.cs); a load happens at the end of the frame.</summary>
	public static class SceneManager
	{
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static string active = "", pending;

		internal static void Reset() { builders.Clear(); active = ""; pending = null; }
		public static void Register(string name, Action build) => builders[name] = build;
		public static Scene GetActiveScene() => new Scene { name = active };

		public static void LoadScene(string sceneName)
		{
			if (builders.ContainsKey(sceneName)) pending = sceneName;
			else Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
		}

		internal static void LoadPending()
		{
			if (pending == null) return;
			string name = pending;
			pending = null;
			foreach (GameObject go in Engine.objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.keep && !go.asset) Engine.DestroyNow(go);
			Engine.objects.RemoveAll(g => g.destroyed || (g.asset || g.transform.root.gameObject.asset));
			Engine.updaters.RemoveAll(mb => mb.destroyed || mb.gameObject.transform.root.gameObject.asset);
			active = name;
			Engine.defer++;
			try { builders[name](); }
			finally { Engine.defer--; }
			Engine.WakeAll();
		}
	}
}
