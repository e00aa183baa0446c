/*
 * Lists one offer card per gacha job and shows what a purchase gave. Setup builds the reward
 * sequence once, hidden, with its replay button off and its collect button resetting it; each push
 * rebuilds the offer cards, each handed this screen so a purchase can reach PlayRewardSequence.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The dig site's gacha offers ("CardGacha"): one offer card for each of the player's gacha jobs,
/// and the reward sequence after a purchase.
/// </summary>
public class DCUICardGachaScreen : CUIScreen
{
	public const string itemPrefabName = "CardGacha_ItemCard";

	public UIGrid offerGrid;
	public GameObject rewardSequenceParent;

	private DCUIGachaRewardSequence rewardSequence;

	public override void Setup()
	{
		// PlayRewardSequence relies on this instance, so Setup must run before any offer is
		// bought.
		rewardSequence = DCUIGachaRewardSequence.InstantiateOnObject(rewardSequenceParent);
		rewardSequence.SetReplayButtonVisible(false);
		rewardSequence.RewardCollectButton.onClick.Add(new EventDelegate(rewardSequence.ResetRewardSequence));
	}

	public override void PushScreen(ScreenInfo info, Action<CUIScreen> pushCompleteCallback)
	{
		// Clearing first keeps repeated pushes from stacking duplicate cards for the same jobs.
		UnityExtensions.DestroyAllChildren(offerGrid.transform);
		foreach (DCCardGachaJob job in DCGameManager.Instance.Player.CardGachaJobManager.Jobs)
		{
			UnityUtils.InstantiateAsChild(CPrefabs.GetPrefab(itemPrefabName), offerGrid.gameObject).GetComponent<DCUICardGachaItemCard>().Setup(job, this);
		}
		offerGrid.repositionNow = true;
		base.PushScreen(info, pushCompleteCallback);
	}

	public void PlayRewardSequence(List<Dictionary<string, object>> cards, List<string> discoveries, ResourceGob bonus)
	{
		rewardSequence.StartSequence(cards, discoveries, bonus);
	}
}
