/// <summary>
/// A building card: it places the building it names.
/// </summary>
public class DCBuildingCardIdentity : DCCardIdentity
{
	public DCBuildingCardIdentity(string id, int level, SpawnEntityInfo[] spawnInfos) : base(id, level, spawnInfos)
	{
	}
}
