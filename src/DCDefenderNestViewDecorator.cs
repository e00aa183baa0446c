using System;
using FixedMath;

/// <summary>
/// The view of a nest that spawns defenders: while a battle runs it tells its animators, each
/// frame, the time left before the nest's next attack (onUpdate), and each attack, which spawns a
/// defender, as it is made (onSpawn).
/// </summary>
public class DCDefenderNestViewDecorator : CViewEntityDecorator
{
	public event Action onSpawn;

	public event Action<Fix64> onUpdate;

	private Fix64 lastAttack;

	public DCDefenderNestViewDecorator(CViewEntity toDecorate) : base(toDecorate)
	{
	}

	public override void ManagedUpdate()
	{
		DCAttackSimulation battle = DCGameManager.Instance.Simulation as DCAttackSimulation;
		if (battle == null || !battle.Running)
		{
			return;
		}
		DCCombatDecorator combat = ViewEntity.GameEntity.LookupDecorator<DCCombatDecorator>();
		if (combat.NextAttack != lastAttack)
		{
			lastAttack = combat.NextAttack;
			if (onSpawn != null)
			{
				onSpawn();
			}
		}
		if (onUpdate != null)
		{
			onUpdate(combat.NextAttack > battle.Time ? combat.NextAttack - battle.Time : Fix64.Zero);
		}
	}
}
