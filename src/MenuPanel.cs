using System.Collections;
using UnityEngine;
/// <summary>
/// Base of the pop-up panels: Show pops the panel in and Hide pops it out by scaling, the way
/// GameCurrency does, and the newer call wins.
/// </summary>
public class MenuPanel : MonoBehaviour
{
	/// <summary>
	/// Shown again when this panel closes, e.g. the panel that opened the shop.
	/// </summary>
	public MenuPanel ShowAfterClose;
	[HideInInspector] public bool IsIn;
	[HideInInspector] public bool IsMoving;

	int ShowCount;

	/// <summary>
	/// True for the panels that sell for coins: the coin counter shows while they are in.
	/// </summary>
	protected virtual bool ShowsCoins { get { return false; } }

	/// <summary>
	/// Sets the panel up closed: out of view until Show.
	/// </summary>
	public virtual void OnCreate()
	{
		IsIn = false;
		IsMoving = false;
		transform.localScale = Vector3.zero;
	}

	public virtual void Show()
	{
		if (ShowsCoins)
			PanelController.instance.GameCurrencyPanel.Show();
		if (IsIn)
			return;
		IsIn = true;
		PanelController.instance.CurrentlyIn = true;
		gameObject.SetActive(true);
		StartCoroutine(ShowC());
	}

	public virtual void Hide()
	{
		IsIn = false;
		// Another panel may still be in, e.g. the shop opened from this one.
		PanelController.instance.CurrentlyIn = System.Array.Exists(FindObjectsOfType<MenuPanel>(), p => p.IsIn);
		StartCoroutine(HideC());
	}

	/// <summary>
	/// Called once the show animation has ended.
	/// </summary>
	public virtual void OnFinishEnter()
	{
	}

	public virtual void OnClickClose()
	{
		if (IsMoving)
			return;
		Audio.instance.playSound("Click");
		Close();
		if (ShowAfterClose != null)
			ShowAfterClose.Show();
	}

	/// <summary>
	/// Hides the panel, and the coin counter with it for the panels that show it.
	/// </summary>
	protected void Close()
	{
		Hide();
		if (ShowsCoins)
			PanelController.instance.GameCurrencyPanel.Hide();
	}

	/// <summary>
	/// Takes the price from the saved coins; with too few coins the shop opens instead and comes
	/// back to this panel when it closes.
	/// </summary>
	protected bool Pay(int price)
	{
		int currency = PlayerPrefs.GetInt(Keys.Currency);
		if (currency < price)
		{
			Hide();
			IAPPanel.instance.ShowAfterClose = this;
			IAPPanel.instance.Show();
			return false;
		}
		PlayerPrefs.SetInt(Keys.Currency, currency - price);
		PanelController.instance.GameCurrencyPanel.UpdateAmount();
		return true;
	}

	/// <summary>
	/// Grows from zero to 110% over 0.3s, then settles to full size over 0.1s.
	/// </summary>
	IEnumerator ShowC()
	{
		ShowCount++;
		int showCount = ShowCount;
		IsMoving = true;
		yield return Scale(Vector3.zero, Vector3.one * 1.1f, .3f, showCount);
		yield return Scale(Vector3.one * 1.1f, Vector3.one, .1f, showCount);
		if (showCount != ShowCount)
			yield break;
		IsMoving = false;
		OnFinishEnter();
	}

	IEnumerator HideC()
	{
		ShowCount++;
		int showCount = ShowCount;
		IsMoving = true;
		yield return Scale(Vector3.one, Vector3.one * 1.1f, .1f, showCount);
		yield return Scale(Vector3.one * 1.1f, Vector3.zero, .3f, showCount);
		if (showCount != ShowCount)
			yield break;
		IsMoving = false;
		gameObject.SetActive(false);
	}

	IEnumerator Scale(Vector3 from, Vector3 to, float duration, int showCount)
	{
		float startTime = Time.time;
		float normalizeTime = 0;
		while (normalizeTime < 1 && showCount == ShowCount)
		{
			normalizeTime = (Time.time - startTime) / duration;
			normalizeTime = normalizeTime > 1 ? 1 : normalizeTime;
			transform.localScale = Vector3.Lerp(from, to, normalizeTime);
			yield return null;
		}
	}
}
