/// <summary>
/// The rewards of a gacha pack, card by card.
/// </summary>
public class DCUICardGachaRewardScreen
{
	/// <summary>
	/// A card a pack gave, with its XP before the pack.
	/// </summary>
	public class CardData
	{
		public DCCardIdentity card;
		public int startXP;
	}
}
