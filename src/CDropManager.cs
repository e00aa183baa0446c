using System.Collections.Generic;
using FixedMath;

/// <summary>
/// The simulation's drops: each falls after its delay in simulation time. Resource drops
/// elsewhere (the town's collection) are announced through onResourceDrop.
/// </summary>
public class CDropManager
{
	private List<KeyValuePair<Fix64, DCDrop>> pending = new List<KeyValuePair<Fix64, DCDrop>>();
	private Fix64 time = Fix64.Zero;

	public event System.Action<string, int> onResourceDrop;

	/// <summary>
	/// The drops that have fallen, in order.
	/// </summary>
	public List<DCDrop> Dropped = new List<DCDrop>();

	public void TriggerResourceDropEvent(string resourceName, int amount)
	{
		if (onResourceDrop != null)
		{
			onResourceDrop(resourceName, amount);
		}
	}

	public void AddDrop(DCDrop drop, Fix64 delay)
	{
		pending.Add(new KeyValuePair<Fix64, DCDrop>(time + delay, drop));
	}

	/// <summary>
	/// Simulation time is now; the drops due fall.
	/// </summary>
	public void ManagedUpdate(Fix64 now)
	{
		time = now;
		foreach (KeyValuePair<Fix64, DCDrop> due in pending.FindAll(p => p.Key <= now))
		{
			pending.Remove(due);
			due.Value.Drop();
			Dropped.Add(due.Value);
		}
	}
}
