// Stand-in for the web level service: levels are kept in memory instead of on a server.
using System.Collections.Generic;

public class WebLevelsRequest
{
	public static WebLevelsRequest instance = new WebLevelsRequest();

	Dictionary<int, string> levels = new Dictionary<int, string>();
	int loadedLevel;

	/// <summary>Saves under the level last loaded.</summary>
	public void SaveLevel(string json)
	{
		levels[loadedLevel] = json;
	}

	/// <summary>Hands the saved text, or "null" when there is none, to that level's LevelData.</summary>
	public void LoadLevel(int level)
	{
		loadedLevel = level;
		string text;
		if (!levels.TryGetValue(level, out text))
			text = "null";
		new LevelData { Level = level }.LoadWithString(text);
	}
}
