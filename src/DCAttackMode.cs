using System.Collections.Generic;

/// <summary>
/// A battle against another player's base (attacking or scouting it).
/// </summary>
public class DCAttackMode : CGameMode
{
	public DCAttackMode(int id) : base(id)
	{
	}

	public override void Enter(Dictionary<string, object> modeData)
	{
		base.Enter(modeData);
		ChangeSubstate(new CGameModeSubstate());
	}
}
