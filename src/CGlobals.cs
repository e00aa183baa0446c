/*
 * Finds or creates the scene root objects and exposes them as static properties, next to bit-flag
 * constants for modes and entities. Load must run before code reads Persistent_Root, since the
 * pathfinding setup parents its A* object to it. Unload clears only the two world references.
 */
using System;
using UnityEngine;
using FixedMath;


// Multi- and single-use global state info. Read and write from anywhere.
public static class CGlobals
{
	// Mode Flags. 32 bits available.
	public const int ModeFlag_None = 0;
	/// <summary>
	/// Each flag is a single bit, so flags combine with | and are tested with &amp;. For example,
	/// flags 1 and 3 give 1 | 4 = 5.
	/// </summary>
	public const int ModeFlag_GameSpecific_1 = 1 << 0;
	public const int ModeFlag_GameSpecific_2 = 1 << 1;
	public const int ModeFlag_GameSpecific_3 = 1 << 2;
	public const int ModeFlag_GameSpecific_4 = 1 << 3;
	public const int ModeFlag_GameSpecific_5 = 1 << 4;
	public const int ModeFlag_GameSpecific_6 = 1 << 5;
	public const int ModeFlag_GameSpecific_7 = 1 << 6;
	public const int ModeFlag_GameSpecific_8 = 1 << 7;
	public const int ModeFlag_GameSpecific_9 = 1 << 8;
	public const int ModeFlag_GameSpecific_10 = 1 << 9;
	public const int ModeFlag_GameSpecific_11 = 1 << 10;
	public const int ModeFlag_GameSpecific_12 = 1 << 11;
	/// <summary>
	/// In two's complement, -1 has all 32 bits set, so it matches every mode flag when tested with
	/// &amp;.
	/// </summary>
	public const int ModeFlags_All = -1;
	
	// Entity Flags. 32 bits available.
	public const int EntityFlag_None = 0;
	public const int EntityFlag_Unused_A = 1 << 0;
	public const int EntityFlag_Unused_B = 1 << 1;
	public const int EntityFlag_GameSpecific_1 = 1 << 2;
	public const int EntityFlag_GameSpecific_2 = 1 << 3;
	public const int EntityFlag_GameSpecific_3 = 1 << 4;
	public const int EntityFlag_GameSpecific_4 = 1 << 5;
	public const int EntityFlag_GameSpecific_5 = 1 << 6;
	public const int EntityFlag_GameSpecific_6 = 1 << 7;
	public const int EntityFlag_GameSpecific_7 = 1 << 8;
	
	// Tags
	public static GameObject Persistent_Root { get; private set; }
	public static GameObject World_Root { get; private set; }
	public static GameObject World_UI_Root { get; private set; }
	public static GameObject UI_Root { get; private set; }
	public const string WorldPersistTag = "WorldRootPersist";
	
    
    public static void Load() {
    	// GameObject.Find searches active objects by name. A missing root is created so that later
    	// parenting code does not receive null.
    	Persistent_Root = GameObject.Find("Persistent Root");
    	if (Persistent_Root == null) {
    		Persistent_Root = new GameObject("Persistent Root");
    		Debug.LogWarning("Persistent Root not found. Creating one.", Persistent_Root);
    	}
    	World_Root = GameObject.Find("World Root");
    	if (World_Root == null) {
    		World_Root = new GameObject("World Root");
    		// A created World Root sits under Persistent Root, so it gets whatever persistence
    		// that root gets. A World Root already in the scene is left where it is.
    		World_Root.transform.SetParent(Persistent_Root.transform, true);
    		Debug.LogWarning("World Root not found. Creating one.", World_Root);
    	}
    	// World-space UI uses the world root rather than an object of its own.
    	World_UI_Root = World_Root;
    	// There is no fallback here: if no active object named UI 2D Root exists, UI_Root stays
    	// null.
    	UI_Root = GameObject.Find("UI 2D Root");
    	
    	// Add the peristent object component to the root if it wasn't there already. This set's up persistence.
    	PersistentObject pO = Persistent_Root.GetComponent<PersistentObject>();
    	// Checking GetComponent first keeps a second PersistentObject from being added when Load
    	// runs again.
    	if (pO == null) Persistent_Root.AddComponent<PersistentObject>();
    }
    
    public static void Unload() {
    	// Only the references are cleared; the root objects themselves are not destroyed.
    	Persistent_Root = null;
    	World_Root = null;	
    }
}
