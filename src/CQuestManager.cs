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

	public void FinishedShowingQuestCompletionNotification()
	{
		QuestCompletionNotificationsShown++;
		Debug.Log("CQuestManager: quest completion notice shown");
	}
}
