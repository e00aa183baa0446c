using System;
using System.Collections;
using System.Collections.Generic;
using Billing;
using UnityEngine;

/// <summary>
/// In-app purchases on one platform's store. The products are the store data's packages bought
/// with real money (StoreDataManager); once the data has loaded, the store is asked which of them
/// it sells, and a purchase is asked of the store, whose answer goes back to the caller. The
/// manager grants nothing itself.
/// </summary>
public abstract class KFFIAPManager : MonoBehaviour
{
	/// <summary>
	/// The packages the store sells, in the store data's order (empty until it answers).
	/// </summary>
	public List<StoreData> Products = new List<StoreData>();

	/// <summary>
	/// The platform's store, as the billing service names it.
	/// </summary>
	protected abstract string StoreName { get; }

	/// <summary>
	/// The app's id or key at the store, handed over when billing opens.
	/// </summary>
	protected abstract string StoreKey { get; }

	private StoreDataManager StoreData
	{
		get { return DCGameManager.Instance.MiscDataManager.GetDataManager<StoreDataManager>(); }
	}

	protected virtual IEnumerator Start()
	{
		while (!Singleton<LoadingManager>.Instance.IsLoaded)
		{
			yield return null;
		}
		BillingService.Connect(StoreName, StoreKey);
		List<string> ids = new List<string>();
		foreach (StoreData data in StoreData.GetDatabase())
		{
			if (data.CurrencyConvertFrom == "USD")
			{
				ids.Add(data.ProductID);
			}
		}
		BillingService.QueryProducts(StoreName, ids.ToArray(), OnProducts);
	}

	private void OnProducts(string[] productIds)
	{
		Products.Clear();
		foreach (string id in productIds)
		{
			Products.Add(StoreData.GetDataByProductID(id));
		}
		Debug.Log("KFFIAPManager: " + StoreName + " sells " + Products.Count + " products");
	}

	/// <summary>
	/// Asks the store for one of its products; onDone gets whether it was paid.
	/// </summary>
	public void Purchase(string productId, Action<bool> onDone)
	{
		if (Products.Find(data => data.ProductID == productId) == null)
		{
			Debug.LogError("KFFIAPManager: " + StoreName + " does not sell " + productId);
			onDone(false);
			return;
		}
		BillingService.Purchase(StoreName, productId, (id, state) =>
		{
			Debug.Log("KFFIAPManager: " + id + " " + state);
			onDone(state == PurchaseState.Paid);
		});
	}
}

/// <summary>
/// Purchases on the Amazon Appstore; the game names its store id.
/// </summary>
public abstract class KFFIAPManagerAndroidAmazon : KFFIAPManager
{
	public abstract string STORE_ID { get; }

	protected override string StoreName
	{
		get { return "Amazon Appstore"; }
	}

	protected override string StoreKey
	{
		get { return STORE_ID; }
	}
}

/// <summary>
/// Purchases on Google Play; the game names its licence key.
/// </summary>
public abstract class KFFIAPManagerAndroidGoogle : KFFIAPManager
{
	public abstract string GOOGLEPLAY_PUBLIC_KEY { get; }

	protected override string StoreName
	{
		get { return "Google Play"; }
	}

	protected override string StoreKey
	{
		get { return GOOGLEPLAY_PUBLIC_KEY; }
	}
}

/// <summary>
/// Purchases on the App Store.
/// </summary>
public class KFFIAPManagerIOS : KFFIAPManager
{
	protected override string StoreName
	{
		get { return "App Store"; }
	}

	protected override string StoreKey
	{
		get { return null; }
	}
}
