/*
 * Counts main-screen visits in PlayerPrefs and shows a rating prompt on every fifth visit, but
 * only if the last game was won and the user has not rated. Awake makes that decision and
 * deactivates the object otherwise, and Start then shows the panel through MenuPanel. Clicking
 * rate marks the user as rated and opens the store page. It also grants 50 currency once if the
 * reward offer was shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateUsScript : MonoBehaviour
{
		public static RateUsScript instance;
		public bool IsShowingRateUs = false;
		public bool isGame = false;

		public GameObject Offer;
		bool offerIsShowen;

		public GameObject MapRateUsButton;

	void Awake()
	{
			instance = this;
			// In game scenes this skips counting and gating, so IsShowingRateUs keeps its
			// inspector value.
			if (isGame)
					return;

			IsShowingRateUs = false;

			int msc = PlayerPrefs.GetInt (Keys.MainScreenCount) + 1;
			PlayerPrefs.SetInt (Keys.MainScreenCount, msc);

			if (MapRateUsButton != null) {
					MapRateUsButton.SetActive (PlayerPrefs.GetInt (Keys.LastGameWon) == 1);
			}

			// Example: with a won last game and no rating, msc 10 shows the prompt, while msc 7 or
			// 3 hides it.
			if (msc < 5 || msc % 5 != 0 || PlayerPrefs.GetInt (Keys.UserRated) == 1 || PlayerPrefs.GetInt (Keys.LastGameWon) == 0) {
					gameObject.SetActive (false);
					return;
			}

			IsShowingRateUs = true;
	}

	void OnEnable(){
			offerIsShowen = false;

			if (Offer != null)
			{
				Offer.SetActive(CrossPromotion.instance.RwrdRatingEnabled);
				offerIsShowen = CrossPromotion.instance.RwrdRatingEnabled;
			}
	}

	// Use this for initialization
	void Start ()
	{
			if (!IsShowingRateUs)
					return;

			MenuPanel mp = GetComponent<MenuPanel>();
		
			mp.Show ();
		
	}
	
	public void RateUsOnClick ()
	{
			PlayerPrefs.SetInt (Keys.UserRated, 1);

			Debug.Log("STOREIDA: " + ProjectSelector.BundleId());
			
			Application.OpenURL ("https://play.google.com/store/apps/details?id=" + ProjectSelector.BundleId());
		
			// Both flags are cleared before the grant, so a second click adds nothing more.
			if (offerIsShowen)
			{
				offerIsShowen = false;
				CrossPromotion.instance.RwrdRatingEnabled = false;
					
				int cur = PlayerPrefs.GetInt (Keys.Currency);
				cur += 50;
				PlayerPrefs.SetInt (Keys.Currency, cur);
					
				if (PanelController.instance.GameCurrencyPanel != null)
				{
					PanelController.instance.GameCurrencyPanel.UpdateAmount();
				}
					
				if (Common.instance != null)
				{
					Common.instance.RefreshCurrency();
				}
					
				if (Offer != null)
				{
					Offer.SetActive(CrossPromotion.instance.RwrdRatingEnabled);
				}
			}
	}
}
