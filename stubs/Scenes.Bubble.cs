// Stand-in for the GameBbl (bubble game) and BubbleBuilder (bubble level grid) scene files.
using BubbleShooter;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Scenes
{
	static partial void RegisterBubble()
	{
		SceneManager.Register("GameBbl", GameBbl);
		SceneManager.Register("BubbleBuilder", BubbleBuilder);
	}

	/// <summary>One sprite per ball type from 1: five colours, Block, Spike.</summary>
	static Sprite[] BallArt()
	{
		return new[] { Art(Color.red), Art(Color.green), Art(Color.blue), Art(Color.yellow),
			Art(new Color(.6f, 0, .8f)), Art(new Color(.5f, .5f, .5f)), Art(Color.black) };
	}

	static void GameBbl()
	{
		RectTransform canvas = Canvas();

		GameGrid grid = Add<GameGrid>("GameGrid", null);
		grid.BallsParent = Obj("BallsParent", null).transform;
		grid.TopBar = Obj("TopBar", null).transform;
		grid.LeftCollider = Obj("LeftCollider", null).transform;
		grid.RightCollider = Obj("RightCollider", null).transform;
		Add<A_pathfinding.Grid>("A_pathfinding", null);

		PlayerHandler player = Add<PlayerHandler>("PlayerHandler", null);
		player.ShootingBallPos = Obj("ShootingBallPos", null).transform;
		player.ShootingBallPos.position = new Vector3(0, -3.5f, 0);
		player.WaitingBallPos = Obj("WaitingBallPos", null).transform;
		player.WaitingBallPos.position = new Vector3(-1.3f, -4.2f, 0);
		player.BallPathParent = Obj("BallPathParent", null).transform;
		GameObject dot = EngineHost.Prefab("BallPath");
		BallPathScript path = dot.AddComponent<BallPathScript>();
		path.sprite = dot.AddComponent<SpriteRenderer>();
		path.sprite.sprite = Art(Color.white, 20, 20);
		player.BallPathPrefab = dot;
		player.SwitchBallFinger = Rect("SwitchBallFinger", canvas).gameObject;

		BubbleShooter.ReferanceHandler art = Add<BubbleShooter.ReferanceHandler>("ReferanceHandler", null);
		art.BallSprites = BallArt();
		art.BallBomb = Art(new Color(.2f, .2f, .2f));
		art.BallFireball = Art(new Color(1, .5f, 0));
		GameObject ball = EngineHost.Prefab("Ball");
		Ball ballScript = ball.AddComponent<Ball>();
		ballScript.BallSprite = ball.AddComponent<SpriteRenderer>();
		ballScript.BallSprite.sprite = art.BallSprites[0];
		ball.AddComponent<CircleCollider2D>();
		art.BallPrefab = ball;
		art.FireballTrail = EngineHost.Prefab("FireballTrail");
		art.FireballTrail.AddComponent<SpriteRenderer>().sprite = Art(new Color(1, .3f, 0));
		art.BombTrail = EngineHost.Prefab("BombTrail");
		art.BombTrail.AddComponent<SpriteRenderer>().sprite = Art(new Color(.4f, .4f, .4f));

		Add<BubbleShooter.GameHandler>("GameHandler", null);
		Add<GameEvents>("GameEvents", null);
		Add<GridMovement>("GridMovement", null);
		Add<BallsAnimations>("BallsAnimations", null);

		GameGui gui = Add<GameGui>("GameGui", canvas);
		gui.ScoreText = Label("ScoreText", canvas, "0");
		gui.ScoreText.transform.localPosition = new Vector3(250, 580, 0);
		gui.MovesText = Add<TextMesh>("MovesText", null);
		gui.MovesText.transform.position = new Vector3(1.2f, -4.2f, 0);
		gui.StarBar = Rect("StarBar", canvas, 400, 30).gameObject.AddComponent<Image>();
		gui.StarBar.transform.localPosition = new Vector3(0, 580, 0);
		gui.StarsBarParents = new Transform[3];
		for (int i = 0; i < 3; i++)
			gui.StarsBarParents[i] = Rect("Star", gui.StarBar.transform, 40, 40);
		gui.SwitchBallButton = Btn("Swap", canvas, player.SwitchBallOnClick).GetComponent<RectTransform>();
		gui.SpinnigSwitch = Rect("Spinning", gui.SwitchBallButton);
		gui.BoostLeft = BoostButton("BoostBomb", canvas, BoostGui.BoostType.Bomb, 3);
		gui.BoostRight = BoostButton("BoostSuperBall", canvas, BoostGui.BoostType.SuperBall, 5);
		gui.BoostLeftPos = Obj("BoostLeftPos", null).transform;
		gui.BoostLeftPos.position = new Vector3(-2.2f, -4.3f, 0);
		gui.BoostRightPos = Obj("BoostRightPos", null).transform;
		gui.BoostRightPos.position = new Vector3(2.2f, -4.3f, 0);
		gui.BoostDown = Rect("BoostDown", canvas, 720, 150);
		Btn("Menu", canvas, gui.OnClickMenu).transform.localPosition = new Vector3(-300, 580, 0);

		AddGameUi(canvas, ProjectSelector.GameType.BubbleShooter);
	}

	static RectTransform BoostButton(string name, Transform canvas, BoostGui.BoostType type, int price)
	{
		Button button = Btn(name, canvas, null);
		BoostGui boost = button.gameObject.AddComponent<BoostGui>();
		boost.Type = type;
		boost.Price = price;
		boost.Icon = Art(type == BoostGui.BoostType.Bomb ? new Color(.2f, .2f, .2f) : new Color(1, .5f, 0));
		button.image.sprite = boost.Icon;
		boost.CountText = Label("Count", button.transform);
		boost.Finger = Rect("Finger", button.transform).gameObject;
		button.onClick.AddListener(boost.OnClick);
		return button.GetComponent<RectTransform>();
	}

	/// <summary>The bubble editor: the level grid LevelData saves and loads.</summary>
	static void BubbleBuilder()
	{
		RectTransform canvas = Canvas();
		Add<BubbleShooter.LevelBuilderHandler>("LevelBuilderHandler", null);
		LevelBuilderGrid grid = Add<LevelBuilderGrid>("LevelBuilderGrid", canvas);
		grid.CellsParent = Rect("Cells", grid.transform, 700, 1200);
		grid.TypeSprites = new Sprite[8];
		grid.TypeSprites[0] = Art(Color.white);
		BallArt().CopyTo(grid.TypeSprites, 1);
		GameObject cell = EngineHost.Prefab("Cell");
		cell.AddComponent<RectTransform>().sizeDelta = new Vector2(70, 70);
		grid.CellPrefab = cell.AddComponent<LevelBuilderGridCell>();
		grid.CellPrefab.Graphic = cell.AddComponent<Image>();
	}
}
