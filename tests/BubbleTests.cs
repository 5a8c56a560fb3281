/*
 * Drives the GameBbl bubble-shooter scene. Level writes a JSON file, and the scene is loaded and
 * run 60 frames so the grid scrolls into view. Aim sets the pointer from world coordinates and
 * holds the button, which shows the path, and Shoot releases it and waits for the shot to land and
 * pop. The asserts read grid cells through At, the HUD texts, the boost state, the game-over panel
 * and PlayerPrefs.
 */
using System.IO;
using System.Linq;
using BubbleShooter;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BubbleTests
{
	/// <summary>Writes level n in LevelData's format; cells are "x,y,type" with y counted from the top.</summary>
	static void Level(int n, int moves, int s3, params string[] cells)
	{
		// Cells are grouped by x, in order of first appearance, into objects of y to "type-0". For
		// example, "4,1,1" and "5,1,1" become "4":{"1":"1-0"},"5":{"1":"1-0"}.
		string grid = string.Join(",", cells.Select(c => c.Split(',')).GroupBy(c => c[0]).Select(g =>
			"\"" + g.Key + "\":{" + string.Join(",", g.Select(c => "\"" + c[1] + "\":\"" + c[2] + "-0\"")) + "}"));
		string folder = Application.dataPath + "/Resources/Json/";
		Directory.CreateDirectory(folder);
		// s2 and s1 are always 0, and mmax and mmin both take the move count.
		File.WriteAllText(folder + n + ".json", "{\"s3\":\"" + s3 + "\",\"s2\":\"0\",\"s1\":\"0\",\"mmax\":\"" + moves +
			"\",\"mmin\":\"" + moves + "\",\"g\":{" + grid + "}}");
	}

	/// <summary>Loads GameBbl at level n and waits for the grid to come into view.</summary>
	static void Start(int n = 1)
	{
		Play.Load("GameBbl");
		GameHandler.CurrentLevel = n;
		Play.Frames(60);
	}

	/// <summary>Two reds on top with a Block hanging from one; a third red far right unless won.</summary>
	static void PopLevel(int n, bool keepRed) =>
		Level(n, 5, n == 3 ? 40 : 100, keepRed ? new[] { "4,1,1", "5,1,1", "3,2,6", "9,1,1" } : new[] { "4,1,1", "5,1,1", "3,2,6" });

	/// <summary>
	/// The grid is indexed from the bottom, so y counted from the top maps to 150 - y. For example,
	/// At(4,1) reads [4][149], the top row, and y 2 reads row 148.
	/// </summary>
	static Ball At(int x, int y) => GameGrid.instance.BallCellsGrid[x][150 - y].ContainedBall;

	/// <summary>The pointer at a world point (128 pixels per unit, screen centre = world 0).</summary>
	static void Aim(float x, float y)
	{
		// Screen x = 128x + 360 and y = 128y + 640, so Aim(-2, -2.5) puts the pointer at pixel
		// (104, 320).
		Input.mousePosition = new Vector3(x * 128 + 360, y * 128 + 640, 0);
		Input.SetMouseButton(0, true);
		Play.Frames(1);
	}

	static void Shoot(float x, float y)
	{
		Aim(x, y);
		Input.SetMouseButton(0, false);
		Play.Frames(120);
	}

	static PlayerHandler Player => PlayerHandler.instance;

	[Fact]
	public void LevelStart_FileOrRandomRows_BallsMovesScoreAndGridInView()
	{
		Start();
		var balls = UnityEngine.Object.FindObjectsOfType<Ball>().Where(b => b.IsUseable()).ToList();
		// When Start runs alone, the level holds 47 balls, all in index rows 145 and up and of
		// types 1 to 3, and the lowest ball is scrolled to between y -3 and 5.
		Assert.Equal(47, balls.Count);
		Assert.All(balls, b => Assert.True(b.GridCell.indexY >= 145 && (int)b.type >= 1 && (int)b.type <= 3));
		Assert.InRange(GameGrid.instance.GetLowsetBall().transform.position.y, -3f, 5f);
		Assert.Equal("30", GameGui.instance.MovesText.text);

		Play.Load("GameBbl");
		Level(1, 7, 200, "4,1,2", "3,2,6");
		Play.Frames(60);
		Assert.Equal(Ball.BallType.Green, At(4, 1).type);
		Assert.Equal(Color.green, At(4, 1).BallSprite.sprite.texture.GetPixel(0, 0));
		Assert.Equal(Ball.BallType.Block, At(3, 2).type);
		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Ball>().Count(b => b.IsUseable()));
		Assert.Equal("7", GameGui.instance.MovesText.text);
		Assert.Equal(200, GameEvents.instance.MaxScore);
		Assert.InRange(At(4, 1).transform.position.y, 0f, 5f);
		Assert.Equal(Player.ShootingBallPos.position, Player.ShootingBall.transform.position);
		Assert.Equal(Player.WaitingBallPos.position, Player.WaitingBall.transform.position);
		Assert.Equal(Ball.BallType.Green, Player.ShootingBall.type);
		// The Block at (3,2) is the lowest ball, and it sits LowestBallDistance above the shooting
		// position, to 3 decimal places.
		Assert.Equal(Player.ShootingBallPos.position.y + GridMovement.instance.LowestBallDistance, At(3, 2).transform.position.y, 3);
	}

	[Fact]
	public void Aim_HoldingShowsPathBouncingOffTheWall_InTheBallsColour()
	{
		Start();
		Aim(-2f, -2.5f);
		var dots = Player.BallPathObjects.Select(d => d.transform.position).ToList();
		Assert.True(dots.Count > 10);
		float wall = GameGrid.instance.LeftCollider.position.x;
		// The bounce is the first dot within one ball radius of the left wall. It must have dots
		// on both sides, and the dots after it must end over 1 unit further right.
		int bounce = dots.FindIndex(p => p.x < wall + GameGrid.instance.BallRadius);
		Assert.InRange(bounce, 1, dots.Count - 2);
		Assert.True(dots.Last().x > dots[bounce].x + 1f);
		Assert.All(dots, p => Assert.True(p.x >= wall));
		Color ballColor = Player.ShootingBall.BallSprite.sprite.texture.GetPixel(0, 0);
		Assert.All(Player.BallPathObjects, d => Assert.Equal(ballColor, d.sprite.color));
		Assert.All(Player.BallPathObjects, d => Assert.True(d.gameObject.activeSelf));
	}

	[Fact]
	public void Shoot_LandsPopsGroupOfThree_LooseBallFalls_ScoreMovesNextBall()
	{
		Play.Load("GameBbl");
		PopLevel(1, true);
		Play.Frames(60);
		Ball fired = Player.ShootingBall;
		// The shot lands beside the two reds, which makes three of a colour, so they pop. The
		// Block hanging from them falls, and (9,1), which is not joined to them, stays. Score 40
		// against s3 100 gives 2 stars, and moves go from 5 to 4.
		Shoot(-0.26f, 4.28f);
		Assert.Null(At(4, 1));
		Assert.Null(At(5, 1));
		Assert.Null(At(4, 2));
		Assert.Null(At(3, 2));
		Assert.False(fired.gameObject.activeSelf);
		Assert.NotNull(At(9, 1));
		Assert.Equal("40", GameGui.instance.ScoreText.text);
		Assert.Equal(2, GameEvents.instance.StarsCount);
		Assert.Equal("4", GameGui.instance.MovesText.text);
		Assert.NotSame(fired, Player.ShootingBall);
		Assert.Equal(Player.ShootingBallPos.position, Player.ShootingBall.transform.position);
		Assert.False(GameEvents.instance.IsGameOver);

		// A level with no balls: the first ball lands and the next one comes.
		Play.Load("GameBbl");
		Level(1, 5, 100);
		Play.Frames(60);
		fired = Player.ShootingBall;
		// On an empty grid the shot simply lands and stays in play, and the next ball comes up.
		Shoot(0f, 4f);
		Play.Frames(120);
		Assert.True(fired.IsUseable());
		Assert.NotSame(fired, Player.ShootingBall);
	}

	[Fact]
	public void Swap_SwapsBallsAndClearsHint_NotWhileBoostArmed()
	{
		Start();
		Ball shooting = Player.ShootingBall, waiting = Player.WaitingBall;
		Assert.True(Player.SwitchBallFinger.activeSelf);
		Play.Click("Swap");
		Play.Frames(20);
		Assert.Same(waiting, Player.ShootingBall);
		Assert.Same(shooting, Player.WaitingBall);
		Assert.Equal(Player.ShootingBallPos.position, waiting.transform.position);
		Assert.Equal(1, PlayerPrefs.GetInt(Keys.SwitchBallFirstTime));
		Assert.False(Player.SwitchBallFinger.activeSelf);

		// While a Bomb is armed, Swap is ignored, so the first swap's order stays.
		PlayerPrefs.SetInt("Bomb", 1);
		Play.Click("BoostBomb");
		Play.Click("Swap");
		Play.Frames(20);
		Assert.Same(waiting, Player.ShootingBall);
	}

	[Fact]
	public void Shot_FliesAtBallSpeed_SwapInFlightDoesNothing()
	{
		Play.Load("GameBbl");
		Level(1, 5, 100, "5,1,1");
		Play.Frames(60);
		Ball fired = Player.ShootingBall, next = Player.WaitingBall;
		Aim(0f, 0f);
		Input.SetMouseButton(0, false);
		// Swap is pressed two frames after release, while the shot is in flight. Within 12 more
		// frames the shot has landed on row 148, under the red at y 1. The old waiting ball then
		// takes the shooting place in the usual way, so the swap changed nothing.
		Play.Frames(2);
		Play.Click("Swap");
		Play.Frames(12);
		Assert.Equal(148, fired.GridCell.indexY);
		Assert.Same(next, Player.ShootingBall);
		Assert.Equal(Player.ShootingBallPos.position, next.transform.position);
	}

	[Fact]
	public void Boosts_ArmedBombClearsAround_SuperBallBoughtThenPassesThrough()
	{
		Play.Load("GameBbl");
		PopLevel(1, true);
		PlayerPrefs.SetInt("Bomb", 1);
		PlayerPrefs.SetInt(Keys.Currency, 10);
		Play.Frames(60);
		// Arming uses the one Bomb, changes the ball's sprite and sets PressedBoost to 1. The bomb
		// shot then clears the group and the Block around it, but not (9,1).
		Play.Click("BoostBomb");
		Assert.Equal(BoostGui.BoostType.Bomb, Player.ShootingBall.boostType);
		Assert.Same(ReferanceHandler.instance.BallBomb, Player.ShootingBall.BallSprite.sprite);
		Assert.Equal(0, PlayerPrefs.GetInt("Bomb"));
		Assert.Equal(1, PlayerPrefs.GetInt(Keys.PressedBoost));
		Play.Frames(130);
		Shoot(-0.26f, 4.28f);
		Assert.Null(At(4, 1));
		Assert.Null(At(5, 1));
		Assert.Null(At(3, 2));
		Assert.Null(At(4, 2));
		Assert.NotNull(At(9, 1));
		Assert.False(Player.IsBoostActive);

		// With no SuperBall left, the click opens the buy panel. Buying takes 5 of the 10 currency
		// and gives 3, and arming one leaves 2. The shot passes through to (9,1), the last ball,
		// so the game ends.
		Play.Click("BoostSuperBall");
		Play.Frames(30);
		Assert.True(BuyBoostPanel.instance.IsIn);
		Play.Click("Buy");
		Assert.Equal(3, PlayerPrefs.GetInt("SuperBall"));
		Assert.Equal(5, PlayerPrefs.GetInt(Keys.Currency));
		Play.Frames(30);
		Play.Click("BoostSuperBall");
		Assert.Same(ReferanceHandler.instance.BallFireball, Player.ShootingBall.BallSprite.sprite);
		Assert.Equal("2", Play.Button("BoostSuperBall").GetComponent<BoostGui>().CountText.text);
		Play.Frames(130);
		Shoot(2.25f, 2.5f);
		Assert.Null(At(9, 1));
		Assert.True(GameEvents.instance.IsGameOver);
	}

	[Fact]
	public void Win_SavesProgressRaisingOnly_RewardOnLevelThree_NextLoadsMap()
	{
		Play.Load("GameBbl");
		GameHandler.CurrentLevel = 3;
		PopLevel(3, false);
		// The stored best of 1000 is above this win's 40, so it is kept. Level 3's s3 of 40 gives
		// 3 stars, and mlc becomes 3.
		PlayerPrefs.SetInt("lsco3", 1000);
		Play.Frames(60);
		Shoot(-0.26f, 4.28f);
		Play.Frames(60);
		Assert.Equal("Game Won", GameOverPanel.instnace.WinLoseText.text);
		Assert.Equal(3, PlayerPrefs.GetInt("mlc"));
		Assert.Equal(3, PlayerPrefs.GetInt("lsta3"));
		Assert.Equal(1000, PlayerPrefs.GetInt("lsco3"));
		Assert.Equal(2, PlayerPrefs.GetInt(Keys.Currency));
		Play.Click("RetryNext");
		Play.Frames(2);
		Assert.Equal("Map", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void Lose_GroupOfTwoStays_NoMovesLeft_HintsReset_NoSwap_RetryReloads()
	{
		Play.Load("GameBbl");
		Level(1, 1, 100, "9,1,1");
		PlayerPrefs.SetInt(Keys.SwitchBallFirstTime, 1);
		PlayerPrefs.SetInt(Keys.PressedBoost, 1);
		Play.Frames(60);
		// The shot joins the lone red, and a group of two does not pop. The only move is now
		// spent, so the game is lost, and losing resets both hint flags to 0.
		Shoot(2f, 4f);
		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Ball>().Count(b => b.IsUseable()));
		Play.Frames(60);
		Assert.Equal("Game Lost", GameOverPanel.instnace.WinLoseText.text);
		Assert.Equal(0, PlayerPrefs.GetInt(Keys.SwitchBallFirstTime));
		Assert.Equal(0, PlayerPrefs.GetInt(Keys.PressedBoost));
		Ball shooting = Player.ShootingBall;
		Play.Click("Swap");
		Play.Frames(20);
		Assert.Same(shooting, Player.ShootingBall);
		Play.Click("RetryNext");
		Play.Frames(2);
		Assert.Equal("GameBbl", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void Menu_OpensPauseOnlyWhenBallsReadyAndNoPanelIn()
	{
		Play.Load("GameBbl");
		// At 3 frames the balls are not yet ready, so Menu opens nothing; after 60 frames it opens
		// the pause panel.
		Play.Frames(3);
		Play.Click("Menu");
		Assert.False(PanelController.instance.PauseGame.gameObject.activeSelf);
		Play.Frames(60);
		Play.Click("Menu");
		Assert.True(PanelController.instance.PauseGame.IsIn);
	}

	[Fact]
	public void GameGrid_LowestAndHighestBall_FollowANewLowerBall()
	{
		Play.Load("GameBbl");
		PopLevel(1, true);
		Play.Frames(60);
		Assert.Same(At(3, 2), GameGrid.instance.GetLowsetBall());
		Assert.Equal(149, GameGrid.instance.GetHighestBall().GridCell.indexY);
		Ball fired = Player.ShootingBall;
		// The shot lands on row 147, below the Block on 148, and becomes the lowest ball; the
		// highest ball stays on row 149.
		Shoot(-0.84f, 3.6f);
		Assert.Equal(147, fired.GridCell.indexY);
		Assert.Same(fired, GameGrid.instance.GetLowsetBall());
		Assert.Equal(149, GameGrid.instance.GetHighestBall().GridCell.indexY);
	}
}
