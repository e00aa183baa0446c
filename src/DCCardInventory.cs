using System.Collections.Generic;

/// <summary>
/// The cards the player owns, by card id.
/// </summary>
public class DCCardInventory
{
	private Dictionary<string, DCCardIdentity> cards = new Dictionary<string, DCCardIdentity>();

	/// <summary>
	/// Adds the card, replacing one with the same id.
	/// </summary>
	public void Add(DCCardIdentity card)
	{
		cards[card.ID] = card;
	}

	public bool TryGetId(string cardId, out DCCardIdentity card)
	{
		return cards.TryGetValue(cardId, out card);
	}

	/// <summary>
	/// The card with the id, or null when the player has none.
	/// </summary>
	public DCCardIdentity GetId(string cardId)
	{
		DCCardIdentity card;
		cards.TryGetValue(cardId, out card);
		return card;
	}

	/// <summary>
	/// Every card the player has that is a T.
	/// </summary>
	public List<T> GetIds<T>() where T : DCCardIdentity
	{
		List<T> ids = new List<T>();
		foreach (DCCardIdentity card in cards.Values)
		{
			if (card is T)
			{
				ids.Add((T)card);
			}
		}
		return ids;
	}

	/// <summary>
	/// The card with the id as a T, or null when the player has none or it is not a T.
	/// </summary>
	public T GetId<T>(string cardId) where T : DCCardIdentity
	{
		return GetId(cardId) as T;
	}
}
