using UnityEngine;

/// <summary>
/// The player's quests (CPlayer.QuestManager, also reached as DCGameManager.QuestManager). A
/// quest's completion notice tells it when it has been shown.
/// </summary>
public class CQuestManager
{
	/// <summary>
	/// The quest completion notices shown so far.
	/// </summary>
	public int QuestCompletionNotificationsShown { get; private set; }

	/// <summary>
	/// Copies of each card found in gacha packs, by card.
	/// </summary>
	public System.Collections.Generic.Dictionary<string, int> GachaCardsFound = new System.Collections.Generic.Dictionary<string, int>();

	/// <summary>
	/// A gacha pack gave count copies of the card (quests that ask for cards count them).
	/// </summary>
	public void GachaUpdated(int count, string cardName)
	{
		int found;
		GachaCardsFound.TryGetValue(cardName, out found);
		GachaCardsFound[cardName] = found + count;
	}

	public void FinishedShowingQuestCompletionNotification()
	{
		QuestCompletionNotificationsShown++;
		Debug.Log("CQuestManager: quest completion notice shown");
	}
}
