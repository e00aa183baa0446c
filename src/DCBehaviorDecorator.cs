using System.Collections.Generic;
using BehaviorTreeLib;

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
		tree = BehaviorTreeManager.Instance.BuildSelector(typeof(DCAIAlly), bp.GetDatum<List<string>>("Behavior"));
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
