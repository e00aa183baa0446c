/// <summary>
/// A gate card: the first entity it spawns is the player's gate.
/// </summary>
public class DCGateCardIdentity : DCCardIdentity
{
	public DCGateCardIdentity(string id, int level, SpawnEntityInfo[] spawnInfos) : base(id, level, spawnInfos)
	{
	}
}
