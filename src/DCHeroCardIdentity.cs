/// <summary>
/// A hero card: the hero it spawns can defend a building's slot or join a loadout.
/// </summary>
public class DCHeroCardIdentity : DCCardIdentity
{
	public DCHeroCardIdentity(string id, int level, SpawnEntityInfo[] spawnInfos) : base(id, level, spawnInfos)
	{
	}
}
