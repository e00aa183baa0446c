/// <summary>
/// The player: the gate card in use, the cards owned, the loadouts and the level reached. Until
/// the player is loaded from the server it owns no cards and has no gate card.
/// </summary>
public class DCPlayer
{
	public DCPlayer()
	{
		Inventory = new DCCardInventory();
		LoadoutManager = new DCLoadoutManager();
		Level = 1;
		ResourceManager = new CResourceManager();
		PendingEventLogManager = new PendingEventLogManager();
		BuildingUpgradeManager = new CBuildingUpgradeManager();
	}

	/// <summary>
	/// The card id of the player's gate.
	/// </summary>
	public string GateCardID { get; set; }

	/// <summary>
	/// The player level reached (1 until the player is loaded).
	/// </summary>
	public int Level { get; set; }

	public DCCardInventory Inventory { get; private set; }

	public DCLoadoutManager LoadoutManager { get; private set; }

	/// <summary>
	/// The player level table, with the data of the level the player has reached.
	/// </summary>
	public PlayerLevelDataManager PlayerLevelDataManager { get; set; }

	/// <summary>
	/// The resources the player holds, as the server last gave them.
	/// </summary>
	public CResourceManager ResourceManager { get; private set; }

	/// <summary>
	/// The notifications and queries waiting for their moment; ticked each frame.
	/// </summary>
	public PendingEventLogManager PendingEventLogManager { get; private set; }

	/// <summary>
	/// The buildings' upgrade jobs.
	/// </summary>
	public CBuildingUpgradeManager BuildingUpgradeManager { get; private set; }
}
