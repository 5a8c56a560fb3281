// Stand-in for the shared parts of the scene files: the "Map" scene, and the panels every game scene holds.
using BubbleShooter;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Scenes
{
	static partial void RegisterShared()
	{
		SceneManager.Register("Map", Map);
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
}
