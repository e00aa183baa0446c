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
		DropManager = new CDropManager();
	}

	/// <summary>
	/// What falls in the world at its time.
	/// </summary>
	public CDropManager DropManager { get; private set; }

	private System.Random random = new System.Random(1);

	/// <summary>
	/// The simulation's next random draw, from 0 up to 1; the same from the same start, so a run
	/// repeats.
	/// </summary>
	public Fix64 NextFraction()
	{
		return (Fix64)random.Next(1 << 16) / (Fix64)(1 << 16);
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
		DropManager.ManagedUpdate(Time);
	}
}
