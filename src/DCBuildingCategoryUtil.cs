/// <summary>
/// The building category of an entity.
/// </summary>
public static class DCBuildingCategoryUtil
{
	/// <summary>
	/// The category of the entity's building decorator; None when it is not a building.
	/// </summary>
	public static DCBuildingCategory GetFromEntity(CGameEntity entity)
	{
		DCBuildingDecorator building;
		if (entity.TryLookupDecorator(out building))
		{
			return building.category;
		}
		return DCBuildingCategory.None;
	}
}
