/// <summary>
/// An airdrop card: dropped onto the battlefield, it spawns what its Spawn Type says.
/// </summary>
public class DCAirdropCardIdentity : DCCardIdentity
{
	public enum SpawnType
	{
		Gadget
	}

	public DCAirdropCardIdentity(string id, int level, SpawnEntityInfo[] spawnInfos) : base(id, level, spawnInfos)
	{
	}
}
