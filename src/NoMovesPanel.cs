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

	protected override bool ShowsCoins { get { return true; } }

	public void OnClickBuyMoves()
	{
		if (IsMoving)
			return;
		Audio.instance.playSound("Click");
		if (!Pay(Price))
			return;
		Close();
		OverRideEvents.instance.OnMoreMoves(MovesAmount);
	}

	public override void OnClickClose()
	{
		if (IsMoving)
			return;
		base.OnClickClose();
		OverRideEvents.instance.OnDidntGetMoreMoves();
	}
}
