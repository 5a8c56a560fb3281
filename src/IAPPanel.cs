/*
 * Coin shop panel. Start fills six price and coin labels from the static tables, registers the
 * instance and hides the panel. Tapping a pack or the special offer hands IAPMobile.Buy a callback
 * that adds the coins to PlayerPrefs and refreshes any shown currency texts.
 */
using UnityEngine;
using UnityEngine.UI;
public class IAPPanel : MenuPanel
{
    /// <summary>
    /// Parallel tables: iapPrices[i] is the price label for the pack of iapAmounts[i] coins.
    /// </summary>
    public static string[] iapPrices = new string[]{ "0.99", "4.99", "9.99", "19.99", "49.99", "99.99" };
    public static int[] iapAmounts = new int[]{ 20, 120, 280, 550, 1500, 4000 };

    public static IAPPanel instance;

    public Text[] PricesTexts;
    public Text[] DescriptionsTexts;
    public GameObject SpecialOffer;

    void Start()
    {
        // Six matches both tables, so PricesTexts and DescriptionsTexts each need at least six
        // entries.
        for (int i = 0; i < 6; i++)
        {
            PricesTexts[i].text = iapPrices[i];
            DescriptionsTexts[i].text = iapAmounts[i].ToString() + " Coins";
        }
        OnCreate();
        SetSpecialOffer();
        gameObject.SetActive(false);

    }

    void SetSpecialOffer()
    {
        if (SpecialOffer == null)
            return;
        // When the map rate-us button exists but is hidden, the offer moves to that button's
        // height, keeps its own x and is set to z = 0.
        if (RateUsScript.instance.MapRateUsButton != null && !RateUsScript.instance.MapRateUsButton.activeSelf)
        {
            Vector3 pos = RateUsScript.instance.MapRateUsButton.transform.position;
            pos.x = SpecialOffer.transform.position.x;
            pos.z = 0;
            SpecialOffer.transform.position = pos;
        } 
    }

    public override void OnCreate()
    {
        instance = this;
        base.OnCreate();
    }

    public void OnClickItem(int index)
    {
        Audio.instance.playSound("Click");
        System.Action sucessAction = () =>
        {
            int currency = PlayerPrefs.GetInt(Keys.Currency);
            // index is 1-based, so index 1 adds iapAmounts[0] = 20 coins.
            currency += iapAmounts[index - 1];
            PlayerPrefs.SetInt(Keys.Currency, currency);
            if (PanelController.instance.GameCurrencyPanel != null)
            {
                PanelController.instance.GameCurrencyPanel.UpdateAmount();
            }
            // If another panel is set to follow, this panel hides and shows that one.
            if (ShowAfterClose != null)
            {
                Hide();
                ShowAfterClose.Show();
            }
            if (Common.instance != null && Common.instance.CurrencyText != null)
            {
                Common.instance.CurrencyText.text = currency.ToString();
            }
        };
        // The first argument is the coin amount as text, for example "20" for index 1.
        IAPMobile.instance.Buy(iapAmounts[index - 1].ToString(), sucessAction);
    }

    public void OnClickSpecialOffer(int index)
    {
		Audio.instance.playSound("Click");
        System.Action sucessAction = () =>
        {
            int currency = PlayerPrefs.GetInt(Keys.Currency);
            currency += 50;
            PlayerPrefs.SetInt(Keys.Currency, currency);
            if (PanelController.instance.GameCurrencyPanel != null)
            {
                PanelController.instance.GameCurrencyPanel.UpdateAmount();
            }
            if (Common.instance != null && Common.instance.CurrencyText != null)
            {
                Common.instance.CurrencyText.text = currency.ToString();
            }
            if(SpecialOffer != null)
            {
                SpecialOffer.SetActive(false);
            }
            // After crediting the 50 coins, saves SpecialOfferActive as 1.
            PlayerPrefs.SetInt(Keys.SpecialOfferActive, 1);
        };
        IAPMobile.instance.Buy("50",sucessAction);
    }
}
