/*
 * Drives the bubble level editor in the BubbleBuilder scene. Each test picks a level number, a
 * ball type and grid cells, and fills the score and move fields. Save writes
 * Resources/Json/<level>.json, or, with FromWeb set, hands the level to WebLevelsRequest in
 * memory. Load refills the grid and the fields from that level, and Play starts GameBbl with it.
 */
using System;
using System.IO;
using System.Linq;
using BubbleShooter;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The bubble level editor (scene BubbleBuilder).</summary>
public class BubbleBuilderTests
{
	/// <summary>
	/// These fields are saved as s3, s2, s1, mmax and mmin, in this order, matching the values
	/// arrays below.
	/// </summary>
	static readonly string[] Fields = { "s3", "s2", "s1", "mmax", "mmin" };

	static InputField Field(string name) => GameObject.Find(name).GetComponent<InputField>();

	static LevelBuilderGridCell Cell(int x, int y) => LevelBuilderGrid.instance.AllCells.First(c => c != null && c.IndexX == x && c.IndexY == y);

	static void Click(LevelBuilderGridCell cell)
	{
		cell.GetComponent<Button>().onClick.Invoke();
		Play.Frames(1);
	}

	[Fact]
	public void SaveLoadPlay_LevelWithBallsScoresAndMoves_MissingLevelChangesNothing()
	{
		Play.Load("BubbleBuilder");
		Field("Level").text = "3";
		Play.Click("Type1");
		Click(Cell(4, 1));
		Click(Cell(5, 1));
		Play.Click("Type6");
		Click(Cell(3, 2));
		string[] values = { "40", "20", "10", "5", "4" };
		for (int i = 0; i < Fields.Length; i++)
			Field(Fields[i]).text = values[i];
		Play.Click("Save");
		JSONNode json = JSON.Parse(File.ReadAllText(Application.dataPath + "/Resources/Json/3.json"));
		Assert.Equal(values, Fields.Select(f => json[f].Value));
		// Grid cells are saved as g[x][y] = "type-0", and a cell left unset is saved as "0-0", as
		// at (6,1).
		Assert.Equal("1-0", json["g"]["5"]["1"].Value);
		Assert.Equal("6-0", json["g"]["3"]["2"].Value);
		Assert.Equal("0-0", json["g"]["6"]["1"].Value);

		Play.Click("Type0");
		Click(Cell(5, 1));
		// The fields are set to 9 so that Load has to restore the saved values.
		foreach (string f in Fields)
			Field(f).text = "9";
		Play.Click("Load");
		Assert.Equal(1, Cell(5, 1).MainType);
		Assert.Equal(values, Fields.Select(f => Field(f).text));

		Field("Level").text = "7";
		// Cell (5,1) goes back to type 0, since Type0 is still picked. Level 7 has no file, so
		// Load logs "null level" and leaves both the grid and the fields as they were.
		Click(Cell(5, 1));
		var log = new StringWriter();
		TextWriter old = Console.Out;
		Console.SetOut(log);
		try { Play.Click("Load"); } finally { Console.SetOut(old); }
		Assert.Contains("null level", log.ToString());
		Assert.Equal(0, Cell(5, 1).MainType);
		Assert.Equal(values, Fields.Select(f => Field(f).text));

		Field("Level").text = "3";
		Play.Click("Play");
		Play.Frames(60);
		Assert.Equal("GameBbl", SceneManager.GetActiveScene().name);
		var balls = UnityEngine.Object.FindObjectsOfType<Ball>().Where(b => b.IsUseable()).Select(b => b.type).OrderBy(t => t);
		Assert.Equal(new[] { Ball.BallType.Red, Ball.BallType.Red, Ball.BallType.Block }, balls);
		Assert.Equal("5", GameGui.instance.MovesText.text);
		Assert.Equal(40, GameEvents.instance.MaxScore);
	}

	[Fact]
	public void FromWeb_SavesUnderTheLoadedLevel_NoFile_LoadsTheGridBack()
	{
		Play.Load("BubbleBuilder");
		LevelBuilderHandler.instance.FromWeb = true;
		Field("Level").text = "5";
		// Loading level 5 first matters: SaveLevel stores under the level last loaded, so the save
		// is kept under 5 and no file is written.
		Play.Click("Load");
		Play.Click("Type3");
		Click(Cell(4, 1));
		Play.Click("Save");
		Assert.False(File.Exists(Application.dataPath + "/Resources/Json/5.json"));
		Play.Click("Type0");
		Click(Cell(4, 1));
		Play.Click("Load");
		Assert.Equal(3, Cell(4, 1).MainType);
	}
}
