// Stand-in for the ads plugin: there is no ad network, so the game-over ad is never shown.
using UnityEngine;

public static class AdsManager
{
	public static void CheckShowGameOverAd()
	{
		Debug.Log("Game over ad: none");
	}
}
