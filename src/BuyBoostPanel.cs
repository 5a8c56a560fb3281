using System;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Offers a boost for coins; the coin counter shows while it is in.
/// </summary>
public class BuyBoostPanel : MenuPanel
{
	public static BuyBoostPanel instance;

	public Image Icon;
	public Text NameText;
	public Text PriceText;

	int price;
	Action onPurchased;

	public void SetInstance()
	{
		instance = this;
	}

	/// <summary>
	/// BlockBlast: onPurchased adds the boost once the price is paid.
	/// </summary>
	public void SetUp(Sprite icon, string name, int price, Action onPurchased)
	{
		Icon.sprite = icon;
		NameText.text = name;
		PriceText.text = price.ToString();
		this.price = price;
		this.onPurchased = onPurchased;
		Show();
	}

	/// <summary>
	/// Bubble game: a purchase adds three of the boost to its saved count.
	/// </summary>
	public void SetUp(BubbleShooter.BoostGui boost)
	{
		SetUp(boost.Icon, boost.Type.ToString(), boost.Price, () =>
		{
			PlayerPrefs.SetInt(boost.Type.ToString(), PlayerPrefs.GetInt(boost.Type.ToString()) + 3);
			boost.RefreshCount();
		});
	}

	protected override bool ShowsCoins { get { return true; } }

	public void OnClickBuy()
	{
		if (IsMoving)
			return;
		Audio.instance.playSound("Click");
		if (!Pay(price))
			return;
		onPurchased();
		Close();
	}
}
