using UnityEngine;

/// <summary>
/// The data of one scene the game state is built from; kept as an asset under
/// Assets/Resources/Environments/.
/// </summary>
public abstract class DCSceneData : ScriptableObject
{
	/// <summary>
	/// The scene's blockers: areas where nothing may be built, that block line of sight, restrict
	/// nests or hold tar.
	/// </summary>
	public DCSceneDataModelBlocker[] blockers = new DCSceneDataModelBlocker[0];
}
