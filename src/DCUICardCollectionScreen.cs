using System;

/// <summary>
/// The player's cards ("CardCollection"): one progress card each, in the grid's order.
/// </summary>
public class DCUICardCollectionScreen : CUIScreen
{
	public DCUICardManagementGrid grid;

	public override void PushScreen(ScreenInfo info, Action<CUIScreen> pushCompleteCallback)
	{
		UnityExtensions.DestroyAllChildren(grid.transform);
		foreach (DCCardIdentity card in DCGameManager.Instance.Player.Inventory.GetIds<DCCardIdentity>())
		{
			DCUIIdentityProgressCard item = UnityUtils.InstantiateAsChild(CPrefabs.GetPrefab(DCUICardUpgradeSequence.cardPrefabRef), grid.gameObject).GetComponent<DCUIIdentityProgressCard>();
			item.SetupOnce(card, true, true, true);
		}
		grid.Reposition();
		base.PushScreen(info, pushCompleteCallback);
	}
}
