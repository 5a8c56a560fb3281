// Stand-in for the in-app billing plugin: there is no store, so a purchase stays unpaid unless Approve is set (by a test).
using System;
using UnityEngine;

public class IAPMobile
{
	public static IAPMobile instance = new IAPMobile();

	/// <summary>When set, the store answers paid and the purchase's success action runs.</summary>
	public bool Approve;

	public void Buy(string productId, Action onSuccess)
	{
		Debug.Log("Buy " + productId + (Approve ? ": paid" : ": unpaid"));
		if (Approve)
			onSuccess();
	}
}
