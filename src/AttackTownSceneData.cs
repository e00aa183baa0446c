using UnityEngine;

/// <summary>
/// A battlefield inside a town: the town's own buildings are added around the battle.
/// </summary>
public class AttackTownSceneData : AttackSceneData
{
	public TownSceneData townSceneData;
}
