// Stand-in for the project's Unity scene files (not written): builds each scene's objects in code,
// wired as the scene would be (inspector fields, button listeners, blank placeholder sprites), and
// registers them with SceneManager.
using BlockBlast;
using BlockBlast.Builder;
using BubbleShooter;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>
	/// Unity's own SceneManager has no Register method; its scenes come from scene files added to
	/// the build settings, not from code.
	/// </summary>
	public static void Register()
	{
		SceneManager.Register("Map", Map);
		SceneManager.Register("BlockBlastGame", BlockBlastGame);
		SceneManager.Register("BlockBlastBuilder", BlockBlastBuilder);
		SceneManager.Register("ScreenShots", ScreenShots);
		SceneManager.Register("GameBbl", GameBbl);
		SceneManager.Register("BubbleBuilder", BubbleBuilder);
	}

	/// <summary>A scene object under parent (null: a root object).</summary>
	static GameObject Obj(string name, Transform parent, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent, false);
		go.SetActive(active);
		return go;
	}

	static T Add<T>(string name, Transform parent, bool active = true) where T : Component
	{
		return Obj(name, parent, active).AddComponent<T>();
	}

	/// <summary>A UI object: RectTransform of the given size under parent.</summary>
	static RectTransform Rect(string name, Transform parent, float width = 100, float height = 100, bool active = true)
	{
		RectTransform rect = Obj(name, parent, active).AddComponent<RectTransform>();
		rect.sizeDelta = new Vector2(width, height);
		return rect;
	}

	/// <summary>The scene's "Canvas": 720x1280 units, scaled to fill the main camera's view.</summary>
	static RectTransform Canvas()
	{
		RectTransform canvas = Rect("Canvas", null, 720, 1280);
		canvas.gameObject.AddComponent<Canvas>();
		canvas.localScale = Vector3.one / 128f;
		return canvas;
	}

	static Text Label(string name, Transform parent, string text = "")
	{
		Text label = Rect(name, parent).gameObject.AddComponent<Text>();
		label.text = text;
		return label;
	}

	static Button Btn(string name, Transform parent, UnityEngine.Events.UnityAction onClick)
	{
		RectTransform rect = Rect(name, parent);
		rect.gameObject.AddComponent<Image>();
		Button button = rect.gameObject.AddComponent<Button>();
		if (onClick != null)
			button.onClick.AddListener(onClick);
		return button;
	}

	/// <summary>Blank placeholder art: a sprite of one colour.</summary>
	static Sprite Art(Color color, int width = 100, int height = 100)
	{
		return Sprite.Blank(width, height, color);
	}

	/// <summary>The map: coin display, shop with the special offer, rate-us panel and its map button.</summary>
	static void Map()
	{
		RectTransform canvas = Canvas();
		Add<ProjectSelector>("ProjectSelector", null);
		AddAudio();
		Add<PanelController>("PanelController", null);
		Common common = Add<Common>("Common", canvas);
		common.CurrencyText = Label("CurrencyText", common.transform);

		GameObject rateButton = Btn("MapRateUsButton", canvas, null).gameObject;
		rateButton.transform.localPosition = new Vector3(-250, 400, 0);
		MenuPanel ratePanel = Rect("RateUsPanel", canvas).gameObject.AddComponent<MenuPanel>();
		RateUsScript rateUs = ratePanel.gameObject.AddComponent<RateUsScript>();
		rateUs.MapRateUsButton = rateButton;
		rateUs.Offer = Label("Offer", ratePanel.transform, "+50").gameObject;
		Btn("Rate", ratePanel.transform, rateUs.RateUsOnClick);
		Btn("Close", ratePanel.transform, ratePanel.OnClickClose);
		rateButton.GetComponent<Button>().onClick.AddListener(ratePanel.Show);

		IAPPanel shop = Shop(canvas, true);
		Btn("Shop", canvas, shop.Show);
		shop.SpecialOffer = Btn("SpecialOffer", canvas, () => shop.OnClickSpecialOffer(1)).gameObject;
		shop.SpecialOffer.transform.localPosition = new Vector3(250, 250, 0);
	}

	/// <summary>The shop: six prices and coin amounts, an item button for each, and a close button.</summary>
	static IAPPanel Shop(Transform canvas, bool active)
	{
		IAPPanel shop = Rect("IAPPanel", canvas, 600, 1000, active).gameObject.AddComponent<IAPPanel>();
		shop.PricesTexts = new Text[6];
		shop.DescriptionsTexts = new Text[6];
		for (int i = 0; i < 6; i++)
		{
			int index = i + 1;
			Transform item = Btn("Item" + index, shop.transform, () => shop.OnClickItem(index)).transform;
			shop.PricesTexts[i] = Label("Price", item);
			shop.DescriptionsTexts[i] = Label("Description", item);
		}
		Btn("Close", shop.transform, shop.OnClickClose);
		return shop;
	}

	static void AddAudio()
	{
		Audio audio = Add<AudioSource>("Audio", null).gameObject.AddComponent<Audio>();
		string[] names = { "Click", "GameWin", "StarAchived", "SwapBall" };
		audio.clips = new AudioClip[names.Length];
		for (int i = 0; i < names.Length; i++)
			audio.clips[i] = new AudioClip { name = names[i] };
	}

	/// <summary>
	/// What each game scene holds besides its game: the game type, sounds, pause panel and coin counter,
	/// and every panel InitUIPanels sets up.
	/// </summary>
	static void AddGameUi(RectTransform canvas, ProjectSelector.GameType type)
	{
		Add<ProjectSelector>("ProjectSelector", null).CurrentGameType = type;
		AddAudio();
		RateUsScript rateUs = Add<RateUsScript>("RateUsScript", null);
		rateUs.isGame = true;

		PanelController panels = Add<PanelController>("PanelController", null);
		panels.PauseGame = Rect("PausePanel", canvas, 600, 600, false).gameObject.AddComponent<MenuPanel>();
		Btn("Close", panels.PauseGame.transform, panels.PauseGame.OnClickClose);
		panels.GameCurrencyPanel = Rect("GameCurrency", canvas, 200, 80, false).gameObject.AddComponent<GameCurrency>();
		panels.GameCurrencyPanel.CurrencyText = Label("CurrencyText", panels.GameCurrencyPanel.transform);

		InitUIPanels init = Add<InitUIPanels>("InitUIPanels", null);
		init.crossPromotionAd = Rect("CrossPromotionAd", canvas, 600, 1000, false).gameObject.AddComponent<CrossPromotionAd>();
		init.iAPPanel = Shop(canvas, false);

		NoMovesPanel noMoves = Rect("NoMovesPanel", canvas, 600, 600).gameObject.AddComponent<NoMovesPanel>();
		noMoves.PriceText = Label("PriceText", noMoves.transform);
		noMoves.MovesText = Label("MovesText", noMoves.transform);
		Btn("BuyMoves", noMoves.transform, noMoves.OnClickBuyMoves);
		Btn("Close", noMoves.transform, noMoves.OnClickClose);
		init.NoMovesPanel = noMoves;

		GameOverPanel gameOver = Rect("GameOverPanel", canvas, 600, 800).gameObject.AddComponent<GameOverPanel>();
		gameOver.WinLoseText = Label("WinLoseText", gameOver.transform);
		gameOver.ScoreText = Label("ScoreText", gameOver.transform);
		gameOver.RetryNextText = Label("RetryNextText", gameOver.transform);
		gameOver.Stars = new Transform[3];
		for (int i = 0; i < 3; i++)
			gameOver.Stars[i] = Rect("Star", gameOver.transform, 80, 80);
		gameOver.RateUs = Btn("RateUs", gameOver.transform, rateUs.RateUsOnClick).gameObject;
		gameOver.CoinWon = Label("CoinWon", gameOver.transform, "+2").gameObject;
		gameOver.CoinWon.SetActive(false);
		Btn("Close", gameOver.transform, gameOver.OnClickClose);
		Btn("RetryNext", gameOver.transform, gameOver.OnClickRetryNext);
		init.GameOverPanel = gameOver;

		BuyBoostPanel boost = Rect("BuyBoostPanel", canvas, 600, 600, false).gameObject.AddComponent<BuyBoostPanel>();
		boost.Icon = Rect("Icon", boost.transform).gameObject.AddComponent<Image>();
		boost.NameText = Label("NameText", boost.transform);
		boost.PriceText = Label("PriceText", boost.transform);
		Btn("Buy", boost.transform, boost.OnClickBuy);
		Btn("Close", boost.transform, boost.OnClickClose);
		init.BoostPanel = boost;
	}

	static void BlockBlastGame()
	{
		RectTransform canvas = Canvas();
		Board board = Add<Board>("Board", canvas);
		board.BoardParent = Rect("BoardParent", board.transform, 630, 630);
		board.TilePrefab = BlockBlastTile(70);

		BlockBlast.GameHandler game = Add<BlockBlast.GameHandler>("GameHandler", null);
		game.MovesText = Label("MovesText", canvas);
		game.MovesText.transform.localPosition = new Vector3(0, 580, 0);
		game.ScoreText = Label("ScoreText", canvas);
		game.ScoreText.transform.localPosition = new Vector3(250, 580, 0);
		Add<BloackBlastOverRideEvents>("BloackBlastOverRideEvents", null);
		LevelObjectives objectives = Add<LevelObjectives>("LevelObjectives", null);
		objectives.ObjectivesParent = Rect("Objectives", canvas, 400, 40);
		objectives.ObjectivesParent.localPosition = new Vector3(0, 500, 0);
		objectives.ObjectiveTextPrefab = EngineHost.Prefab("ObjectiveText").AddComponent<Text>();
		BlockBlastReferances();

		BoostsHandler boosts = Add<BoostsHandler>("BoostsHandler", canvas);
		string[] names = { "Wand", "Hammer", "Brush" };
		boosts.BoostsButtons = new Button[3];
		boosts.BoostsTexts = new Text[3];
		boosts.BoostsPlus = new GameObject[3];
		boosts.BoostsV = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			Button button = Btn(names[i], boosts.transform, null);
			button.transform.localPosition = new Vector3(200 * (i - 1), -500, 0);
			button.image.sprite = Art(Color.white);
			boosts.BoostsButtons[i] = button;
			boosts.BoostsTexts[i] = Label("Count", button.transform);
			boosts.BoostsPlus[i] = Label("Plus", button.transform, "+").gameObject;
			boosts.BoostsV[i] = Label("V", button.transform, "V").gameObject;
		}
		boosts.BoostAnimator = Add<Animator>("BoostAnimator", canvas);
		foreach (string state in new[] { "wandAnim", "hammerAnim", "brushAnim" })
			boosts.BoostAnimator.AddState(state, .8f);

		Btn("Menu", canvas, () => PanelController.instance.OnClickMenu()).transform.localPosition = new Vector3(-300, 580, 0);

		GameObject curve = Obj("CurveLerp", Obj("Effects", null).transform, false);
		curve.AddComponent<SpriteRenderer>().sprite = Art(Color.white);
		curve.AddComponent<CurveLerp>();

		AddGameUi(canvas, ProjectSelector.GameType.BlockBlast);
	}

	/// <summary>The tile prefab: a button holding the jelly layer and the piece with its animations.</summary>
	static GameObject BlockBlastTile(float size)
	{
		GameObject prefab = EngineHost.Prefab("Tile");
		prefab.AddComponent<RectTransform>().sizeDelta = new Vector2(size, size);
		prefab.AddComponent<Image>().color = Color.clear;
		Tile tile = prefab.AddComponent<Tile>();
		prefab.AddComponent<Button>().onClick.AddListener(tile.OnClick);

		tile.Jelly = Rect("Jelly", prefab.transform, size, size, false).gameObject;
		tile.Jelly.AddComponent<Image>().sprite = Art(new Color(1, .5f, .8f));

		GameObject piece = Rect("Piece", prefab.transform, size, size).gameObject;
		tile.MainObject = piece.AddComponent<PlayObject>();
		tile.MainObject.image = piece.AddComponent<Image>();
		tile.MainObject.animator = piece.AddComponent<Animator>();
		tile.MainObject.animator.AddState("destroy", .3f, "OnDestroyAnimFinishCall");
		tile.MainObject.animator.AddState("change", .3f, "OnChangeAnimFinishCall");
		tile.MainObject.listener = piece.AddComponent<AnimationListener>();
		return prefab;
	}

	/// <summary>The BlockBlast ReferanceHandler: placeholder sprites for the pieces and the editor cells.</summary>
	static BlockBlast.ReferanceHandler BlockBlastReferances()
	{
		BlockBlast.ReferanceHandler art = Add<BlockBlast.ReferanceHandler>("ReferanceHandler", null);
		art.EditorEmpty = Art(Color.white);
		art.Box = Art(new Color(.6f, .4f, .2f));
		art.IceBlock = Art(new Color(.7f, .9f, 1));
		art.JellyFrame = Art(new Color(1, .5f, .8f));
		art.Ice = Art(new Color(.8f, 1, 1));
		art.Lock = Art(Color.black);
		art.Cloud = Art(new Color(.9f, .9f, .9f));
		art.MissionKey = new[] { Art(new Color(1, .8f, 0)) };
		art.Colors = new[] { Art(Color.red), Art(Color.blue), Art(Color.green), Art(Color.yellow), Art(new Color(.6f, 0, .8f)), Art(new Color(1, .5f, 0)) };
		art.Horizontal = Art(new Color(.3f, .3f, .3f));
		art.Vertical = Art(new Color(.4f, .4f, .4f));
		return art;
	}

	/// <summary>The cell codes LevelBuilderCell draws, one "Main" button each.</summary>
	static readonly int[] EditorCodes = { 0, 1, 7, 8, 9, 10, 11, 12, 13 };

	/// <summary>The editor: the 9x9 cell grid, rule and objective fields, selection box and action buttons.</summary>
	static void BlockBlastBuilder()
	{
		RectTransform canvas = Canvas();
		BlockBlastReferances();
		Add<BotTester>("BotTester", null);
		Add<RandomLevelGenerater>("RandomLevelGenerater", null);

		BlockBlast.Builder.LevelBuilderHandler handler = Add<BlockBlast.Builder.LevelBuilderHandler>("LevelBuilderHandler", canvas);
		handler.CellsParent = Rect("Cells", canvas, 630, 630);
		handler.CellsParent.localPosition = new Vector3(0, 200, 0);
		handler.prefab = EditorCell();
		handler.MovesInputField = Field("Moves", canvas, "30");
		handler.ColorsInputField = Field("Colors", canvas, "4");
		handler.ScoreInputField = Field("Score", canvas, "1000");
		handler.UserInputField = Field("User", canvas, "");
		handler.LevelInputField = Field("Level", canvas, "1");
		handler.WebLevelInputField = Field("WebLevel", canvas, "1");
		handler.BotLevelStart = 1;
		handler.BotLevelCount = 1;

		LevelBuilderInput input = Add<LevelBuilderInput>("LevelBuilderInput", canvas);
		input.canvas = canvas;
		input.lines = new Image[4];
		for (int i = 0; i < 4; i++)
			input.lines[i] = Rect("Line" + i, canvas, 5, 5, false).gameObject.AddComponent<Image>();

		LevelBuilderObjectives objectives = Add<LevelBuilderObjectives>("LevelBuilderObjectives", canvas);
		objectives.BringDownTypesInput = Field("BringDownTypes", objectives.transform, "0");
		objectives.BringDownTypesCount = Field("BringDownCount", objectives.transform, "0");
		objectives.CollectColorTypesInput = Field("CollectColorTypes", objectives.transform, "0");
		objectives.CollectColorTypesCount = Field("CollectColorCount", objectives.transform, "0");
		objectives.DestroyIceToggle = Rect("DestroyIce", objectives.transform).gameObject.AddComponent<Toggle>();
		objectives.DestroyIceToggle.isOn = false;
		objectives.DestroyBoxInput = Field("DestroyBox", objectives.transform, "0");

		Btn("Save", canvas, () => handler.SaveLevel());
		Btn("Load", canvas, handler.LoadLevel);
		Btn("Play", canvas, handler.PlayLevel);
		Btn("CreateRaw", canvas, handler.CreateRawLevels);
		Btn("StartBot", canvas, handler.StartBotPlay);
		foreach (int code in EditorCodes)
		{
			int main = code;
			Btn("Main" + main, canvas, () => handler.SetCellMainTypeOnClick(main));
		}
		for (int i = 0; i <= 5; i++)
		{
			int sub = i;
			Btn("Sub" + sub, canvas, () => handler.SetCellSubTypeOnClick(sub));
		}
	}

	/// <summary>The editor cell prefab: main image and button on the cell, front overlay and selection mark.</summary>
	static GameObject EditorCell()
	{
		GameObject cell = EngineHost.Prefab("Cell");
		cell.AddComponent<RectTransform>();
		cell.SetActive(false);
		LevelBuilderCell c = cell.AddComponent<LevelBuilderCell>();
		c.MainType = 1;
		c.main = cell.AddComponent<Image>();
		cell.AddComponent<Button>().onClick.AddListener(c.Select);
		c.front = Rect("Front", cell.transform).gameObject.AddComponent<Image>();
		c.SelectedIndicator = Rect("Selected", cell.transform, 100, 100, false).gameObject;
		c.SelectedIndicator.AddComponent<Image>();
		return cell;
	}

	/// <summary>The cell button's call: LevelBuilderInput.SelectCell with the cell, which is the listener's target, so each clone passes itself.</summary>
	static void Select(this LevelBuilderCell cell)
	{
		LevelBuilderInput.instance.SelectCell(cell);
	}

	static InputField Field(string name, Transform parent, string text)
	{
		InputField field = Rect(name, parent, 200, 60).gameObject.AddComponent<InputField>();
		field.text = text;
		return field;
	}

	/// <summary>The screenshot maker: six colour sets, caption holders, and tile arrangements with preset pieces.</summary>
	static void ScreenShots()
	{
		RectTransform canvas = Canvas();
		BlockBlastReferances();
		ScreenShotCreator creator = Add<ScreenShotCreator>("ScreenShotCreator", canvas);
		Color[] Set(Color front) => new[] { front, Color.white, Color.black };
		creator.ColorSet1 = Set(Color.red);
		creator.ColorSet2 = Set(Color.blue);
		creator.ColorSet3 = Set(Color.green);
		creator.ColorSet4 = Set(Color.yellow);
		creator.ColorSet5 = Set(new Color(0.6f, 0f, 0.8f));
		creator.ColorSet6 = Set(new Color(1f, 0.5f, 0f));
		creator.ShootingBall = Rect("ShootingBall", canvas, 70, 70).gameObject;
		creator.ShootingBall.AddComponent<Image>().sprite = Art(Color.red);

		creator.TextsParent = Rect("Texts", canvas, 700, 300);
		creator.TextsParent.localPosition = new Vector3(0, 450, 0);
		string[] captions = { "Tap the groups", "Blast the blocks", "Clear the board" };
		for (int i = 0; i < captions.Length; i++)
		{
			Transform holder = Rect("Text" + i, creator.TextsParent, 700, 300, false);
			foreach (string part in new[] { "Afront", "Aback", "Bfront", "Bback" })
				Label(part, holder, part[0] == 'A' ? captions[i] : "every level").gameObject.AddComponent<Outline>();
		}

		creator.SetsParent = Rect("Sets", canvas, 630, 630);
		GameObject tilePrefab = BlockBlastTile(70);
		PlayObject.PlayObjectType[] specials = { PlayObject.PlayObjectType.Box, PlayObject.PlayObjectType.Jelly, PlayObject.PlayObjectType.Horizontal };
		for (int s = 0; s < specials.Length; s++)
		{
			Transform set = Rect("Set" + s, creator.SetsParent, 630, 630, false);
			for (int x = 0; x < 5; x++)
				for (int y = 0; y < 5; y++)
				{
					Tile tile = Object.Instantiate(tilePrefab, set).GetComponent<Tile>();
					tile.transform.localPosition = new Vector3(x - 2, y - 2, 0) * 70;
					tile.tileData = new TileData { X = x, Y = y, Exist = true, MainPlayObject = (x + y) % 3 == 0 ? specials[s] : PlayObject.PlayObjectType.Normal };
				}
		}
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

	/// <summary>
	/// The bubble editor: the level grid LevelData saves and loads, the level, star score and moves
	/// fields, a button for each ball type (0 empty) and Save, Load and Play.
	/// </summary>
	static void BubbleBuilder()
	{
		RectTransform canvas = Canvas();
		BubbleShooter.LevelBuilderHandler handler = Add<BubbleShooter.LevelBuilderHandler>("LevelBuilderHandler", null);
		handler.LevelInputField = Field("Level", canvas, "1");
		handler.ScoreThreeInputField = Field("s3", canvas, "0");
		handler.ScoreTwoInputField = Field("s2", canvas, "0");
		handler.ScoreOneInputField = Field("s1", canvas, "0");
		handler.MovesMaxInputField = Field("mmax", canvas, "100");
		handler.MovesMinInputField = Field("mmin", canvas, "100");
		Btn("Save", canvas, handler.SaveLevel);
		Btn("Load", canvas, handler.LoadLevel);
		Btn("Play", canvas, handler.PlayLevel);
		LevelBuilderGrid grid = Add<LevelBuilderGrid>("LevelBuilderGrid", canvas);
		grid.CellsParent = Rect("Cells", grid.transform, 700, 1200);
		grid.TypeSprites = new Sprite[8];
		grid.TypeSprites[0] = Art(Color.white);
		BallArt().CopyTo(grid.TypeSprites, 1);
		for (int i = 0; i < grid.TypeSprites.Length; i++)
		{
			int type = i;
			Btn("Type" + type, canvas, () => handler.SetSelectedTypeOnClick(type));
		}
		GameObject cell = EngineHost.Prefab("Cell");
		cell.AddComponent<RectTransform>().sizeDelta = new Vector2(70, 70);
		grid.CellPrefab = cell.AddComponent<LevelBuilderGridCell>();
		grid.CellPrefab.Graphic = cell.AddComponent<Image>();
		cell.AddComponent<Button>().onClick.AddListener(grid.CellPrefab.OnClick);
	}
}
