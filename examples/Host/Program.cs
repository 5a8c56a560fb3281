// The start: loads the scene named on the command line, then plays a player's actions read from
// standard input, one a line, running a frame after each.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
	/// <summary>
	/// Returns 1 when the active scene after the first frame is not the one named on the command
	/// line, and 0 once standard input runs out.
	/// </summary>
	static int Main(string[] args)
	{
		string scene = args.Length > 0 ? args[0] : "";
		EngineHost.Reset();
		PlayerPrefs.Load("PlayerPrefs.txt");
		SceneManager.LoadScene(scene);
		// The scene load takes effect on a frame, so the active scene's name is checked only after
		// RunFrame.
		EngineHost.RunFrame();
		if (SceneManager.GetActiveScene().name != scene)
			return 1;
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length == 0)
				continue;
			try
			{
				// The split keeps at most three words, and the third keeps its inner spaces:
				// "mouse 10 20 down" gives "mouse", "10" and "20 down". A false result or any
				// exception is printed, and reading goes on with the next line.
				if (!Act(line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries)))
					Console.WriteLine("Cannot do: " + line);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
			}
		}
		return 0;
	}

	/// <summary>
	/// Returns false for an unknown verb or bad arguments, without running a frame; each other
	/// action is followed by one frame, except frames, which runs only the n asked.
	/// </summary>
	static bool Act(string[] a)
	{
		int n = 0;
		float x = 0, y = 0;
		switch (a[0])
		{
			case "click":
				// n stays 0 without an index, so "click OK" presses the first button named OK and
				// "click OK 2" the third.
				if (a.Length < 2 || (a.Length == 3 && !int.TryParse(a[2], out n)))
					return false;
				List<Button> buttons = Named(UnityEngine.Object.FindObjectsOfType<Button>(), a[1]);
				if (n < 0 || n >= buttons.Count)
					return false;
				buttons[n].onClick.Invoke();
				break;
			case "type":
				if (a.Length < 2)
					return false;
				List<InputField> fields = Named(UnityEngine.Object.FindObjectsOfType<InputField>(), a[1]);
				if (fields.Count == 0)
					return false;
				fields[0].text = a.Length > 2 ? a[2] : "";
				break;
			case "mouse":
				// "mouse 10 20 up" moves the pointer to (10, 20, 0) and releases button 0; "move"
				// changes only the position.
				string[] m = a.Length == 3 ? a[2].Split(' ') : new string[0];
				if (m.Length != 2 || !float.TryParse(a[1], out x) || !float.TryParse(m[0], out y) || (m[1] != "down" && m[1] != "move" && m[1] != "up"))
					return false;
				Input.mousePosition = new Vector3(x, y, 0);
				if (m[1] != "move")
					Input.SetMouseButton(0, m[1] == "down");
				break;
			case "key":
				if (a.Length != 3 || !Enum.TryParse(a[1], out KeyCode key) || (a[2] != "down" && a[2] != "up"))
					return false;
				Input.SetKey(key, a[2] == "down");
				break;
			case "set":
				// The value is split off only once, so it may hold spaces.
				string[] s = a.Length == 3 ? a[2].Split(' ', 2) : new string[0];
				if (s.Length != 2 || !Set(a[1], s[0], s[1]))
					return false;
				break;
			case "frames":
				if (a.Length != 2 || !int.TryParse(a[1], out n) || n < 0)
					return false;
				EngineHost.RunFrames(n);
				return true;
			case "texts":
				foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
					Console.WriteLine(t.name + ": " + t.text);
				foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType<TextMesh>())
					Console.WriteLine(t.name + ": " + t.text);
				break;
			default:
				return false;
		}
		EngineHost.RunFrame();
		return true;
	}

	/// <summary>
	/// Sets a component's public field or property on the active object of that name, as the inspector does.
	/// </summary>
	static bool Set(string name, string field, string value)
	{
		const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;
		// Components are tried in the order the find gives them, and the first one with a public
		// field, or a writable property, of that name takes the value.
		foreach (Component c in Named(UnityEngine.Object.FindObjectsOfType<Component>(), name))
		{
			FieldInfo f = c.GetType().GetField(field, flags);
			PropertyInfo p = f == null ? c.GetType().GetProperty(field, flags) : null;
			Type t = f?.FieldType ?? (p != null && p.CanWrite ? p.PropertyType : null);
			if (t == null)
				continue;
			object v;
			try
			{
				// Enums parse by member name in any case; a value that won't convert returns false
				// without trying later components.
				v = t.IsEnum ? Enum.Parse(t, value, true) : Convert.ChangeType(value, t);
			}
			catch
			{
				return false;
			}
			if (f != null)
				f.SetValue(c, v);
			else
				p.SetValue(c, v, BindingFlags.DoNotWrapExceptions, null, null, null);
			return true;
		}
		return false;
	}

	static List<T> Named<T>(T[] all, string name) where T : Component
	{
		// Component.name is its GameObject's name, so this keeps every component whose object has
		// exactly that name.
		return new List<T>(Array.FindAll(all, c => c.name == name));
	}
}
