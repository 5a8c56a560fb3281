/*
 * Runs the BlockBlastGame scene through the Play test host and checks the board, objectives,
 * moves, score, boosts and panels after taps and button clicks. Start writes a 9x9 level as JSON
 * into GameHandler.LevelJson after Play.Load and before the first frame, then repaints the Normal
 * pieces in a check. Set then overwrites chosen pieces, and Tap presses a tile's button and waits
 * for the board to settle. GameHandler, Board and LevelObjectives are read through their static
 * instances, which are replaced on each scene load.
 */
using System.Collections.Generic;
using System.IO;
using BlockBlast;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Type = BlockBlast.PlayObject.PlayObjectType;
using Col = BlockBlast.PlayObject.PlayObjectColor;

public class BlockBlastTests
{
	static GameHandler Game => GameHandler.instance;
	static Tile T(int x, int y) => Board.GetTile(x, y);
	static PlayObject P(int x, int y) => T(x, y).GetMainObject();
	static AnalizedObjective Objective(int i) => LevelObjectives.instance.AnalizedObjectives[i];

	/// <summary>An objective entry as the editor saves it: type, count, colours.</summary>
	static string Obj(GameHandler.LevelObjective type, int count, int types = 1) =>
		"{\"IsOn\":\"1\",\"ObjectiveType\":\"" + (int)type + "\",\"mainType\":\"0\",\"subType\":\"0\",\"TotalCount\":\"" + count + "\",\"TotalTypes\":\"" + types + "\"}";

	/// <summary>Starts BlockBlastGame on a level of Normal cells but the given (x, y, code) cells, painted
	/// in a Green/Yellow check so only the pieces a test sets form groups.</summary>
	static void Start(int moves, string[] objs, params int[] cells)
	{
		// Each cell gets one entry, keyed by a running index, with x outer and y inner, and code 1
		// unless a (x, y, code) triple names it. The inner loop does not stop at a match, so a
		// later triple for the same cell wins. With cells 0,0,0, 1,1,7, cell (0,0) gets code 0 and
		// (1,1) gets code 7.
		var board = new List<string>();
		for (int x = 0; x < 9; x++)
			for (int y = 0; y < 9; y++)
			{
				int m = 1;
				for (int i = 0; i < cells.Length; i += 3)
					if (cells[i] == x && cells[i + 1] == y) m = cells[i + 2];
				board.Add("\"" + board.Count + "\":{\"X\":\"" + x + "\",\"Y\":\"" + y + "\",\"M\":\"" + m + "\"}");
			}
		var o = new List<string>();
		foreach (string obj in objs) o.Add("\"" + o.Count + "\":" + obj);
		Play.Load("BlockBlastGame");
		GameHandler.LevelJson = JSON.Parse("{\"tm\":\"0\",\"board\":{" + string.Join(",", board) + "},\"objs\":{" + string.Join(",", o) +
			"},\"rules\":{\"score\":\"100\",\"colors\":\"4\",\"moves\":\"" + moves + "\"}}").AsObject;
		Play.Frames(1);
		// Neighbouring cells differ in x + y by one, so the check gives every Normal piece
		// neighbours of the other colour, and no group forms until Set makes one. Boxes, keys and
		// other types keep what the level gave them.
		for (int x = 0; x < 9; x++)
			for (int y = 0; y < 9; y++)
				if (P(x, y) != null && P(x, y).MainType == Type.Normal)
					P(x, y).SetType(Type.Normal, (Col)(2 + (x + y) % 2));
	}

	static void Set(Type type, Col color, params int[] xy)
	{
		for (int i = 0; i < xy.Length; i += 2)
			P(xy[i], xy[i + 1]).SetType(type, color);
	}

	static void Tap(int x, int y)
	{
		// The click listeners are invoked directly. The 150 frames are long enough for clearing,
		// falling and refilling to finish before the asserts.
		T(x, y).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Play.Frames(150);
	}

	[Fact]
	public void LevelStart_BuildsBoardObjectivesAndMovesFromTheLevel()
	{
		Play.Load("BlockBlastGame");
		Play.Frames(1);
		Assert.Equal(20, Game.MaxMoves);
		Assert.Equal(2, LevelObjectives.instance.AnalizedObjectives.Count);
		Assert.Equal(Col.Blue, Objective(1).SubType);
		Assert.Equal(81, Board.instance.GetTilesAllColors().Count);

		// Cell (0,0) has code 0 and no tile, (1,1) has code 7 and holds a Box, and (2,2) has code
		// 9, jelly under a Normal piece. The two BringDown keys sit on row 8 at x 1 and x 5. The
		// coloured count is 81 minus the missing tile, the Box and the two keys, which is 77.
		Start(15, new[] { Obj(GameHandler.LevelObjective.BringDown, 2), Obj(GameHandler.LevelObjective.CollectBox, 1) }, 0, 0, 0, 1, 1, 7, 2, 2, 9);
		Assert.False(T(0, 0).IsExist());
		Assert.Null(P(0, 0));
		Assert.Equal(Type.Box, P(1, 1).MainType);
		Assert.True(T(2, 2).IsContainJelly());
		Assert.Equal(Type.Normal, P(2, 2).MainType);
		Assert.Equal(Type.MissionKey, P(1, 8).MainType);
		Assert.Equal(Type.MissionKey, P(5, 8).MainType);
		Assert.Equal(81 - 4, Board.instance.GetTilesAllColors().Count);
		Assert.Equal(15, Game.MaxMoves);
		Assert.Equal(GameHandler.LevelObjective.CollectBox, Objective(1).ObjectiveType);
		Assert.Equal(2, Objective(0).TotalCount);
	}

	[Fact]
	public void TapGroup_ClearsCountsUsesAMoveAndRefills_LonePieceDoesNothing()
	{
		Start(20, new[] { Obj(GameHandler.LevelObjective.CollectColor, 10) });
		Set(Type.Normal, Col.Red, 0, 0, 1, 0, 2, 0);
		// (4,4) has no same-coloured neighbour in the check, so this tap changes neither moves nor
		// score.
		Tap(4, 4);
		Assert.Equal(20, Game.MaxMoves);
		Assert.Equal(0, Game.ScoreMade);

		// Three reds at 10 points each give 30, for one move. Pieces fall toward y 0 and keep
		// their colour: the Yellow piece from (0,1) lands on (0,0), and the Green piece from (1,1)
		// lands on (1,0).
		Tap(1, 0);
		Assert.Equal(19, Game.MaxMoves);
		Assert.Equal(30, Game.ScoreMade);
		Assert.Equal(3, Objective(0).CollectedCount);
		Assert.Equal(Col.Yellow, P(0, 0).SubType);
		Assert.Equal(Col.Green, P(1, 0).SubType);
		Assert.Equal(81, Board.instance.GetTilesAllColors().Count);
		Assert.True(Game.CanClick);
	}

	[Fact]
	public void Rockets_ClearTheirRowOrColumn_AndFireWhenCleared()
	{
		Start(20, new[] { Obj(GameHandler.LevelObjective.CollectColor, 99) });
		// A lone rocket fires when tapped. The Horizontal rocket clears row 4, 9 pieces, and
		// reaches the Vertical rocket at (7,4), which clears column 7, 8 more. That makes 17
		// pieces at 10 points, 170, for one move.
		Set(Type.Horizontal, Col.Red, 4, 4);
		Set(Type.Vertical, Col.Red, 7, 4);
		Tap(4, 4);
		Assert.Equal(19, Game.MaxMoves);
		Assert.Equal(170, Game.ScoreMade);
		Assert.Empty(Board.instance.GetTilesAllBoosts());
		Assert.Equal(81, Board.instance.GetTilesAllColors().Count);
	}

	[Fact]
	public void ObstaclesJellyAndKeys_AreCollected_AndTheLevelIsWon()
	{
		Start(20, new[] { Obj(GameHandler.LevelObjective.BringDown, 1), Obj(GameHandler.LevelObjective.CollectBox, 1),
			Obj(GameHandler.LevelObjective.CollectIce, 1), Obj(GameHandler.LevelObjective.CollectJelly, 1) }, 3, 0, 7, 5, 0, 8, 4, 0, 9);
		bool? won = null;
		Game.OnGameOver += win => won = win;
		Assert.Equal(Type.MissionKey, P(4, 8).MainType);
		Set(Type.Vertical, Col.Red, 4, 1);
		Tap(4, 1);
		Assert.True(LevelObjectives.instance.AnalizedObjectives.TrueForAll(o => o.CollectedCount == 1));
		Assert.False(T(4, 0).IsContainJelly());
		Assert.True(won);
		Play.Frames(120);
		var panel = BubbleShooter.GameOverPanel.instnace;
		Assert.Equal("Game Won", panel.WinLoseText.text);
		Assert.Equal("Score : 100", panel.ScoreText.text);
		Assert.Equal(Vector3.one, panel.Stars[2].localScale);
	}

	[Fact]
	public void OutOfMoves_BuyingMovesGoesOn_ClosingLosesTheLevel()
	{
		Start(1, new[] { Obj(GameHandler.LevelObjective.CollectColor, 99) });
		Set(Type.Normal, Col.Red, 0, 0, 1, 0);
		Tap(0, 0);
		Assert.True(NoMovesPanel.instance.IsIn);
		Assert.False(Game.CanClick);
		// This first press comes before any currency is set here, and it opens the purchase panel.
		// After Close and 20 currency, the same press adds 5 moves and takes 9, leaving 11.
		Play.Click("BuyMoves");
		Play.Frames(30);
		Assert.True(IAPPanel.instance.IsIn);
		Play.Click("Close");
		Play.Frames(30);
		PlayerPrefs.SetInt(Keys.Currency, 20);
		Play.Click("BuyMoves");
		Assert.Equal(5, Game.MaxMoves);
		Assert.True(Game.CanClick);
		Assert.Equal(11, PlayerPrefs.GetInt(Keys.Currency));

		// This is a fresh start of the same level. Closing the no-moves panel loses it, and
		// RetryNext builds a new GameHandler with the level's 1 move.
		Start(1, new[] { Obj(GameHandler.LevelObjective.CollectColor, 99) });
		Set(Type.Normal, Col.Red, 0, 0, 1, 0);
		Tap(0, 0);
		Play.Click("Close");
		Play.Frames(30);
		Assert.Equal("Game Lost", BubbleShooter.GameOverPanel.instnace.WinLoseText.text);
		GameHandler old = Game;
		Play.Click("RetryNext");
		Play.Frames(2);
		Assert.NotSame(old, Game);
		Assert.Equal(1, Game.MaxMoves);
	}

	[Fact]
	public void Boosts_WandHammerBrush_CountsDeselectAndBuy()
	{
		Start(20, new[] { Obj(GameHandler.LevelObjective.CollectColor, 99) });
		var boosts = BoostsHandler.instance;
		Assert.Equal("2", boosts.BoostsTexts[0].text);
		Play.Click("Wand");
		Assert.True(boosts.BoostsV[0].activeSelf);
		Play.Click("Wand");
		Assert.Equal(BoostsHandler.BoostsTypes.Non, boosts.BoostActive);

		Play.Click("Wand");
		// Wand clears one piece for 10 points, and Hammer then clears 9, which brings the score to
		// 100 without using a move. Brush leaves (1,1) and its eight neighbours all one colour.
		// Each of the three counts falls from 2 to 1.
		Tap(4, 4);
		Assert.Equal(10, Game.ScoreMade);
		Play.Click("Hammer");
		Tap(4, 4);
		Assert.Equal(100, Game.ScoreMade);
		Assert.Equal(20, Game.MaxMoves);
		Play.Click("Brush");
		Tap(1, 1);
		Assert.Single(new HashSet<Col>(Board.instance.GetAroundTiles(T(1, 1), 1).ConvertAll(t => t.GetMainObject().SubType)));
		Assert.Equal(new[] { 1, 1, 1 }, boosts.BoostsCount);

		// The second Wand use brings its count to 0, so the next Wand click opens the buy panel.
		// Buying with 9 currency sets the stored Wand count to 3.
		Play.Click("Wand");
		Tap(0, 0);
		Play.Click("Wand");
		Play.Frames(30);
		Assert.True(BuyBoostPanel.instance.IsIn);
		PlayerPrefs.SetInt(Keys.Currency, 9);
		Play.Click("Buy");
		Assert.Equal(3, PlayerPrefs.GetInt("Wand"));
		Assert.Equal("3", boosts.BoostsTexts[0].text);
	}

	[Fact]
	public void OverRideEvents_FileLevelsWrapPast202_MenuOpensPause()
	{
		Play.Load("BlockBlastGame");
		Play.Frames(1);
		var events = OverRideEvents.instance;
		// Levels up to 202 map to themselves; past that they wrap, 203 to 21 and 384 to 20.
		Assert.Equal(new[] { 202, 21, 20 }, new[] { events.GetFileLevel(202), events.GetFileLevel(203), events.GetFileLevel(384) });
		Play.Click("Menu");
		Assert.True(PanelController.instance.PauseGame.IsIn);
	}

	[Fact]
	public void BoardQueries_AnswerOnABuiltBoard()
	{
		Start(20, new[] { Obj(GameHandler.LevelObjective.CollectColor, 99) });
		Set(Type.Normal, Col.Red, 2, 2, 6, 6);
		Set(Type.Vertical, Col.Red, 8, 8);
		var board = Board.instance;
		// GetRowX(x, r) gives the columns within r of x, clipped at the edge: column 3 alone is 9
		// tiles, and columns 0 and 1 together are 18. GetRowY does the same for rows, which gives
		// rows 7 and 8 here.
		Assert.True(board.GetRowX(3, 0).TrueForAll(t => t.GetX() == 3) && board.GetRowX(3, 0).Count == 9);
		Assert.Equal(18, board.GetRowX(0, 1).Count);
		Assert.True(board.GetRowY(8, 1).TrueForAll(t => t.GetY() >= 7) && board.GetRowY(8, 1).Count == 18);
		// GetAroundTiles gives the 3x3 block clipped to the board, which is 4 tiles at a corner.
		// When nothing is clipped, the centre tile is at index 4.
		Assert.Equal(4, board.GetAroundTiles(T(0, 0), 1).Count);
		Assert.Same(T(4, 4), board.GetAroundTiles(T(4, 4), 1)[4]);
		// The rocket at (8,8) counts as a boost rather than a colour, which leaves 80 coloured
		// tiles.
		Assert.Equal(new[] { T(2, 2), T(6, 6) }, board.GetTilesOfColor(Col.Red));
		Assert.Equal(80, board.GetTilesAllColors().Count);
		Assert.Equal(new[] { T(8, 8) }, board.GetTilesAllBoosts());
	}

	[Fact]
	public void RocketHitsABoxOnce_AndObstaclesNeverFall()
	{
		// Boxes with code 7 sit at (3,0) and (2,6). The row-0 rocket hits the first box once, for
		// 1 of 2, and scores 90. Column 2 below the other box drops one place. The box neither
		// falls nor lets refills pass, so (2,5) stays empty.
		Start(20, new[] { Obj(GameHandler.LevelObjective.CollectBox, 2) }, 3, 0, 7, 2, 6, 7);
		Set(Type.Horizontal, Col.Red, 0, 0);
		Tap(0, 0);
		Assert.Equal(1, Objective(0).CollectedCount);
		Assert.Equal(90, Game.ScoreMade);
		Set(Type.Normal, Col.Red, 2, 3, 2, 4);
		Tap(2, 3);
		Assert.Equal(Type.Box, P(2, 6).MainType);
		// Nothing falls into (2,3) and (2,4) after they clear, because (2,5) is empty and the box
		// holds. The box is not next to the cleared pair, so the count stays 1.
		Assert.Null(P(2, 3));
		Assert.Null(P(2, 5));
		Assert.Equal(1, Objective(0).CollectedCount);
	}

	[Fact]
	public void KeysAreNeverCleared_AndCountOnlyOnTheBottom()
	{
		Start(20, new[] { Obj(GameHandler.LevelObjective.BringDown, 1) });
		// The row-8 rocket passes the key at (4,8) without clearing it. The two cleared cells
		// under the key move it down to (4,6), which is still off the bottom row, so BringDown
		// stays 0.
		Set(Type.Horizontal, Col.Red, 0, 8);
		Tap(0, 8);
		Assert.Equal(Type.MissionKey, P(4, 8).MainType);
		Set(Type.Normal, Col.Red, 4, 0, 4, 1);
		Tap(4, 0);
		Assert.Equal(Type.MissionKey, P(4, 6).MainType);
		Assert.Equal(0, Objective(0).CollectedCount);
	}

	static string Hud() => Game.MovesText.text + " " + Game.ScoreText.text + " " +
		string.Join(", ", LevelObjectives.instance.AnalizedObjectives.ConvertAll(o => o.CountText.text));

	[Fact]
	public void Hud_ShowsMovesScoreAndObjectives_AfterATapAKeyAndBoughtMoves()
	{
		// CollectColor with 2 types becomes two analysed entries, Red and Blue, each needing 5.
		Start(1, new[] { Obj(GameHandler.LevelObjective.BringDown, 1), Obj(GameHandler.LevelObjective.CollectColor, 5, 2) });
		Assert.Equal("1 0 BringDown 0/1, CollectColor Red 0/5, CollectColor Blue 0/5", Hud());
		Set(Type.Vertical, Col.Red, 4, 1);
		Set(Type.Normal, Col.Red, 4, 2, 4, 3);
		// The button is invoked with no frames so the HUD can be read at once. The spent move and
		// the score of 80 show immediately: 8 pieces of column 4 cleared, with the key left
		// standing. The key counts only after it has fallen, 150 frames later.
		T(4, 1).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Assert.Equal("0 80 BringDown 0/1, CollectColor Red 2/5, CollectColor Blue 0/5", Hud());
		Play.Frames(150);
		Assert.Equal("0 80 BringDown 1/1, CollectColor Red 2/5, CollectColor Blue 0/5", Hud());
		PlayerPrefs.SetInt(Keys.Currency, 20);
		Play.Click("BuyMoves");
		Assert.Equal("5", Game.MovesText.text);
	}

	[Fact]
	public void LevelWithNoFile_LogsAnErrorAndStartsNoLevel()
	{
		Play.Load("BlockBlastGame");
		GameHandler.LevelNumber = 99;
		var log = new StringWriter();
		TextWriter old = System.Console.Out;
		// The missing-level error goes to standard output, so Console.Out is redirected for the
		// first frame and restored in finally, even if the frame throws.
		System.Console.SetOut(log);
		try { Play.Frames(1); } finally { System.Console.SetOut(old); }
		Assert.Contains("Error: No level file for level 99", log.ToString());
		Assert.Empty(Board.instance.BoardTiles);
		Assert.False(Game.CanClick);
	}
}
