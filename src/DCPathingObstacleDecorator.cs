/// <summary>
/// An entity whose box changes where units may walk: UpdateWalkabilityTo sets the walkability of
/// the pathfinding grid under the entity's box.
/// </summary>
public class DCPathingObstacleDecorator : CGameEntityDecorator
{
	public DCPathingObstacleDecorator(CGameEntity toDecorate) : base(toDecorate)
	{
	}

	public void UpdateWalkabilityTo(bool isWalkable)
	{
		CPathfinding pathfinding = DCGameManager.Instance.Pathfinding;
		if (pathfinding != null)
		{
			pathfinding.UpdateArea(GameEntity.BoundingBox, isWalkable);
		}
	}
}
