using System.Collections.Generic;

/// <summary>
/// Lets the player cycle the hero in the building's defender slot through the hero cards owned.
/// </summary>
public class DCDefenderSlotCycleViewDecorator : CViewEntityDecorator
{
	public DCDefenderSlotCycleViewDecorator(CViewEntity toDecorate) : base(toDecorate)
	{
	}

	protected override bool RequireGameEntity
	{
		get { return true; }
	}

	/// <summary>
	/// The slot takes the next hero card after the one in it; after the last it is emptied, and
	/// an empty slot takes the first.
	/// </summary>
	public void CycleHero()
	{
		DCDefenderSlotDecorator slot = ViewEntity.GameEntity.LookupDecorator<DCDefenderSlotDecorator>();
		List<DCHeroCardIdentity> heroes = DCGameManager.Instance.Player.Inventory.GetIds<DCHeroCardIdentity>();
		int next = heroes.IndexOf(slot.ActiveHeroCard) + 1;
		slot.SetActiveHeroCard(next < heroes.Count ? heroes[next] : null, true);
	}
}
