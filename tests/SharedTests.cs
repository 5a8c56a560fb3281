/*
 * Checks the shared menus used by the Map and game scenes: the rate-us prompt, the coin shop and
 * its special offer, the coin counter and the panels' starting state. Tests drive them with button
 * clicks and saved PlayerPrefs values, then run frames so panel animations finish before state is
 * read. Coins come from the saved currency key, and Log captures console output to see which store
 * page a click opened.
 */
using System;
using System.IO;
using BubbleShooter;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SharedTests
{
	static int Coins => PlayerPrefs.GetInt(Keys.Currency);

	/// <summary>
	/// Console.Out is swapped for a buffer only while the action runs and is restored in finally,
	/// so a failing action doesn't leave output redirected.
	/// </summary>
	static string Log(Action action)
	{
		TextWriter old = Console.Out;
		var log = new StringWriter();
		Console.SetOut(log);
		try { action(); } finally { Console.SetOut(old); }
		return log.ToString();
	}

	static void Visit(string scene)
	{
		SceneManager.LoadScene(scene);
		// Thirty frames let the scene count the visit toward MainScreenCount and let panels finish
		// sliding, which the rate-us test relies on.
		Play.Frames(30);
	}

	[Fact]
	public void Map_RateUsOnEveryFifthVisitAfterAWin_RatingPaysOnce()
	{
		Play.Load("Map");
		Play.Frames(30);
		Assert.False(RateUsScript.instance.gameObject.activeSelf);
		// A stored count of 4 makes the next visit the fifth.
		PlayerPrefs.SetInt(Keys.MainScreenCount, 4);
		Visit("Map");
		// Fifth visit, but the last game was lost.
		Assert.False(RateUsScript.instance.gameObject.activeSelf);
		Assert.False(RateUsScript.instance.MapRateUsButton.activeSelf);

		PlayerPrefs.SetInt(Keys.LastGameWon, 1);
		// Resetting the count to 3 makes the next visit the fourth, which shows only the map's
		// rate button. The visit after it is the fifth, which slides the panel in.
		PlayerPrefs.SetInt(Keys.MainScreenCount, 3);
		Visit("Map");
		Assert.False(RateUsScript.instance.gameObject.activeSelf);
		Assert.True(RateUsScript.instance.MapRateUsButton.activeSelf);
		Visit("Map");
		Assert.True(RateUsScript.instance.GetComponent<MenuPanel>().IsIn);
		Assert.True(RateUsScript.instance.Offer.activeSelf);

		// Rating opens the store page for ProjectSelector.BundleId(), marks the user as rated and
		// adds 50 coins. A second click adds none.
		string log = Log(() => Play.Click("Rate"));
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=" + ProjectSelector.BundleId(), log);
		Assert.Equal(1, PlayerPrefs.GetInt(Keys.UserRated));
		Assert.Equal(50, Coins);
		Assert.Equal("50", Common.instance.CurrencyText.text);
		Assert.False(RateUsScript.instance.Offer.activeSelf);
		Play.Click("Rate");
		Assert.Equal(50, Coins);

		for (int i = 0; i < 5; i++)
			Visit("Map");
		// Once the user has rated, the panel stays hidden through five more visits.
		Assert.False(RateUsScript.instance.gameObject.activeSelf);
	}

	[Fact]
	public void Map_Shop_BuysOnlyWhenPaid_SpecialOfferGives50()
	{
		Play.Load("Map");
		Play.Frames(2);
		var shop = IAPPanel.instance;
		Assert.False(shop.gameObject.activeSelf);
		Assert.Equal("0.99", shop.PricesTexts[0].text);
		Assert.Equal("4000 Coins", shop.DescriptionsTexts[5].text);
		// The rate button is hidden (no win yet), so the offer sits at its height.
		Assert.Equal(RateUsScript.instance.MapRateUsButton.transform.position.y, shop.SpecialOffer.transform.position.y, 3);

		Play.Click("Shop");
		Play.Frames(30);
		Play.Click("Item2");
		// Until IAPMobile approves, a purchase adds nothing. Once approved, Item2 adds 120 coins
		// and the shop stays open.
		Assert.Equal(0, Coins);
		IAPMobile.instance.Approve = true;
		Play.Click("Item2");
		Assert.Equal(120, Coins);
		Assert.Equal("120", Common.instance.CurrencyText.text);
		Assert.True(shop.IsIn);

		// The special offer adds 50 coins, hides itself and records this in SpecialOfferActive.
		Play.Click("SpecialOffer");
		Assert.Equal(170, Coins);
		Assert.False(shop.SpecialOffer.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt(Keys.SpecialOfferActive));
	}

	[Fact]
	public void CoinCounter_PopsInWithSavedCoins_NewerCallWins()
	{
		Play.Load("BlockBlastGame");
		Play.Frames(2);
		var coins = PanelController.instance.GameCurrencyPanel;
		PlayerPrefs.SetInt(Keys.Currency, 7);
		coins.Show();
		Play.Frames(30);
		Assert.True(coins.gameObject.activeSelf);
		Assert.Equal("7", coins.CurrencyText.text);
		Assert.Equal(Vector3.one, coins.transform.localScale);

		// Show called a few frames after Hide still ends shown at full scale.
		coins.Hide();
		Play.Frames(5);
		coins.Show();
		Play.Frames(30);
		Assert.True(coins.gameObject.activeSelf);
		Assert.Equal(Vector3.one, coins.transform.localScale);

		// Show followed at once by Hide ends hidden, so the later call decides.
		coins.Show();
		coins.Hide();
		Play.Frames(30);
		Assert.False(coins.gameObject.activeSelf);
	}

	[Fact]
	public void GameScene_InitUIPanels_EveryPanelReady_ShopHidden()
	{
		Play.Load("GameBbl");
		Play.Frames(2);
		Assert.False(IAPPanel.instance.gameObject.activeSelf);
		Assert.False(NoMovesPanel.instance.gameObject.activeSelf);
		Assert.False(GameOverPanel.instnace.gameObject.activeSelf);
	}

	[Fact]
	public void Shop_OpenedFromAnotherPanel_GoesBackToItAfterBuying()
	{
		Play.Load("BlockBlastGame");
		Play.Frames(2);
		NoMovesPanel.instance.Show();
		Play.Frames(30);
		Play.Click("BuyMoves");
		Play.Frames(30);
		Assert.True(IAPPanel.instance.IsIn);

		IAPMobile.instance.Approve = true;
		// Buying from a shop opened by BuyMoves closes the shop and brings NoMovesPanel back, with
		// Item1's 20 coins shown.
		Play.Click("Item1");
		Play.Frames(30);
		Assert.False(IAPPanel.instance.gameObject.activeSelf);
		Assert.True(NoMovesPanel.instance.IsIn);
		Assert.Equal("20", PanelController.instance.GameCurrencyPanel.CurrencyText.text);
	}
}
