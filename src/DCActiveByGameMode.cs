using UnityEngine;

// enable/disable a GameObject based on the current game mode. 
// GameObject can be part of the world, or part of UI.
public class DCActiveByGameMode : MonoBehaviour 
{
	// mode matches
	public enum Mode
	{
		Combat,
		Town,
		Outpost,
	}
	public Mode mode;

	// object to enable if the current game mode matches
	public GameObject activeGO;

	// object to enable if the current game mode does not match
	public GameObject inactiveGO;


	#region Public API

	/// <summary>
	/// Runs only at Start, so a later mode change needs another call to Apply. Unknown modes count
	/// as active, and either object may be left unset.
	/// </summary>
	public void Apply()
	{
		bool active;
		switch( mode )
		{
			case Mode.Combat:
				active = DCGameManager.Instance.InCombatMode;
				break;

			case Mode.Town:
				active = DCGameManager.Instance.InTownMode;
				break;

			case Mode.Outpost:
				active = DCGameManager.Instance.InOutpostMode;
				break;

			default:
				active = true;
				break;
		}


		if(activeGO)
		{
			activeGO.SetActive(active);
		}
		
		if(inactiveGO)
		{
			inactiveGO.SetActive(!active);
		}
	}

	#endregion

	#region Unity hooks

	void Start()
	{
		Apply();
	}

	#endregion
}
