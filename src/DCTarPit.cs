using FixedMath;

/// <summary>
/// A tar pit of the battlefield: the ground area it covers and the speed multiplier of the units
/// inside.
/// </summary>
public class DCTarPit
{
	public FixBounds Bounds { get; private set; }
	public Fix64 SpeedMultiplier { get; private set; }

	public DCTarPit(DCSceneDataModelBlockerTar tar)
	{
		Bounds = tar.Blocker.Bounds;
		SpeedMultiplier = (Fix64)tar.speedMultiplier;
	}
}
