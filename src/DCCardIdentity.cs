/// <summary>
/// A card the player owns: its card id, its level and the entities it spawns.
/// </summary>
public class DCCardIdentity
{
	/// <summary>
	/// An entity a card spawns: its blueprint name and level.
	/// </summary>
	public class SpawnEntityInfo
	{
		public string name;
		public int level;

		public SpawnEntityInfo(string name, int level)
		{
			this.name = name;
			this.level = level;
		}
	}

	private SpawnEntityInfo[] spawnInfos;

	public DCCardIdentity(string id, int level, SpawnEntityInfo[] spawnInfos)
	{
		ID = id;
		Level = level;
		this.spawnInfos = spawnInfos;
	}

	public string ID { get; private set; }

	public int Level { get; set; }

	/// <summary>
	/// The entities the card spawns; may be null or empty.
	/// </summary>
	public SpawnEntityInfo[] GetSpawnInfos()
	{
		return spawnInfos;
	}

	/// <summary>
	/// The card's tier (its blueprint's "Tier"): the digsite level that unlocks it.
	/// </summary>
	public int GetCardTier()
	{
		return DCGameManager.Instance.BlueprintManager.GetBlueprint(ID).GetDatum<int>("Tier");
	}
}
