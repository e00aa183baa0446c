using BehaviorTreeLib;

/// <summary>
/// The blackboard keys and target handling the units' behaviour trees share.
/// </summary>
public static class DCAICommon
{
	public static readonly int Key_Entity = "entity".GetHashCode();
	public static readonly int Key_TargetEntity = "targetEntity".GetHashCode();

	public static void ResetTarget(Blackboard board)
	{
		board.Remove(Key_TargetEntity);
	}

	public static void WriteTargetEntity(Blackboard board, CGameEntity target)
	{
		board.Write(Key_TargetEntity, target);
	}
}
