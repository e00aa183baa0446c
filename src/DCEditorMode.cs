using System.Collections.Generic;

/// <summary>
/// The map editor ("Play This Map" plays the edited map with its saved levels).
/// </summary>
public class DCEditorMode : CGameMode
{
	public DCEditorMode() : base((int)DCModeType.Editor)
	{
	}

	/// <summary>
	/// The edited map has changes not saved yet.
	/// </summary>
	public bool IsDirty { get; private set; }

	public void SetDirty()
	{
		IsDirty = true;
	}

	public override void Enter(Dictionary<string, object> modeData)
	{
		base.Enter(modeData);
		ChangeSubstate(new CGameModeSubstate());
	}
}
