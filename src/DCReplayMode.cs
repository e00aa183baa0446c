/// <summary>
/// Plays back a battle the player's base went through; the replay's own loadout attacks the
/// player's base.
/// </summary>
public class DCReplayMode : DCAttackMode
{
	/// <summary>
	/// What the replay was recorded with.
	/// </summary>
	public class ReplayData
	{
		public DCLoadout loadout;
	}

	public DCReplayMode() : base((int)DCModeType.Replay)
	{
		CachedReplayData = new ReplayData();
	}

	public ReplayData CachedReplayData { get; set; }

	protected override bool StartsBattle
	{
		get { return false; }
	}
}
