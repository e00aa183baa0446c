/*
 * Base class for a player with a nickname and a change event, and a resource manager seeded with
 * XP and level resources that the level properties read back. Subclasses supply loading from a
 * dictionary.
 */
using System.Collections.Generic;

public abstract class CPlayer
{
	public delegate void NameDelegate(string name);
	public event NameDelegate onNameChanged;
	
	protected string nickname;
	
	public CPlayer()
	{
		// The resource manager is created first because the resource types are added to it below.
		// Assigning Nickname fires onNameChanged, which has no subscribers yet during
		// construction.
		ResourceManager = new CResourceManager();
		Nickname = "Player";
		DisplayNameInitialized = false;
		
		// set up custom resources
		ResourceManager.AddResourceType("XP");
		ResourceManager.AddResourceType("PlayerLevel");
		// A new player starts at level 1 with 0 XP.
		ResourceManager.GetResource("PlayerLevel").SetAmount(1);
		ResourceManager.GetResource("XP").SetAmount(0);
	}
	
	public string Nickname
	{
		get { return nickname; }
		// Every assignment raises the event, even when the value does not change.
		set { nickname = value; HandleNameChanged(); }
	}
	
	public bool DisplayNameInitialized { get; set; }
	public CResourceManager ResourceManager { get; protected set;}
	public CQuestManager QuestManager { get; protected set; }
	
	public abstract void LoadFromDict(System.Collections.Generic.Dictionary<string, object> playerData);
	
	public int XP
	{
		get {return ResourceManager.GetResource("XP").GetAmount();}
	}
	
	public int Level
	{
		get {return ResourceManager.GetResource("PlayerLevel").GetAmount();}
	}
	
	public int LastAcknowledgedLevel
	{
		get {return ResourceManager.GetResource("LastPlayerLevel").GetAmount();}
	}
	
	protected void HandleNameChanged()
	{
		// The null check is needed because invoking an event with no subscribers would throw.
		if (onNameChanged != null)
		{
			onNameChanged(Nickname);
		}
	}
}
