/// <summary>
/// A building that holds one defender: the hero card placed in its slot (null when empty).
/// </summary>
public class DCDefenderSlotDecorator : CGameEntityDecorator
{
	public DCDefenderSlotDecorator(CGameEntity toDecorate) : base(toDecorate)
	{
	}

	public DCHeroCardIdentity ActiveHeroCard { get; private set; }

	/// <summary>
	/// Puts the card in the slot (null empties it). isPlayerChange is false when a load restores
	/// the slot.
	/// </summary>
	public void SetActiveHeroCard(DCHeroCardIdentity heroCard, bool isPlayerChange)
	{
		ActiveHeroCard = heroCard;
	}
}
