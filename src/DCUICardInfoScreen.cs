/*
 * Shows one card's info screen and lets the player upgrade the card. PushScreen takes the card
 * from the screen info and fills the rows through ShowAttributes. When the card's XP has reached
 * its maximum, the upgrade button shows. Upgrade first redraws the rows in upgrade form, then
 * sends the request to the server. When the server accepts, it copies the new level and XP onto
 * the card, plays each row's count-up and plays the level-up sequence. When that sequence ends,
 * the rows are rebuilt in their normal form.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A card's info ("CardInfo"): its name and a row for each of its attributes; when its XP allows,
/// the upgrade button upgrades it through the server and plays the level-up sequence.
/// </summary>
public class DCUICardInfoScreen : CUIScreen
{
	public const string attributePrefabName = "CardInfo_Attribute";

	public UILabel nameLabel;
	public UIGrid attributeGrid;
	public UIButton upgradeButton;
	public DCUICardUpgradeSequence upgradeSequence;

	public DCCardIdentity Card { get; private set; }

	/// <summary>
	/// Holds the rows of the latest ShowAttributes build, so that the server callback can play each
	/// row's count-up. It is cleared whenever the grid's children are destroyed.
	/// </summary>
	private List<DCUICardInfoAttribute> rows = new List<DCUICardInfoAttribute>();

	/// <summary>
	/// Opens the screen for the card.
	/// </summary>
	public static void Open(DCCardIdentity card)
	{
		CUIScreen.ScreenInfo info = new CUIScreen.ScreenInfo();
		info.Add("card", card);
		DCGameManager.Instance.UIManager.QueuePush("CardInfo", "Panel_CardInfoScreen", info);
	}

	public override void Setup()
	{
		upgradeButton.onClick.Add(new EventDelegate(Upgrade));
	}

	public override void PushScreen(ScreenInfo info, Action<CUIScreen> pushCompleteCallback)
	{
		Card = info.Get<DCCardIdentity>("card");
		nameLabel.text = Card.GetCardDisplayName();
		ShowAttributes(false);
		base.PushScreen(info, pushCompleteCallback);
	}

	private void ShowAttributes(bool isUpgrade)
	{
		UnityExtensions.DestroyAllChildren(attributeGrid.transform);
		rows.Clear();
		foreach (DCUIAttributeInfo attribute in Singleton<DCUIAttributeInfoManager>.Instance.GetAttributeInfos(Card))
		{
			DCUICardInfoAttribute row = UnityUtils.InstantiateAsChild(CPrefabs.GetPrefab(attributePrefabName), attributeGrid.gameObject).GetComponent<DCUICardInfoAttribute>();
			// Only the XP row sets progressValue. For example, 30 XP of a 60 maximum gives 0.5, so
			// that row gets 2. The level and blueprint rows keep 0, so they get -1.
			row.Setup(attribute, isUpgrade, attribute.progressValue > 0 ? 2 : -1);
			rows.Add(row);
		}
		attributeGrid.repositionNow = true;
		int max = Card.GetMaxXP();
		// Uses the same rule as the manager's upgradable flag. For example, 60 XP with a maximum
		// of 60 shows the button. A maximum of 0 hides it.
		upgradeButton.gameObject.SetActive(max > 0 && Card.XP >= max);
	}

	private void Upgrade()
	{
		// The copy is taken before the callback changes Card.Level and Card.XP, so PlayAnim can
		// receive both the old and the new state.
		DCCardIdentity before = new DCCardIdentity(Card.ID, Card.Level, Card.GetSpawnInfos());
		before.XP = Card.XP;
		ShowAttributes(true);
		Multiplayer.Multiplayer.UpgradeCard(SessionManager.Instance.theSession, Card.ID, (success, data) =>
		{
			if (!success)
			{
				Debug.LogError("The server refused to upgrade " + Card.ID + ": " + TFUtils.DebugDictToString(data));
				return;
			}
			Dictionary<string, object> upgraded = TFUtils.LoadDict(data, "card");
			Card.Level = TFUtils.LoadInt(upgraded, "level");
			Card.XP = TFUtils.LoadInt(upgraded, "xp");
			foreach (DCUICardInfoAttribute row in rows)
			{
				row.PlayUpgradeCountUpSequence();
			}
			EventDelegate refresh = new EventDelegate(() => ShowAttributes(false));
			upgradeSequence.PlayAnim(Card, before, refresh, refresh);
		});
	}
}
