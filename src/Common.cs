/*
 * Shows the coin count saved under Keys.Currency, read on Awake and again at each RefreshCurrency
 * call.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// The map's coin display.
/// </summary>
public class Common : MonoBehaviour
{
	public static Common instance;
	public Text CurrencyText;

	void Awake()
	{
		instance = this;
		RefreshCurrency();
	}

	public void RefreshCurrency()
	{
		CurrencyText.text = PlayerPrefs.GetInt(Keys.Currency).ToString();
	}
}
