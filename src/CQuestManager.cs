/// <summary>
/// The player's quests (CPlayer.QuestManager); nothing in the game calls into it yet.
/// </summary>
public class CQuestManager
{
}
