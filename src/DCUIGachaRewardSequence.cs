using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows what a gacha pack gave: a row for each card drawn (its name, the count and "NEW!" for a
/// card found the first time) and the bonus resources; its collect button goes on.
/// </summary>
public class DCUIGachaRewardSequence : MonoBehaviour
{
	public const string prefabName = "GachaRewardSequence";

	public UIButton RewardCollectButton;
	public GameObject replayButton;
	public UIGrid cardGrid;
	public UILabel cardRowTemplate;
	public UILabel bonusLabel;

	public static DCUIGachaRewardSequence InstantiateOnObject(GameObject parent)
	{
		DCUIGachaRewardSequence sequence = UnityUtils.InstantiateAsChild(CPrefabs.GetPrefab(prefabName), parent).GetComponent<DCUIGachaRewardSequence>();
		sequence.gameObject.SetActive(false);
		return sequence;
	}

	public void SetReplayButtonVisible(bool visible)
	{
		replayButton.SetActive(visible);
	}

	/// <summary>
	/// Clears the rows and hides the sequence.
	/// </summary>
	public void ResetRewardSequence()
	{
		UnityExtensions.DestroyAllChildren(cardGrid.transform);
		bonusLabel.text = string.Empty;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// cards: the server's "card_list" ("card_name", "count"); newCards: the cards found for the
	/// first time.
	/// </summary>
	public void StartSequence(List<Dictionary<string, object>> cards, List<string> newCards, ResourceGob bonus)
	{
		UnityExtensions.DestroyAllChildren(cardGrid.transform);
		foreach (Dictionary<string, object> card in cards)
		{
			string cardName = TFUtils.LoadString(card, "card_name");
			DCCardIdentity identity = DCGameManager.Instance.Player.Inventory.GetId(cardName);
			UILabel row = NGUITools.AddChild(cardGrid.gameObject, cardRowTemplate.gameObject).GetComponent<UILabel>();
			row.gameObject.SetActive(true);
			row.text = (identity != null ? identity.GetCardDisplayName() : cardName) + " x" + TFUtils.LoadInt(card, "count") + (newCards.Contains(cardName) ? " NEW!" : string.Empty);
		}
		cardGrid.repositionNow = true;
		bonusLabel.text = bonus.ToString();
		gameObject.SetActive(true);
	}
}
