using System.Collections.Generic;

/// <summary>
/// The simulation of a battle: the train's cars stand on the battlefield.
/// </summary>
public class DCCombatSimulation : CSimulation
{
	public List<CGameEntity> TrainBuildings = new List<CGameEntity>();
}

/// <summary>
/// The simulation of an attack: the attacker's deployables and the enemy's headquarters (its
/// gate).
/// </summary>
public class DCAttackSimulation : DCCombatSimulation
{
	public DCDeploymentManager attackerDeploymentMgr = new DCDeploymentManager();

	public CGameEntity EnemyHQ;
}

/// <summary>
/// A card the attacker may deploy onto the battlefield.
/// </summary>
public class DCDeployable
{
	public DCCardIdentity identity;
}

/// <summary>
/// The attacker's deployables, in the order of the loadout.
/// </summary>
public class DCDeploymentManager
{
	private List<DCDeployable> deployables = new List<DCDeployable>();

	public List<DCDeployable> GetDeployables()
	{
		return deployables;
	}
}
