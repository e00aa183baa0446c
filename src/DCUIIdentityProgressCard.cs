using UnityEngine;

/// <summary>
/// A card as the collection shows it: its name, level, the XP gathered towards the next level
/// (a bar that shows when an upgrade is ready) and its energy cost.
/// </summary>
public class DCUIIdentityProgressCard : MonoBehaviour
{
	public UISprite cardSprite;
	public UILabel nameLabel;
	public GameObject cardLevelIconUpgradeGO;
	public GameObject cardLevelIconGO;
	public GameObject upgradeBarArrows;
	public GameObject upgradeBounceTweens;
	public UILabel energyCostLabel;
	public UILabel defenseCostLabel;
	public UISprite fillSprite;
	public Color readyToUpgradeColor = Color.green;
	public Color notReadyToUpgradeColor = Color.white;
	public UILabel cardLevelLabel;
	public UILabel upgradeBarLabel;
	public UILabel quantityLabel;

	/// <summary>
	/// Where the level label stands before any animation moves it.
	/// </summary>
	public Vector3 InitLevelLabelPosition { get; private set; }

	/// <summary>
	/// The grid orders the cards by it: found cards first, each by tier.
	/// </summary>
	public int InternalSortOrder { get; private set; }

	public DCCardIdentity Card { get; private set; }

	/// <summary>
	/// Shows the card; the quantity (its XP), the level and the upgrade bar each when asked.
	/// </summary>
	public void SetupOnce(DCCardIdentity card, bool showQuantity, bool showLevel, bool showUpgradeBar)
	{
		Card = card;
		InternalSortOrder = (card.IsFound ? 0 : 1000) + card.GetCardTier();
		InitLevelLabelPosition = cardLevelLabel.transform.localPosition;
		nameLabel.text = card.GetCardDisplayName();
		cardLevelLabel.text = card.Level.ToString();
		cardLevelLabel.gameObject.SetActive(showLevel);
		quantityLabel.text = card.XP.ToString();
		quantityLabel.gameObject.SetActive(showQuantity);
		int energy;
		energyCostLabel.text = DCGameManager.Instance.BlueprintManager.GetBlueprint(card.ID).TryGetDatum<int>("Energy Cost", out energy) ? energy.ToString() : string.Empty;

		int max = card.GetMaxXP();
		bool ready = max > 0 && card.XP >= max;
		fillSprite.gameObject.SetActive(showUpgradeBar);
		fillSprite.fillAmount = max > 0 ? Mathf.Min((float)card.XP / max, 1f) : 1f;
		fillSprite.color = ready ? readyToUpgradeColor : notReadyToUpgradeColor;
		upgradeBarLabel.text = card.XP + "/" + max;
		upgradeBarArrows.SetActive(ready);
		cardLevelIconUpgradeGO.SetActive(ready);
		cardLevelIconGO.SetActive(!ready);
	}

	public void SetCardColor(Color color)
	{
		cardSprite.color = color;
	}
}
