using System.Collections.Generic;
using BehaviorTreeLib;
using FixedMath;

/// <summary>
/// A unit's behaviour tree, from its blueprint's "Behavior" (the names of DCAIAlly's actions and
/// conditions, tried in order): it picks the unit's target each simulation step, and the
/// unit's combat attacks it.
/// </summary>
public class DCBehaviorDecorator : CGameEntityDecorator
{
	public Blackboard Board = new Blackboard();
	private System.Func<Blackboard, StatusCode> tree;

	public DCBehaviorDecorator(CGameEntity toDecorate) : base(toDecorate)
	{
	}

	public override void LoadFromBlueprint(CBlueprint bp)
	{
		Board.Write(DCAICommon.Key_Entity, GameEntity);
		tree = BehaviorTreeManager.Instance.BuildSelector(typeof(DCAIAlly), bp.GetDatum<List<string>>("Behavior"), KeepCheckTimeOnFailure);
	}

	/// <summary>
	/// DCAIAlly's searches share one check time so that a successful one delays the others; a
	/// leaf that fails (a search that finds no one) leaves the check time as it was, and the next
	/// search gets its turn.
	/// </summary>
	private static System.Func<Blackboard, StatusCode> KeepCheckTimeOnFailure(System.Func<Blackboard, StatusCode> leaf)
	{
		return board =>
		{
			Fix64 lastCheck = board.Read<Fix64>(DCAIAlly.Key_LastTargetCheckTime);
			StatusCode status = leaf(board);
			if (status == StatusCode.Failure)
			{
				board.Write(DCAIAlly.Key_LastTargetCheckTime, lastCheck);
			}
			return status;
		};
	}

	/// <summary>
	/// Runs the tree once; the target it chose, or null.
	/// </summary>
	public CGameEntity Think()
	{
		tree(Board);
		return Board.Read<CGameEntity>(DCAICommon.Key_TargetEntity);
	}
}
