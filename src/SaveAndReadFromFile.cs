using System.IO;
/// <summary>
/// Level files: folder + number + ".json".
/// </summary>
public class SaveAndReadFromFile
{
	public static SaveAndReadFromFile instance = new SaveAndReadFromFile();

	public void WritingToFile(string fileName, string text, string folder)
	{
		Directory.CreateDirectory(folder);
		File.WriteAllText(folder + fileName + ".json", text);
	}

	/// <summary>
	/// The level file's text, or "null" when there is no such file.
	/// </summary>
	public static string ReadFile(int level, string folder)
	{
		string path = folder + level + ".json";
		return File.Exists(path) ? File.ReadAllText(path) : "null";
	}
}
