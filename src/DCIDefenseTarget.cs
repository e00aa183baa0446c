/// <summary>
/// A settable current target, plus a read-only cycle target that NextCycleTarget advances.
/// </summary>
public interface DCIDefenseTarget
{
	CGameEntity CurrentTarget { get; set; }

	CGameEntity CurrentCycleTarget { get; }

	void NextCycleTarget();
}
