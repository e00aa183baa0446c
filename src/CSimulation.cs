using FixedMath;

/// <summary>
/// The fixed-step simulation clock: each tick advances Time by Timestep, in Fix64 so that every
/// run gives the same results.
/// </summary>
public class CSimulation
{
	public CSimulation()
	{
		Time = Fix64.Zero;
		Timestep = (Fix64)1 / (Fix64)30;
	}

	/// <summary>
	/// Seconds of simulation since the start.
	/// </summary>
	public Fix64 Time { get; protected set; }

	/// <summary>
	/// Seconds of simulation in one tick.
	/// </summary>
	public Fix64 Timestep { get; protected set; }

	public virtual void ManagedUpdate()
	{
		Time = Time + Timestep;
	}
}
