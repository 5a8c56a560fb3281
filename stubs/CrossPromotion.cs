// Stand-in for the cross-promotion service: its remote switch for the rewarded rating, and its ad panel.
using UnityEngine;

public class CrossPromotion
{
	public static CrossPromotion instance = new CrossPromotion();

	/// <summary>Rating gives a coin reward while on; rating once turns it off.</summary>
	public bool RwrdRatingEnabled = true;
}

/// <summary>The promotion ad panel; there are no ads to show, so it stays hidden.</summary>
public class CrossPromotionAd : MonoBehaviour
{
	public void Awake()
	{
		gameObject.SetActive(false);
	}
}
