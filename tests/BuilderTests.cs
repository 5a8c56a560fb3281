/*
 * Exercises the BlockBlast level editor through its buttons, input fields and simulated mouse and
 * Shift input, then checks the cells, the objective list and the JSON files it produces. The
 * helpers at the top each wrap one UI step and run frames after it, so the editor has reacted
 * before an assertion reads its state. Most tests start with Play.Load, which gives them a new
 * scene and a new copy of the tracked Assets folder, so files written by Save or the bot do not
 * carry over to the next test. The last tests cover the bot's batch jobs, the screenshot scene,
 * the flying piece and icon names.
 */
using System.IO;
using System.Linq;
using BlockBlast;
using BlockBlast.Builder;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The BlockBlast level editor and bot (scene BlockBlastBuilder), the screenshot maker and the flying piece.</summary>
public class BuilderTests
{
	static LevelBuilderHandler Editor => LevelBuilderHandler.instance;
	/// <summary>
	/// Cells are stored nine per column, so (x, y) sits at index x * 9 + y. For example, cell (8,
	/// 1) is index 73, and the first test checks that its IndexX and IndexY come back as 8 and 1.
	/// </summary>
	static LevelBuilderCell Cell(int x, int y) => Editor.AllCells[x * 9 + y];
	static InputField Field(string name) => GameObject.Find(name).GetComponent<InputField>();
	/// <summary>
	/// Application.dataPath points into the per-test copy that Play.Load makes, so every path
	/// passed here starts with a slash and lands inside that copy.
	/// </summary>
	static string Data(string path) => Application.dataPath + path;
	static JSONNode Json(string path) => JSON.Parse(File.ReadAllText(Data(path)));

	static void Click(LevelBuilderCell cell)
	{
		cell.GetComponent<Button>().onClick.Invoke();
		Play.Frames(1);
	}

	static void Shift(bool down)
	{
		// The key stays down across later clicks until Shift(false) releases it, which is how
		// SetCells and the selection tests add cells to a selection.
		Input.SetKey(KeyCode.LeftShift, down);
		Play.Frames(1);
	}

	/// <summary>Drags the mouse between two screen points; cell (x, y) is at screen (70x + 80, 70y + 560).</summary>
	static void Drag(float x0, float y0, float x1, float y1)
	{
		// Press at the start point, move to the end point on the next frame, then release, so the
		// editor sees a drag rather than a click.
		Input.mousePosition = new Vector3(x0, y0, 0);
		Input.SetMouseButton(0, true);
		Play.Frames(1);
		Input.mousePosition = new Vector3(x1, y1, 0);
		Play.Frames(1);
		Input.SetMouseButton(0, false);
		Play.Frames(3);
	}

	/// <summary>
	/// The first click has no Shift, so it replaces any earlier selection with cells[0]. The
	/// Shift-clicks then add the rest, and the Main button applies the type to every selected cell.
	/// </summary>
	static void SetCells(int type, params LevelBuilderCell[] cells)
	{
		Click(cells[0]);
		Shift(true);
		foreach (LevelBuilderCell c in cells.Skip(1))
			Click(c);
		Shift(false);
		Play.Click("Main" + type);
	}

	/// <summary>
	/// Only the field text is set here; the editor reads it later, when a test calls SyncFromUi or
	/// clicks Save.
	/// </summary>
	static void Objectives(string bringTypes, string bringCount, string colorTypes, string colorCount, string box = "0")
	{
		Field("BringDownTypes").text = bringTypes;
		Field("BringDownCount").text = bringCount;
		Field("CollectColorTypes").text = colorTypes;
		Field("CollectColorCount").text = colorCount;
		Field("DestroyBox").text = box;
	}

	/// <summary>
	/// Each selected cell is encoded as IndexX * 10 + IndexY, so cell (2, 1) reads 21. The order
	/// follows AllCells, which is column by column.
	/// </summary>
	static int[] Selected() => Editor.AllCells.Where(c => c.SelectedIndicator.activeSelf).Select(c => c.IndexX * 10 + c.IndexY).ToArray();

	[Fact]
	public void GridHas81CellsPlacedFromParentWidth()
	{
		Play.Load("BlockBlastBuilder");
		Assert.Equal(81, Editor.AllCells.Count);
		Assert.Equal(new Vector2(70, 70), ((RectTransform)Cell(0, 0).transform).sizeDelta);
		// Positions follow (70x - 280, 70y - 280), so the 9 x 9 grid of 70-unit cells is centred
		// on its parent: (0, 0) sits at -280 and (8, 1) at (280, -210).
		Assert.Equal(new Vector3(-280, -280, 0), Cell(0, 0).transform.localPosition);
		Assert.Equal(new Vector3(280, -210, 0), Cell(8, 1).transform.localPosition);
		Assert.Equal((8, 1), (Cell(8, 1).IndexX, Cell(8, 1).IndexY));
	}

	[Fact]
	public void ClickAndDragSelectCells()
	{
		Play.Load("BlockBlastBuilder");
		Click(Cell(0, 0));
		Click(Cell(1, 0));
		// A plain click replaces the selection, so clicking (1, 0) drops (0, 0).
		Assert.Equal(new[] { 10 }, Selected());
		Shift(true);
		Click(Cell(2, 0));
		Assert.Equal(new[] { 10, 20 }, Selected());
		LevelBuilderInput.instance.SelectCell(Cell(1, 0));
		// With Shift held, SelectCell on a cell that is already selected takes it out, leaving
		// only (2, 0).
		Assert.Equal(new[] { 20 }, Selected());
		Shift(false);

		// Using the mapping in Drag's summary, this box spans x 0.5 to 2.5 and y 0.5 to 1.5 in
		// cell units. It covers the centres of (1, 1) and (2, 1).
		Drag(255, 665, 115, 595);
		Assert.Equal(new[] { 11, 21 }, Selected());
		Shift(true);
		// With Shift held, the box over x 2.5 to 3.5 and y 0.5 to 1.5 adds (3, 1) to the earlier
		// pair instead of replacing it.
		Drag(255, 595, 325, 665);
		Assert.Equal(new[] { 11, 21, 31 }, Selected().OrderBy(i => i));
		Shift(false);
		// The box's left edge runs through column 1's centres, its bottom edge through row 1's.
		Drag(150, 630, 255, 735);
		// Without Shift the earlier three are dropped. Cells whose centres lie exactly on the
		// box's edge are left out, so only (2, 2) remains.
		Assert.Equal(new[] { 22 }, Selected());
	}

	[Fact]
	public void ShiftClickOnASelectedCellTakesItOut()
	{
		Play.Load("BlockBlastBuilder");
		Click(Cell(0, 0));
		Shift(true);
		Click(Cell(1, 1));
		Click(Cell(0, 0));
		Assert.Equal(new[] { 11 }, Selected());
	}

	[Fact]
	public void MainAndSubTypesDrawOnSelectedCells()
	{
		Play.Load("BlockBlastBuilder");
		LevelBuilderCell a = Cell(0, 0), b = Cell(1, 0);
		SetCells(7, a, b);
		Assert.Equal(7, b.MainType);
		// Main type 7 shows ReferanceHandler's Box sprite at full white.
		Assert.Same(ReferanceHandler.instance.Box, b.main.sprite);
		Assert.Equal(Color.white, b.main.color);
		// The Sub button acts on the cells still selected from SetCells and turns on their front
		// overlay.
		Play.Click("Sub3");
		Assert.Equal(3, b.SubType);
		Assert.True(b.front.gameObject.activeSelf);
		Play.Click("Main1");
		// Main type 1 draws in light grey.
		Assert.Equal(new Color(0.8f, 0.8f, 0.8f, 1f), a.main.color);
		Play.Click("Main0");
		Assert.False(b.front.gameObject.activeSelf);
		Play.Click("Sub2");
		// On a main type 0 cell the Sub button leaves SubType at 0 and the front hidden, and the
		// cell draws as a faint grey.
		Assert.Equal(0, a.SubType);
		Assert.False(a.front.gameObject.activeSelf);
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 0.2f), a.main.color);
		// Cell (2, 0) was never touched, so main type 1 is what a new cell starts with.
		Assert.Equal(1, Cell(2, 0).MainType);
	}

	[Fact]
	public void ObjectivesSyncWithFieldsAndBoard()
	{
		Play.Load("BlockBlastBuilder");
		var objectives = LevelBuilderObjectives.instance;
		Objectives("1", "2", "2", "0", "3");
		objectives.DestroyIceToggle.isOn = true;
		objectives.SyncFromUi();
		// The ice toggle alone does not switch the objective on: with no cell of main type 8 on
		// the board, CollectIce stays off after SyncFromUi.
		Assert.False(objectives.ObjectivesDataList.Single(o => o.ObjectiveType == GameHandler.LevelObjective.CollectIce).IsOn);

		SetCells(8, Cell(0, 0), Cell(1, 0));
		SetCells(9, Cell(2, 0));
		objectives.SyncFromUi();
		var list = objectives.ObjectivesDataList;
		Assert.Equal(5, list.Count);
		string Show(GameHandler.LevelObjective type)
		{
			ObjectiveData o = list.Single(d => d.ObjectiveType == type);
			return o.IsOn + " " + o.TotalTypes + " " + o.TotalCount;
		}
		// BringDown takes its types and count from the fields. CollectColor stays off because its
		// count is 0. CollectIce counts the two type 8 cells, CollectJelly counts the one type 9
		// cell, and CollectBox takes 3 from DestroyBox.
		Assert.Equal("True 1 2", Show(GameHandler.LevelObjective.BringDown));
		Assert.Equal("False 2 0", Show(GameHandler.LevelObjective.CollectColor));
		Assert.Equal("True 0 2", Show(GameHandler.LevelObjective.CollectIce));
		Assert.Equal("True 0 3", Show(GameHandler.LevelObjective.CollectBox));
		Assert.Equal("True 0 1", Show(GameHandler.LevelObjective.CollectJelly));

		// The fields and the toggle are overwritten first, so the assertions show SyncUiFromList
		// writing them back from the list rather than leftover text.
		Objectives("9", "9", "9", "9", "9");
		objectives.DestroyIceToggle.isOn = false;
		objectives.SyncUiFromList();
		Assert.Equal("1 2 2 0 3", string.Join(" ", new[] { "BringDownTypes", "BringDownCount", "CollectColorTypes", "CollectColorCount", "DestroyBox" }.Select(n => Field(n).text)));
		Assert.True(objectives.DestroyIceToggle.isOn);
	}

	[Fact]
	public void SaveWritesTheLevelIntoThePickedFolder()
	{
		Play.Load("BlockBlastBuilder");
		SetCells(7, Cell(0, 0));
		Objectives("0", "0", "1", "20");
		Field("Level").text = "5";
		Play.Click("Save");
		// The file name comes from the Level field.
		JSONNode level = Json("/JsonBlockBlast/5.json");
		Assert.Equal(81, level["board"].Count);
		Assert.Equal("7", (string)level["board"]["0"]["M"]);
		// Board keys follow the cell index x * 9 + y, so key 9 is cell (1, 0), and its X value of
		// 1 matches that cell's IndexX.
		Assert.Equal("1", (string)level["board"]["9"]["X"]);
		// Moves and colors were never typed in, so 30 and 4 are what Save writes when those fields
		// are left as the scene loaded them.
		Assert.Equal("30", (string)level["rules"]["moves"]);
		Assert.Equal("4", (string)level["rules"]["colors"]);
		JSONNode color = level["objs"]["1"];
		// Objective 1 is the collect-colour entry: on, type 1, with one type and a count of 20
		// taken from the fields.
		Assert.Equal("1 1 1 20", string.Join(" ", new[] { "IsOn", "ObjectiveType", "TotalTypes", "TotalCount" }.Select(k => (string)color[k])));

		Editor.CreateRaw = true;
		Play.Click("Save");
		// CreateRaw makes Save also write the level under Resources/raw, and BCS under
		// botcompleted/sorted/saved.
		Assert.True(File.Exists(Data("/BlockBlast/Resources/raw/5.json")));
		Editor.BCS = true;
		Play.Click("Save");
		Assert.True(File.Exists(Data("/BlockBlast/Resources/botcompleted/sorted/saved/5.json")));

		Editor.CreateRaw = Editor.BCS = false;
		Objectives("0", "0", "0", "0");
		Field("Level").text = "6";
		Play.Click("Save");
		JSONNode objs = Json("/JsonBlockBlast/6.json")["objs"];
		// With every count field at zero, at least one objective is still saved as on.
		Assert.Contains("1", Enumerable.Range(0, objs.Count).Select(i => (string)objs[i]["IsOn"]));

		Field("Level").text = "six";
		Play.Click("Save");
		// A Level value that isn't a number adds no file, so the folder still holds only 5.json
		// and 6.json.
		Assert.Equal(2, Directory.GetFiles(Data("/JsonBlockBlast/")).Length);
	}

	[Fact]
	public void LoadReadsTheLevelBack()
	{
		Play.Load("BlockBlastBuilder");
		SetCells(8, Cell(4, 4));
		Objectives("0", "0", "2", "15");
		Field("Moves").text = "25";
		Field("Level").text = "3";
		Play.Click("Save");
		SetCells(1, Cell(4, 4));
		Objectives("0", "0", "0", "0");
		Field("Moves").text = "40";
		Play.Click("Load");
		// Load reads the file named by the Level field and restores the board cell, the Moves
		// field and the objective fields.
		Assert.Equal(8, Cell(4, 4).MainType);
		Assert.Equal("25", Field("Moves").text);
		Assert.Equal("2 15", Field("CollectColorTypes").text + " " + Field("CollectColorCount").text);

		Field("Level").text = "4";
		Field("Moves").text = "40";
		Play.Click("Load");
		// Level 4 was never saved, so Load leaves the fields as they were.
		Assert.Equal("40", Field("Moves").text);

		JSONNode level = Json("/JsonBlockBlast/3.json");
		level["bd"]["minm"] = "27";
		level["bd"]["mins"] = "1234";
		// WritingToFile takes a name, the JSON text and a folder. Here it puts level 3, with bot
		// data minm 27 and mins 1234, into botcompleted/sorted.
		SaveAndReadFromFile.instance.WritingToFile("3", level.ToString(), Data("/BlockBlast/Resources/botcompleted/sorted/"));
		Editor.BCS = true;
		Field("Level").text = "3";
		Play.Click("Load");
		// With BCS on, Load reads from that folder and sets Moves to minm minus one and Score to
		// mins, so 27 gives 26.
		Assert.Equal("26 1234", Field("Moves").text + " " + Field("Score").text);
	}

	[Fact]
	public void CreateRawLevelsThenPlayALevel()
	{
		Play.Load("BlockBlastBuilder");
		Editor.CreateRaw = true;
		SetCells(7, Cell(0, 0));
		Objectives("0", "0", "1", "20");
		Play.Click("Save");
		SetCells(1, Cell(0, 0));
		Play.Click("CreateRaw");
		Play.Frames(205);
		// After 205 frames the raw folder holds 203 files. 203.json carries the saved Box in cell
		// 0 even though the board now shows type 1.
		Assert.Equal(203, Directory.GetFiles(Data("/BlockBlast/Resources/raw/")).Length);
		Assert.Equal("7", (string)Json("/BlockBlast/Resources/raw/203.json")["board"]["0"]["M"]);

		Field("Level").text = "2";
		Field("Moves").text = "12";
		Play.Click("Play");
		Play.Frames(2);
		Assert.Equal("BlockBlastGame", SceneManager.GetActiveScene().name);
		// The Moves field's 12 is not used: the game starts with 30 moves and a Box in tile (0,
		// 0), as in the saved level.
		Assert.Equal(30, GameHandler.instance.MaxMoves);
		Assert.Equal(PlayObject.PlayObjectType.Box, Board.instance.BoardTiles[0][0].MainObject.MainType);
	}

	[Fact]
	public void BotPlaysTheRawLevelTenTimesAndWritesItsData()
	{
		Play.Load("BlockBlastBuilder");
		Editor.CreateRaw = true;
		Objectives("0", "0", "1", "10");
		Play.Click("Save");
		Play.Click("StartBot");
		string done = Data("/BlockBlast/Resources/prosseced/1.json");
		// The bot works across many frames, so the test polls for its output file and gives up
		// after 20000 frames.
		for (int i = 0; i < 20000 && !File.Exists(done); i++)
			Play.Frames(1);
		// bd holds the bot's minimum, average and maximum moves and scores, which must all be
		// positive and in that order.
		JSONNode bd = Json("/BlockBlast/Resources/prosseced/1.json")["bd"];
		int[] moves = { int.Parse(bd["minm"]), int.Parse(bd["avm"]), int.Parse(bd["maxm"]) };
		int[] score = { int.Parse(bd["mins"]), int.Parse(bd["avs"]), int.Parse(bd["maxs"]) };
		Assert.True(moves[0] > 0 && moves[0] <= moves[1] && moves[1] <= moves[2], string.Join(",", moves));
		Assert.True(score[0] > 0 && score[0] <= score[1] && score[1] <= score[2], string.Join(",", score));
		// After finishing level 1, the bot has moved on to level 2.
		Assert.Equal(2, BotTester.instance.CurrentLevel);
	}

	[Fact]
	public void BotBatchJobsCopyRenumberAndAddRockets()
	{
		Play.Load("BlockBlastBuilder");
		var save = SaveAndReadFromFile.instance;
		string res = Data("/BlockBlast/Resources/");
		foreach (var (level, minm) in new[] { (3, "20"), (4, "50"), (7, "13") })
			save.WritingToFile(level.ToString(), "{\"bd\":{\"minm\":\"" + minm + "\"},\"n\":\"" + level + "\"}", res + "prosseced/");
		save.WritingToFile("5", "{\"n\":\"a\"}", res + "readyforreview/aaa1/");
		save.WritingToFile("0", "{\"n\":\"b\"}", res + "readyforreview/aaa5/");
		BotTester.instance.moveLevels = true;
		BotTester.instance.sortLevels = true;
		BotTester.instance.sortSavedLevels = true;
		// One frame is enough for all three jobs set by these flags to finish.
		Play.Frames(1);
		// Levels 3 and 7 (minm 20 and 13) are copied to botcompleted, while level 4 with minm 50
		// is not.
		Assert.Equal(new[] { "3.json", "7.json" }, Directory.GetFiles(res + "botcompleted/").Select(Path.GetFileName).OrderBy(n => n));
		// Sorting renumbers the copied levels from 1, with level 3 becoming 1.json and level 7
		// becoming 2.json.
		Assert.Equal("3 7", (string)Json("/BlockBlast/Resources/botcompleted/sorted/1.json")["n"] + " " + (string)Json("/BlockBlast/Resources/botcompleted/sorted/2.json")["n"]);
		// The two review files end up as 31.json and 32.json under readyforreview/sort.
		Assert.Equal("a b", string.Join(" ", new[] { 31, 32 }.Select(i => (string)Json("/BlockBlast/Resources/readyforreview/sort/" + i + ".json")["n"]).OrderBy(n => n)));

		Objectives("0", "0", "1", "20");
		Play.Click("Save");
		Play.Click("Play");
		Play.Frames(2);
		BotTester.instance.randomMissles = true;
		Play.Frames(1);
		int rockets = Board.instance.BoardTiles.SelectMany(t => t).Count(t => t.MainObject.IsBoost());
		// randomMissles puts boosts on the board within one frame, and the test accepts any count
		// from 10 to 32.
		Assert.InRange(rockets, 10, 32);
	}

	[Fact]
	public void ScreenShotsShowANewTextAndTileSetEachTime()
	{
		Play.Load("ScreenShots");
		Play.Frames(1);
		ScreenShotCreator shots = ScreenShotCreator.instance;
		Transform text = shots.mTextHolder, set = shots.mSetHolder;
		Assert.True(text.gameObject.activeSelf && set.gameObject.activeSelf);
		// The A and B fronts of the text are given different colours.
		Assert.NotEqual(text.FindChild("Afront").GetComponent<Text>().color, text.FindChild("Bfront").GetComponent<Text>().color);
		Tile[] tiles = shots.SetsParent.GetComponentsInChildren<Tile>(true);
		Assert.Null(tiles[0].MainObject.image.sprite);
		// Tile sprites are still empty after the first frame and are all set 61 frames later.
		Play.Frames(61);
		Assert.All(tiles, t => Assert.NotNull(t.MainObject.image.sprite));

		// Setting test builds a new text and tile set, hides the old ones and leaves just one
		// Afront outline under TextsParent.
		shots.test = true;
		Play.Frames(1);
		Assert.NotSame(text, shots.mTextHolder);
		Assert.NotSame(set, shots.mSetHolder);
		Assert.False(text.gameObject.activeSelf || set.gameObject.activeSelf);
		Assert.Single(shots.TextsParent.GetComponentsInChildren<Outline>(), o => o.name == "Afront");
	}

	[Fact]
	public void CurveLerpFliesOnAnArcToItsTarget()
	{
		Play.Load("BlockBlastGame");
		Play.Frames(2);
		CurveLerp curve = GameObject.Find("Effects").transform.GetChild(0).GetComponent<CurveLerp>();
		Vector3 target = new Vector3(1, -2, 0);
		curve.Show(target);
		// Show sizes the sprite to one board tile in world units, checked to 4 decimals.
		Assert.Equal(Board.instance.GetWorldTileSize(), curve.GetComponent<SpriteRenderer>().bounds.size.x, 4);
		Play.Frames(30);
		// Partway through, the piece is above y = 1 even though the target is at y = -2, which
		// shows it flies on an arc.
		Assert.True(curve.transform.position.y > 1);
		Play.Frames(32);
		// By frame 62 it has landed within 1e-4 of the target and switched itself off.
		Assert.False(curve.gameObject.activeSelf);
		Assert.True(Vector3.Distance(target, curve.transform.position) < 1e-4f);
	}

	[Fact]
	public void IconsRunFrom1To10()
	{
		// Distinct over 500 draws must give exactly the strings 1 to 10, so GetIcon returned no
		// other value and returned each of these at least once.
		var icons = Enumerable.Range(0, 500).Select(_ => IconCreator.GetIcon()).Distinct().OrderBy(int.Parse);
		Assert.Equal(Enumerable.Range(1, 10).Select(i => i.ToString()), icons);
	}
}
