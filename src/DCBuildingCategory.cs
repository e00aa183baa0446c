/// <summary>
/// None is -1, so Tower is 0 and default(DCBuildingCategory) is Tower, not None.
/// </summary>
public enum DCBuildingCategory
{
	None = -1,
	Tower,
	Trap,
	Nest,
	Support,
	Gate,
	Editor
}
