using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Shown when a BlockBlast level runs out of moves: more moves for coins, or the level is lost.
/// The coin counter shows while it is in.
/// </summary>
public class NoMovesPanel : MenuPanel
{
	public static NoMovesPanel instance;

	public int Price = 9;
	public int MovesAmount = 5;
	public Text PriceText;
	public Text MovesText;

	public void Awake()
	{
		instance = this;
		PriceText.text = Price.ToString();
		MovesText.text = "+" + MovesAmount;
		gameObject.SetActive(false);
	}

	public override void Show()
	{
		base.Show();
		PanelController.instance.GameCurrencyPanel.Show();
	}

	/// <summary>
	/// Takes the price and gives the moves; with too few coins the shop opens instead and comes
	/// back here when it closes.
	/// </summary>
	public void OnClickBuyMoves()
	{
		if (IsMoving)
			return;
		Audio.instance.playSound("Click");
		int currency = PlayerPrefs.GetInt(Keys.Currency);
		if (currency < Price)
		{
			Hide();
			IAPPanel.instance.ShowAfterClose = this;
			IAPPanel.instance.Show();
			return;
		}
		PlayerPrefs.SetInt(Keys.Currency, currency - Price);
		PanelController.instance.GameCurrencyPanel.UpdateAmount();
		Hide();
		PanelController.instance.GameCurrencyPanel.Hide();
		OverRideEvents.instance.OnMoreMoves(MovesAmount);
	}

	public override void OnClickClose()
	{
		if (IsMoving)
			return;
		Audio.instance.playSound("Click");
		Hide();
		PanelController.instance.GameCurrencyPanel.Hide();
		OverRideEvents.instance.OnDidntGetMoreMoves();
	}
}
