// Stand-in for the BlockBlastGame scene file: the board and its tile prefab, the game's handlers, the boosts and the shared game UI.
using BlockBlast;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Scenes
{
	static partial void RegisterBlockBlast()
	{
		SceneManager.Register("BlockBlastGame", BlockBlastGame);
	}

	static void BlockBlastGame()
	{
		RectTransform canvas = Canvas();
		Board board = Add<Board>("Board", canvas);
		board.BoardParent = Rect("BoardParent", board.transform, 630, 630);
		board.TilePrefab = BlockBlastTile(70);

		Add<GameHandler>("GameHandler", null);
		Add<BloackBlastOverRideEvents>("BloackBlastOverRideEvents", null);
		Add<LevelObjectives>("LevelObjectives", null);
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

		GameObject curve = Obj("CurveLerp", null, false);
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
	static ReferanceHandler BlockBlastReferances()
	{
		ReferanceHandler art = Add<ReferanceHandler>("ReferanceHandler", null);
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
}
