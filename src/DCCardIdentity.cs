/// <summary>
/// A card the player owns: its card id, its level, the XP gathered towards the next level (each
/// copy found gives one) and the entities it spawns.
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
	/// The card's name as the game logs and counts it (its card id).
	/// </summary>
	public string CardName
	{
		get { return ID; }
	}

	public int XP { get; set; }

	/// <summary>
	/// The player has found a copy of the card.
	/// </summary>
	public bool IsFound
	{
		get { return XP > 0 || Level > 1; }
	}

	public void AddXP(int amount)
	{
		XP += amount;
	}

	/// <summary>
	/// The XP that upgrades the card from its level (the upgrade table's "UpgradeXP"; 0 at its
	/// last level).
	/// </summary>
	public int GetMaxXP()
	{
		return DCGameManager.Instance.UpgradeManager.GetValue<int>(ID, "UpgradeXP", Level);
	}

	/// <summary>
	/// The card's name shown to the player.
	/// </summary>
	public string GetCardDisplayName()
	{
		return LORNETIALocalization.Get(DCGameManager.Instance.BlueprintManager.GetBlueprint(ID).GetDatum<string>("Display Name"));
	}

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
