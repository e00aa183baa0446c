using System;
using FixedMath;

/// <summary>
/// The view of a nest that spawns defenders: it tells its animators the time left before a spawn
/// (onUpdate) and the spawn itself (onSpawn).
/// </summary>
public class DCDefenderNestViewDecorator : CViewEntityDecorator
{
	public event Action onSpawn;

	public event Action<Fix64> onUpdate;

	public DCDefenderNestViewDecorator(CViewEntity toDecorate) : base(toDecorate)
	{
	}
}
