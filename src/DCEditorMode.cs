using System.Collections.Generic;

/// <summary>
/// The map editor ("Play This Map" plays the edited map with its saved levels).
/// </summary>
public class DCEditorMode : CGameMode
{
	public DCEditorMode() : base((int)DCModeType.Editor)
	{
	}

	public override void Enter(Dictionary<string, object> modeData)
	{
		base.Enter(modeData);
		ChangeSubstate(new CGameModeSubstate());
	}
}
