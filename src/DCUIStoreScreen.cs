using System;
using UnityEngine;

/// <summary>
/// The store ("Store"): a row for each package of the currency store that is active now and that
/// the platform's store sells, with its name, its price and a button that asks the store for it;
/// an unpaid answer is told in a message.
/// </summary>
public class DCUIStoreScreen : CUIScreen
{
	public UIGrid rows;
	public GameObject rowTemplate;

	public override void PushScreen(ScreenInfo info, Action<CUIScreen> pushCompleteCallback)
	{
		UnityExtensions.DestroyAllChildren(rows.transform);
		foreach (StoreData package in DCGameManager.Instance.MiscDataManager.GetDataManager<StoreDataManager>().GetActiveDataForCurrencyStore(TFUtils.ServerTime))
		{
			if (!DCGameManager.Instance.IAPManager.Products.Contains(package))
			{
				continue;
			}
			GameObject row = NGUITools.AddChild(rows.gameObject, rowTemplate);
			row.SetActive(true);
			row.transform.Find("Name").GetComponent<UILabel>().text = package.Name;
			row.transform.Find("Price").GetComponent<UILabel>().text = DCFormat.FormatCurrency(package.PriceInUSD);
			string productId = package.ProductID;
			row.transform.Find("Buy").GetComponent<UIButton>().onClick.Add(new EventDelegate(() => DCGameManager.Instance.IAPManager.Purchase(productId, paid =>
			{
				if (!paid)
				{
					DCGameManager.Instance.UIManager.GetScreen<CUIGameMessageScreen>("GameMessage").AddMessage(LORNETIALocalization.Get("!!STORE_NOT_PAID"));
				}
			})));
		}
		rows.repositionNow = true;
		base.PushScreen(info, pushCompleteCallback);
	}
}
