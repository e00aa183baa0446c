// Stand-in for the platform stores' billing services (Google Play, the Amazon Appstore, the App Store; absent here): every product asked about is listed, and every purchase is answered "not paid".
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Billing
{
	public enum PurchaseState { NotPaid, Paid }

	public static class BillingService
	{
		/// <summary>Stand-in only: the purchases asked for, as "store: product", in order.</summary>
		public static readonly List<string> Purchases = new List<string>();

		/// <summary>Opens the store's billing (key: the app's store id or licence key, which nothing checks here).</summary>
		public static void Connect(string store, string key)
		{
			Debug.Log("Billing: connected to " + store);
		}

		/// <summary>The products of those asked about that the store sells: all of them.</summary>
		public static void QueryProducts(string store, string[] productIds, Action<string[]> onProducts)
		{
			onProducts((string[])productIds.Clone());
		}

		/// <summary>Asks the store for the product; the answer, with the product id, is always not paid.</summary>
		public static void Purchase(string store, string productId, Action<string, PurchaseState> onAnswer)
		{
			Purchases.Add(store + ": " + productId);
			Debug.Log("Billing: " + store + " answers " + productId + " not paid");
			onAnswer(productId, PurchaseState.NotPaid);
		}
	}
}
