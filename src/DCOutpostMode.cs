using System.Collections.Generic;

/// <summary>
/// The player's outpost; the player edits its layout in the edit state.
/// </summary>
public class DCOutpostMode : CGameMode
{
	/// <summary>
	/// The player edits the outpost's layout.
	/// </summary>
	public class DCOutpostModeEdit : CGameModeSubstate
	{
	}

	public DCOutpostMode() : base((int)DCModeType.Outpost)
	{
	}

	public override void Enter(Dictionary<string, object> modeData)
	{
		base.Enter(modeData);
		ChangeSubstate(new DCOutpostModeEdit());
	}
}
